// Stand-in for the Navisworks .NET API (Autodesk.Navisworks.Api), which can't be had here. A plain
// session holding one document opened by the host side (ModelFile.Open); the model tree, its
// properties and geometry are what the model file gives. Only the members the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Navisworks.Api.DocumentParts;

namespace Autodesk.Navisworks.Api
{
    public static class Application
    {
        /// <summary>Setter: host side, the document Navisworks has open.</summary>
        public static Document ActiveDocument { get; set; }
    }

    public enum Units { Meters, Centimeters, Millimeters, Feet, Inches, Yards, Kilometers, Miles, Micrometers, Mils, Microinches }

    public class Document
    {
        /// <summary>Host side: a document over the given root items.</summary>
        public Document(string title, string fileName, Units units, IEnumerable<ModelItem> rootItems, FolderItem savedViewpoints)
        {
            Title = title; FileName = fileName; Units = units;
            Models = new DocumentModels(rootItems);
            SavedViewpoints = new DocumentSavedViewpoints(savedViewpoints);
        }
        public string Title { get; }
        public string FileName { get; }
        public Units Units { get; }
        public DocumentModels Models { get; }
        public DocumentSavedViewpoints SavedViewpoints { get; }
        public DocumentView CurrentDocumentView { get; } = new DocumentView();
    }

    public enum VariantDataType { None, Double, Int32, Boolean, DisplayString, DateTime, DoubleLength, DoubleAngle, NamedConstant, IdentifierString, DoubleArea, DoubleVolume, Point3D, Point2D }

    public class VariantData
    {
        private readonly object m_value;
        /// <summary>Host side: a value of the given type.</summary>
        public VariantData(VariantDataType type, object value) { DataType = type; m_value = value; }
        public VariantDataType DataType { get; }
        public double ToDouble() => Convert.ToDouble(m_value, System.Globalization.CultureInfo.InvariantCulture);
        public int ToInt32() => Convert.ToInt32(m_value, System.Globalization.CultureInfo.InvariantCulture);
        public bool ToBoolean() => Convert.ToBoolean(m_value, System.Globalization.CultureInfo.InvariantCulture);
        public DateTime ToDateTime() => Convert.ToDateTime(m_value, System.Globalization.CultureInfo.InvariantCulture);
        public string ToDisplayString() => Convert.ToString(m_value, System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// In this stub ToString gives only the bare value; Navisworks puts the data type in front
        /// of it, as in DisplayString:value.
        /// </summary>
        public override string ToString() => ToDisplayString();
    }

    public class DataProperty
    {
        /// <summary>Host side.</summary>
        public DataProperty(string name, string displayName, VariantData value) { Name = name; DisplayName = displayName; Value = value; }
        public string Name { get; }
        public string DisplayName { get; }
        public VariantData Value { get; }
    }

    public class PropertyCategory
    {
        /// <summary>Host side.</summary>
        public PropertyCategory(string name, string displayName, IEnumerable<DataProperty> properties)
        {
            Name = name; DisplayName = displayName; Properties = properties.ToList();
        }
        public string Name { get; }
        public string DisplayName { get; }
        public IList<DataProperty> Properties { get; }
    }

