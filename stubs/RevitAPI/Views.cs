// Stand-in for the Revit API: views, annotations, MEP curves, rooms and transactions, each created
// into the document by its static Create method as the real API does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewFamily { Invalid, ThreeDimensional, FloorPlan, CeilingPlan, Elevation, Section, Drafting, Legend, StructuralPlan, AreaPlan }
    public enum ViewPlanType { FloorPlan = 1, CeilingPlan = 2 }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; }
        public Color SurfaceForegroundPatternColor { get; private set; }
        public ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public bool IsSurfaceForegroundPatternVisible { get; private set; } = true;
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color color) { SurfaceForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId id) { SurfaceForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternVisible(bool visible) { IsSurfaceForegroundPatternVisible = visible; return this; }
    }

    public class View : Element
    {
        private readonly Dictionary<ElementId, OverrideGraphicSettings> m_overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        private readonly HashSet<ElementId> m_hidden = new HashSet<ElementId>();
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;
        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings settings) => m_overrides[elementId] = settings;
        public void SetVisibility(Category category, bool visible) { if (visible) m_hidden.Remove(category.Id); else m_hidden.Add(category.Id); }
        public bool GetVisibility(Category category) => !m_hidden.Contains(category.Id);
    }

    public class View3D : View
    {
        private BoundingBoxXYZ m_sectionBox;
        public BoundingBoxXYZ GetSectionBox() => m_sectionBox;
        public void SetSectionBox(BoundingBoxXYZ box) => m_sectionBox = box;
    }

    public class ViewFamilyType : ElementType { public ViewFamily ViewFamily { get; set; } }

    public class ViewPlan : View
    {
        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            return document.Add(new ViewPlan
            {
                TypeId = viewFamilyTypeId, LevelId = levelId,
                Name = document.GetElement(levelId)?.Name ?? "", Category = new Category(BuiltInCategory.OST_Views)
            });
        }
    }

    public class ViewSection : View
    {
        /// <summary>
        /// Only the z axis of the box's transform is read in this stub; Revit also takes the
        /// section's extent and depth from the box.
        /// </summary>
        public static ViewSection CreateSection(Document document, ElementId viewFamilyTypeId, BoundingBoxXYZ sectionBox) =>
            document.Add(new ViewSection
            {
                TypeId = viewFamilyTypeId, ViewDirection = sectionBox.Transform.BasisZ,
                Category = new Category(BuiltInCategory.OST_Views)
            });
    }

    public class ViewSheetSet : Element { }

    public enum TextAlignFlags { TEF_ALIGN_LEFT = 64, TEF_ALIGN_RIGHT = 128, TEF_ALIGN_CENTER = 256, TEF_ALIGN_TOP = 512, TEF_ALIGN_BOTTOM = 1024, TEF_ALIGN_MIDDLE = 2048 }

    public class Leader { }

    public class TextNote : Element
    {
        private readonly List<Leader> m_leaders = new List<Leader>();
        public string Text { get; set; }
        public IList<Leader> GetLeaders() => m_leaders;
        /// <summary>
        /// The view, position and width are ignored, and no owner view is set, unlike Revit, which
        /// places the note in that view at that point and wraps it to that width.
        /// </summary>
        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, ElementId typeId) =>
            document.Add(new TextNote
            {
                Text = text, TypeId = typeId,
                Category = new Category(BuiltInCategory.OST_TextNotes, null, CategoryType.Annotation)
            });
    }

    public enum TagMode { TM_ADDBY_CATEGORY, TM_ADDBY_MULTICATEGORY, TM_ADDBY_MATERIAL }
    public enum TagOrientation { Horizontal, Vertical, AnyModelDirection }

    public class IndependentTag : Element
    {
        /// <summary>
        /// Every argument but the document is ignored, unlike Revit, which tags the referenced
        /// element in that view; the tag here refers to nothing.
        /// </summary>
        public static IndependentTag Create(Document document, ElementId ownerViewId, Reference referenceToTag, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ pnt) =>
            document.Add(new IndependentTag { Category = new Category(BuiltInCategory.OST_GenericAnnotation, null, CategoryType.Annotation) });
    }

    public class Connector
    {
        /// <summary>Host side.</summary>
        public Connector(XYZ origin) { Origin = origin; }
        public XYZ Origin { get; }
    }

    public class MEPCurve : HostObject
    {
        protected static T Make<T>(Document doc, T curve, ElementId typeId, ElementId levelId, XYZ start, XYZ end, BuiltInCategory category) where T : MEPCurve
        {
            curve.TypeId = typeId; curve.LevelId = levelId;
            curve.Location = new LocationCurve(Line.CreateBound(start, end));
            curve.Category = new Category(category);
            return doc.Add(curve);
        }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    /// <summary>A rolled back transaction puts back the elements the document held when it started.</summary>
    public class Transaction : IDisposable
    {
        private readonly Document m_doc;
        private List<Element> m_snapshot;
        private TransactionStatus m_status = TransactionStatus.Uninitialized;
        public Transaction(Document document, string name) { m_doc = document; Name = name; }
        public Transaction(Document document) : this(document, "") { }
        public string Name { get; }
        public TransactionStatus GetStatus() => m_status;
        public TransactionStatus Start() { m_snapshot = m_doc.Elements.ToList(); return m_status = TransactionStatus.Started; }
        /// <summary>
        /// Commit and RollBack don't check that Start came first, unlike Revit, which throws when
        /// the transaction was not started.
        /// </summary>
        public TransactionStatus Commit() => m_status = TransactionStatus.Committed;
        /// <summary>
        /// RollBack puts back only the element list: elements changed after Start keep their
        /// changes, unlike Revit, where a rollback undoes every change made in the transaction.
        /// </summary>
        public TransactionStatus RollBack() { m_doc.Elements = m_snapshot; return m_status = TransactionStatus.RolledBack; }
        public void Dispose() { if (m_status == TransactionStatus.Started) RollBack(); }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctType : ElementType { }
    public class Duct : MEPCurve
    {
        /// <summary>
        /// The system type is ignored in this stub, unlike Revit, which gives the new duct that
        /// system type.
        /// </summary>
        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            Make(document, new Duct(), ductTypeId, levelId, startPoint, endPoint, BuiltInCategory.OST_DuctCurves);
        /// <summary>
        /// Only the connectors' origins are read; Revit also connects the new duct to both
        /// connectors.
        /// </summary>
        public static Duct Create(Document document, ElementId ductTypeId, ElementId levelId, Connector startConnector, Connector endConnector) =>
            Make(document, new Duct(), ductTypeId, levelId, startConnector.Origin, endConnector.Origin, BuiltInCategory.OST_DuctCurves);
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve
    {
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            Make(document, new Pipe(), pipeTypeId, levelId, startPoint, endPoint, BuiltInCategory.OST_PipeCurves);
        /// <summary>
        /// Only the connectors' origins are read; Revit also connects the new pipe to both
        /// connectors.
        /// </summary>
        public static Pipe Create(Document document, ElementId pipeTypeId, ElementId levelId, Connector startConnector, Connector endConnector) =>
            Make(document, new Pipe(), pipeTypeId, levelId, startConnector.Origin, endConnector.Origin, BuiltInCategory.OST_PipeCurves);
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
    public class RoomTag : Element { }
}

namespace Autodesk.Revit.DB
{
    public class SpatialElement : Element { }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;

    public class Document
    {
        private readonly Autodesk.Revit.DB.Document m_doc;
        internal Document(Autodesk.Revit.DB.Document document) { m_doc = document; }
        /// <summary>A null view places the tag in the active view.</summary>
        public RoomTag NewRoomTag(LinkElementId roomId, UV point, ElementId viewId) =>
            m_doc.Add(new RoomTag { Category = new Category(BuiltInCategory.OST_RoomTags, null, CategoryType.Annotation), OwnerViewId = viewId ?? m_doc.ActiveView?.Id });
    }

    public class Application
    {
        public Options NewGeometryOptions() => new Options();
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.DB.Events;

    /// <summary>The session. Host side: new Application() starts one.</summary>
    public class Application
    {
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        internal Autodesk.Revit.UI.UIDocument ActiveUIDocument { get; set; }
        internal Dictionary<string, List<Autodesk.Revit.UI.RibbonPanel>> RibbonTabs { get; } = new Dictionary<string, List<Autodesk.Revit.UI.RibbonPanel>>();
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic, Manual, ReadOnly }
    public enum RegenerationOption { Automatic, Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }
}

// Namespaces the library opens with using directives; one type each.
namespace Autodesk.Revit.DB.Electrical { public class Wire : Autodesk.Revit.DB.MEPCurve { } }
namespace Autodesk.Revit.DB.Structure { public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming } }
namespace Autodesk.Revit.DB.ExtensibleStorage { public class Schema { } }
namespace Autodesk.Revit.DB.Analysis { public class SpatialFieldManager : Autodesk.Revit.DB.Element { } }
namespace Autodesk.Revit.DB.Visual { public class Asset { } }
