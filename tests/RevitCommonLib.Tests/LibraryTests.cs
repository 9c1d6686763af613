/*
 * Checks the library's non-geometric parts. These are the comparers and BoundaryBox2D, the
 * LZMarkData comparers, and FolderManager's scan of a family folder. They also include
 * MemoryControl's saving of DataGridView cell values to an XML file, the file and log4net loggers,
 * a command run through IExternalCommand, and folder compression. Deriving from TempFolderTest
 * gives each test its own Host and its own temp folder for the files it writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using JALNENIA.BIM.RevitCommonLib;
using Xunit;

namespace RevitCommonLib.Tests
{
    public class LibraryTests : TempFolderTest
    {
        [Fact]
        public void ComparersOrderAndMatchByTheirRules()
        {
            var right = Grid.Create(h.Doc, Host.L(9, 0, 0, 4, 0, 0));
            var left = Grid.Create(h.Doc, Host.L(1, 2, 0, 8, 2, 0));
            var slanted = Grid.Create(h.Doc, Host.L(0, 0, 0, 1, 1, 0));
            // right spans x 4 to 9 on y = 0, drawn backwards, and left spans x 1 to 8 on y = 2.
            // Sorting puts left first, and the slanted grid compares equal to left.
            var grids = new List<Grid> { right, left };
            grids.Sort(new RvtGridCompare());
            Assert.Equal(new[] { left, right }, grids);
            Assert.Equal(0, new RvtGridCompare().Compare(slanted, left));

            var points = new List<XYZ> { new XYZ(5, 0, 0), new XYZ(1, 0, 0) };
            points.Sort(new DistanceComparer(XYZ.Zero));
            // Sorted by distance from the origin, x = 1 comes before x = 5.
            Assert.Equal(1, points[0].X);
            Assert.True(new AngleXYZComparer(new XYZ(20, 0, 0), new XYZ(10, 0, 0)).Compare(new XYZ(11, 0, 0), new XYZ(9, 0, 0)) < 0);
            // The first two points lie 0.0001 apart, under the 0.001 tolerance, so the three
            // points give two distinct ones.
            Assert.Equal(2, new[] { new XYZ(0, 0, 0), new XYZ(0, 0, 0.0001), new XYZ(1, 0, 0) }.Distinct(new PointComparer((a, b) => a.DistanceTo(b) < 0.001)).Count());
            // The same grid fetched again by id counts as equal; a curve and its reverse do not.
            Assert.True(new RvtElementEqualComparer().Equals(left, h.Doc.GetElement(left.Id)));
            Assert.False(new RvtCurveEqualComparer().Equals(left.Curve, left.Curve.CreateReversed()));

            var box = new BoundaryBox2D();
            // Before any point is added, the center is null. After (-2, 4) and (6, 0), the box
            // spans x -2..6 and y 0..4, with center (2, 2).
            Assert.Null(box.GetCenter());
            box.AddPoint(new XYPoint(-2, 4));
            box.AddPoint(new XYPoint(6, 0));
            Assert.Equal(new[] { 2.0, 2.0 }, new[] { box.GetCenter().X, box.GetCenter().Y });
        }

        [Fact]
        public void MarkDataComparersMatchWithinOneMetre()
        {
            var grid = Grid.Create(h.Doc, Host.L(0, 0, 0, 10, 0, 0));
            // Each mark datum pairs the grid with a vertical edge, 2 long, at x on the grid line.
            Func<double, LZMarkData> at = x => new LZMarkData(grid, new Edge(Host.L(x, 0, 0, x, 0, 2)), null);
            // Revit lengths are in feet. 3 ft is 0.9144 m, within one metre, while 3.3 ft is
            // 1.00584 m, just over it.
            Assert.True(new MarkDataCompareX().Equals(at(0), at(3)));
            Assert.False(new MarkDataCompareX().Equals(at(0), at(3.3)));
            // The Z comparer matches a datum given the extra point (0, 0, 3) with the one at x = 0
            // that has none.
            Assert.True(new MarkDataCompareZ().Equals(at(0), new LZMarkData(grid, new Edge(Host.L(0, 0, 0, 0, 0, 2)), null, new XYZ(0, 0, 3))));
        }

        [Fact]
        public void FolderManagerListsTheFoldersAndTheirFamilies()
        {
            // Two folders of families, one .txt file that isn't a family, and a subfolder "旧"
            // inside "窗" with its own family.
            foreach (var f in new[] { "门/M1.rfa", "门/M2.rfa", "门/readme.txt", "窗/C1.rfa", "窗/旧/C0.rfa" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f)));
                File.WriteAllText(Path.Combine(dir, f), "");
            }
            var manager = new FolderManager(dir);
            manager.FillPath(false);
            // A second fill checks that the result isn't doubled.
            manager.FillPath(false);

            Assert.Equal(new[] { "窗", "门" }.OrderBy(n => n), manager.Folders.Select(f => f.Name));
            // Three families are counted: M1, M2 and C1. C0 in the subfolder and the .txt file are
            // not in the total.
            Assert.Equal(3, manager.TotalRfaCount);
            Assert.Equal("旧", manager.Folders.Single(f => f.Name == "窗").Children.Single().Name);
            // The name set matches "M2", a family in "门".
            Assert.True(FolderManager.HasFileAbout(new HashSet<string> { "M2" }, Path.Combine(dir, "门")));
        }

        [Fact]
        public void MemoryControlGivesRememberedValuesBackToTheRowsWithTheSameKey()
        {
            string file = Path.Combine(dir, "memory.xml");
            // Builds a two-column grid with rows (a, 1) and (b, 2) on the given form. Adding rows
            // by the user is off, so only these two rows exist.
            Func<Form, DataGridView> grid = form =>
            {
                var dgv = new DataGridView { AllowUserToAddRows = false };
                dgv.Columns.Add("k", "k");
                dgv.Columns.Add("v", "v");
                dgv.Rows.Add("a", "1");
                dgv.Rows.Add("b", "2");
                form.Controls.Add(dgv);
                return dgv;
            };
            using (var first = new Form { Name = "Remember" })
            {
                var memory = new MemoryControl(first, file);
                var dgv = grid(first);
                // Column 0 is the key and column 1 the value. The states are saved and written to
                // file, then saved again after b's value becomes "20".
                memory.SaveControlStates(dgv, 0, 1);
                first.SaveConfig(file);
                dgv.Rows[1].Cells[1].Value = "20";
                memory.SaveControlStates(dgv, 0, 1);
            }
            using (var second = new Form { Name = "Remember" })
            {
                var dgv = grid(second);
                // Row a is dropped, so row b now sits at index 0 and still gets its "20" by key.
                dgv.Rows.RemoveAt(0);
                new MemoryControl(second, file).LoadControlStates(dgv, 0, 1);
                Assert.Equal("20", dgv.Rows[0].Cells[1].Value);
                // Loading by the column list returns true and leaves the rows as (b, 1) and (null,
                // 20).
                Assert.True(new MemoryControl(second, file).LoadControlStates(dgv, new List<int> { 1 }));
                Assert.Equal(new object[] { "b", "1", null, "20" }, dgv.Rows.Cast<DataGridViewRow>().SelectMany(r => new[] { r.Cells[0].Value, r.Cells[1].Value }));
            }
            using (var third = new Form { Name = "Remember" })
            {
                var dgv = grid(third);
                new MemoryControl(third, file).RememberControl(dgv);
                // A fresh form with both rows gets "20" back into row b at index 1.
                Assert.Equal("20", dgv.Rows[1].Cells[1].Value);
            }
            // A form with no memory file gives false.
            Assert.False(new MemoryControl(new Form(), Path.Combine(dir, "none.xml")).LoadControlStates(new DataGridView(), new List<int>()));
        }

        [Fact]
        public void FileLoggerWritesLevelledLinesAndClears()
        {
            // The "sub" folder isn't made here; writing the log creates it.
            string log = Path.Combine(dir, "sub", "run.log");
            var logger = new LZFileLogger(log);
            logger.InfoLog("started");
            logger.ErrorLog("broken");
            var lines = File.ReadAllLines(log);
            // Each line ends with the level in brackets and the message; whatever comes before
            // them is not checked.
            Assert.EndsWith("[INFO] started", lines[0]);
            Assert.EndsWith("[ERROR] broken", lines[1]);
            logger.ClearLog();
            // After clearing, the file exists but is empty.
            Assert.Empty(File.ReadAllText(log));
        }

        [Fact]
        public void LoggerWritesToTheLibrarysRepositoryUnderItsOwnName()
        {
            var memory = new log4net.Appender.MemoryAppender();
            // The memory appender is attached to the repository of LZLogger's assembly, so events
            // logged there land in it.
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(LZLogger).Assembly), memory);
            LZLogger.ErrorLog("broken", new InvalidOperationException("x"));
            LZLogger.DebugLog("detail", null);
            var events = memory.GetEvents();
            // Both calls are recorded under LZLogger's full type name, the debug one even with a
            // null exception, and the error keeps its exception.
            Assert.Equal(new[] { "ERROR", "DEBUG" }, events.Select(e => e.Level.Name));
            Assert.All(events, e => Assert.Equal(typeof(LZLogger).FullName, e.LoggerName));
            Assert.IsType<InvalidOperationException>(events[0].ExceptionObject);
        }

        [Fact]
        public void CommandsRunAsRevitCallsThemAndTheZipStepPacksAFolder()
        {
            IExternalCommand command = new CommandUserFamilyPathSet();
            string message = "";
            // The command gets ExternalCommandData over the host application, as Revit passes it,
            // and sets FamilyPath to "Families".
            Assert.Equal(Result.Succeeded, command.Execute(new ExternalCommandData(h.UiApp), ref message, new ElementSet()));
            Assert.Equal("Families", ((CommandUserFamilyPathSet)command).FamilyPath);

            Directory.CreateDirectory(Path.Combine(dir, "src", "a"));
            File.WriteAllText(Path.Combine(dir, "src", "a", "f.txt"), "x");
            string zip = Path.Combine(dir, "out.zip");
            // Entry names are relative to the compressed folder, so "src" itself is not in the
            // path. Backslashes are normalised before comparing.
            FileUtilsLib.CompressFile(Path.Combine(dir, "src"), zip);
            using (var archive = ZipFile.OpenRead(zip))
                Assert.Equal("a/f.txt", archive.Entries.Single().FullName.Replace('\\', '/'));
        }
    }
}
