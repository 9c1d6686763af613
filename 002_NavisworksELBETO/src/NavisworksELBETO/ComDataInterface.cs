using System.Collections.Generic;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.DocumentParts;
using Newtonsoft.Json;
using RevitNavisworks;
using SourceGrid.Cells;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace NavisworksELBETO
{
    /// <summary>
    /// Pairs a position with its texture coordinate, each held in a full XYZ.
    /// </summary>
    public struct PtTexCoords
    {
        public XYZ m_pt;
        public XYZ m_TexCoords;
    }

    /// <summary>
    /// One exported piece of geometry; m_nTrangleCnt is expected to equal m_ListIndex.Count / 3,
    /// for example 12 triangles need 36 indices.
    /// </summary>
    public struct FragmentGeometry
    {
        public int m_nTrangleCnt;       //面片数量
        /// <summary>
        /// For n vertices this list holds 3n floats, and m_Normals matches it in length and order.
        /// </summary>
        public List<float> m_Points;    //顶点坐标(浮点数，按照x,y,z的顺序存储，需要乘以坐标矩阵)
        public List<float> m_Normals;    //顶点法向量
        public List<int> m_ListIndex;   //面片索引顶点，每个面片三个顶点索引，逆时针顺序
        public List<float> m_listUV;
        public string m_strCtmName;
        public Materials m_materials;

        public string m_strMatID;
        public string m_strTran;

        public string m_strMatIDXuhao;
    };

    /// <summary>
    /// Describes one model item being exported, with its properties grouped by group name in
    /// m_dicProperty.
    /// </summary>
    public struct ModelItemData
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

        /// <summary>
        /// When m_bIsHasSyS is false, the system fields below are not expected to be filled.
        /// </summary>
        public bool m_bIsHasSyS;
        public string m_strSysType;
        public string m_strSysTypeAll;
        public List<string> m_listSysName;
        public List<string> m_listSysType;
    }

    public struct LzProperty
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
    }

    // 导出设置
    public struct ExportSetData
    {
        public bool m_bIsExportSx;                                      //是否导出隧道的isx文件
        public string m_strPath;                                        //文件导出路径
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
    }
}
