using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Navisworks.Api;
using NavisworksELBETO;
using Newtonsoft.Json;

namespace RevitNavisworks
{
    /// <summary>
    /// The plug-in's settings files in its Resources folder, and the model JSON read back.
    /// </summary>
    public static class NavisworksApplication
    {
        /// <summary>
        /// "name:category" lines mapping disciplines, system types and categories to export categories.
        /// </summary>
        public const string LzCatFile = "LzCat.txt";

        /// <summary>
        /// The properties the export reads, each a text with the category and name it is found under.
        /// </summary>
        public const string LzPropertyFile = "LzProperty.json";

        public static Dictionary<string, string> GetLzCat()
        {
            return CNavisWorksFun.GetLzCat(LzCatFile);
        }

        public static List<LzProperty> GetLzProperty()
        {
            string strPath = System.Windows.Forms.Application.StartupPath + @"\Resources\" + LzPropertyFile;
            return JsonConvert.DeserializeObject<List<LzProperty>>(File.ReadAllText(strPath));
        }

        /// <summary>
        /// Reads the model JSON back: one ModelItemData per node of its element tree, the node's place
        /// in the tree kept in m_strPathArrayData as "model file|0.1.2". The settings files come too.
        /// </summary>
        public static void ParseNWD(string strJsonPath, Document doc, ref List<ModelItemData> listModelItemData
                                    , ref Dictionary<string, string> dicProperty, ref List<LzProperty> listPro)
        {
            dicProperty = GetLzCat();
            listPro = GetLzProperty();
            ElementsTree root = JsonConvert.DeserializeObject<ElementsTree>(File.ReadAllText(strJsonPath));
            AddModelItemData(root, "0", doc.FileName, listModelItemData);
        }

        private static void AddModelItemData(ElementsTree node, string strPath, string strFile, List<ModelItemData> listModelItemData)
        {
            listModelItemData.Add(new ModelItemData
            {
                m_strTypeID = node.m_strID,
                m_strDisplayName = node.m_strText,
                m_nType = node.m_bIsEle ? 1 : 5,
                m_strPathArrayData = strFile + "|" + strPath,
            });
            for (int i = 0; i < node.m_listEleTreeCid.Count; i++)
            {
                AddModelItemData(node.m_listEleTreeCid[i], strPath + "." + i, strFile, listModelItemData);
            }
        }

        /// <summary>
        /// Builds the element tree again from the data ParseNWD read, parents before children; a
        /// root name that is not empty replaces the root's text.
        /// </summary>
        public static ElementsTree ConverTo_TransData(List<ModelItemData> listModelItemData, Dictionary<string, string> dicProperty
                                                      , List<LzProperty> listPro, string strRootName)
        {
            Dictionary<string, ElementsTree> dicNode = new Dictionary<string, ElementsTree>();
            ElementsTree root = null;
            foreach (ModelItemData modelItemData in listModelItemData)
            {
                string strPath = modelItemData.m_strPathArrayData.Split('|').Last();
                ElementsTree node = new ElementsTree
                {
                    Xh = modelItemData.m_strTypeID,
                    m_strText = modelItemData.m_strDisplayName,
                    m_bIsEle = modelItemData.m_nType == 1,
                    ModelItemData = modelItemData,
                    ChildrenModelItemData = new List<ModelItemData> { modelItemData },
                };
                dicNode[strPath] = node;
                int nDot = strPath.LastIndexOf('.');
                if (nDot < 0)
                {
                    root = node;
                    continue;
                }
                node.ParentElementsTree = dicNode[strPath.Substring(0, nDot)];
                node.ParentElementsTree.ChildrenElementsTree.Add(node);
            }
            if (null != root && !string.IsNullOrEmpty(strRootName))
            {
                root.m_strText = strRootName;
            }
            return root;
        }
    }

    public static class ModelJSONConvert
    {
        /// <summary>
        /// Writes the model JSON, the element tree of the document, to outputPath\assetPath\modeTransPath.
        /// </summary>
        public static bool GetModelJSON(string strAssetPath, string strModeTransPath, Document doc, string strOutputPath)
        {
            try
            {
                List<ModelItemData> listModelItemData = null;
                ElementsTree elementsTree = CNavisWorksFun.GetElementsTree(NavisworksApplication.GetLzCat(), NavisworksApplication.GetLzProperty(), ref listModelItemData);
                WriteJson(Path.Combine(strOutputPath, strAssetPath, strModeTransPath), ToJsonTree(elementsTree, doc));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Fills what the JSON tree shows of each node: its id ("0" for the root), its text, whether it is an element, and its
        /// bounding sphere and box in metres (box: min x, max x, min y, min z).
        /// </summary>
        public static ElementsTree ToJsonTree(ElementsTree node, Document doc)
        {
            node.m_strID = node.m_strID ?? "0";
            node.m_strText = null != node.ModelItem ? node.ModelItem.DisplayName : (node.m_strText ?? doc.Title);
            ModelItemData modelItemData = node.ModelItemData ?? node.ChildrenModelItemData?.FirstOrDefault();
            node.m_bIsEle = null != modelItemData && modelItemData.m_nType == 1;
            BoundingBox3D box = null != node.ModelItem ? node.ModelItem.BoundingBox() : null;
            if (null != box && !box.IsEmpty)
            {
                Point3D min = box.Min, max = box.Max, center = box.Center;
                double dx = max.X - min.X, dy = max.Y - min.Y, dz = max.Z - min.Z;
                node.m_sphere = new double[] { center.X.UnitToM(doc.Units), center.Y.UnitToM(doc.Units), center.Z.UnitToM(doc.Units),
                                               (System.Math.Sqrt(dx * dx + dy * dy + dz * dz) / 2).UnitToM(doc.Units) };
                node.m_box = new double[] { min.X.UnitToM(doc.Units), max.X.UnitToM(doc.Units), min.Y.UnitToM(doc.Units), min.Z.UnitToM(doc.Units) };
            }
            foreach (ElementsTree child in node.ChildrenElementsTree)
            {
                ToJsonTree(child, doc);
            }
            return node;
        }

        public static void WriteJson(string strPath, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllText(strPath, JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }
}
