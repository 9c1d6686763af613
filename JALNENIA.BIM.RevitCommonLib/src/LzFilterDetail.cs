using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    ///     A filter for Revit,can be set category,class,and a sub filter.Can be custom by derivated from LZSelectionPass.
    /// </summary>
    public class LzCategoryPass : LzSelectionPass
    {
        readonly BuiltInCategory m_category;

        /// <summary>
        /// </summary>
        /// <param name="category"></param>
        public LzCategoryPass(BuiltInCategory category)
        {
            m_category = category;
        }

        /// <summary>
        ///     In Revit Selection Filter situsation
        /// </summary>
        /// <param name="category">The category of Revit Element.</param>
        /// <param name="subPass">The sub pass of selection.</param>
        /// <param name="logic">The logic between this pass and sub pass.</param>
        public LzCategoryPass(BuiltInCategory category, LzSelectionPass subPass, PassLogic logic = PassLogic.Or)
            : base(subPass, logic)
        {
            m_category = category;
        }

        /// <summary>
        /// Accepts only a non-null element whose category id equals the given built-in category; an
        /// element without a category is rejected rather than throwing.
        /// </summary>
        protected override bool CurrentAllow(Element element)
        {
            return element != null
                   && element.Category != null && element.Category.Id != null &&
                   element.Category.Id.IntegerValue == (int) m_category;
        }
    }

    /// <summary>
    ///     A filter for Revit,can be set category,class,and a sub filter.Can be custom by derivated from LZSelectionPass.
    /// </summary>
    public class LzClassPass : LzSelectionPass
    {
        readonly Type m_type;

        /// <summary>
        /// </summary>
        /// <param name="type"></param>
        public LzClassPass(Type type)
        {
            m_type = type;
        }

        /// <summary>
        ///     In Revit Selection Filter situsation
        /// </summary>
        /// <param name="type">The type of Revit Element.</param>
        /// <param name="subPass">The sub pass of selection.</param>
        /// <param name="logic">The logic between this pass and sub pass.</param>
        public LzClassPass(Type type, LzSelectionPass subPass, PassLogic logic = PassLogic.Or) : base(subPass, logic)
        {
            m_type = type;
        }

        /// <summary>
        /// Matches the exact runtime type only, so an element of a class derived from m_type is
        /// rejected.
        /// </summary>
        protected override bool CurrentAllow(Element element)
        {
            Type type = element.GetType();
            return element != null && type == m_type;
        }
    }

    /// <summary>
    ///     A filter for Revit,filter element by class type
    /// </summary>
    public class LzClassTypeFilter : ISelectionFilter
    {
        List<Type> m_classTypes;

        /// <summary>
        ///     Initialization
        /// </summary>
        /// <param name="types">List<Type></param>
        public LzClassTypeFilter(List<Type> types)
        {
            this.m_classTypes = types;
        }

        /// <summary>
        /// Exact type match against the list, so derived classes fail, and an empty list rejects
        /// everything.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            return this.m_classTypes.Contains(elem.GetType());
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }

    /// <summary>
    ///     A filter for Revit,filter element by category  type
    /// </summary>
    public class LzCategoryTypeFilter : ISelectionFilter
    {
        List<BuiltInCategory> m_categoryTypes;

        /// <summary>
        ///     Initialization function
        /// </summary>
        /// <param name="types">List<Type></param>
        public LzCategoryTypeFilter(List<BuiltInCategory> types)
        {
            this.m_categoryTypes = types;
        }

        /// <summary>
        /// Elements without a category are rejected. A category id that names no BuiltInCategory
        /// value still casts and simply fails Contains.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            return elem.Category != null &&
                   this.m_categoryTypes.Contains((BuiltInCategory) elem.Category.Id.IntegerValue);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }

    /// <summary>
    ///     A filter for Revit,user should select a linked revit element or dwg block.
    /// </summary>
    public class LinkCADElemnetFilter : ISelectionFilter
    {
        /// <summary>
        /// Accepts linked models outright. Import instances pass only when the first geometry
        /// object in the active view's geometry is a GeometryInstance; only that first object is
        /// inspected.
        /// </summary>
        public bool AllowElement(Element element)
        {
            if (element is RevitLinkInstance)
            {
                return true;
            }

            //DWG block
            if (!(element is ImportInstance))
            {
                return false;
            }

            GeometryElement geomelElem = element.get_Geometry(new Options
            {
                View = element.Document.ActiveView
            });
            IEnumerator<GeometryObject> itergeomobj = geomelElem.GetEnumerator();
            itergeomobj.MoveNext();
            GeometryInstance geomobj = itergeomobj.Current as GeometryInstance;
            return geomobj != null;
        }

        /// <summary>
        /// Returning false here limits picking to whole elements; faces, edges and points are never
        /// accepted.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }

    /// <summary>
    ///     A filter for Revit,can only select DWG blocks
    /// </summary>
    public class DWGBlockFilter : ISelectionFilter
    {
        private Document m_doc;

        public DWGBlockFilter(Document doc)
        {
            this.m_doc = doc;
        }

        /// <summary>
        /// An element with no usable type throws inside the expression and lands in the catch, so
        /// it is rejected. The family name must equal the literal exactly.
        /// </summary>
        public bool AllowElement(Element element)
        {
            try
            {
                return (this.m_doc.GetElement(element.GetTypeId()) as ElementType).FamilyName == "DWG 块";
            }
            catch
            {
                return false;
            }
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }

    /// <summary>
    ///     A filter for Revit can be used to select single element, DWG block or ImportInstance
    /// </summary>
    public class DWGBlockOrAnyOtherFilter : ISelectionFilter
    {
        private Document m_doc;

        public DWGBlockOrAnyOtherFilter(Document doc)
        {
            this.m_doc = doc;
        }

        /// <summary>
        /// A DWG block or an ImportInstance is accepted. An element with no usable type throws in
        /// the type lookup, and then only the ImportInstance check decides.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            try
            {
                return (this.m_doc.GetElement(elem.GetTypeId()) as ElementType).FamilyName == "DWG 块" || this.m_doc.GetElement(elem.Id) is ImportInstance;
            }
            catch
            {
                try
                {
                    if (this.m_doc.GetElement(elem.Id) is ImportInstance)
                        return true;
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }

    /// <summary>
    ///     A filter for Revit,can only select model elements except walls
    /// </summary>
    public class FamilyInstanceFilter : ISelectionFilter
    {
        /// <summary>
        /// Accepts any element in a model category other than walls, not only family instances. A
        /// null category throws and is rejected by the catch.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            try
            {
                if (elem.Category.CategoryType == CategoryType.Model &&
                    elem.Category.Id.IntegerValue != (int) BuiltInCategory.OST_Walls)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }

    /// <summary>
    ///     A filter for Revit,can only select MEPCurve
    /// </summary>
    public class MEPCurveFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            try
            {
                // The is test also accepts every class derived from MEPCurve.
                if (elem is MEPCurve)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }
}
