/*
 * Checks the library's geometry side against a Host document: element filters, the mark-data and
 * reference builders that pair edges or faces with grids and levels, curve intersection,
 * parallel-grid sorting, parameter readers, and the VersionHelper creation and transform calls.
 * Each test creates its grids, levels, edges or faces in the document of the h field. It then
 * calls one or more library routines and asserts the count, order, identity or measured value of
 * what comes back. No state passes between tests, because xUnit builds a new class instance, and
 * so a new Host, for each test.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using JALNENIA.BIM.RevitCommonLib;
using Xunit;

namespace RevitCommonLib.Tests
{
    public class GeometryTests
    {
        readonly Host h = new Host();

        [Fact]
        public void FiltersCollectByClassCategoryAndLeaveOutMultiSegmentGrids()
        {
            // Three grids run parallel to X at y = 0, 5 and 9. Only g2 is claimed by the
            // multi-segment grid, so g1 and g3 must come back, in creation order.
            var g1 = Grid.Create(h.Doc, Host.L(0, 0, 0, 10, 0, 0));
            var g2 = Grid.Create(h.Doc, Host.L(0, 5, 0, 10, 5, 0));
            var g3 = Grid.Create(h.Doc, Host.L(0, 9, 0, 10, 9, 0));
            var msg = h.Add(new MultiSegmentGrid());
            msg.GridIds.Add(g2.Id);
            // The wall and its type share the walls category. The single results below show that
            // the type is left out both by the HostObject filter and by the not-type filter.
            h.Add(new Wall(), BuiltInCategory.OST_Walls);
            h.Add(new WallType(), BuiltInCategory.OST_Walls);

            Assert.Equal(new[] { g1, g3 }, LzFilter.FilterGridExceptInMultiSegmentGrid(h.Doc).ToArray());
            var walls = new LzFilter<HostObject>(h.Doc);
            Assert.Single(walls.DoFilter(BuiltInCategory.OST_Walls));
            // No element carries the floors category, so this filter finds nothing.
            Assert.Empty(walls.DoFilter(BuiltInCategory.OST_Floors));
            Assert.Single(new LzFilter<Element>(h.Doc).DoFilterNotType(new ElementCategoryFilter(BuiltInCategory.OST_Walls)));
        }

        /// <summary>
        /// Turns each (z0, z1) span into a vertical edge at x = index + 1 and y = 5, five units
        /// beside a grid on the X axis. For example, (0, 3) and (0, 8) become edges at x = 1 and x
        /// = 2, of lengths 3 and 8.
        /// </summary>
        static List<Edge> Edges(params (double z0, double z1)[] spans) =>
            spans.Select((s, i) => new Edge(Host.L(i + 1, 5, s.z0, i + 1, 5, s.z1))).ToList();

        [Fact]
        public void VerticalMarkDataKeepsEdgesBesideTheGridOverALevelLongestFirst()
        {
            var grid = Grid.Create(h.Doc, Host.L(0, 0, 0, 10, 0, 0));
            var edges = Edges((0, 3), (0, 8));
            // A third vertical edge, 4 long, at y = -5 on the other side of the grid. The lengths
            // asserted below are only 8 and 3, so this edge is not kept.
            edges.Add(new Edge(Host.L(3, -5, 0, 3, -5, 4)));
            var levels = new List<Level> { Level.Create(h.Doc, 0), Level.Create(h.Doc, 1) };

            // With false, the edges are read as vertical. The data comes back longest edge first,
            // tied to the level at elevation 0 where the edges start, and the box origin sits at
            // the edges' y of 5.
            var data = MarkHelper.GetLzMarkData(edges, new List<Grid> { grid }, levels, false, Transform.Identity);
            Assert.Equal(new[] { 8.0, 3.0 }, data.Select(d => d.Length));
            Assert.All(data, d => Assert.Same(levels[0], d.Level));
            Assert.Equal(5, data[0].OBB.Transform.Origin.Y);

            // The first reference is that of the longest edge, edges[1]. With no levels at all,
            // the method returns null rather than an empty array.
            var refs = MarkHelper.GetRefByEdgeAndGrid(edges, new List<Grid> { grid }, levels, false, Transform.Identity);
            Assert.Same(edges[1].Reference, refs.get_Item(0));
            Assert.Null(MarkHelper.GetRefByEdgeAndGrid(edges, new List<Grid> { grid }, new List<Level>(), false, Transform.Identity));
        }

        [Fact]
        public void HorizontalMarkDataPutsBigLevelGroupsFirstAndMergesSmallOnes()
        {
            var grid = Grid.Create(h.Doc, Host.L(0, 0, 0, 10, 0, 0));
            // Four levels at 3, 6, 9 and 12 carry 5, 2, 6 and 1 horizontal edges along the grid
            // line.
            var levels = new[] { 3.0, 6, 9, 12 }.Select(z => Level.Create(h.Doc, z)).ToList();
            var counts = new[] { 5, 2, 6, 1 };
            var edges = levels.SelectMany((l, i) => Enumerable.Range(0, counts[i]).Select(_ => new Edge(Host.L(0, 0, l.Elevation, 10, 0, l.Elevation)))).ToList();

            var data = MarkHelper.GetLzMarkData(edges, new List<Grid> { grid }, levels, true, Transform.Identity);
            // Expected order: the six edges at 9, then the five at 3, then the groups of one and
            // two merged as 12, 6, 6.
            var expected = Enumerable.Repeat(9.0, 6).Concat(Enumerable.Repeat(3.0, 5)).Concat(new[] { 12.0, 6, 6 });
            Assert.Equal(expected, data.Select(d => d.Level.Elevation));
            // Without grids there is nothing to measure from, so both overloads, with and without
            // the extra point, give an empty list.
            Assert.Empty(MarkHelper.GetLzMarkData(edges, new List<Grid>(), levels, true, Transform.Identity));
            Assert.Empty(MarkHelper.GetLzMarkData(edges, new List<Grid>(), levels, true, Transform.Identity, XYZ.Zero));
        }

        [Fact]
        public void CurveIntersectionsLeaveOutTheEndsOfTheSecondCurve()
        {
            // across runs from (-5, 0) to (5, 0). The first line crosses it at its middle. The
            // second meets it only at its end (5, 0), which is not counted. The third runs
            // parallel at y = 1 and never meets it.
            Curve across = Host.L(-5, 0, 0, 5, 0, 0);
            Assert.Single(MarkHelper.GetCurveIntersections(Host.L(0, -5, 0, 0, 5, 0), across));
            Assert.Empty(MarkHelper.GetCurveIntersections(Host.L(5, -5, 0, 5, 5, 0), across));
            Assert.Empty(MarkHelper.GetCurveIntersections(Host.L(0, 1, 0, 3, 1, 0), across));
        }

        [Fact]
        public void ParallelGridsAreSortedByDistanceAheadOfTheLine()
        {
            // gA and gB are parallel to X at y = 5 and y = -5, with gB pointing the other way. The
            // third grid runs along Y and must not appear.
            var gA = Grid.Create(h.Doc, Host.L(1, 5, 0, 11, 5, 0));
            var gB = Grid.Create(h.Doc, Host.L(13, -5, 0, 3, -5, 0));
            Grid.Create(h.Doc, Host.L(0, 0, 0, 0, 10, 0));

            // Both parallel grids come back, gB ahead of gA, even though their lines run in
            // opposite directions.
            Assert.Equal(new[] { gB, gA }, Host.L(0, 0, 0, 1, 0, 0).GetParallelGridsWithLine(h.Doc));
            // Both tested lines are vertical, and so perpendicular to the X-axis line. The second
            // is moved to y = 2, off that line, and gives false, so direction alone doesn't decide
            // the check.
            Assert.True(Host.L(1, 0, 2, 1, 0, 5).IsVerticalWithLine(Host.L(0, 0, 0, 4, 0, 0)));
            Assert.False(Host.L(1, 2, 0, 1, 2, 5).IsVerticalWithLine(Host.L(0, 0, 0, 4, 0, 0)));
        }

        [Fact]
        public void FaceMarkDataMatchesFacesBesideAGridAndGivesNullWithoutOne()
        {
            var grid = Grid.Create(h.Doc, Host.L(0, 0, 0, 10, 0, 0));
            // A 2 by 2 square loop in the z = 0 plane from (1, 1) to (3, 3), so the face's area is
            // 4.
            var square = new[] { Host.L(1, 1, 0, 3, 1, 0), Host.L(3, 1, 0, 3, 3, 0), Host.L(3, 3, 0, 1, 3, 0), Host.L(1, 3, 0, 1, 1, 0) };
            var face = new PlanarFace(new XYZ(1, 1, 0), XYZ.BasisX, XYZ.BasisY, new[] { square });

            var data = MarkHelper.GetLzMarkData(new List<PlanarFace> { face }, new List<Grid> { grid });
            Assert.True(data.Single().DataFromFace);
            Assert.Equal(4, data[0].Area, 6);
            // The reference list holds the face's own reference. With no grid, the method returns
            // null.
            Assert.Same(face.Reference, MarkHelper.GetRefByFaceAndGrid(new List<PlanarFace> { face }, new List<Grid> { grid }).get_Item(0));
            Assert.Null(MarkHelper.GetRefByFaceAndGrid(new List<PlanarFace> { face }, new List<Grid>()));

            // A 1 by 1 square in the x = 0 plane spanning z from 1 to 2. It lies wholly between
            // the levels at 0 and 3, so the filter keeps it.
            var side = new[] { Host.L(0, 0, 1, 0, 1, 1), Host.L(0, 1, 1, 0, 1, 2), Host.L(0, 1, 2, 0, 0, 2), Host.L(0, 0, 2, 0, 0, 1) };
            var wallFace = new PlanarFace(new XYZ(0, 0, 1), XYZ.BasisY, XYZ.BasisZ, new[] { side });
            Assert.Same(wallFace, Level.Create(h.Doc, 0).FilterFaceByLevelValue(Level.Create(h.Doc, 3), new[] { wallFace }, Host.L(0, 5, 0, 0, 6, 0)).Single());
        }

        [Fact]
        public void MarkHelpersReadTheElementsParameters()
        {
            // One type per style, plus one with no style parameter, which no query returns.
            var linear = h.Add(new DimensionType());
            linear.AddParameter("DIM_STYLE_TYPE", (int)DimensionStyleType.Linear);
            var angular = h.Add(new DimensionType());
            angular.AddParameter("DIM_STYLE_TYPE", (int)DimensionStyleType.Angular);
            h.Add(new DimensionType());
            Assert.Equal(new[] { linear }, h.Doc.GetDimTypes(DimensionStyleType.Linear));
            // With two styles, the result is the union, in the order the types were added.
            Assert.Equal(new[] { linear, angular }, h.Doc.GetDimTypes(DimensionStyleType.Linear, DimensionStyleType.Angular));

            var family = h.Add(new Family { Name = "LzGridMark" });
            family.AddParameter("轴网", 2);
            family.AddParameter("说明", "text");
            // Only the family's integer parameter reaches ParamDict; the string one, "说明", is left
            // out.
            Assert.Equal(new Dictionary<string, int> { ["轴网"] = 2 }, h.Doc.GetCategoryElement("LzGridMark").ParamDict);

            var tag = h.Add(new FamilyInstance());
            tag.AddParameter("参照轴网1", "A");
            tag.AddParameter("参照轴网2", "");
            tag.AddParameter("参照轴网3", "3");
            // Empty parameter values are skipped, so only "A" and "3" come back, in parameter
            // order.
            Assert.Equal(new[] { "A", "3" }, tag.GetRelationGridsNames(h.Doc));

            tag.Symbol = h.Add(new FamilySymbol { Name = "m", Family = family });
            var wall = h.Add(new Wall());
            wall.AddParameter("轴网", 3);
            wall.AddParameter("参照轴网1", "A");
            wall.AddParameter("参照轴网2", "");
            var gridA = Grid.Create(h.Doc, Host.L(0, 0, 0, 10, 0, 0));
            gridA.Name = "A";
            var gridB = Grid.Create(h.Doc, Host.L(0, 5, 0, 10, 5, 0));
            var grids = new List<Grid> { gridA, gridB };
            // The wall's "参照轴网1" names "A", and gridA, renamed to "A", is removed from the list in
            // place. The list overload with a point does the same.
            h.Doc.ExcludeGrids(grids, wall);
            Assert.Equal(new[] { gridB }, grids);
            grids.Insert(0, gridA);
            h.Doc.ExcludeGrids(grids, new List<Wall> { wall }, XYZ.Zero);
            Assert.Equal(new[] { gridB }, grids);

            var level3 = Level.Create(h.Doc, 3);
            var levelMark = h.Add(new Family { Name = "LzLevelMark" });
            h.Add(new FamilyInstance { Symbol = h.Add(new FamilySymbol { Family = levelMark }), LevelId = level3.Id, Location = new LocationPoint(new XYZ(0, 0, 3)) });
            var elevation = h.Add(new View { BoundingBox = new BoundingBoxXYZ { Max = new XYZ(10, 10, 50) } });
            var levels = new List<Level> { level3, Level.Create(h.Doc, 6) };
            // level3 already has an instance of the LzLevelMark family on it. After the call, the
            // only level left is the one at 6.
            MarkHelper.FilterMarkLevel(levels, new XYZ(1, 1, 3), elevation);
            Assert.Equal(6, levels.Single().Elevation);
        }

        [Fact]
        public void VersionHelperCreatesIntoTheDocument()
        {
            // Each VersionHelper call creates into h.Doc, so the new elements can be read back by
            // id.
            var level = h.Doc.CreateLevel(3);
            var wall = h.Doc.CreateWall(Host.L(0, 0, 0, 5, 0, 0), h.Add(new WallType()), level, 10, 0, false, false);
            h.Add(new ViewFamilyType { ViewFamily = ViewFamily.FloorPlan });
            var ceiling = h.Add(new ViewFamilyType { ViewFamily = ViewFamily.CeilingPlan });
            Pipe pipe = h.Doc.CreatePipe(ElementId.InvalidElementId, ElementId.InvalidElementId, level.Id, XYZ.Zero, new XYZ(0, 0, 4));

            Assert.Same(wall, h.Doc.GetElement(wall.Id));
            Assert.Equal(level.Id, wall.LevelId);
            // Two view family types exist, and asking for a ceiling plan picks the ceiling-plan
            // type's id.
            Assert.Equal(ceiling.Id, h.Doc.CreateViewPlan("c", level, ViewPlanType.CeilingPlan).GetTypeId());
            // The pipe runs from the origin to (0, 0, 4), so its location curve is 4 long.
            Assert.Equal(4, ((LocationCurve)pipe.Location).Curve.Length);
            // The grid's end X is 1, and 1 + 2 is checked against 3.
            Assert.Equal(3, h.Doc.CreateGrid(Host.L(0, 0, 0, 1, 0, 0)).Curve.GetEndPoint(1).X + 2);
            // A bare element gives null, not an empty list.
            Assert.Null(h.Add(new Element()).LzGetMaterials(true));
            var plan = h.Add(new ViewPlan());
            h.Doc.ActiveView = h.Add(new View());
            // The tag is owned by the plan passed in, not by the active view set just before.
            Assert.Equal(plan.Id, h.Doc.LzNewRoomTag(h.Add(new Autodesk.Revit.DB.Architecture.Room()), new UV(0, 0), plan).OwnerViewId);
        }

        [Fact]
        public void VersionHelperTransformsAndLines()
        {
            // Origin (1, 2, 3), with the X basis along Y and the Y basis along -X. The point (1,
            // 0, 0) maps to the origin plus BasisY, (1, 3, 3), and Z = Y × (-X) = Z.
            var plane = Plane.CreateByOriginAndBasis(new XYZ(1, 2, 3), XYZ.BasisY, XYZ.BasisX.Negate());
            var t = VersionHelper.GetTransform(plane);
            Assert.True(t.OfPoint(XYZ.BasisX).IsAlmostEqualTo(new XYZ(1, 3, 3)));
            Assert.True(t.BasisZ.IsAlmostEqualTo(XYZ.BasisZ));
            // A rotation of π/2 about Z through the origin turns BasisX into BasisY.
            Assert.True(VersionHelper.GetTransform(XYZ.Zero, XYZ.BasisZ, System.Math.PI / 2).OfPoint(XYZ.BasisX).IsAlmostEqualTo(XYZ.BasisY));
            var app = h.Doc.Application;
            // false asks for an unbound line. The arc through (1, 0, 0), (0, 1, 0) and (-1, 0, 0)
            // is half a unit circle, of length π, checked to 9 places.
            Assert.False(app.CreateNewLine(XYZ.Zero, XYZ.BasisX, false).IsBound);
            Assert.Equal(System.Math.PI, app.Create.CreateArc(new XYZ(1, 0, 0), new XYZ(-1, 0, 0), new XYZ(0, 1, 0)).Length, 9);
        }
    }
}
