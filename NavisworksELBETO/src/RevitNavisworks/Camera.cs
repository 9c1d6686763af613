/*
 * Camera is one viewpoint's camera in the JSON exchange format. It carries a projection flag,
 * distances, offsets, extents, scale, origin and direction vectors, plus clipping and section
 * bounds, each under the short key in its JsonProperty.
 */
using Newtonsoft.Json;

namespace RevitNavisworks
{
    public struct Camera
    {
        #region 跟BMWeb交换的Json结构字段
        /// <summary>
        /// JsonIgnore keeps the camera's file name out of the JSON, so the name is lost when a
        /// Camera is read back from its file.
        /// </summary>
        [JsonIgnore]
        public string m_strCameraJsonName;      //视点的Camera json文件名

        [JsonProperty(PropertyName = "ID")]
        public string m_strID;

        [JsonProperty(PropertyName = "Name")]
        public string m_strName;

        [JsonProperty(PropertyName = "Pers")]
        public bool m_bIsPers;

        [JsonProperty(PropertyName = "Fd")]
        public double m_dFd;

        [JsonProperty(PropertyName = "Nd")]
        public double m_dNd;

        [JsonProperty(PropertyName = "Td")]
        public double m_dTd;

        [JsonProperty(PropertyName = "Roff")]
        public double m_dROff;

        [JsonProperty(PropertyName = "Uoff")]
        public double m_dUOff;

        [JsonProperty(PropertyName = "Hext")]
        public double m_dHext;

        [JsonProperty(PropertyName = "Vext")]
        public double m_dVext;

        /// <summary>
        /// The array members are references, so copying a Camera shares them: setting m_dOrg[0] on
        /// a copy changes the original too. Unassigned arrays stay null.
        /// </summary>
        [JsonProperty(PropertyName = "Org")]
        public double[] m_dOrg;

        [JsonProperty(PropertyName = "Vdir")]
        public double[] m_Vdir;

        [JsonProperty(PropertyName = "Udir")]
        public double[] m_Udir;

        [JsonProperty(PropertyName = "Rdir")]
        public double[] m_Rdir;

        [JsonProperty(PropertyName = "Scale")]
        public double m_dScale;

        [JsonProperty(PropertyName = "Crpatv")]
        public bool m_bIsCrpatv;

        [JsonProperty(PropertyName = "Crpvbl")]
        public bool m_bIsCrpvbl;

        [JsonProperty(PropertyName = "Crpmin")]
        public double[] m_Crpmin;

        [JsonProperty(PropertyName = "Crpmax")]
        public double[] m_Crpmax;

        [JsonProperty(PropertyName = "Secmin")]
        public double[] m_Secmin;

        [JsonProperty(PropertyName = "Secmax")]
        public double[] m_Secmax;

        [JsonProperty(PropertyName = "Secorg")]
        public double[] m_Secorg;

        [JsonProperty(PropertyName = "Secxdir")]
        public double[] m_Secxdir;

        [JsonProperty(PropertyName = "Secydir")]
        public double[] m_Secydir;

        [JsonProperty(PropertyName = "Seczdir")]
        public double[] m_Seczdir;
        #endregion
    };
}
