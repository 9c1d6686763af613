/*
 * Checks element passes, SelectionFilter, the DWG filter and the pickers. Picks are queued on the
 * UI document's Selection in PickedObjects, PickedPoints and PickedBoxes, and each pick call takes
 * the next one. An empty queue makes a pick throw OperationCanceledException. LzValidatorPicker
 * calls the validator's Update after each pick that succeeds, and not after a cancel.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using JALNENIA.BIM.RevitCommonLib;
using Xunit;
using Canceled = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace RevitCommonLib.Tests
{
    public class SelectionTests
    {
        /// <summary>
        /// Counts Update calls and refuses any element named "locked".
        /// </summary>
        class CountingValidator : ControlValidator
        {
            public int Updates;
            public override void Update() => Updates++;
            public override bool Validate(Element element) => element.Name != "locked";
        }

        readonly Host h = new Host();

        [Fact]
        public void PassesCombineWithTheirSubPassByLogic()
        {
            var wall = h.Add(new Wall(), BuiltInCategory.OST_Walls);
            var door = h.Add(new FamilyInstance(), BuiltInCategory.OST_Doors);
            var isWallClass = new LzClassPass(typeof(Wall));
            // Or: the wall fails the doors category but passes the Wall class, so it is allowed.
            Assert.True(new LzCategoryPass(BuiltInCategory.OST_Doors, isWallClass, PassLogic.Or).AllowElement(wall));
            // And: the door passes the category but isn't a Wall, so it is refused.
            Assert.False(new LzCategoryPass(BuiltInCategory.OST_Doors, isWallClass, PassLogic.And).AllowElement(door));
            // Not: the wall is refused when both the category and the class match it, and allowed
            // when only the class does.
            Assert.False(new LzCategoryPass(BuiltInCategory.OST_Walls, isWallClass, PassLogic.Not).AllowElement(wall));
            Assert.True(new LzCategoryPass(BuiltInCategory.OST_Doors, isWallClass, PassLogic.Not).AllowElement(wall));
            // Independent decides by category alone, so the door is allowed though it isn't a
            // Wall.
            Assert.True(new LzCategoryPass(BuiltInCategory.OST_Doors, isWallClass, PassLogic.Independent).AllowElement(door));
            // A logic value outside the enum throws when the pass is used, not when it is built.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => new LzCategoryPass(BuiltInCategory.OST_Doors, isWallClass, (PassLogic)9).AllowElement(door));
            // Wall is a HostObject subclass, yet a HostObject pass refuses it: the class must
            // match exactly.
            Assert.False(new LzClassPass(typeof(HostObject)).AllowElement(wall));
        }

        [Fact]
        public void SelectionFilterListedCategoriesDecideThenPredicateAndValidator()
        {
            var wall = h.Add(new Wall { Name = "w" }, BuiltInCategory.OST_Walls);
            var locked = h.Add(new Wall { Name = "locked" }, BuiltInCategory.OST_Walls);
            var bare = h.Add(new Wall());
            var validator = new CountingValidator();
            // Floors and walls are listed, and the validator refuses "locked". bare has no
            // category and is refused.
            var byCategory = new SelectionFilter<Wall>(h.Doc, validator, BuiltInCategory.OST_Floors, BuiltInCategory.OST_Walls);
            Assert.True(byCategory.AllowElement(wall));
            Assert.False(byCategory.AllowElement(locked));
            Assert.False(byCategory.AllowElement(bare));
            // With floors only, the walls-category wall is refused.
            Assert.False(new SelectionFilter<Wall>(h.Doc, BuiltInCategory.OST_Floors).AllowElement(wall));
            Assert.False(new SelectionFilter<Wall>(h.Doc, e => e.Name == "x").AllowElement(wall));
            // A null predicate adds no test, so the wall passes.
            Assert.True(new SelectionFilter<Wall>(h.Doc, (System.Func<Element, bool>)null).AllowElement(wall));

            // An import instance whose type's family name ends in ".dwg".
            var cad = h.Add(new ImportInstance { TypeId = h.Add(new ElementType { FamilyName = "a.dwg" }).Id });
            Assert.True(new DWGBlockOrAnyOtherFilter(h.Doc).AllowElement(cad));
            Assert.False(new DWGBlockOrAnyOtherFilter(h.Doc).AllowElement(wall));
        }

        [Fact]
        public void PickerSkipsRefusedPicksAndCancelsWhenNoneIsLeft()
        {
            var door = h.Add(new FamilyInstance(), BuiltInCategory.OST_Doors);
            var wall = h.Add(new Wall(), BuiltInCategory.OST_Walls);
            var selection = h.UiApp.ActiveUIDocument.Selection;
            // The door comes first, then the wall with global point (1, 2, 3).
            selection.PickedObjects.Enqueue(new Reference(door));
            selection.PickedObjects.Enqueue(new Reference(wall) { GlobalPoint = new XYZ(1, 2, 3) });
            var picker = new LzPicker(h.UiApp.ActiveUIDocument);

            // The door fails the walls pass and is skipped, and the wall is returned with its
            // point, y = 2. With a null prompt, "请拾取对象" is shown.
            Assert.Same(wall, picker.PickElement(new LzCategoryPass(BuiltInCategory.OST_Walls), null, out XYZ point));
            Assert.Equal(2, point.Y);
            Assert.Equal("请拾取对象", selection.LastPrompt);
            // The queue is empty now, so the pick cancels.
            Assert.Throws<Canceled>(() => picker.PickElement<Wall>("w"));
        }

        [Fact]
        public void PickerTypedPicksPointsAndBoxes()
        {
            var walls = new[] { h.Add(new Wall()), h.Add(new Wall()) };
            var selection = h.UiApp.ActiveUIDocument.Selection;
            // A family instance ahead of two walls, and one box from (1.5, 2, -2.5) to (4, 5,
            // 3.7).
            selection.PickedObjects.Enqueue(new Reference(h.Add(new FamilyInstance())));
            foreach (var w in walls) selection.PickedObjects.Enqueue(new Reference(w));
            selection.PickedBoxes.Enqueue(new PickedBox(new XYZ(1.5, 2, -2.5), new XYZ(4, 5, 3.7)));
            var picker = new LzPicker(h.UiApp.ActiveUIDocument);

            // Only the two walls are returned; the family instance is dropped.
            Assert.Equal(walls, picker.PickElements<Wall>("t").ToArray());
            picker.PickBox("t", out XYZ min, out XYZ max);
            // min.X stays 1.5, but the box's Z values come back as 0 and 3 rather than -2.5 and
            // 3.7.
            Assert.Equal(new[] { 1.5, 0, 3 }, new[] { min.X, min.Z, max.Z });

            // No point is queued, so the method returns false and the out point is zero.
            Assert.False(picker.LzPickPoint(h.UiApp.ActiveUIDocument, null, "p", out XYZ none, null));
            Assert.True(none.IsZeroLength());
            var trans = new Transaction(h.Doc, "pick");
            // The pick cancels, the method returns null and the transaction ends rolled back.
            Assert.Null(picker.PickPointUnderTransaction(trans, "p"));
            Assert.Equal(TransactionStatus.RolledBack, trans.GetStatus());
        }

        [Fact]
        public void ValidatorPickerUpdatesAfterAPickAndNotAfterACancel()
        {
            var wall = h.Add(new Wall(), BuiltInCategory.OST_Walls);
            var selection = h.UiApp.ActiveUIDocument.Selection;
            var validator = new CountingValidator();
            var picker = new LzValidatorPicker(h.UiApp.ActiveUIDocument, validator);
            // One point pick and one element pick are queued, so the third pick finds the queue
            // empty.
            selection.PickedPoints.Enqueue(new XYZ(3, 4, 0));
            selection.PickedObjects.Enqueue(new Reference(wall) { GlobalPoint = XYZ.BasisX });

            Assert.Equal(3, picker.PickPoint("p").X);
            // The returned point is the reference's global point, (1, 0, 0).
            Assert.Equal(1, picker.PickPointOnElement(new LzCategoryPass(BuiltInCategory.OST_Walls), "e", out Element picked).X);
            Assert.Same(wall, picked);
            Assert.Throws<Canceled>(() => picker.PickElement(new LzCategoryPass(BuiltInCategory.OST_Walls), "e"));
            // Two successful picks give two updates; the cancelled one adds none.
            Assert.Equal(2, validator.Updates);
        }

        [Fact]
        public void GeometryPickReturnsTheObjectOnlyWhenOfTheAskedKind()
        {
            var wall = h.Add(new Wall());
            var edge = new Edge(Host.L(0, 0, 0, 1, 0, 0));
            var selection = h.UiApp.ActiveUIDocument.Selection;
            // Two picks on the wall, each on the same edge.
            selection.PickedObjects.Enqueue(new Reference(wall, edge, XYZ.Zero));
            selection.PickedObjects.Enqueue(new Reference(wall, edge, XYZ.Zero));
            var picker = new LzPicker(h.UiApp.ActiveUIDocument);

            // The geometry is an Edge and the element a Wall, so both come back.
            Assert.Same(edge, picker.PickGeometryObjectOnElement<Edge, Wall>("g", out Wall onWall));
            Assert.Same(wall, onWall);
            // The second pick is an edge, not a Face, so null is returned.
            Assert.Null(picker.PickGeometryObjectOnElement<Face>(new LzClassPass(typeof(Wall)), "g", out Element _));
        }
    }
}
