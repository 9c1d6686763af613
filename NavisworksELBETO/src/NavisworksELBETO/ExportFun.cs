/*
 * Writes a document out as JSON files in the configured output folder: an element tree, one
 * geometry file per category, a geometry metadata index, a material table, one camera file per
 * chosen viewpoint, a viewport list and a BaseInfo header that names the other files. MyDoExport
 * drives the whole pass. For each element it calls ExportElement, which runs a
 * CallbackGeomListener over every fragment, turns its triangles into GeometryData through
 * ToGeometryData and takes the element's material from GetMaterials. Materials collect in a shared
 * list during the geometry pass, so the material table can only be written after that pass.
 */
namespace NavisworksELBETO
{
  using Autodesk.Navisworks.Api;
  using Autodesk.Navisworks.Api.Interop.ComApi;
  using Newtonsoft.Json;
  using RevitNavisworks;
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Windows.Forms;

  internal class ExportFun
  {
    public ExportSetData m_ExportSetData;
    /// <summary>
    /// Replaced for every fragment in ExportElement; holds the vertices, per-material index lists
    /// and transform of the fragment being read.
    /// </summary>
    private CallbackGeomListener m_callbkListener;
    private Document m_doc;
    /// <summary>
    /// Category lookup passed to the element tree builder at the start of each export.
    /// </summary>
    private Dictionary<string, string> m_dicLzCat;
    /// <summary>
    /// Every distinct material met so far, filled by GetMaterials and written as Materials.json; it
    /// is reset at the start of each export.
    /// </summary>
    private List<Materials> m_listAllMaterials;
    public int m_nSjwNumMax;
    /// <summary>
    /// Document units, set at the start of each export; ExportElement and ToGeometryData use them
    /// to turn lengths into metres.
    /// </summary>
    private Units m_Units;
    private ViewpointRenderStyle m_viewpointRenderStyle;
    public StreamWriter m_swTime;

    public ExportFun(ExportSetData exportSetData)
    {
      m_ExportSetData = exportSetData;
    }