    public class PropertyCategoryCollection : IEnumerable<PropertyCategory>
    {
        private readonly List<PropertyCategory> m_categories;
        internal PropertyCategoryCollection(IEnumerable<PropertyCategory> categories) { m_categories = categories.ToList(); }
        public DataProperty FindPropertyByName(string categoryName, string propertyName) =>
            m_categories.Where(c => c.Name == categoryName).SelectMany(c => c.Properties).FirstOrDefault(p => p.Name == propertyName);
        public DataProperty FindPropertyByDisplayName(string categoryDisplayName, string propertyDisplayName) =>
            m_categories.Where(c => c.DisplayName == categoryDisplayName).SelectMany(c => c.Properties).FirstOrDefault(p => p.DisplayName == propertyDisplayName);
        public IEnumerator<PropertyCategory> GetEnumerator() => m_categories.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Point3D
    {
        public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class Vector3D
    {
        public Vector3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>A 3x3 matrix, rows as the world X, Y and Z axes.</summary>
    public class Matrix3
    {
        private readonly double[] m_values;
        private Matrix3(double[] values) { m_values = values; }
        public static Matrix3 Identity => new Matrix3(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 });
        public Matrix3 CreateScale(double scale) => new Matrix3(m_values.Select(v => v * scale).ToArray());
        public void SetWorldX(double x, double y, double z) { m_values[0] = x; m_values[1] = y; m_values[2] = z; }
        public void SetWorldY(double x, double y, double z) { m_values[3] = x; m_values[4] = y; m_values[5] = z; }
        public void SetWorldZ(double x, double y, double z) { m_values[6] = x; m_values[7] = y; m_values[8] = z; }
    }

    public class Transform3D
    {
        /// <summary>
        /// This stub keeps only the linear matrix and drops the translation it is given, unlike
        /// Navisworks, whose Transform3D keeps the translation as well.
        /// </summary>
        public Transform3D(Matrix3 linear, Vector3D translation) { Matrix = linear; }
        public Matrix3 Matrix { get; }
    }

    public class BoundingBox3D
    {
        public BoundingBox3D(Point3D min, Point3D max) { Min = min; Max = max; }
        public Point3D Min { get; }
        public Point3D Max { get; }
        public bool IsEmpty => Min == null;
        public Point3D Center => IsEmpty ? null : new Point3D((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);
        public double Volume() => IsEmpty ? 0 : (Max.X - Min.X) * (Max.Y - Min.Y) * (Max.Z - Min.Z);
    }

    /// <summary>An item's appearance; R, G and B run from 0 to 1.</summary>
    public class ModelGeometry
    {
        /// <summary>
        /// In this stub ActiveColor is a System.Drawing.Color, whose R, G and B are bytes from 0 to
        /// 255 and default to gray; in Navisworks it is the API's own Color type, with components
        /// from 0 to 1.
        /// </summary>
        public System.Drawing.Color ActiveColor { get; set; } = System.Drawing.Color.Gray;
        public double ActiveTransparency { get; set; }
    }

    /// <summary>
    /// One node of the model tree. Its own geometry is a list of fragments (Interop.ComApi reads
    /// them); HasGeometry tells whether it has any, BoundingBox covers it and its descendants.
    /// </summary>
    public class ModelItem
    {
        private readonly List<ModelItem> m_children = new List<ModelItem>();
        /// <summary>Host side.</summary>
        public ModelItem(string displayName, string className, string classDisplayName, IEnumerable<PropertyCategory> properties)
        {
            DisplayName = displayName; Name = displayName; ClassDisplayName = classDisplayName;
            PropertyCategories = new PropertyCategoryCollection(properties);
        }
        public string DisplayName { get; }
        public string Name { get; set; }
        public string ClassDisplayName { get; }
        public bool IsHidden { get; set; }
        public bool IsInsert { get; set; }
        public Guid InstanceGuid { get; set; }
        public IEnumerable<ModelItem> Children => m_children;
        public bool HasChildren => m_children.Count > 0;
        public PropertyCategoryCollection PropertyCategories { get; }
        public ModelGeometry Geometry { get; } = new ModelGeometry();
        /// <summary>Host side: the item's fragments.</summary>
        public List<Interop.ComApi.Fragment> Fragments { get; } = new List<Interop.ComApi.Fragment>();
        public bool HasGeometry => Fragments.Count > 0;
        public Transform3D Transform { get; set; } = new Transform3D(Matrix3.Identity, new Vector3D(0, 0, 0));
        public void AddChild(ModelItem child) => m_children.Add(child);
        public BoundingBox3D BoundingBox()
        {
            var points = Fragments.SelectMany(f => f.WorldPoints()).ToList();
            foreach (var box in m_children.Select(c => c.BoundingBox()).Where(b => !b.IsEmpty)) { points.Add(box.Min); points.Add(box.Max); }
            if (points.Count == 0) return new BoundingBox3D(null, null);
            return new BoundingBox3D(new Point3D(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                                     new Point3D(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)));
        }
    }

    public enum ViewpointProjection { Perspective, Orthographic }
    public enum ViewpointRenderStyle { FullRender, Shaded, Wireframe, HiddenLine }

    public class Viewpoint
    {
        public Point3D Position { get; set; }
        public Vector3D Direction { get; set; }
        public Vector3D Up { get; set; }
        public ViewpointProjection Projection { get; set; }
        public double FocalDistance { get; set; }
        public double NearDistance { get; set; }
        public double FarDistance { get; set; }
        public double VerticalExtent { get; set; }
        public double HorizontalExtent { get; set; }
    }

    public abstract class SavedItem
    {
        protected SavedItem(string displayName) { DisplayName = displayName; }
        public string DisplayName { get; }
        public Guid Guid { get; set; } = Guid.NewGuid();
    }

    public class SavedViewpoint : SavedItem
    {
        /// <summary>Host side.</summary>
        public SavedViewpoint(string displayName, Viewpoint viewpoint) : base(displayName) { Viewpoint = viewpoint; }
        public Viewpoint Viewpoint { get; }
    }

    public class GroupItem : SavedItem
    {
        protected GroupItem(string displayName) : base(displayName) { }
        public List<SavedItem> Children { get; } = new List<SavedItem>();
    }

    public class FolderItem : GroupItem
    {
        /// <summary>Host side.</summary>
        public FolderItem(string displayName) : base(displayName) { }
    }

    /// <summary>A view's settings; the stand-in keeps them and renders nothing.</summary>
    public class View
    {
        public bool HasSettings { get; set; }
        public string Name { get; set; }
        public bool PerspectiveView { get; set; }
        public double FocalLength { get; set; }
        public Point3D ViewpointPosition { get; set; }
        public Viewpoint FileViewpoint { get; set; }
    }

    public class DocumentView
    {
        public bool CopySettingsFromHost { get; set; }
        public int ThumbnailLargestSize { get; set; } = 40;
        public View HostView { get; set; }
        /// <summary>No renderer here: a blank picture of the thumbnail size.</summary>
        public Bitmap Thumbnail() => new Bitmap(ThumbnailLargestSize, ThumbnailLargestSize);
    }
}

namespace Autodesk.Navisworks.Api.DocumentParts
{
    public class DocumentModels
    {
        internal DocumentModels(IEnumerable<ModelItem> rootItems) { RootItems = rootItems.ToList(); }
        public IEnumerable<ModelItem> RootItems { get; }
    }

    public class DocumentSavedViewpoints
    {
        internal DocumentSavedViewpoints(FolderItem rootItem) { RootItem = rootItem; }
        public FolderItem RootItem { get; }
    }
}

namespace Autodesk.Navisworks.Api.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
        public PluginAttribute(string name, string developerId) { Name = name; DeveloperId = developerId; }
        public string Name { get; }
        public string DeveloperId { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RibbonLayoutAttribute : Attribute
    {
        public RibbonLayoutAttribute(string resourceName) { ResourceName = resourceName; }
        public string ResourceName { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RibbonTabAttribute : Attribute
    {
        public RibbonTabAttribute(string id) { Id = id; }
        public string Id { get; }
        public string DisplayName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CommandAttribute : Attribute
    {
        public CommandAttribute(string id) { Id = id; }
        public string Id { get; }
        public bool CanToggle { get; set; }
        public string DisplayName { get; set; }
        public string LargeIcon { get; set; }
        public string Icon { get; set; }
    }

    public class CommandState
    {
        public CommandState(bool isEnabled) { IsEnabled = isEnabled; }
        public bool IsEnabled { get; }
    }

    public abstract class Plugin { }

    /// <summary>Navisworks calls ExecuteCommand with a command id when its ribbon button is pressed.</summary>
    public abstract class CommandHandlerPlugin : Plugin
    {
        public virtual CommandState CanExecuteCommand(string name) => new CommandState(true);
        public virtual bool CanExecuteRibbonTab(string name) => true;
        public abstract int ExecuteCommand(string name, params string[] parameters);
    }
}
