/*
 * Checks the lookup and conversion helpers the export builds on. These are property lookup by
 * display text, internal name or category, value formatting, and the element tree with its
 * per-element data. They also include fragment-based ids, transform strings, the geometry listener
 * that collects triangles by material, and the unit and name helpers. Tests build their items
 * through Model and open them as the active document where a helper reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using RevitNavisworks;
using Xunit;

namespace NavisworksELBETO.Tests
{
    public class RuleTests
    {
        [Fact]
        public void PropertiesAreFoundByTextAndByNameAndFormattedForDisplay()
        {
            var item = new ModelItem("w", "Element", "元素", new[]
            {
                new PropertyCategory("其他", "其他", new[] { Model.P("专业", "") }),
                new PropertyCategory("元素", "元素", new[] { Model.P("专业", "墙", "Discipline"), Model.P("长度", 3.14159, "Length", VariantDataType.Double) }),
                new PropertyCategory("应用程序", "应用程序", new[] { Model.P("是否是实例", true, "IsElement", VariantDataType.Boolean), Model.P("数量", 7, "Count", VariantDataType.Int32) }),
            });
            // The empty 专业 under 其他 is passed over, and 墙 from 元素 is found.
            Assert.Equal("墙", CNavisWorksFun.GetPropertyByText("专业", item.PropertyCategories, Model.LzProperties, "无"));
            Assert.Equal("无", CNavisWorksFun.GetPropertyByText("楼层", item.PropertyCategories, Model.LzProperties, "无"));
            var mapped = new ModelItem("m", "Element", "元素", new[] { new PropertyCategory("元素", "元素", new[] { Model.P("标高", "F3", "Level") }) });
            // 楼层 itself is absent; the mapping list leads to 标高, so F3 is returned, and with an
            // empty list (next line) the default is returned instead.
            Assert.Equal("F3", CNavisWorksFun.GetPropertyByText("楼层", mapped.PropertyCategories, Model.LzProperties, "无"));
            Assert.Equal("无", CNavisWorksFun.GetPropertyByText("楼层", mapped.PropertyCategories, new List<LzProperty>(), "无"));
            Assert.Equal("墙", CNavisWorksFun.GetPropertyByName(item, "元素", "Discipline", "无"));
            // An empty value counts as missing and gives the default.
            Assert.Equal("无", CNavisWorksFun.GetPropertyByDisplayName(item, "其他", "专业", "无"));
            // Skipping the two 专业 entries leaves 长度, the boolean and the count: 3.14159 is shown
            // with two decimals, true as 是, and 7 unchanged.
            var values = item.PropertyCategories.SelectMany(c => c.Properties).Skip(2).Select(p => CNavisWorksFun.VariantDataToString(p.Value));
            Assert.Equal(new[] { "3.14", "是", "7" }, values);
        }

        [Fact]
        public void ElementTreeKeepsVisibleElementsWithTheirCategorySystemAndLevel()
        {
            var wall = Model.Element("墙1", ("专业", "Discipline", "墙"), ("类型名称", "TypeName", "常规-200mm"), ("楼层", "Level", "F2")).With(Model.Box(6000, 200, 3000, 0, 300));
            var duct = Model.Element("风管1", ("系统类型", "SystemType", "送风"), ("系统名称", "SystemName", "A:SF-1")).With(Model.Box(4000, 400, 200, 500, 1000, 2600));
            // The hidden item and the item with no geometry are expected to drop out of the tree.
            var hidden = Model.Element("藏").With(Model.Box(1, 1, 1, 9)); hidden.IsHidden = true;
            var empty = Model.Element("空");
            Model.Open("/tmp/m.json", new[] { wall, duct, hidden, empty });
            List<ModelItemData> data = null;

            ElementsTree tree = CNavisWorksFun.GetElementsTree(NavisworksApplication.GetLzCat(), Model.LzProperties, ref data);

            // The top-level nodes are numbered 1 and 1.1; the second holds the wall itself and the
            // first holds both visible elements.
            Assert.Equal(new[] { "1", "1.1" }, tree.ChildrenElementsTree.Select(t => t.Xh));
            Assert.Same(wall, tree.ChildrenElementsTree[1].ModelItem);
            Assert.Equal(new[] { wall, duct }, tree.ChildrenElementsTree[0].ChildrenElementsTree.Select(t => t.ModelItem));
            // data ends with a null entry after the per-element records.
            Assert.Null(data.Last());
            ModelItemData w = data[0], d = data[1];
            Assert.Equal(new[] { "建筑", "墙", "建筑", "F2", "常规-200mm" }, new[] { w.m_strCategoryTreeName, w.m_strCategory, w.m_strCategoryName, w.m_strLevelName, w.m_strProperty });
            // The duct's category joins the part of SystemName after the colon with SystemType;
            // with no level it gets 无关联, and with no TypeName its property is its own name.
            Assert.Equal(new[] { "暖通", "SF-1送风", "无关联", "风管1" }, new[] { d.m_strCategoryTreeName, d.m_strCategory, d.m_strLevelName, d.m_strProperty });
            Assert.True(d.m_bIsHasSyS);
            // SystemName A:SF-1 is split at the colon.
            Assert.Equal(new[] { "A", "SF-1" }, d.m_listSysName);

            var broken = new ModelItem("坏", "Element", "元素", new[] { new PropertyCategory("元素", "元素", new[] { Model.P("长度", "?", "Length", VariantDataType.Double) }) });
            Model.Open("/tmp/m.json", new[] { wall, broken.With(Model.Box(1, 1, 1)) });
            // A Double property whose value is not numeric makes the conversion throw, and the
            // exception passes out of GetElementsTree.
            Assert.Throws<FormatException>(() => CNavisWorksFun.GetElementsTree(NavisworksApplication.GetLzCat(), Model.LzProperties, ref data));
        }

        [Fact]
        public void IdsComeFromFragmentTransformsAndFallBackToAGuid()
        {
            var a = Model.Element("a").With(Model.Box(1, 1, 1, 1000));
            var b = Model.Element("b").With(Model.Box(1, 1, 1, 2000));
            var plain = Model.Element("p").With(Model.Box(1, 1, 1));
            string id = CNavisWorksFun.GetModelItemID(a);
            // A transform-based id: the same item gives the same id, and a different translation
            // gives another.
            Assert.StartsWith("0.", id);
            Assert.Equal(id, CNavisWorksFun.GetModelItemID(a));
            Assert.NotEqual(id, CNavisWorksFun.GetModelItemID(b));
            // A box without translation falls back to a new Guid on every call, so its ids differ
            // between calls.
            Assert.True(Guid.TryParse(CNavisWorksFun.GetModelItemID(plain), out _));
            Assert.NotEqual(CNavisWorksFun.GetModelItemID(plain), CNavisWorksFun.GetModelItemID(plain));
        }

        [Fact]
        public void TransformStringsGiveTheTranslationInMetresThenTheRotationByRows()
        {
            // A quarter turn about Z: rows (0,-1,0), (1,0,0), (0,0,1).
            var turned = new Fragment(new double[] { 0, 1, 0, 1000, -1, 0, 0, 2500, 0, 0, 1, -300 });
            // Output order is the translation divided by 1000 (1, 2.5, -0.3), then the nine
            // rotation values read column by column from the input (entries 0, 4 and 8 give 0, -1,
            // 0), all with eight decimals, then twelve more values without decimals.
            Assert.Equal("1.00000000;2.50000000;-0.30000000;0.00000000;-1.00000000;0.00000000;1.00000000;0.00000000;0.00000000;0.00000000;0.00000000;1.00000000;1;0;0;0;0;1;0;0;0;0;1;0",
                CNavisWorksFun.GetTransFormTT(turned, Units.Millimeters, null));
            // 10 feet becomes 3.048 m.
            Assert.StartsWith("3.04800000;", CNavisWorksFun.GetTransForm(new Fragment(new double[] { 1, 0, 0, 10, 0, 1, 0, 0, 0, 0, 1, 0 }), Units.Feet, null));
        }

        /// <summary>
        /// Implements the COM vertex interface; coord and tex_coord are float arrays boxed as
        /// object, and tex_coord is empty when no UV is passed.
        /// </summary>
        class Vertex : InwSimpleVertex
        {
            public Vertex(float x, float y, float z, params float[] uv) { coord = new[] { x, y, z }; tex_coord = uv; }
            public object coord { get; }
            public object tex_coord { get; }
        }

        [Fact]
        public void GeometryListenerGroupsTrianglesByMaterialAndSkipsDegenerateOnes()
        {
            var listener = new CallbackGeomListener { m_strMatID = "A" };
            listener.Triangle(new Vertex(0, 0, 0), new Vertex(1, 0, 0), new Vertex(0, 1, 0));
            // Two corners are equal, so this triangle is dropped and adds no indices.
            listener.Triangle(new Vertex(0, 0, 0), new Vertex(0, 0, 0), new Vertex(0, 1, 0));
            // Reuses points 1 and 2 and adds one new point as index 3.
            listener.Triangle(new Vertex(1, 0, 0), new Vertex(1, 1, 0), new Vertex(0, 1, 0));
            listener.m_strMatID = "B";
            // Material B continues the shared index count at 4 rather than starting again.
            listener.Triangle(new Vertex(5, 5, 5), new Vertex(6, 5, 5), new Vertex(5, 6, 5));

            Assert.Equal(new[] { "A", "B" }, listener.m_dic.Keys);
            Assert.Equal(new[] { 0, 1, 2, 1, 3, 2 }, listener.m_dic["A"].m_ListIndex);
            Assert.Equal(new[] { 4, 5, 6 }, listener.m_dic["B"].m_ListIndex);
            // Seven distinct points across both materials.
            Assert.Equal(7, listener.m_listPtTexCoords.Count);

            var points = new List<float> { 5, 1, 7, 1, 2, 3 };
            int index = 2;
            // Points are stored flat, three floats each; (1,2,3) starts at float 3, so index is
            // overwritten with vertex 1 whatever it held before.
            Assert.True(listener.bIsContainPt(ref points, new float[] { 1, 2, 3 }, ref index));
            Assert.Equal(1, index);
        }

        [Fact]
        public void GeometryListenerProjectsUVsOnlyWhenTheSourceHasNone()
        {
            var listener = new CallbackGeomListener { m_strMatID = "A" };
            // These vertices carry no UVs, so UVs are projected from their positions.
            listener.Triangle(new Vertex(5, 1, 2), new Vertex(1, 1, 9), new Vertex(-1, 4, 2));
            // This triangle brings its own tex_coord, and (0.25,0.5) is kept as given.
            listener.Triangle(new Vertex(0, 0, 0, 0.25f, 0.5f), new Vertex(1, 0, 0, 1, 0.5f), new Vertex(0, 1, 0, 0, 1));
            var uv = listener.m_dic["A"].vUv.Select(v => (v.X, v.Y)).ToArray();
            Assert.Equal(new[] { (1f, 2f), (1f, 1f), (-1f, 2f), (0.25f, 0.5f) }, uv.Take(4));
        }

        [Fact]
        public void UnitsConvertToMetresAndNamesAreCleaned()
        {
            Assert.Equal(1f, 1000f.UnitToM(Units.Millimeters));
            Assert.Equal(3.048, 10.0.UnitToM(Units.Feet), 9);
            Assert.Equal(0.254, 10.0.UnitToM("in"), 9);
            Assert.Equal(0.5f, 50f.UnitToM("cm"));
            // Kilometres and "yd" are returned unchanged.
            Assert.Equal(7.0, 7.0.UnitToM(Units.Kilometers));
            Assert.Equal(7f, 7f.UnitToM("yd"));
            // ':' becomes '-' and '.' is dropped.
            Assert.Equal("a-bc", "a:b.c".RemoveSpecialCharacter());
            Assert.Equal("0123456789", "0123456789ABC".RemoveSpecialCharacter());
            // Rounds up to the next multiple of 1000, with 0 giving 1000: 1001 gives 2000 and 3000
            // stays 3000.
            Assert.Equal(new[] { 1000, 2000, 3000 }, new[] { 0, 1001, 3000 }.Select(n => n.GetXh()));
            // A difference of 5e-7 is inside the tolerance and 0.01 is not.
            Assert.True(1f.bIsEqual(1.0000005f));
            Assert.False(1f.bIsEqual(1.01f));
        }
    }
}
