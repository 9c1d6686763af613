/*
 * Orders grids by the X coordinate of the left end of each grid's first model-extent curve. Any
 * pair counts as equal (0) when either grid has no curves or its first curve's endpoints differ in
 * Y.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace JALNENIA.BIM.RevitCommonLib
{
	public class RvtGridCompare : IComparer<Grid>
	{
		public int Compare(Grid x, Grid y)
		{
			var curves1 = x.GetCurvesInView(DatumExtentType.Model, null);

			if (curves1 == null || curves1.Count == 0)
				return 0;

			var left1 = LeftEndIfHorizontal(curves1[0].GetEndPoint(0), curves1[0].GetEndPoint(1));

			if (left1 == null)
				return 0;


			var curves2 = y.GetCurvesInView(DatumExtentType.Model, null);
			if (curves2 == null || curves2.Count == 0)
				return 0;

			var left2 = LeftEndIfHorizontal(curves2[0].GetEndPoint(0), curves2[0].GetEndPoint(1));

			if (left2 == null)
				return 0;

			return left1.X.CompareTo(left2.X);
		}

		private XYZ LeftEndIfHorizontal(XYZ x1, XYZ x2)
		{
			// Uses exact equality on Y, so a line tilted by any tiny amount is treated as not
			// horizontal.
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
