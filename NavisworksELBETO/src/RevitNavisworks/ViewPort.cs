/*
 * ViewPort describes one viewpoint entry by ID, name, the camera, override and markup file names,
 * parent ID and folder flag, plus creator and time data. XYZRotationJson and XYZJson map a
 * rotation and a point to the _x, _y, _z, _order and x, y, z keys.
 */
using System;
using Newtonsoft.Json;

namespace RevitNavisworks
{
    /// <summary>
    /// There are no JSON attributes here, so if Json.NET writes a ViewPort, its keys are the field
    /// names.
    /// </summary>
    public struct ViewPort
    {
        public string m_strID;  //视点的ID，临时在视点的imges json文件里创建的
        public string m_strName;    //视点的名称
        public string m_strCameraJsonName;  //视点Camera json文件名
        public string m_strParentId;    //视点父ID
        public bool m_IsFolder;         //是否是文件夹
        public string m_strSnapImage;   //视点图片
        public bool m_IsOriginExport;

        public bool m_IsDefault;

        //跟BMWeb交换的Json结构字段
        public string m_strOverride;        //视点的Override json文件名
        public string m_strCreateor;        //创建者
        /// <summary>
        /// An unassigned DateTime holds DateTime.MinValue.
        /// </summary>
        public DateTime m_CreateorTime;     //创建时间
        public string m_strMarkUp;          //视点标注的json文件名
        public string m_strMarkUpBy;        //视点标注的创建者
        public DateTime m_MarkUpTime;       //视点标注的创建时间
    };

    public struct XYZRotationJson
    {
        [JsonProperty(PropertyName = "_x")]
        public double m_dx;
        [JsonProperty(PropertyName = "_y")]
        public double m_dy;
        [JsonProperty(PropertyName = "_z")]
        public double m_dz;
        [JsonProperty(PropertyName = "_order")]
        public string m_strOrder;
    };

    public struct XYZJson
    {
        [JsonProperty(PropertyName = "x")]
        public double m_dx;
        [JsonProperty(PropertyName = "y")]
        public double m_dy;
        [JsonProperty(PropertyName = "z")]
        public double m_dz;
    };
}
