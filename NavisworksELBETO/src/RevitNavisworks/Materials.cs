/*
 * Material record whose color, Imp, shininess, transparency, Uf, Us, Vf, Vs and angle go to JSON
 * under short keys, while the ID and image path stay in memory.
 */
using Newtonsoft.Json;

namespace RevitNavisworks
{
    public struct Materials
    {
        [JsonProperty(PropertyName = "Col")]
        public string m_strColor;       // 材质的颜色

        [JsonProperty(PropertyName = "Imp")]
        public string m_strImp;
        [JsonIgnore]
        public string m_strImpPath;       //材质的贴图

        [JsonIgnore]
        public string m_strId;           // 材质的ID

        [JsonProperty(PropertyName = "Shi")]
        public int m_nShi;              // 材质光泽度

        [JsonProperty(PropertyName = "Tra")]
        public double m_dTransparency;  // 材质透明度

        [JsonProperty(PropertyName = "Uf")]
        public double m_dUf;

        [JsonProperty(PropertyName = "Us")]
        public double m_dUs;

        [JsonProperty(PropertyName = "Vf")]
        public double m_dVf;

        [JsonProperty(PropertyName = "Vs")]
        public double m_dVs;

        [JsonProperty(PropertyName = "Ang")]
        public double m_dAng;            //材质的旋转角度

        /// <summary>
        /// With no JsonProperty, Json.NET still writes these two public fields, under their own
        /// names m_bIsValid and m_bIsSelf.
        /// </summary>
        public bool m_bIsValid;        //材质名称和颜色是否有效

        public bool m_bIsSelf;        //是否使用自己的贴图
    };
}