    /// <summary>
    /// Exports the document into strOutputPath: the element tree, per category the geometry
    /// metadata and the geometry data taken triangle by triangle from each element's fragments,
    /// the materials, the chosen viewpoints' cameras, and a BaseInfo header naming those files.
    /// Lengths are in metres.
    /// </summary>
    public void MyDoExport(Document doc)
    {
      // These fields must be set before the geometry loop, since ExportElement, GetMaterials and
      // ToGeometryData read them.
      m_doc = doc;
      m_Units = doc.Units;
      m_dicLzCat = NavisworksApplication.GetLzCat();
      m_listAllMaterials = new List<Materials>();
      string strOutputPath = m_ExportSetData.strOutputPath;
      Directory.CreateDirectory(strOutputPath);

      List<ModelItemData> listModelItemData = null;
      // Fills listModelItemData through the ref argument, and that list drives the whole geometry
      // pass below.
      ElementsTree elementsTree = CNavisWorksFun.GetElementsTree(m_dicLzCat, NavisworksApplication.GetLzProperty(), ref listModelItemData);
      m_ExportSetData.m_ElementsTree = elementsTree;
      m_ExportSetData.m_listModelItemData = listModelItemData;
      ModelJSONConvert.WriteJson(Path.Combine(strOutputPath, ElementsTreeFile), ModelJSONConvert.ToJsonTree(elementsTree, doc));

      // Inserts leave null entries in the element data.
      List<GeometryMetadataCategory> listCategory = new List<GeometryMetadataCategory>();
      foreach (var category in listModelItemData.Where(d => null != d).GroupBy(d => d.m_strCategoryName))
      {
        // Geometry files are numbered by category order starting at 1, so the third category
        // writes Geometry_3.json.
        GeometryMetadataCategory gmCategory = new GeometryMetadataCategory
        {
          m_strCategoryName = category.Key,
          m_strGeometryFilename = $"Geometry_{listCategory.Count + 1}.json",
          m_listGmSym = new List<GeometryMetadataSymbol>(),
        };
        // Shared by every element of the category, so all their pieces land in one file keyed by
        // piece name.
        Dictionary<string, GeometryData> dicGeometry = new Dictionary<string, GeometryData>();
        foreach (var symbol in category.GroupBy(d => d.m_strProperty))
        {
          GeometryMetadataSymbol gmSymbol = new GeometryMetadataSymbol { m_strName = symbol.Key, m_listGmEle = new List<GeometryMetadataElement>() };
          foreach (ModelItemData modelItemData in symbol)
          {
            gmSymbol.m_listGmEle.Add(ExportElement(modelItemData, dicGeometry));
          }
          // Takes the first material id among all pieces of the symbol's elements, or null when
          // none of them yielded any triangles.
          gmSymbol.m_strMaterialId = gmSymbol.m_listGmEle.SelectMany(e => e.m_dicGmMat.Values).Select(m => m.m_strMaterialId).FirstOrDefault();
          gmCategory.m_listGmSym.Add(gmSymbol);
        }
        ModelJSONConvert.WriteJson(Path.Combine(strOutputPath, gmCategory.m_strGeometryFilename), dicGeometry);
        listCategory.Add(gmCategory);
      }
      ModelJSONConvert.WriteJson(Path.Combine(strOutputPath, GeometryMetadataFile), listCategory);
      // ToDictionary throws on a repeated id; GetMaterials adds each id only once, which keeps the
      // keys distinct.
      ModelJSONConvert.WriteJson(Path.Combine(strOutputPath, MaterialsFile), m_listAllMaterials.ToDictionary(m => m.m_strId));

      List<ViewPort> listViewPort = new List<ViewPort>();
      // A null viewpoint list exports no cameras and writes an empty ViewPort.json.
      foreach (ViewData viewData in m_ExportSetData.m_listView3D ?? new List<ViewData>())
      {
        // First throws when no camera carries the viewpoint's file name, which stops the export
        // before ViewPort.json and BaseInfo.json are written.
        Camera camera = m_ExportSetData.m_Camera.First(c => c.m_strCameraJsonName == viewData.m_strCameraJsonName);
        ModelJSONConvert.WriteJson(Path.Combine(strOutputPath, camera.m_strCameraJsonName), camera);
        listViewPort.Add(new ViewPort
        {
          m_strID = camera.m_strID,
          m_strName = viewData.m_strName,
          m_strCameraJsonName = camera.m_strCameraJsonName,
          m_IsDefault = viewData.m_bIsDefault,
          m_CreateorTime = DateTime.Now,
        });
      }
      ModelJSONConvert.WriteJson(Path.Combine(strOutputPath, ViewPortFile), listViewPort);

      // Text that does not parse counts as 0, e.g. model X "1500.5" with project X "abc" gives an
      // offset of 1500.5.
      Func<string, double> coordinate = s => double.TryParse(s, out double d) ? d : 0;
      ModelJSONConvert.WriteJson(Path.Combine(strOutputPath, BaseInfoFile), new BaseInfo
      {
        m_strId = Guid.NewGuid().ToString(),
        m_strName = doc.Title,
        m_strCreateBySoftware = "NavisworksELBETO " + CNavisWorksFun.GetVerStr(),
        m_strSchemaVersion = "1.0",
        m_strCreatTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
        m_BaseMatrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 },
        m_strDbpath = Path.Combine(Properties.Task.Default.strAssetPath, Properties.Task.Default.strModeTransPath),
        m_strEtpath = ElementsTreeFile,
        m_strGpath = GeometryMetadataFile,
        m_strIpath = MaterialsFile,
        m_strCpath = ViewPortFile,
        m_OffsetParam = new OffsetParam
        {
          m_dBaseCoordX = coordinate(m_ExportSetData.strModelBaseCoorX) - coordinate(m_ExportSetData.strProjectBaseCoorX),
          m_dBaseCoordY = coordinate(m_ExportSetData.strModelBaseCoorY) - coordinate(m_ExportSetData.strProjectBaseCoorY),
        },
      });
    }

    public const string ElementsTreeFile = "ElementsTree.json";
    public const string GeometryMetadataFile = "GeometryMetadata.json";
    public const string MaterialsFile = "Materials.json";
    public const string ViewPortFile = "ViewPort.json";
    public const string BaseInfoFile = "BaseInfo.json";

