using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    ///     A filter for Revit,this filter can take categories as the filter tool
    /// </summary>
    public class LzFilter<T> where T : Element
    {
        private Document m_doc;

        /// <summary>
        ///     Outter site to call this function
        /// </summary>
        /// <param name="doc">The document.</param>
        public LzFilter(Document doc)
        {
            this.m_doc = doc;
        }

        /// <summary>
        ///     Filter the element by JALNENIA type define 'T'.(Not Including their types)
        /// </summary>
        /// <typeparam name="T">The class of element.</typeparam>
        /// <returns>Elements.</returns>
        public IEnumerable<T> DoFilter()
        {
            FilteredElementCollector eleCollector = new FilteredElementCollector(this.m_doc);
            // The collector is lazy and bound to m_doc, so it only queries when enumerated.
            // Element types of class T are not excluded here.
            return eleCollector.OfClass(typeof (T)).OfType<T>();
        }

        /// <summary>
        ///     Filter the element by JALNENIA type define 'T'.(Not Including their types)
        /// </summary>
        /// <param name="eleFilter">The inner filter of Revit.</param>
        /// <typeparam name="T">The class of element.</typeparam>
        /// <returns>Elements.</returns>
        public IEnumerable<T> DoFilter(ElementFilter eleFilter)
        {
            FilteredElementCollector eleCollector = new FilteredElementCollector(this.m_doc);
            // eleFilter is applied on top of the class restriction, so an element must pass both.
            return eleCollector.OfClass(typeof (T)).WherePasses(eleFilter).OfType<T>();
        }

        /// <summary>
        ///     Filter the element by JALNENIA type define 'T'.(Not Including their types)
        /// </summary>
        /// <param name="eleFilter">The inner filter of Revit.</param>
        /// <typeparam name="T">The class of element.</typeparam>
        /// <returns>Elements.</returns>
        public IEnumerable<T> DoFilterNotType(ElementFilter eleFilter)
        {
            FilteredElementCollector eleCollector = new FilteredElementCollector(this.m_doc);
            // Same as DoFilter(ElementFilter), but element types are dropped, leaving only
            // instances.
            return eleCollector.OfClass(typeof (T)).WherePasses(eleFilter).WhereElementIsNotElementType().OfType<T>();
        }

        /// <summary>
        ///     Filter the element by JALNENIA type define 'T'.(Not Including their types)
        /// </summary>
        /// <param name="category">The category filter.</param>
        /// <typeparam name="T">The class of element.</typeparam>
        /// <returns>Elements.</returns>
        public IEnumerable<T> DoFilter(BuiltInCategory category)
        {
            FilteredElementCollector eleCollector = new FilteredElementCollector(this.m_doc);
            // Class and category must both match; a category holding no elements of class T yields
            // an empty sequence.
            return eleCollector.OfClass(typeof (T)).OfCategory(category).OfType<T>();
        }
    }
}
