// Stand-in host side for Navisworks: opens a small JSON model file into a Document and makes it the
// active one, as Navisworks does when a model is opened.
//
// The file: { "title": "...", "units": "Millimeters", "items": [ITEM...], "viewpoints": [VIEW...] }
// ITEM: { "name", "class", "classDisplay", "hidden": bool, "insert": bool, "guid",
//         "color": [r, g, b] (0..255), "transparency": 0..1,
//         "properties": [ { "category", "categoryDisplay", "name", "displayName",
//                           "type": a VariantDataType name (DisplayString if left out), "value" } ],
//         "fragments": [ { "translation": [x, y, z], "rotation": [9 numbers, by rows],
//                          "triangles": [[9 coordinates], ...], "uvs": [[6 numbers], ...] } ],
//         "children": [ITEM...] }
// VIEW: a folder { "folder": "name", "children": [VIEW...] } or a viewpoint { "name",
//       "position": [x, y, z], "direction": [x, y, z], "up": [x, y, z], "perspective": bool,
//       "focalDistance", "near", "far", "verticalExtent", "horizontalExtent" }.
using System;
using System.IO;
using System.Linq;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Newtonsoft.Json.Linq;

namespace Autodesk.Navisworks.Api
{
    public static class ModelFile
    {
        public static Document Open(string path)
        {
            JObject root = JObject.Parse(File.ReadAllText(path));
            Units units = (Units)Enum.Parse(typeof(Units), (string)root["units"] ?? "Meters");
            var views = new FolderItem("");
            AddViews(views, root["viewpoints"]);
            var doc = new Document((string)root["title"] ?? Path.GetFileNameWithoutExtension(path), Path.GetFullPath(path), units,
                (root["items"] ?? new JArray()).Select(ReadItem), views);
            Application.ActiveDocument = doc;
            return doc;
        }

        private static ModelItem ReadItem(JToken j)
        {
            var categories = (j["properties"] ?? new JArray())
                .GroupBy(p => ((string)p["category"], (string)p["categoryDisplay"] ?? (string)p["category"]))
                .Select(g => new PropertyCategory(g.Key.Item1, g.Key.Item2, g.Select(p => new DataProperty(
                    (string)p["name"], (string)p["displayName"] ?? (string)p["name"],
                    new VariantData((VariantDataType)Enum.Parse(typeof(VariantDataType), (string)p["type"] ?? "DisplayString"), ((JValue)p["value"]).Value)))));
            var item = new ModelItem((string)j["name"] ?? "", (string)j["class"] ?? "", (string)j["classDisplay"] ?? (string)j["class"] ?? "", categories)
            {
                IsHidden = (bool?)j["hidden"] ?? false,
                IsInsert = (bool?)j["insert"] ?? false,
                InstanceGuid = j["guid"] == null ? Guid.Empty : Guid.Parse((string)j["guid"]),
            };
            if (j["color"] is JArray c)
                item.Geometry.ActiveColor = System.Drawing.Color.FromArgb((int)c[0], (int)c[1], (int)c[2]);
            item.Geometry.ActiveTransparency = (double?)j["transparency"] ?? 0;
            foreach (JToken f in j["fragments"] ?? new JArray())
            {
                double[] t = f["translation"]?.ToObject<double[]>() ?? new double[3];
                double[] r = f["rotation"]?.ToObject<double[]>() ?? new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
                var fragment = new Fragment(new[] { r[0], r[3], r[6], t[0], r[1], r[4], r[7], t[1], r[2], r[5], r[8], t[2] });
                var uvs = f["uvs"]?.ToObject<double[][]>();
                var triangles = f["triangles"]?.ToObject<double[][]>() ?? new double[0][];
                for (int i = 0; i < triangles.Length; i++)
                    fragment.Triangles.Add(new Triangle(triangles[i], uvs?[i]));
                item.Fragments.Add(fragment);
            }
            foreach (JToken child in j["children"] ?? new JArray())
                item.AddChild(ReadItem(child));
            return item;
        }

        private static void AddViews(GroupItem parent, JToken list)
        {
            foreach (JToken v in list ?? new JArray())
            {
                if (v["folder"] != null)
                {
                    var folder = new FolderItem((string)v["folder"]);
                    AddViews(folder, v["children"]);
                    parent.Children.Add(folder);
                    continue;
                }
                Func<string, Vector3D> vector = key => v[key] == null ? null : new Vector3D((double)v[key][0], (double)v[key][1], (double)v[key][2]);
                parent.Children.Add(new SavedViewpoint((string)v["name"], new Viewpoint
                {
                    Position = v["position"] == null ? new Point3D(0, 0, 0) : new Point3D((double)v["position"][0], (double)v["position"][1], (double)v["position"][2]),
                    Direction = vector("direction") ?? new Vector3D(0, 0, -1),
                    Up = vector("up") ?? new Vector3D(0, 1, 0),
                    Projection = (bool?)v["perspective"] == false ? ViewpointProjection.Orthographic : ViewpointProjection.Perspective,
                    FocalDistance = (double?)v["focalDistance"] ?? 1,
                    NearDistance = (double?)v["near"] ?? 0.1,
                    FarDistance = (double?)v["far"] ?? 1000,
                    VerticalExtent = (double?)v["verticalExtent"] ?? 1,
                    HorizontalExtent = (double?)v["horizontalExtent"] ?? 1,
                }));
            }
        }
    }
}
