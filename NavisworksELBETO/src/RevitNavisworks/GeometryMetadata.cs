/*
 * GeometryData holds one raw mesh in arrays. The other structs form the geometry index written to
 * JSON, nesting category, then type groups, then element instances, then per-piece entries with
 * material ID, transforms, types and section boxes. The Materials values, file names and category
 * names marked JsonIgnore stay in memory, so the JSON refers to materials by Mid alone.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RevitNavisworks
{
    /// <summary>
    /// Its arrays are references, so copies of a GeometryData share the same vertex, index and
    /// normal arrays.
    /// </summary>
    public struct GeometryData
    {
        public int m_nNum;              //顶点数
        public float[] m_Vertices;      //顶点坐标
        public int[] m_Indices;         //顶点索引
        public int m_nTrangleCount;     //三角形个数
        public float[] m_Normals;      //顶点法向量
    }

    public struct GeometryMetadataCategory
    {
        [JsonProperty(PropertyName = "Cdn")]
        public string m_strCategoryName;
        [JsonProperty(PropertyName = "Gfn")]
        public string m_strGeometryFilename;        //整个类型的几何数据文件

        [JsonProperty(PropertyName = "Group")]
        public List<GeometryMetadataSymbol> m_listGmSym;      //3D引用替换 族类型列表
    }

    //族类型
    public struct GeometryMetadataSymbol
    {
        [JsonProperty(PropertyName = "Scdn")]           //族类型的全名称：族名(族文件名)-类型
        public string m_strName;
        [JsonProperty(PropertyName = "Mid")]
        public string m_strMaterialId;                //族类型材质ID

        [JsonProperty(PropertyName = "Eles")]
        public List<GeometryMetadataElement> m_listGmEle;      //构件实例

        [JsonIgnore]
        public Materials m_Materials;
    }

    public struct GeometryMetadataElement
    {
        [JsonProperty(PropertyName = "Id")]
        public string m_strId;           //构件ID

        /// <summary>
        /// Json.NET writes this dictionary as an object whose property names are its keys. Keys are
        /// unique: assigning a second piece to an existing key through the indexer replaces the
        /// first, and Add throws.
        /// </summary>
        [JsonProperty(PropertyName = "Subcid")]
        public Dictionary<string, GeometryMetadataMat> m_dicGmMat;       //构件或者独立几何数据，每个构件可以由多个几何数据
    }

    /// <summary>
    /// Only Mid, Trs, Etp, Stp and SecBox reach the JSON; the file name, the Materials copy and the
    /// category name stay in memory.
    /// </summary>
    public struct GeometryMetadataMat
    {
        [JsonIgnore]
        public string m_strCtmName;      // 构件或事独立几何数据的ctm文件的目录+文件名 相对于几何数据数据文件名（自己生成的名字）
        [JsonProperty(PropertyName = "Mid")]
        public string m_strMaterialId;   // Materials类的ID号

        [JsonProperty(PropertyName = "Trs")]
        public List<string> m_listTransform;

        [JsonProperty(PropertyName = "Etp")]
        public string m_strEntType;
        [JsonProperty(PropertyName = "Stp")]
        public string m_strSysType;
        [JsonProperty(PropertyName = "SecBox")]
        public List<SecBoxData> m_listSecBox;

        [JsonIgnore]
        public Materials m_Materials;
        [JsonIgnore]
        public string m_strCategory;       // 族类型名称 和 族类型全名称“族类型名称(族文件名)”一样
    }

    public struct SecBoxData
    {
        [JsonProperty(PropertyName = "Secmin")]
        public double[] m_Secmin;
        [JsonProperty(PropertyName = "Secmax")]
        public double[] m_Secmax;
    };
}
