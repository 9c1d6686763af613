/*
 * Defines the in-memory records that an export from an open Navisworks document is built from:
 * triangle geometry per fragment, per-item identity, category, level and property data, view
 * points, and the export settings that gather them together. ExportSetData holds the lists,
 * dictionaries, paths and images of one export. The single static instance in ExportSetData_Common
 * is where the plug-in's commands share it. OutputData derives the output folder and the model
 * JSON path from the document's file name, then writes the project information and coordinates
 * into that folder as ProjectInfo.json. It is the one method in this file that fills strOutputPath
 * and strNWDJSONPath.
 */
using System;
using System.Collections.Generic;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.DocumentParts;
using Newtonsoft.Json;
using RevitNavisworks;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace NavisworksELBETO
{
    /// <summary>
    /// Both members are single-precision XYZ values, so a texture coordinate is carried in the same
    /// three-component type as the point it belongs to.
    /// </summary>
    public struct PtTexCoords
    {
        public XYZ pt;
        public XYZ texCoords;
    }

    /// <summary>
    /// One mesh piece stored in flat lists: vertex k's coordinates sit at m_Points[3k], [3k+1] and
    /// [3k+2], and triangle t uses the vertex indices at m_ListIndex[3t] to [3t+2], so a fragment
    /// of 2 triangles holds 6 index entries. The lists start empty, so Add works on a new instance
    /// without setup.
    /// </summary>
    public class FragmentGeometry
    {
        public int m_nTrangleCnt;       //面片数量
        public List<float> m_Points = new List<float>();    //顶点坐标(浮点数，按照x,y,z的顺序存储，需要乘以坐标矩阵)
        public List<float> m_Normals = new List<float>();    //顶点法向量
        public List<int> m_ListIndex = new List<int>();   //面片索引顶点，每个面片三个顶点索引，逆时针顺序
        public List<float> m_listUV = new List<float>();
        public List<XYZ> vUv = new List<XYZ>();         //每个顶点的贴图坐标
        public string m_strCtmName;
        /// <summary>
        /// Materials is a struct, so this field keeps its own copy; changing a Materials variable
        /// after assigning it here leaves this field unchanged.
        /// </summary>
        public Materials m_materials;

        public string m_strMatID;
        public string m_strTran;

        public string m_strMatIDXuhao;
    };

    /// <summary>
    /// Links one ModelItem to the identity, category, level and property data exported for it;
    /// every field is null or zero until filled.
    /// </summary>
    public class ModelItemData
    {
        public ModelItem m_ModelItem;
        public string m_strID;
        public string m_strPathArrayData; //rvt模型文件路径 + ModelItem在节点树中的索引。
        public string m_strCategoryName;
        public string m_strLzCat;
        public string m_strLevelName;
        public string m_strLevelID;
        public double m_dLevel;
        public string m_strDocName;
        public List<ModelItem> m_listModelItem;
        public Dictionary<string, List<ElementProperty>> m_dicProperty;
        public string m_strTypeID;                      //元素ID号
        public int m_nType;                             //1 构件，5 组件
        public string m_strCategoryTreeName;            //专业或系统类型(映射后)，元素树的分类
        public string m_strDisplayName;
        public Transform3D m_transform3D;
        public string m_strProperty;                    //类型名称
        public string m_strCategory;                    //专业或系统类型
        public Tuple<string, string> m_doubleTuple;     //(二次映射的类别, 类别)

        public bool m_bIsHasSyS;
        public string m_strSysType;
        public string m_strSysTypeAll;
        public List<string> m_listSysName;
        public List<string> m_listSysType;
    }

    public class LzProperty
    {
        public string m_strText;
        public string m_strGroup;
        public string m_strName;
        public string m_strFileSuffix;
    }

    // 视点数据
    public struct ViewData
    {
        public Viewpoint m_ViewPoint;
        public string m_strName;
        public string m_strCameraJsonName;
        public bool m_bIsDefault;
        public List<ViewData> m_listChildView;
    }

    // 导出设置
    public class ExportSetData
    {
        public bool m_bIsExportSx;                                      //是否导出隧道的isx文件
        public List<ViewData> m_listView3D; // 视点
        public string m_strPicPath;                                     //视点图片路径
        public Dictionary<string, string> m_dicPrjInfo;                 //项目信息数据
        public List<ModelItemData> m_listModelItemData;                 //几何数据
        public string m_strEleTreeJson;                                 //元素树json文件名
        public ElementsTree m_ElementsTree;                             //元素树
        public int m_nSjwNumMax;
        public Dictionary<string, string> m_dicLzCat;                   //标准构件类型字典
        public List<LzProperty> m_listPro;                              //属性参数
        public List<string> m_listProGroup;                             //属性参数分组
        public double m_dFaceJd;
        public List<string> strAlls;                                    //属性参数+族文件类型自定义字段

        public string m_strHtml;
        public string m_strUrl;

        public string strNWCName;                                       //模型名称
        public string strNWDPath;                                       //模型文件路径
        public string strOutputPath;                                    //文件导出路径
        public string strForgeData;                                     //项目配置文件
        public string strNWDJSONPath;                                   //模型JSON文件路径
        public string strModelPath;
        public string strProjectName;                                   //项目名称
        public string strUnitProjectName;                               //单位工程名称
        public string strUnitSingleName;                                //单体名称
        public string strModelBaseCoorX;                                //模型基点坐标
        public string strModelBaseCoorY;
        public string strProjectBaseCoorX;                              //项目基点坐标
        public string strProjectBaseCoorY;
        public string strChangeAfterCoorX;                              //BIM后期坐标
        public string strChangeAfterCoorY;
        public string strChangeBeforeCoorX;                             //BIM原先坐标
        public string strChangeBeforeCoorY;
        public string strMainSubModelAndFormDataPath;                   //模型、表格主子系关系数据路径

        public byte[] m_byTitle;                                        //标题图片
        public byte[] m_byExportView3DModel;                            //三维视图图片
        public List<byte[]> m_bytesExportViewMore;
        public List<RevitNavisworks.Camera> m_Camera = new List<RevitNavisworks.Camera>();   //所有视点的相机

        /// <summary>
        /// Sets up the output folder (beside the open model and named after it) and writes the
        /// entered project information and coordinates there as ProjectInfo.json.
        /// </summary>
        public void OutputData(Document doc)
        {
            // The output folder sits beside the model and takes the model's name plus _LzExport;
            // for example, a document D:\models\Site.nwd gives D:\models\Site_LzExport.
            strOutputPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(doc.FileName),
                                                   System.IO.Path.GetFileNameWithoutExtension(doc.FileName) + "_LzExport");
            // The two subpaths come from the Task settings. Path.Combine drops everything before a
            // rooted segment, so an absolute setting would replace the output folder in this path.
            strNWDJSONPath = System.IO.Path.Combine(strOutputPath, Properties.Task.Default.strAssetPath, Properties.Task.Default.strModeTransPath);
            // Builds a new dictionary from m_dicPrjInfo, or from an empty one when it is null, so
            // the shared project info is not modified. The indexer assignments then overwrite any
            // entries with the same keys, so the values entered here win. A field that was never
            // set is stored as a null value.
            Dictionary<string, string> dicData = new Dictionary<string, string>(m_dicPrjInfo ?? new Dictionary<string, string>())
            {
                ["ModelName"] = strNWCName,
                ["ProjectName"] = strProjectName,
                ["UnitProjectName"] = strUnitProjectName,
                ["UnitSingleName"] = strUnitSingleName,
                ["ModelBaseCoorX"] = strModelBaseCoorX,
                ["ModelBaseCoorY"] = strModelBaseCoorY,
                ["ProjectBaseCoorX"] = strProjectBaseCoorX,
                ["ProjectBaseCoorY"] = strProjectBaseCoorY,
                ["ChangeAfterCoorX"] = strChangeAfterCoorX,
                ["ChangeAfterCoorY"] = strChangeAfterCoorY,
                ["ChangeBeforeCoorX"] = strChangeBeforeCoorX,
                ["ChangeBeforeCoorY"] = strChangeBeforeCoorY,
            };
            // Runs after strOutputPath is recomputed above, so the file always follows the current
            // document's folder.
            RevitNavisworks.ModelJSONConvert.WriteJson(System.IO.Path.Combine(strOutputPath, "ProjectInfo.json"), dicData);
        }
    }

    /// <summary>
    /// Static holder: assigning a new ExportSetData to exportSetData replaces it for every command
    /// that reads the field afterwards.
    /// </summary>
    public static class ExportSetData_Common
    {
        /// <summary>
        /// The settings of the export in progress, shared by the plug-in's commands.
        /// </summary>
        public static ExportSetData exportSetData = new ExportSetData();
    }
}
