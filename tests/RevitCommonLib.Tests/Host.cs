/*
 * Host makes one Application, a Document on it, and a UIApplication whose active UIDocument wraps
 * that same Document, so tests reach one document through either Doc or UiApp. Add files elements
 * into that document, and L builds bound lines from six coordinates. TempFolderTest pairs a Host
 * with a new folder, created in its constructor and deleted with all its contents when xUnit
 * disposes the test.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitCommonLib.Tests
{
    /// <summary>A stand-in Revit session with one open document, as the host gives it.</summary>
    public class Host
    {
        public readonly UIApplication UiApp;
        public readonly Document Doc;

        public Host()
        {
            var app = new Autodesk.Revit.ApplicationServices.Application();
            Doc = new Document(app);
            UiApp = new UIApplication(app) { ActiveUIDocument = new UIDocument(Doc) };
        }

        /// <summary>
        /// The category is set before the element goes into Doc, and Doc.Add's result is returned
        /// so calls can be nested.
        /// </summary>
        public T Add<T>(T element, BuiltInCategory? category = null) where T : Element
        {
            if (category != null) element.Category = new Category(category.Value);
            return Doc.Add(element);
        }

        public static Line L(double x0, double y0, double z0, double x1, double y1, double z1) =>
            Line.CreateBound(new XYZ(x0, y0, z0), new XYZ(x1, y1, z1));
    }

    /// <summary>A test with a fresh temporary folder of its own, removed afterwards.</summary>
    public abstract class TempFolderTest : IDisposable
    {
        protected readonly Host h = new Host();
        /// <summary>
        /// The GUID's "N" form gives 32 hex digits with no dashes, so each test's folder name
        /// differs.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "lzlib-" + Guid.NewGuid().ToString("N"));
        protected TempFolderTest() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }
    }
}