    /// <summary>
    /// One element's geometry: each fragment's triangles, grouped by material, become a geometry
    /// piece named "id_n" with the fragment's transform.
    /// </summary>
    private GeometryMetadataElement ExportElement(ModelItemData modelItemData, Dictionary<string, GeometryData> dicGeometry)
    {
      GeometryMetadataElement gmElement = new GeometryMetadataElement { m_strId = modelItemData.m_strTypeID, m_dicGmMat = new Dictionary<string, GeometryMetadataMat>() };
      Materials materials = GetMaterials(modelItemData.m_ModelItem);
      // Turns the managed item into a COM path so that its fragments can be walked one by one.
      InwOaPath oPath = (InwOaPath)NavisAppActions.OawPath.GenerateFromModelItem(modelItemData.m_ModelItem);
      foreach (InwOaFragment3 oFragment in oPath.Fragments())
      {
        // A fresh listener per fragment keeps earlier fragments' vertices and indices out;
        // triangles start under the item's own material id.
        m_callbkListener = new CallbackGeomListener { m_strMatID = materials.m_strId, m_materials = materials, m_Units = m_Units };
        oFragment.GenerateSimplePrimitives(nwEVertexProperty.eNORMAL | nwEVertexProperty.eTEX_COORD, m_callbkListener);
        // The transform is read after the primitives are generated and applies to every piece this
        // fragment yields.
        m_callbkListener.m_strTran = CNavisWorksFun.GetTransFormTT(oFragment.GetLocalToWorldMatrix(), m_Units, m_doc);
        foreach (KeyValuePair<string, FragmentGeometry> fragment in m_callbkListener.m_dic)
        {
          // Numbering runs across all fragments of the element: two fragments with one material
          // each give "X_1" and "X_2".
          string strName = $"{modelItemData.m_strTypeID}_{gmElement.m_dicGmMat.Count + 1}";
          // Each piece gets the listener's full vertex list together with only its own material's
          // indices.
          dicGeometry[strName] = ToGeometryData(m_callbkListener.m_listPtTexCoords, fragment.Value.m_ListIndex);
          gmElement.m_dicGmMat[strName] = new GeometryMetadataMat
          {
            m_strCtmName = strName,
            m_strMaterialId = fragment.Key,
            m_listTransform = m_callbkListener.m_strTran.Split(';').ToList(),
            m_strEntType = modelItemData.m_strCategoryName,
            m_strSysType = modelItemData.m_strCategory,
            m_listSecBox = new List<SecBoxData>(),
          };
        }
      }
      return gmElement;
    }

    /// <summary>
    /// Vertices in metres, the listener's indices, and per vertex the normalised sum of the normals
    /// of the triangles it belongs to.
    /// </summary>
    private GeometryData ToGeometryData(List<PtTexCoords> listPt, List<int> listIndex)
    {
      XYZ[] normals = new XYZ[listPt.Count];
      // Indices are read in threes; a trailing incomplete group is skipped, e.g. 7 indices give
      // two triangles and index 6 is ignored.
      for (int i = 0; i + 2 < listIndex.Count; i += 3)
      {
        XYZ p0 = listPt[listIndex[i]].pt;
        // The face normal comes from the cross product of two edges and is normalised, so each
        // triangle adds equally whatever its area.
        XYZ normal = XYZ.Cross(listPt[listIndex[i + 1]].pt - p0, listPt[listIndex[i + 2]].pt - p0).normalize();
        for (int k = i; k < i + 3; k++)
        {
          XYZ n = normals[listIndex[k]];
          normals[listIndex[k]] = new XYZ(n.X + normal.X, n.Y + normal.Y, n.Z + normal.Z);
        }
      }
      return new GeometryData
      {
        m_nNum = listPt.Count,
        m_Vertices = listPt.SelectMany(p => new[] { p.pt.X.UnitToM(m_Units), p.pt.Y.UnitToM(m_Units), p.pt.Z.UnitToM(m_Units) }).ToArray(),
        m_Indices = listIndex.ToArray(),
        m_nTrangleCount = listIndex.Count / 3,
        m_Normals = normals.SelectMany(n => { XYZ u = n.normalize(); return new[] { u.X, u.Y, u.Z }; }).ToArray(),
      };
    }

    /// <summary>
    /// The element's colour and transparency as a material, kept once per colour.
    /// </summary>
    private Materials GetMaterials(ModelItem modelItem)
    {
      System.Drawing.Color color = modelItem.Geometry.ActiveColor;
      double dTransparency = modelItem.Geometry.ActiveTransparency;
      // E.g. colour (255, 128, 0) at transparency 0.5 gives Mat_FF8000_50; transparency is
      // truncated to whole percent, so 0.331 and 0.339 share one id and keep the first value seen.
      string strId = $"Mat_{color.R:X2}{color.G:X2}{color.B:X2}_{(int)(dTransparency * 100)}";
      Materials materials = m_listAllMaterials.FirstOrDefault(m => m.m_strId == strId);
      // A miss shows up as a null id on the FirstOrDefault result.
      if (null == materials.m_strId)
      {
        materials = new Materials
        {
          m_strId = strId,
          m_strColor = $"#{color.R:X2}{color.G:X2}{color.B:X2}",
          m_dTransparency = dTransparency,
          m_dUs = 1,
          m_dVs = 1,
          m_bIsValid = true,
        };
        m_listAllMaterials.Add(materials);
      }
      return materials;
    }

    public struct tempres
    {
      public int face1;
      public int face2;
    }
  }
}
