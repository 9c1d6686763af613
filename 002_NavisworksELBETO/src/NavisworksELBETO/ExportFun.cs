namespace NavisworksELBETO
{
  using Autodesk.Navisworks.Api;
  using Autodesk.Navisworks.Api.Interop.ComApi;
  using Newtonsoft.Json;
  using RevitNavisworks;
  using RevitNavisworksCLR;
  using System.Collections.Generic;
  using System.IO;
  using System.Windows.Forms;

  /// <summary>
  /// Holds the state of one export: the document, its units, the viewpoint render style, the
  /// gathered materials and the geometry callback listener.
  /// </summary>
  internal class ExportFun
  {
    public ExportSetData m_ExportSetData;
    private CallbackGeomListener m_callbkListener;
    private Document m_doc;
    private Dictionary<string, string> m_dicLzCat;
    private List<Materials> m_listAllMaterials;
    public int m_nSjwNumMax;
    private Units m_Units;
    private ViewpointRenderStyle m_viewpointRenderStyle;
    public StreamWriter m_swTime;

    public ExportFun(Autodesk.Navisworks.Api.Document doc)
    {
    }

    /// <summary>
    /// Value type, so copies carry both face fields independently.
    /// </summary>
    public struct tempres
    {
      public int face1;
      public int face2;
    }
  }
}
