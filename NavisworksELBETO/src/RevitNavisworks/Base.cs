/*
 * BaseInfo is the header of an exported model, written with Json.NET: identity, creator and
 * creation time, related file paths, a base matrix, a description, a coordinate name and offsets.
 * Each JsonProperty sets the key that readers match, and the nested structs become nested JSON
 * objects.
 */
using Newtonsoft.Json;

namespace RevitNavisworks
{
    /// <summary>
    /// CoordStrParam and OffsetParam are structs, so they are always present in the JSON, with null
    /// strings and zero numbers when never set.
    /// </summary>
    public struct BaseInfo
    {
        [JsonProperty(PropertyName = "Id", Order = 1)]
        public string m_strId;

        [JsonProperty(PropertyName = "Name", Order = 1)]
        public string m_strName;

        /// <summary>
        /// Readers match the key CreatBySoftware as spelled, not the field name, so the key must
        /// stay unchanged if the field is renamed.
        /// </summary>
        [JsonProperty(PropertyName = "CreatBySoftware", Order = 1)]
        public string m_strCreateBySoftware;

        [JsonProperty(PropertyName = "SchemaVersion", Order = 1)]
        public string m_strSchemaVersion;

        [JsonProperty(PropertyName = "CreatTime", Order = 1)]
        public string m_strCreatTime;

        [JsonProperty(PropertyName = "Url", Order = 1)]
        public string m_strUrl;

        /// <summary>
        /// Without an Order, Json.NET sorts this member as -1, so Basematrix is written before
        /// every Order 1 member, and those keep their declaration order.
        /// </summary>
        [JsonProperty(PropertyName = "Basematrix")]
        public double[] m_BaseMatrix;

        [JsonProperty(PropertyName = "Dbpath", Order = 1)]
        public string m_strDbpath;

        [JsonProperty(PropertyName = "Etpath", Order = 1)]
        public string m_strEtpath;

        [JsonProperty(PropertyName = "Gpath", Order = 1)]
        public string m_strGpath;

        [JsonProperty(PropertyName = "Ipath", Order = 1)]
        public string m_strIpath;

        [JsonProperty(PropertyName = "Epath", Order = 1)]
        public string m_strEpath;

        [JsonProperty(PropertyName = "Cpath", Order = 1)]
        public string m_strCpath;
        
        [JsonProperty(PropertyName = "Desc", Order = 1)]
        public string m_strDesc;

        [JsonProperty(PropertyName = "CoordStrParam", Order = 1)]
        public CoordStrParam m_CoordStrParam;

        [JsonProperty(PropertyName = "OffsetParam", Order = 1)]
        public OffsetParam m_OffsetParam;
    };

    public struct CoordStrParam
    {
        [JsonProperty(PropertyName = "BaseCoordName", Order = 1)]
        public string m_strBaseCoordName;
    };

    public struct OffsetParam
    {
        [JsonProperty(PropertyName = "BaseCoordX", Order = 1)]
        public double m_dBaseCoordX;

        [JsonProperty(PropertyName = "BaseCoordY", Order = 1)]
        public double m_dBaseCoordY;

        [JsonProperty(PropertyName = "BaseLevel", Order = 1)]
        public double m_dBaseLevel;

        [JsonProperty(PropertyName = "BaseCoordAngle", Order = 1)]
        public double m_dBaseCoordAngle;
    };
}
