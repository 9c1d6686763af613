/*
 * Accumulates 2D points and tracks their axis-aligned extent. AddPoint copies the first point into
 * both Max and Min, then widens each coordinate with Math.Max and Math.Min. GetCenter averages the
 * corners and returns null before any point is added.
 */
using System;
using System.Collections.Generic;

namespace JALNENIA.BIM.RevitCommonLib
{
	public class BoundaryBox2D
	{
		private List<XYPoint> points;

		public XYPoint Max
		{
			get; private set;
		}

		public XYPoint Min
		{
			get; private set;
		}

		public void AddPoint(XYPoint xy)
		{
			if (points == null)
				points = new List<XYPoint>();
			points.Add(xy);

			if (Max == null)
				Max = new XYPoint(xy);
			else
			{
				Max.X = Math.Max(xy.X, Max.X);
				Max.Y = Math.Max(xy.Y, Max.Y);
			}

			if (Min == null)
				Min = new XYPoint(xy);
			else
			{
				Min.X = Math.Min(xy.X, Min.X);
				Min.Y = Math.Min(xy.Y, Min.Y);
			}
		}

		public XYPoint GetCenter()
		{
			if (Max == null || Min == null)
				return null;

			var xc = (Max.X + Min.X) / 2.0;
			var yc = (Max.Y + Min.Y) / 2.0;

			return new XYPoint(xc, yc);

		}
	}
}
