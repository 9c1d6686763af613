/*
 * Builds ModelItem trees, box fragments and Documents for the tests. Element gives an item its two
 * property categories, and Box and With attach triangle geometry. Open puts the items under a file
 * root and makes the result the active Navisworks document, which the code under test reads. P is
 * the shared way to build one property.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace NavisworksELBETO.Tests
{
    /// <summary>Builds stand-in models the way the host side opens them.</summary>
    static class Model
    {
        /// <summary>
        /// The internal name defaults to the display name, and the value type defaults to
        /// DisplayString, so numbers and booleans must pass their own type.
        /// </summary>
        public static DataProperty P(string displayName, object value, string name = null, VariantDataType type = VariantDataType.DisplayString) =>
            new DataProperty(name ?? displayName, displayName, new VariantData(type, value));

        /// <summary>An element with its category "元素" properties (专业 etc. by display name) and "是否是实例" = 是.</summary>
        public static ModelItem Element(string name, params (string text, string name, object value)[] properties) =>
            new ModelItem(name, "Element", "元素", new[]
            {
                new PropertyCategory("元素", "元素", properties.Select(p => P(p.text, p.value, p.name))),
                new PropertyCategory("应用程序", "应用程序", new[] { P("是否是实例", "是", "IsElement") }),
            });

        /// <summary>
        /// An axis-aligned box from the origin to (w,d,h) in local coordinates; tx, ty and tz go
        /// only into the transform, whose twelve values are three rows of rotation each ending in a
        /// translation.
        /// </summary>
        public static Fragment Box(double w, double d, double h, double tx = 0, double ty = 0, double tz = 0)
        {
            var f = new Fragment(new[] { 1, 0, 0, tx, 0, 1, 0, ty, 0, 0, 1, tz });
            // Corners 0 to 3 form the bottom at z=0 and corners 4 to 7 form the top at z=h.
            double[][] c = { new double[] { 0, 0, 0 }, new[] { w, 0, 0 }, new[] { w, d, 0 }, new[] { 0, d, 0 }, new[] { 0, 0, h }, new[] { w, 0, h }, new[] { w, d, h }, new[] { 0, d, h } };
            // Each quad runs counterclockwise as seen from outside the box, so both of its
            // triangles keep the outward winding.
            int[][] faces = { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 3, 7, 6, 2 }, new[] { 0, 4, 7, 3 }, new[] { 1, 2, 6, 5 } };
            foreach (var q in faces)
            {
                // Each quad becomes (q0,q1,q2) and (q0,q2,q3), so 6 faces give 12 triangles of 9
                // coordinates each.
                f.Triangles.Add(new Triangle(new[] { q[0], q[1], q[2] }.SelectMany(i => c[i]).ToArray()));
                f.Triangles.Add(new Triangle(new[] { q[0], q[2], q[3] }.SelectMany(i => c[i]).ToArray()));
            }
            return f;
        }

        /// <summary>
        /// Returns the item so that a fragment can be chained onto Element.
        /// </summary>
        public static ModelItem With(this ModelItem item, Fragment fragment) { item.Fragments.Add(fragment); return item; }

        /// <summary>A file root (an insert) holding the items, opened as the active document.</summary>
        public static Document Open(string fileName, IEnumerable<ModelItem> items, FolderItem views = null, Units units = Units.Millimeters)
        {
            // The file root is an insert with every item as a direct child; views default to an
            // empty folder and units to millimetres.
            var root = new ModelItem("Model.rvt", "File", "文件", new PropertyCategory[0]) { IsInsert = true };
            foreach (var item in items) root.AddChild(item);
            // Sets the active document as well as returning it, so code that reads the active
            // document sees this model.
            return Application.ActiveDocument = new Document("Model", fileName, units, new[] { root }, views ?? new FolderItem(""));
        }

        /// <summary>
        /// The mapping list through which GetPropertyByText also tries other display texts, for
        /// example finding 楼层 through 标高.
        /// </summary>
        public static List<LzProperty> LzProperties => RevitNavisworks.NavisworksApplication.GetLzProperty();
    }
}
