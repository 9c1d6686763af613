using Autodesk.Revit.DB;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// One mark place: a grid with the face or the edge (on a level) it is marked against. OBB's
    /// transform origin is the face origin, or the edge midpoint moved by the offset point.
    /// </summary>
    public class LZMarkData
    {
        /// <summary>
        /// Levels closer together than this (ft, 300 mm) are taken as one floor with its slab.
        /// </summary>
        public static double Thickness = 300 / RevitCommonMethod.INCHRATIORMM;

        public bool DataFromFace { get; private set; }

        public PlanarFace PlanarFace { get; private set; }

        public double Area { get; private set; }

        public Reference EdgeRef { get; private set; }

        public double Length { get; private set; }

        public Level Level { get; private set; }

        public BoundingBoxXYZ OBB { get; private set; }

        public LZMarkData(Grid grid, PlanarFace face)
        {
            DataFromFace = true;
            PlanarFace = face;
            Area = face.Area;
            OBB = NewBox(face.Origin);
        }

        public LZMarkData(Grid grid, Edge edge, Level level)
            : this(grid, edge, level, XYZ.Zero)
        {
        }

        public LZMarkData(Grid grid, Edge edge, Level level, XYZ offsetPt)
        {
            EdgeRef = edge.Reference;
            Length = edge.AsCurve().Length;
            Level = level;
            OBB = NewBox(edge.AsCurve().Evaluate(0.5, true).Add(offsetPt));
        }

        /// <summary>
        /// Whether an elevation lies above the project's zero level.
        /// </summary>
        public static bool IsAboveLevel(double elevation)
        {
            return elevation > 0;
        }

        private static BoundingBoxXYZ NewBox(XYZ origin)
        {
            BoundingBoxXYZ box = new BoundingBoxXYZ();
            Transform transform = Transform.Identity;
            transform.Origin = origin;
            box.Transform = transform;
            return box;
        }
    }
}
