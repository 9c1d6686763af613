/*
 * Returns the standalone grids of a document, leaving out any grid that is a segment of a
 * multi-segment grid. It first collects the segment ids of each MultiSegmentGrid, then queries all
 * non-type Grid elements through LzFilter<Grid> and drops those ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace JALNENIA.BIM.RevitCommonLib
{
    public static class LzFilter
    {
        /// <summary>
        ///     Filter all the grid exception elemnts in same mult segement grid
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Grid> FilterGridExceptInMultiSegmentGrid(Document doc)
        {
            IEnumerable<ElementId> mulElementIds = new FilteredElementCollector(doc).OfClass(typeof(MultiSegmentGrid)).ToElementIds();
            // Holds the segment ids of every multi-segment grid, used as the exclusion list below.
            List<ElementId> idsInMSG = new List<ElementId>();
            foreach (ElementId mulEleId in mulElementIds)
            {
                MultiSegmentGrid mulGrid = doc.GetElement(mulEleId) as MultiSegmentGrid;
                IEnumerable<Grid> grids = mulGrid.GetGridIds().Select(i => doc.GetElement(i) as Grid);
                idsInMSG.AddRange(grids.Select(i => i.Id));
            }
            LzFilter<Grid> lzFilter = new LzFilter<Grid>(doc);
            IEnumerable<Grid> act = lzFilter.DoFilterNotType(new ElementClassFilter(typeof(Grid)));
            // The query is deferred and runs when the caller enumerates it. For example, if grids
            // A and B form one multi-segment grid and C stands alone, only C is returned.
            return from i in act where !idsInMSG.Contains(i.Id) select i;
        }
    }
}
