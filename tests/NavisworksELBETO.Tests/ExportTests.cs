/*
 * Runs the export add-in end to end on a small model with one wall and one duct. Each test
 * instance makes its own temporary folder and resets the shared static export settings, then opens
 * a document through Model.Open. Some tests click the ribbon command and answer the settings
 * dialog from a message-loop timer. Others call OutputData and then MyDoExport directly. Results
 * are checked by reading back the JSON files written to the Model_LzExport folder beside the model
 * file. Further tests cover the tree viewer, reading coordinates from text files, the URL check
 * and the progress window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Newtonsoft.Json.Linq;
using RevitNavisworks;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace NavisworksELBETO.Tests
{
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance (the Guid's 32 hex digits), so tests do not share output; it is
        /// created in the constructor and deleted with all its contents in Dispose.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "lzexp-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The folder the add-in writes beside the model file: Model.json in dir gives
        /// dir/Model_LzExport, and the second-model test shows the same rule for dir/B.
        /// </summary>
        string Out => Path.Combine(dir, "Model_LzExport");

        public ExportTests()
        {
            Directory.CreateDirectory(dir);
            // exportSetData is static and shared by every test, so each test starts from a new
            // settings object rather than from values left by the previous one.
            ExportSetData_Common.exportSetData = new ExportSetData();
        }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>Answers the first dialog of type T that opens, from inside its message loop.</summary>
        static void Answer<T>(Action<T> answer) where T : Form
        {
            // A WinForms timer ticks on the UI thread's message loop, so it keeps firing while a
            // modal ShowDialog loop runs; Answer must be called before the code that shows the
            // dialog, because that call blocks until the dialog closes.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only a visible form counts, so a form that exists but is not yet shown is
                // skipped until a later tick.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Stopped before answering, so a slow answer, or the loop pumped while the form
                // closes, cannot start a second answer.
                timer.Stop();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Searches every nested control by name and takes the first match; a missing name throws
        /// IndexOutOfRangeException and a control of another type throws InvalidCastException.
        /// </summary>
        static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

        /// <summary>
        /// Kept as a field so the first test can compare the exported triangles with the source:
        /// 6000×200×3000 mm, shifted 300 mm along Y through its transform only.
        /// </summary>
        readonly Fragment wallBox = Model.Box(6000, 200, 3000, 0, 300);

        Document OpenSample()
        {
            // The viewpoint tree has one loose view and a folder holding one plan view, so the
            // dialog lists two top-level nodes.
            var views = new FolderItem("");
            // Views differ only in X; the direction (0,0,-2) is not unit length, and the camera
            // file is expected to hold it normalized as (0,0,-1).
            Func<string, double, SavedViewpoint> view = (name, x) => new SavedViewpoint(name, new Viewpoint
            {
                Position = new Point3D(x, -8000, 9000), Direction = new Vector3D(0, 0, -2), Up = new Vector3D(0, 1, 0), FocalDistance = 15000,
            });
            views.Children.Add(view("东南轴测", 12000));
            var folder = new FolderItem("平面");
            folder.Children.Add(view("一层平面", 3000));
            views.Children.Add(folder);
            // The wall carries Discipline and TypeName, and the duct carries SystemType and sits
            // at (500,1000,2600) mm; the two end up in different GeometryMetadata categories.
            return Model.Open(Path.Combine(dir, "Model.json"), new[]
            {
                Model.Element("墙1", ("专业", "Discipline", "墙"), ("类型名称", "TypeName", "常规")).With(wallBox),
                Model.Element("风管1", ("系统类型", "SystemType", "送风")).With(Model.Box(4000, 400, 200, 500, 1000, 2600)),
            }, views);
        }

        static JToken Json(string path) => JToken.Parse(File.ReadAllText(path));

        [Fact]
        public void ExportFromTheRibbonButtonWritesTheModelsFiles()
        {
            OpenSample();
            // Model base X 100 minus project base X 40 gives the 60 expected later in BaseInfo's
            // OffsetParam.
            ExportSetData_Common.exportSetData.strModelBaseCoorX = "100";
            ExportSetData_Common.exportSetData.strProjectBaseCoorX = "40";
            int viewpointsListed = 0;
            Answer<ExportSetForm>(form =>
            {
                var tree = Find<TreeView>(form, "m_treeView_3DView");
                viewpointsListed = tree.Nodes.Count;
                // Nodes[1] is the 平面 folder; checking it exports its 一层平面 view, the only entry
                // expected in ViewPort.json.
                tree.Nodes[1].Checked = true;
                Find<CheckBox>(form, "m_checkBox_bSX").Checked = true;
                Find<Button>(form, "m_button_ExportSet").PerformClick();
            });

            // Blocks inside the dialog until the timer's answer clicks the export button; 0 is the
            // return value checked.
            Assert.Equal(0, new LzMenuFile().ExecuteCommand("ID_Button_LzExport"));

            Assert.Equal(2, viewpointsListed);
            Assert.True(ExportSetData_Common.exportSetData.m_bIsExportSx);
            var tree = Json(Path.Combine(Out, "ElementsTree.json"));
            var elements = tree["Cid"][0]["Cid"];
            Assert.Equal(new[] { "0", "1" }, new[] { (string)tree["Id"], (string)tree["Cid"][0]["Id"] });
            Assert.Equal(new[] { "墙1", "风管1" }, elements.Select(e => (string)e["Txt"]));
            Assert.All(elements, e => Assert.True((bool)e["IsE"]));
            // Box values are in metres: 6000 mm becomes 6.0 and the 300 mm offset becomes 0.3.
            Assert.Equal(new[] { 0.0, 6.0, 0.3, 0.0 }, elements[0]["box"].ToObject<double[]>());

            var categories = Json(Path.Combine(Out, "GeometryMetadata.json"));
            Assert.Equal(new[] { "建筑", "暖通" }, categories.Select(c => (string)c["Cdn"]));
            var wall = categories[0]["Group"][0]["Eles"][0];
            Assert.Equal((string)elements[0]["Id"], (string)wall["Id"]);
            var piece = ((JObject)wall["Subcid"]).Properties().Single();
            // The first three Trs values are the fragment's translation in metres, each with eight
            // decimals.
            Assert.Equal("0.00000000;0.30000000;0.00000000", string.Join(";", piece.Value["Trs"].Take(3)));
            // Geometry lives in the category's own file, named by Gfn and keyed by the fragment
            // name taken from Subcid.
            var geometry = Json(Path.Combine(Out, (string)categories[0]["Gfn"]))[piece.Name];
            // The 36 triangle corners share 8 distinct points, stored as 24 floats, with 12
            // triangles.
            Assert.Equal(8, (int)geometry["m_nNum"]);
            Assert.Equal(24, geometry["m_Vertices"].Count());
            Assert.Equal(12, (int)geometry["m_nTrangleCount"]);
            float[] vertices = geometry["m_Vertices"].ToObject<float[]>();
            // Resolving each index back to its three floats must rebuild the source triangles
            // corner by corner in metres; the points are untranslated because the 300 mm shift is
            // carried by Trs.
            Assert.Equal(wallBox.Triangles.SelectMany(t => t.Points).Select(p => Math.Round(p / 1000, 3)),
                         geometry["m_Indices"].ToObject<int[]>().SelectMany(v => vertices.Skip(3 * v).Take(3)).Select(p => Math.Round((double)p, 3)));
            // The fragment's Mid is the key into Materials.json.
            Assert.Equal("#808080", (string)Json(Path.Combine(Out, "Materials.json"))[(string)piece.Value["Mid"]]["Col"]);

            var viewPort = Json(Path.Combine(Out, "ViewPort.json")).Single();
            Assert.Equal("一层平面", (string)viewPort["m_strName"]);
            var camera = Json(Path.Combine(Out, (string)viewPort["m_strCameraJsonName"]));
            // The camera origin is the view position (3000,-8000,9000) mm expressed in metres.
            Assert.Equal(new[] { 3.0, -8.0, 9.0 }, camera["Org"].ToObject<double[]>());
            Assert.Equal(new[] { 0.0, 0.0, -1.0 }, camera["Vdir"].ToObject<double[]>());

            var baseInfo = Json(Path.Combine(Out, "BaseInfo.json"));
            // BaseInfo refers to the other files by bare name, and those files are read from the
            // same export folder.
            Assert.Equal(new[] { "ElementsTree.json", "GeometryMetadata.json", "ViewPort.json" }, new[] { (string)baseInfo["Etpath"], (string)baseInfo["Gpath"], (string)baseInfo["Cpath"] });
            // 100 − 40 = 60, while ProjectInfo keeps the project value as the string that was
            // entered.
            Assert.Equal(60, (double)baseInfo["OffsetParam"]["BaseCoordX"]);
            Assert.Equal("40", (string)Json(Path.Combine(Out, "ProjectInfo.json"))["ProjectBaseCoorX"]);
        }

        [Fact]
        public void CancellingTheDialogWritesNoExport()
        {
            OpenSample();
            // Clicking button2 dismisses the dialog without exporting.
            Answer<ExportSetForm>(form => Find<Button>(form, "button2").PerformClick());
            new LzMenuFile().ExecuteCommand("ID_Button_LzExport");
            // Asset/ModelTrans.json exists even after cancelling, so it is written before the
            // dialog opens; BaseInfo.json only comes from a completed export.
            Assert.True(File.Exists(Path.Combine(Out, "Asset", "ModelTrans.json")));
            Assert.False(File.Exists(Path.Combine(Out, "BaseInfo.json")));
            // A command id the menu does not know also returns 0.
            Assert.Equal(0, new LzMenuFile().ExecuteCommand("ID_Other"));
        }

        [Fact]
        public void AModelWithoutGeometryExportsItsTreeAndNoGeometry()
        {
            Document doc = Model.Open(Path.Combine(dir, "Model.json"), new[] { Model.Element("空") });
            // Without the ribbon, OutputData is called on the document first, and MyDoExport then
            // uses the same settings object.
            ExportSetData_Common.exportSetData.OutputData(doc);
            new ExportFun(ExportSetData_Common.exportSetData).MyDoExport(doc);
            // An element without fragments is left out, so the file node has no children and no
            // Geometry_ files are written.
            Assert.Empty(Json(Path.Combine(Out, "GeometryMetadata.json")));
            Assert.Empty(Json(Path.Combine(Out, "ElementsTree.json"))["Cid"].Single()["Cid"]);
            Assert.Empty(Directory.GetFiles(Out, "Geometry_*"));
        }

        [Fact]
        public void ASecondModelExportsBesideItselfWithTheElementsInsideItsGroups()
        {
            Document first = OpenSample();
            // The first model is exported to dir/Model_LzExport before the second one re-targets
            // the shared settings.
            ExportSetData_Common.exportSetData.OutputData(first);
            new ExportFun(ExportSetData_Common.exportSetData).MyDoExport(first);
            var groupItem = new ModelItem("组1", "Group", "组", new PropertyCategory[0]);
            groupItem.AddChild(Model.Element("墙2", ("专业", "Discipline", "墙")).With(Model.Box(1000, 200, 3000)));
            Directory.CreateDirectory(Path.Combine(dir, "B"));
            Document second = Model.Open(Path.Combine(dir, "B", "Model.json"), new[] { groupItem });
            ExportSetData_Common.exportSetData.OutputData(second);
            new ExportFun(ExportSetData_Common.exportSetData).MyDoExport(second);
            // The second export writes to B/Model_LzExport and leaves the first tree unchanged;
            // its element sits under the group node, not directly under the file node.
            Assert.Equal("墙1", (string)Json(Path.Combine(Out, "ElementsTree.json"))["Cid"][0]["Cid"][0]["Txt"]);
            var group = Json(Path.Combine(dir, "B", "Model_LzExport", "ElementsTree.json"))["Cid"][0]["Cid"].Single();
            Assert.Equal("墙2", (string)group["Cid"].Single()["Txt"]);
        }

        [Fact]
        public void TreeFormShowsTheModelJsonReadBack()
        {
            Document doc = OpenSample();
            ExportSetData exportSetData = ExportSetData_Common.exportSetData;
            exportSetData.OutputData(doc);
            // Writes the model JSON that is read back below from strNWDJSONPath.
            Assert.True(ModelJSONConvert.GetModelJSON(Properties.Task.Default.strAssetPath, Properties.Task.Default.strModeTransPath, doc, exportSetData.strOutputPath));
            List<string> shown = null;
            Answer<TreeForm>(form =>
            {
                // Flatten lists nodes depth-first, each parent before its children, which is the
                // order built for ids below.
                shown = Find<TreeView>(form, "m_TreeView").Nodes.Cast<TreeNode>().SelectMany(Flatten).Select(n => n.Text).ToList();
                form.Close();
            });
            // Opens the TreeForm; the timer records its nodes and closes it, so this call returns.
            CmdFile.CreateTree();
            // Each top-level entry is followed by its own children, because Prepend puts the
            // parent first; the tree view adds a root labelled 0 in front.
            var ids = Json(exportSetData.strNWDJSONPath)["Cid"].SelectMany(c => c["Cid"].Prepend(c)).Select(c => (string)c["Id"]);
            Assert.Equal(new[] { "0" }.Concat(ids), shown);
        }

        [Fact]
        public void ReadFileTakesTheCoordinatesFromBesideTheProjectFile()
        {
            string forge = Path.Combine(dir, "forge.txt");
            // Twelve #-separated fields, v0 to v11; ReadFile takes the model path from the last
            // field and the project name from the fourth.
            File.WriteAllText(forge, string.Join("#", Enumerable.Range(0, 12).Select(i => "v" + i)));
            // all_data.txt sits in the same folder as the forge file; each line holds a key in its
            // second field and the value in its third.
            File.WriteAllText(Path.Combine(dir, "all_data.txt"), "r,BIM后期坐标X,12.5\nr,BIM原先坐标Y,-3\n");
            var data = new ExportSetData { strForgeData = forge };
            CmdFile.ReadFile(ref data);
            Assert.Equal(new[] { "v11", "v3", "12.5", "-3" }, new[] { data.strModelPath, data.strProjectName, data.strChangeAfterCoorX, data.strChangeBeforeCoorY });
        }

        /// <summary>
        /// Abstract with a private constructor, so it is never created; deriving from ExportSetForm
        /// is only a way to call its static CheckPageUrl.
        /// </summary>
        abstract class PortalProbe : ExportSetForm
        {
            PortalProbe() : base(null) { }
            public static bool Check(string url) => CheckPageUrl(url);
        }

        [Fact]
        public void ThePortalProbeHandsItsConnectionBack()
        {
            // Binding to port 0 lets the OS pick a free port, which is then released for
            // HttpListener to claim.
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            string url = $"http://127.0.0.1:{((System.Net.IPEndPoint)free.LocalEndpoint).Port}/";
            free.Stop();
            var portal = new System.Net.HttpListener();
            portal.Prefixes.Add(url);
            portal.Start();
            // Answers every request with an empty response; once portal.Stop runs, GetContext
            // throws and the loop ends quietly, and the thread is a background thread so it cannot
            // keep the process alive.
            new System.Threading.Thread(() => { try { while (true) portal.GetContext().Response.Close(); } catch (Exception) { } }) { IsBackground = true }.Start();
            // Three probes in a row against the same server must each return true.
            Assert.Equal(new[] { true, true, true }, Enumerable.Range(0, 3).Select(i => PortalProbe.Check(url + "test")));
            portal.Stop();
        }

        static IEnumerable<TreeNode> Flatten(TreeNode node) => new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(Flatten));

        [Fact]
        public void ProgressWindowShowsMessageAndProgressAndClosesAtOneHundred()
        {
            LZProgressBarForm.Start();
            LZProgressBarForm.ShowMessage("导出几何");
            // With no total set, a progress of 40 is shown as 40%.
            LZProgressBarForm.ShowProgress(40);
            Assert.Equal("导出几何", LZProgressBarForm.GetMessage());
            Assert.Equal("当前进度 40%", Find<Label>(Application.OpenForms.OfType<LZProgressBarForm>().Single(), "lbPro").Text);
            Assert.True(LZProgressBarForm.IsStartedN());
            // Once the total is 200, a progress of 150 is shown as 150/200 = 75%.
            LZProgressBarForm.SetCountProgress(200);
            LZProgressBarForm.ShowProgress(150);
            Assert.Equal("当前进度 75%", Find<Label>(Application.OpenForms.OfType<LZProgressBarForm>().Single(), "lbPro").Text);
            // Reaching the total ends the progress; after Stop, the message is null and the
            // started flag is false.
            LZProgressBarForm.ShowProgress(200);
            LZProgressBarForm.Stop();
            Assert.Null(LZProgressBarForm.GetMessage());
            Assert.False(LZProgressBarForm.IsStartedN());
        }
    }
}
