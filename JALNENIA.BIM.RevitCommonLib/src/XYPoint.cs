/*
 * A mutable 2D point; the copy constructor duplicates both coordinates.
 */
namespace JALNENIA.BIM.RevitCommonLib
{
	public class XYPoint
	{
		public double X;

		public double Y;


		public XYPoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		public XYPoint(XYPoint xy)
		{
			X = xy.X;
			Y = xy.Y;
		}
	}
}
