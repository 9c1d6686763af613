using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace JALNENIA.BIM.RevitCommonLib
{
	/// <summary>
	/// Orders horizontal grids by the X of the left end of their first model curve; any other grid
	/// compares equal to everything.
	/// </summary>
	public class RvtGridCompare : IComparer<Grid>
	{
		public int Compare(Grid x, Grid y)
		{
			var curve1 = x.GetCurvesInView(DatumExtentType.Model, null);

			if (curve1 == null || curve1.Count == 0)
				return 0;

			var grid1 = Compare(curve1[0].GetEndPoint(0), curve1[0].GetEndPoint(1));

			if (grid1 == null)
				return 0;


			var curve2 = y.GetCurvesInView(DatumExtentType.Model, null);
			if (curve2 == null || curve2.Count == 0)
				return 0;

			var grid2 = Compare(curve2[0].GetEndPoint(0), curve2[0].GetEndPoint(1));

			if (grid2 == null)
				return 0;

			return grid1.X.CompareTo(grid2.X);
		}

		private XYZ Compare(XYZ x1, XYZ x2)
		{
			// Exact comparison of Y, with no tolerance.
			if (x1.Y == x2.Y)
			{
				if (x1.X < x2.X)
					return x1;
				else
					return x2;
			}
			return null;
		}
	}
}
