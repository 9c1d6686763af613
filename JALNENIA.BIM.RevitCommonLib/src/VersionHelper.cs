/*
 * Wraps Revit API creation and query calls behind extension and static methods, so callers can
 * pass elements such as types and levels and the helpers forward their ids. Most methods are
 * single forwarding calls. The few with logic look up the first ViewFamilyType of a wanted family,
 * pick a tag or line form from a flag, build graphic overrides, or assemble a transform from a
 * plane's axes. None of them opens a transaction, so callers that change the model must already
 * have one open.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
namespace JALNENIA.BIM.RevitCommonLib
{
	/// <summary>
	/// 处理版本差异的相关方法集
	/// </summary>
	public static class VersionHelper
	{
		public static TextNote CreateTextNote(this Document doc, View view, XYZ origin, TextAlignFlags taf, double width, string text, TextNoteType type)
		{
			// Passes the view and the note type to TextNote.Create by id.
			return TextNote.Create(doc, view.Id, origin, width, text, type.Id);
		}

		public static Wall CreateWall(this Document document, Curve curve, WallType wallType, Level level, double height, double offset, bool flip, bool structural)
		{
			// Height and offset are forwarded unchanged, so they must already be in Revit's
			// internal length units.
			return Wall.Create(document, curve, wallType.Id, level.Id, height, offset, flip, structural);
		}

		public static ViewSection CreateViewSection(this Document doc, BoundingBoxXYZ bdbox)
		{

			// Takes the first Section view family type in collector order. If the document has
			// none, vft is null and reading vft.Id throws.
			var vft = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().FirstOrDefault(x => x.ViewFamily == ViewFamily.Section);
			ViewSection vs = ViewSection.CreateSection(doc, vft.Id, bdbox);
			return vs;
		}

		public static ViewPlan CreateViewPlan(this Document doc, string name, Level level, ViewPlanType vpt)
		{
			// Only CeilingPlan maps to the ceiling family; every other ViewPlanType value falls
			// back to FloorPlan.
			ViewFamily vf = vpt == ViewPlanType.CeilingPlan ? ViewFamily.CeilingPlan : ViewFamily.FloorPlan;
			var vft = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().FirstOrDefault(x => x.ViewFamily == vf);
			return ViewPlan.Create(doc, vft.Id, level.Id);
		}


		public static RoomTag LzNewRoomTag(this Document doc, Room room, UV uv, View view)
		{
			// A 3D view gets the tag created with a null view id, while other views pass their own
			// id. In both cases the room is wrapped as a LinkElementId of the host document.
			if (view is View3D)
			{
				var tag3D = doc.Create.NewRoomTag(new LinkElementId(room.Id), uv, null);
				return tag3D;
			}
			else
			{
				var tagPlan = doc.Create.NewRoomTag(new LinkElementId(room.Id), uv, view.Id);
				return tagPlan;
			}

		}


		public static Plane CreatPlane(XYZ norm, XYZ origin)
		{
			return Plane.CreateByNormalAndOrigin(norm, origin);
		}

		public static IndependentTag CreatTag(this Document doc, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ pnt)
		{

			return IndependentTag.Create(doc, ownerDBViewId, referenceToTag, addLeader, tagMode, tagOrientation, pnt);

		}

		public static void SetElementColor(this View view, ElementId eleId, Color color)
		{
			// A fresh OverrideGraphicSettings carries only the projection line color. Applying it
			// replaces whatever overrides the element already had in this view.
			OverrideGraphicSettings ogs = new OverrideGraphicSettings();
			ogs.SetProjectionLineColor(color);
			view.SetElementOverrides(eleId, ogs);
		}

		public static void SetElementOverrides(this View view, ElementId eleId, ElementId fillPatternId, Color color)
		{
			// The four-argument overload resolves here rather than to View.SetElementOverrides. It
			// sets the surface foreground pattern, its color and its visibility, replacing earlier
			// overrides for the element.
			OverrideGraphicSettings ogs = new OverrideGraphicSettings();
			ogs.SetSurfaceForegroundPatternColor(color);
			ogs.SetSurfaceForegroundPatternId(fillPatternId);
			ogs.SetSurfaceForegroundPatternVisible(true);
			view.SetElementOverrides(eleId, ogs);
		}


		public static Duct CreateDuct(this Document doc, ElementId systemTypeId, ElementId ductTypeId, XYZ startPoint, XYZ endPoint)
		{
			// Passes InvalidElementId where Duct.Create expects a level id, so no level is
			// specified.
			return Duct.Create(doc, systemTypeId, ductTypeId, Autodesk.Revit.DB.ElementId.InvalidElementId, startPoint, endPoint);
		}

		public static Duct CreateDuct(this Document doc, ElementId systemTypeId, DuctType ductType, Connector con1, Connector con2)
		{
			return Duct.Create(doc, ductType.Id, Autodesk.Revit.DB.ElementId.InvalidElementId, con1, con2);
		}

		public static Autodesk.Revit.DB.Plumbing.Pipe CreatePipe(this Document doc, ElementId systemTypeId, ElementId pipeTypeId, XYZ startPoint, XYZ endPoint)
		{
			// Like the duct helper, it passes InvalidElementId in the level position.
			return Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, systemTypeId, pipeTypeId, ElementId.InvalidElementId, startPoint, endPoint);
		}

		public static Autodesk.Revit.DB.Plumbing.Pipe CreatePipe(this Document doc, ElementId pipeTypeId, Autodesk.Revit.DB.Connector startContor, Autodesk.Revit.DB.Connector endContor)
		{

			return Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, pipeTypeId, ElementId.InvalidElementId, startContor, endContor);
		}

		public static Autodesk.Revit.DB.Plumbing.Pipe CreatePipe(this Document doc, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
		{
			// A null levelId becomes InvalidElementId, so this overload then behaves like the
			// five-argument one.
			return Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, systemTypeId, pipeTypeId, levelId ?? ElementId.InvalidElementId, startPoint, endPoint);
		}

		/// <summary>
		/// 获取文档中所有的图纸组织方式
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static IEnumerable<ViewSheetSet> GetViewSheetSets(this Document doc)
		{
			// Yields an empty sequence when the document holds no sheet sets.
			return new FilteredElementCollector(doc).OfClass(typeof(ViewSheetSet)).Cast<ViewSheetSet>();
		}

		/// <summary>
		/// 安全清除所有已经选中的元素
		/// </summary>
		/// <param name="doc"></param>
		public static void ClearSelElements(this UIDocument uidoc)
		{
			// Any exception from reading or clearing the selection is swallowed. The clear itself
			// is skipped when nothing is selected.
			try
			{
				if (uidoc.Selection.GetElementIds().Count > 0)
				{
					uidoc.Selection.SetElementIds(new List<ElementId>());
				}
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// 获取矩形的左上点
		/// </summary>
		/// <param name="cmdData"></param>
		/// <param name="left"></param>
		/// <param name="top"></param>
		public static void GetRetangleLeftTop(ExternalCommandData cmdData, out int left, out int top)
		{
			// Both outputs start at 0 and remain 0 when no WinForms form is active.
			top = left = 0;
			var parentForm = System.Windows.Forms.Form.ActiveForm;
			if (parentForm == null)
				return;

			var op = parentForm.Location;

			// Converts the form's screen location into that form's client coordinates, then adds
			// 16 and 34. For example, if opc is (-8, -30), the results are left 8 and top 4.
			var opc = parentForm.PointToClient(op);

			left = opc.X + 16;

			top = opc.Y + 34;

		}

		//*****************create mode********************

		public static Line CreateBoundLine(XYZ startPoint, XYZ endPoint)
		{
			return Line.CreateBound(startPoint, endPoint);
		}

		public static Line CreateUnboundLine(XYZ origin, XYZ direction)
		{
			return Line.CreateUnbound(origin, direction);
		}

		/// <summary>
		/// The application argument only selects the overload; the line comes from the static
		/// Line.CreateBound.
		/// </summary>
		public static Line CreatLineBound(this Autodesk.Revit.ApplicationServices.Application app, XYZ p1, XYZ p2)
		{
			return Autodesk.Revit.DB.Line.CreateBound(p1, p2);
		}

		public static Line CreatLineBound(this Autodesk.Revit.Creation.Application app, XYZ p1, XYZ p2)
		{
			return Autodesk.Revit.DB.Line.CreateBound(p1, p2);
		}

		public static Line CreateNewLine(this Autodesk.Revit.ApplicationServices.Application app, XYZ p1, XYZ p2, bool isBound)
		{
			if (isBound)
				return CreatLineBound(app, p1, p2);
			// The unbound line starts at p1 and points toward p2. For example, p1 (0,0,0) and p2
			// (3,4,0) give direction (0.6,0.8,0), so p2 must differ from p1.
			return Autodesk.Revit.DB.Line.CreateUnbound(p1, (p2-p1).Normalize());
		}

		public static Line CreateNewLine(this Autodesk.Revit.Creation.Application app, XYZ p1, XYZ p2, bool isBound)
		{
			if (isBound)
				return CreatLineBound(app, p1, p2);
			return Autodesk.Revit.DB.Line.CreateUnbound(p1, (p2 - p1).Normalize());
		}

		/// <summary>
		/// The Arc overloads forward straight to the matching static Arc.Create. Angles are in
		/// radians, measured from xAxis toward yAxis.
		/// </summary>
		public static Arc CreateArc(this Autodesk.Revit.Creation.Application app, XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
		{
			return Arc.Create(center, radius, startAngle, endAngle, xAxis, yAxis);
		}

		public static Arc CreateArc(this Autodesk.Revit.Creation.Application app, Plane plane, double radius, double startAngle, double endAngle)
		{
			return Arc.Create(plane, radius, startAngle, endAngle);
		}

		/// <summary>
		/// In the three-point form, the arc runs from end0 to end1 through pointOnCurve.
		/// </summary>
		public static Arc CreateArc(this Autodesk.Revit.Creation.Application app, XYZ end0, XYZ end1, XYZ pointOnCurve)
		{
			return Arc.Create(end0, end1, pointOnCurve);
		}

		/// <summary>
		/// These duplicate the Creation.Application overloads above as extensions on the
		/// ApplicationServices application.
		/// </summary>
		public static Arc CreateNewArc(this Autodesk.Revit.ApplicationServices.Application app, XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
		{
			return Arc.Create(center, radius, startAngle, endAngle, xAxis, yAxis);
		}

		public static Arc CreateNewArc(this Autodesk.Revit.ApplicationServices.Application app, Plane plane, double radius, double startAngle, double endAngle)
		{
			return Arc.Create(plane, radius, startAngle, endAngle);
		}

		public static Arc CreateNewArc(this Autodesk.Revit.ApplicationServices.Application app, XYZ end0, XYZ end1, XYZ pointOnCurve)
		{
			return Arc.Create(end0, end1, pointOnCurve);
		}

		///<summary>
		///有理线（Rational Curve）是非均匀有理b样条曲线
		///(non-uniform rational b-spline，NURBS)的简称，
		///它具有直观的几何意义和漂亮的数学性质，每一个NURBS曲线都有一个控制顶点序列，
		///修改顶点坐标和权值可以修改曲线的形状。
		///</summary>
		public static NurbSpline CreateNurbSpline(this Autodesk.Revit.ApplicationServices.Application app
			, IList<XYZ> controlPoints, IList<double> weights, IList<double> knots, int degree, bool closed, bool rational)
		{
			// Weights pair one-to-one with controlPoints. By the usual NURBS rule, knots number
			// controlPoints.Count + degree + 1, so four points of degree 3 need 8 knots.
			return NurbSpline.Create(controlPoints, weights, knots, degree, closed, rational);
		}


		public static NurbSpline CreateNurbSpline(this Autodesk.Revit.Creation.Application app
			, IList<XYZ> controlPoints, IList<double> weights)
		{
			// In this shorter form, the caller supplies only points and weights, not the degree or
			// the knots.
			return NurbSpline.Create(controlPoints, weights);
		}


		public static Plane CreatPlane(this Autodesk.Revit.ApplicationServices.Application app, XYZ xVec, XYZ yVec, XYZ origin)
		{
			// Argument order differs from Plane.CreateByOriginAndBasis: callers give the two basis
			// vectors first and the origin last.
			return Plane.CreateByOriginAndBasis(origin, xVec, yVec);
		}

		public static Transform GetTransform(XYZ origin, XYZ axis, double angle)
		{
			// Rotates by angle radians about an axis passing through origin; the arguments are
			// reordered relative to CreateRotationAtPoint.
			return Transform.CreateRotationAtPoint(axis, angle, origin);
		}

		public static Transform GetTransform(XYZ vector)
		{
			return Transform.CreateTranslation(vector);
		}

		public static Transform GetTransform(Plane plane)
		{
			var xvec = plane.XVec;
			var yvec = plane.YVec;
			var origin = plane.Origin;

			// Z is derived as X cross Y, giving a right-handed frame. For example, XVec (1,0,0)
			// and YVec (0,1,0) give BasisZ (0,0,1).
			var zvec = xvec.CrossProduct(yvec);

			var transform = Autodesk.Revit.DB.Transform.Identity;
			transform.Origin = origin;
			transform.BasisX = xvec;
			transform.BasisY = yvec;
			transform.BasisZ = zvec;

			return transform;
		}

		/// <summary>
		/// v2015版本兼容方法  选择构件
		/// </summary>
		/// <param name="uiDoc"></param>
		/// <param name="selIds"></param>
		public static void SetSelectedElements(this UIDocument uiDoc, ICollection<ElementId> selIds)
		{
			// Replaces the whole selection with selIds rather than adding to it.
			uiDoc.Selection.SetElementIds(selIds);
		}

		/// <summary>
		/// v2015版本兼容方法  选择构件
		/// </summary>
		/// <param name="uiDoc"></param>
		public static void ClearSelectedElements(this UIDocument uiDoc)
		{
			// Unlike ClearSelElements, this neither checks the current selection nor catches
			// exceptions.
			uiDoc.Selection.SetElementIds(new List<ElementId>());
		}

		public static Level CreateLevel(this Document doc, double elevation)
		{
			return Level.Create(doc, elevation);
		}

		public static Grid CreateGrid(this Document doc, Curve curve)
		{
			return Grid.Create(doc, curve);
		}


		public static Autodesk.Revit.DB.Plane LzGetPlane(this Autodesk.Revit.DB.SketchPlane sketchplane)
		{
			return sketchplane.GetPlane();
		}

		public static Plane GetPlaneVer(this ReferencePlane refPlane)
		{
			// Uses the reference plane's normal with FreeEnd as the origin, so the plane passes
			// through one end of the reference plane's defining line.
			return Plane.CreateByNormalAndOrigin(refPlane.Normal, refPlane.FreeEnd);
		}

		public static XYZ GetVector(this PlanarFace planerFace,int index)
		{
			// Index 0 returns the face's X vector, 1 its Y vector, 2 their cross product, and any
			// other index the zero vector.
			if (index == 0)
				return planerFace.XVector;
			else if (index == 1)
				return planerFace.YVector;
			var vecZ =	planerFace.XVector.CrossProduct(planerFace.YVector);
			if (index == 2)
				return vecZ;

			return XYZ.Zero;
		}

		public static XYZ GetNormal(this PlanarFace planarFace)
		{
			return planarFace.FaceNormal;
		}


		/// <summary>
		/// 获取轴网类型
		/// </summary>
		/// <param name="grid"></param>
		/// <returns></returns>
		public static GridType GetGridType(this Grid grid)
		{
			// Returns null when the element found for the type id is not a GridType.
			return grid.Document.GetElement(grid.GetTypeId()) as GridType;
		}

		public static LevelType GetLevelType(this Level level)
		{
			return level.Document.GetElement(level.GetTypeId()) as LevelType;
		}



		/// <summary>
		/// materials ids
		/// </summary>
		/// <param name="ele"></param>
		/// <param name="usePaintMaterial"></param>
		/// <returns></returns>
		public static ICollection<ElementId> LzGetMaterials(this Autodesk.Revit.DB.Element ele, bool usePaintMaterial)
		{
			// Non-host elements get null rather than an empty collection. For hosts, the flag
			// selects painted materials (true) or the element's own materials (false).
			if (ele is HostObject)
			{
				if (usePaintMaterial)
				{
					return ele.GetMaterialIds(true);
				}
				else
				{
					return ele.GetMaterialIds(false);
				}
			}

			return null;
		}

		public static Autodesk.Revit.DB.LeaderArray GetLeaderArray(this TextNote textNote)
		{
			// Copies each leader from GetLeaders into a new LeaderArray, keeping their order.
			var leaders = new Autodesk.Revit.DB.LeaderArray();
			foreach (var leader in textNote.GetLeaders())
				leaders.Append(leader);
			return leaders;

		}

		public static Autodesk.Revit.DB.BoundingBoxXYZ LzGetSectionBox(this View3D view3D)
		{
			return view3D.GetSectionBox();
		}
		public static void LzSetSectionBox(this View3D view3D, Autodesk.Revit.DB.BoundingBoxXYZ sectionBox)
		{
			view3D.SetSectionBox(sectionBox);
		}

		/// <summary>
		/// Changing category visibility modifies the view, so a transaction must be open.
		/// </summary>
		public static void LzSetVisibility(this View view, Category category, bool visible)
		{
			view.SetVisibility(category, visible);
		}

		public static bool LzGetVisibility(this View view, Category category)
		{
			return view.GetVisibility(category);
		}
	}
}
