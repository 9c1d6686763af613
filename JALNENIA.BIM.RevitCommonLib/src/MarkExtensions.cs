using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// A family of the document with its integer parameters by name.
    /// </summary>
    public class LzCategoryElement
    {
        public Family family;

        public Dictionary<string, int> ParamDict;
    }

    /// <summary>
    /// The library's own helpers over the Revit API that MarkHelper and LzRibbonMenu call.
    /// </summary>
    public static class MarkExtensions
    {
        public static FilteredElementCollector GetLevelCollector(this Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Level));
        }

        public static FilteredElementCollector GetDimensionTypeCollector(this Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(DimensionType));
        }

        public static FilteredElementCollector GetGridCollector(this Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Grid));
        }

        /// <summary>
        /// The family named familyName, or null when the document has none.
        /// </summary>
        public static LzCategoryElement GetCategoryElement(this Document doc, string familyName)
        {
            Family family = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>()
                .FirstOrDefault(f => f.Name == familyName);
            if (family == null)
            {
                return null;
            }
            return new LzCategoryElement
            {
                family = family,
                ParamDict = family.Parameters.Where(p => p.StorageType == StorageType.Integer)
                    .ToDictionary(p => p.Definition.Name, p => p.AsInteger())
            };
        }

        public static IEnumerable<Element> GetElementsFilteredByFamily(this Document doc, string familyName)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(f => f.Symbol != null && f.Symbol.Family.Name == familyName);
        }

        public static IEnumerable<Element> GetElementsFamilyFilteredByLevel(this Document doc, string familyName, ElementId levelId)
        {
            return doc.GetElementsFilteredByFamily(familyName).Where(e => e.LevelId == levelId);
        }

        /// <summary>
        /// The grid names a mark refers to, from its parameters 参照轴网1, 参照轴网2, ...
        /// </summary>
        public static List<string> GetRelationGridsNames(this FamilyInstance instance, Document doc)
        {
            return instance.Parameters.Where(p => p.Definition.Name.StartsWith("参照轴网"))
                .Select(p => p.AsValueString()).Where(n => !string.IsNullOrEmpty(n)).ToList();
        }

        public static XYZ GetAnnotationPosition(this FamilyInstance instance)
        {
            return ((LocationPoint)instance.Location).Point;
        }

        public static Parameter get_Parameter(this Element element, string name)
        {
            return element.LookupParameter(name);
        }

        public static Curve AsCurveFollowingFace(this Edge edge, int faceIndex)
        {
            return edge.AsCurveFollowingFace(edge.GetFace(faceIndex));
        }

        /// <summary>
        /// The edge's line with its end points rounded to the given number of decimals, as a view
        /// shows them; other curves come back as they are.
        /// </summary>
        public static Curve AsCurveInView(this Edge edge, int decimals)
        {
            Curve curve = edge.AsCurve();
            if (!(curve is Line))
            {
                return curve;
            }
            Func<XYZ, XYZ> round = p => new XYZ(Math.Round(p.X, decimals), Math.Round(p.Y, decimals), Math.Round(p.Z, decimals));
            return Line.CreateBound(round(curve.GetEndPoint(0)), round(curve.GetEndPoint(1)));
        }

        /// <summary>
        /// The edges of the face's outer loop.
        /// </summary>
        public static EdgeArray GetBoundary(this PlanarFace face)
        {
            return face.EdgeLoops.get_Item(0);
        }

        public static void RemoveRange<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
            {
                list.Remove(item);
            }
        }

        public static Options NewGeometoryOptionsView(this Autodesk.Revit.Creation.Application app)
        {
            Options options = app.NewGeometryOptions();
            options.ComputeReferences = true;
            return options;
        }

        /// <summary>
        /// Whether the two vectors are parallel, pointing the same way or opposite, whatever their lengths.
        /// </summary>
        public static bool IsParalleTo(this XYZ vector, XYZ other)
        {
            return vector.Normalize().CrossProduct(other.Normalize()).GetLength() < 1e-9;
        }

        public static string Get(this XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }
    }
}
