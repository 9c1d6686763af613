// Stand-in for the Revit API (RevitAPIUI.dll): the session's UI side. Picks are played by the host
// side from queues; external events are queued by Raise and run by the host side.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        /// <summary>Host side.</summary>
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; Selection = new Autodesk.Revit.UI.Selection.Selection(document); }
        public Document Document { get; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; }
        public UIApplication Application { get; internal set; }
    }

    public class UIApplication
    {
        public UIApplication(Autodesk.Revit.ApplicationServices.Application application) { Application = application; }
        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        /// <summary>Setter: host side, the document the user has open in the session.</summary>
        public UIDocument ActiveUIDocument
        {
            get => Application.ActiveUIDocument;
            set { Application.ActiveUIDocument = value; if (value != null) value.Application = this; }
        }
        public void CreateRibbonTab(string tabName) => Ribbon.CreateTab(Application, tabName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => Ribbon.CreatePanel(Application, tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => Ribbon.GetPanels(Application, tabName);
    }

    public class UIControlledApplication
    {
        private readonly Autodesk.Revit.ApplicationServices.Application m_app;
        /// <summary>Host side: the application as seen at start-up.</summary>
        public UIControlledApplication(Autodesk.Revit.ApplicationServices.Application application) { m_app = application; }
        public void CreateRibbonTab(string tabName) => Ribbon.CreateTab(m_app, tabName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => Ribbon.CreatePanel(m_app, tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => Ribbon.GetPanels(m_app, tabName);
    }

    internal static class Ribbon
    {
        public static void CreateTab(Autodesk.Revit.ApplicationServices.Application app, string tabName)
        {
            if (app.RibbonTabs.ContainsKey(tabName)) throw new ArgumentException("The tab already exists.", nameof(tabName));
            app.RibbonTabs[tabName] = new List<RibbonPanel>();
        }
        public static RibbonPanel CreatePanel(Autodesk.Revit.ApplicationServices.Application app, string tabName, string panelName)
        {
            if (!app.RibbonTabs.TryGetValue(tabName, out List<RibbonPanel> panels)) throw new ArgumentException("No such tab.", nameof(tabName));
            var panel = new RibbonPanel(panelName);
            panels.Add(panel);
            return panel;
        }
        public static List<RibbonPanel> GetPanels(Autodesk.Revit.ApplicationServices.Application app, string tabName)
        {
            if (!app.RibbonTabs.TryGetValue(tabName, out List<RibbonPanel> panels)) throw new ArgumentException("No such tab.", nameof(tabName));
            return panels.ToList();
        }
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class ExternalEvent : IDisposable
    {
        private static readonly Queue<ExternalEvent> s_raised = new Queue<ExternalEvent>();
        private readonly IExternalEventHandler m_handler;
        private ExternalEvent(IExternalEventHandler handler) { m_handler = handler; }
        private bool IsPending => s_raised.Contains(this);
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        public ExternalEventRequest Raise()
        {
            if (IsPending) return ExternalEventRequest.Pending;
            s_raised.Enqueue(this);
            return ExternalEventRequest.Accepted;
        }
        /// <summary>
        /// Disposing does nothing in this stub, so a disposed event can still be raised and run,
        /// unlike Revit, where a disposed event can no longer be raised.
        /// </summary>
        public void Dispose() { }
        /// <summary>Host side: Revit's idle time, running each raised handler once; returns how many ran.</summary>
        public static int RunPending(UIApplication app)
        {
            int count = 0;
            while (s_raised.Count > 0)
            {
                s_raised.Dequeue().m_handler.Execute(app);
                count++;
            }
            return count;
        }
    }

    public enum TaskDialogResult { None, Ok, Cancel, Yes, No, Close }

    /// <summary>The dialog's text goes to the console; it answers Ok.</summary>
    public class TaskDialog
    {
        /// <summary>
        /// Revit shows a modal dialog and returns the button the user chose; this stub never waits
        /// and never answers Cancel, Yes or No.
        /// </summary>
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine(title + ": " + mainInstruction);
            return TaskDialogResult.Ok;
        }
    }

    public enum Visibility { Visible, Invisible }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName; ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class ToggleButtonData : PushButtonData
    {
        public ToggleButtonData(string name, string text, string assemblyName, string className) : base(name, text, assemblyName, className) { }
    }

    public class PulldownButtonData : ButtonData { public PulldownButtonData(string name, string text) : base(name, text) { } }
    public class SeparatorData : RibbonItemData { public SeparatorData() : base("") { } }
    public class ComboBoxMemberData : ButtonData { public ComboBoxMemberData(string name, string text) : base(name, text) { } }

    public abstract class RibbonItem
    {
        public string Name { get; internal set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public bool Enabled { get; set; } = true;
        public Visibility Visible { get; set; } = Visibility.Visible;
        public string AvailabilityClassName { get; set; }
        /// <summary>The icons, each an image source of the host's UI framework.</summary>
        public object Image { get; set; }
        public object LargeImage { get; set; }
        internal static RibbonItem From(RibbonItemData data)
        {
            RibbonItem item;
            switch (data)
            {
                case ToggleButtonData t: item = new ToggleButton { AssemblyName = t.AssemblyName, ClassName = t.ClassName }; break;
                case PushButtonData p: item = new PushButton { AssemblyName = p.AssemblyName, ClassName = p.ClassName, AvailabilityClassName = p.AvailabilityClassName }; break;
                case PulldownButtonData _: item = new PulldownButton(); break;
                case ComboBoxMemberData _: item = new ComboBoxMember(); break;
                default: return null;
            }
            item.Name = data.Name;
            item.ItemText = (data as ButtonData)?.Text;
            item.ToolTip = data.ToolTip;
            item.LongDescription = data.LongDescription;
            return item;
        }
    }

    public class RibbonButton : RibbonItem { }

    public class PushButton : RibbonButton
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public class ToggleButton : PushButton { }
    public class ComboBoxMember : RibbonButton { }

    public class PulldownButton : RibbonButton
    {
        private readonly List<PushButton> m_items = new List<PushButton>();
        public PushButton AddPushButton(PushButtonData data) { var b = (PushButton)From(data); m_items.Add(b); return b; }
        public IList<PushButton> GetItems() => m_items.ToList();
    }

    public class ComboBox : RibbonItem
    {
        /// <summary>
        /// The combo box does not keep the new member in this stub, unlike Revit, where it joins
        /// the box's members.
        /// </summary>
        public ComboBoxMember AddItem(ComboBoxMemberData data) => (ComboBoxMember)From(data);
    }

    public class RadioButtonGroup : RibbonItem
    {
        /// <summary>
        /// The group does not keep the new button in this stub, unlike Revit, where it joins the
        /// group.
        /// </summary>
        public ToggleButton AddItem(ToggleButtonData data) => (ToggleButton)From(data);
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> m_items = new List<RibbonItem>();
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; }
        /// <summary>A separator, or no data, adds nothing and gives null.</summary>
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            RibbonItem item = itemData == null ? null : RibbonItem.From(itemData);
            if (item != null) m_items.Add(item);
            return item;
        }
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => new[] { item1, item2 }.Select(AddItem).ToList();
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) => new[] { item1, item2, item3 }.Select(AddItem).ToList();
        public IList<RibbonItem> GetItems() => m_items.ToList();
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }
    public enum PickBoxStyle { Crossing, Enclosing, Directional }

    [Flags]
    public enum ObjectSnapTypes
    {
        None = 0, Endpoints = 1, Midpoints = 2, Nearest = 4, WorkPlaneGrid = 8, Intersections = 16, Centers = 32,
        Perpendicular = 64, Tangents = 128, Quadrants = 256, Points = 512, CodePoints = 1024
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class PickedBox
    {
        /// <summary>Host side.</summary>
        public PickedBox(XYZ min, XYZ max) { Min = min; Max = max; }
        public XYZ Min { get; }
        public XYZ Max { get; }
    }

    /// <summary>
    /// The user's picks are played from the queues the host side fills. A pick skips what its
    /// filter refuses and is cancelled (OperationCanceledException) when its queue runs out.
    /// </summary>
    public class Selection
    {
        private readonly Document m_doc;
        private ICollection<ElementId> m_selected = new List<ElementId>();
        internal Selection(Document document) { m_doc = document; }
        /// <summary>Host side: the objects, points and boxes the user will click, in order.</summary>
        public Queue<Reference> PickedObjects { get; } = new Queue<Reference>();
        public Queue<XYZ> PickedPoints { get; } = new Queue<XYZ>();
        public Queue<PickedBox> PickedBoxes { get; } = new Queue<PickedBox>();
        /// <summary>The prompt of the last pick.</summary>
        public string LastPrompt { get; private set; }

        public ICollection<ElementId> GetElementIds() => m_selected.ToList();
        public void SetElementIds(ICollection<ElementId> ids) => m_selected = ids.ToList();

        private bool Allowed(Reference r, ISelectionFilter filter)
        {
            if (filter == null) return true;
            Element e = m_doc.GetElement(r);
            return filter.AllowElement(e) && filter.AllowReference(r, r.GlobalPoint);
        }
        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);
        /// <summary>
        /// The object type is ignored in this stub: any queued reference that passes the filter
        /// comes back, where Revit lets the user pick only that kind of object.
        /// </summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter filter, string statusPrompt)
        {
            LastPrompt = statusPrompt;
            while (PickedObjects.Count > 0)
            {
                Reference r = PickedObjects.Dequeue();
                if (Allowed(r, filter)) return r;
            }
            throw new OperationCanceledException();
        }
        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter filter, string statusPrompt)
        {
            LastPrompt = statusPrompt;
            if (PickedObjects.Count == 0) throw new OperationCanceledException();
            var picked = PickedObjects.Where(r => Allowed(r, filter)).ToList();
            PickedObjects.Clear();
            return picked;
        }
        public XYZ PickPoint(string statusPrompt) => PickPoint(ObjectSnapTypes.None, statusPrompt);
        /// <summary>
        /// The snap settings are ignored, and the queued point comes back as given, where Revit
        /// snaps the user's click by these settings.
        /// </summary>
        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt)
        {
            LastPrompt = statusPrompt;
            if (PickedPoints.Count == 0) throw new OperationCanceledException();
            return PickedPoints.Dequeue();
        }
        /// <summary>
        /// The box style is ignored in this stub, and the queued box comes back unchanged.
        /// </summary>
        public PickedBox PickBox(PickBoxStyle style, string statusPrompt)
        {
            LastPrompt = statusPrompt;
            if (PickedBoxes.Count == 0) throw new OperationCanceledException();
            return PickedBoxes.Dequeue();
        }
    }
}
