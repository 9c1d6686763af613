/*
 * OverrideInfo is one viewpoint's override in JSON: camera position and rotation, a control
 * position, selected, hidden and isolated element ID lists, and one comment's position, text and
 * ID. MarkUp is a separate label record.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RevitNavisworks
{
    public struct OverrideInfo
    {
        [JsonProperty(PropertyName = "cameraPosition")]
        public XYZJson m_dOrg;
        [JsonProperty(PropertyName = "cameraRotation")]
        public XYZRotationJson m_dCameraRotation;
        /// <summary>
        /// Readers match the key controlPostion exactly as spelled here.
        /// </summary>
        [JsonProperty(PropertyName = "controlPostion")] //嵌套临时添加
        public XYZJson m_dControlPostion;

        [JsonProperty(PropertyName = "selectedElements")]
        public List<string> m_listSelEle;           //选中的构件ID列表
        [JsonProperty(PropertyName = "hiddenElements")]
        public List<string> m_listHidEle;           //隐藏的构件ID列表
        [JsonProperty(PropertyName = "isolatedElements")]
        public List<string> m_listIsolateEle;       //隔离的构件ID列表
        [JsonProperty(PropertyName = "commentsPosition")]
        public XYZJson m_dCommentsPosition;                 //视点对应的标注位置
        [JsonProperty(PropertyName = "commentsDescription")]
        public string m_strCommentsDescription;     //视点对应的标注信息（可能一个视点对应多个标注，临时规定一个视点对应一个标注）
        [JsonProperty(PropertyName = "commentsid")]
        public string m_strCommentsID;              //视点对应的标注ID（可能一个视点对应多个标注，临时规定一个视点对应一个标注）
    };

    public struct MarkUp
    {
        [JsonProperty(PropertyName = "lableid")]
        public string m_strLableid;
        [JsonProperty(PropertyName = "description")]
        public string m_strDes;
        /// <summary>
        /// This position is a double array, so it is written as a JSON array, unlike OverrideInfo's
        /// commentsPosition, which is an object with x, y and z keys.
        /// </summary>
        [JsonProperty(PropertyName = "commentsPosition")]
        public double[] m_dCommentsPosition;
    };
}
