/*
 * A node of the element tree, written to JSON with its id, text, element flag, sphere, box and
 * children under short keys. The links to the parent, the Navisworks ModelItem, its ModelItemData
 * and the saved XML entries are JsonIgnore. As a result, the file holds only the downward Cid
 * nesting and no back-references.
 */
using System.Collections.Generic;
using Autodesk.Navisworks.Api;
using NavisworksELBETO;
using Newtonsoft.Json;

namespace RevitNavisworks
{
    public class ElementsTree
    {
        [JsonProperty(PropertyName = "Id")]
        public string m_strID;          //ModelItem的ID号

        [JsonProperty(PropertyName = "Txt")]
        public string m_strText;        // 节点在树中的名称
        
        [JsonProperty(PropertyName = "IsE")]
        public bool m_bIsEle;           //节点是否是构件（族实例）
        
        [JsonProperty(PropertyName = "sphere")]
        public double[] m_sphere;       //节点的中心坐标及半径

        [JsonProperty(PropertyName = "box")]
        public double[] m_box;          //节点对应的BoundingBox的4个坐标，X轴负向最小，X轴正向最大，Y周负向最小，Z周负向最小

        /// <summary>
        /// Starts as an empty list, so a new node can take children at once and a leaf is written
        /// with an empty Cid array.
        /// </summary>
        [JsonProperty(PropertyName = "Cid")]
        public List<ElementsTree> m_listEleTreeCid = new List<ElementsTree>();     //子节点的列表

        /// <summary>
        /// The node's number in the tree; the same thing as Id.
        /// </summary>
        [JsonIgnore]
        public string Xh { get { return m_strID; } set { m_strID = value; } }

        /// <summary>
        /// The same list as Cid.
        /// </summary>
        [JsonIgnore]
        public List<ElementsTree> ChildrenElementsTree { get { return m_listEleTreeCid; } set { m_listEleTreeCid = value; } }

        /// <summary>
        /// Adding a node to a parent's Cid list does not set this field; both links are set
        /// separately.
        /// </summary>
        [JsonIgnore]
        public ElementsTree ParentElementsTree;

        [JsonIgnore]
        public ModelItem ModelItem;

        [JsonIgnore]
        public ModelItemData ModelItemData;

        [JsonIgnore]
        public List<ModelItemData> ChildrenModelItemData;

        [JsonIgnore]
        public List<ModelItemsXmlData.SaveModelsXml> SaveModelsXml;
    };
}
