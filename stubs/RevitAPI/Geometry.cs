// Stand-in for the Revit API (RevitAPI.dll), which can't be had here: the vector, curve and
// transform maths of Autodesk.Revit.DB, done for real. Only the members the library calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public XYZ Add(XYZ o) => new XYZ(X + o.X, Y + o.Y, Z + o.Z);
        public XYZ Subtract(XYZ o) => new XYZ(X - o.X, Y - o.Y, Z - o.Z);
        public XYZ Multiply(double f) => new XYZ(X * f, Y * f, Z * f);
        public XYZ Divide(double f) => new XYZ(X / f, Y / f, Z / f);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public double DistanceTo(XYZ o) => Subtract(o).GetLength();
        public bool IsZeroLength() => GetLength() < 1e-9;
        public XYZ Normalize() { double l = GetLength(); return l < 1e-12 ? new XYZ(0, 0, 0) : Divide(l); }
        public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, 1e-9);
        public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) <= tolerance;
        public double AngleTo(XYZ o)
        {
            double d = DotProduct(o) / (GetLength() * o.GetLength());
            return Math.Acos(Math.Max(-1, Math.Min(1, d)));
        }
        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double f) => a.Multiply(f);
        public static XYZ operator *(double f, XYZ a) => a.Multiply(f);
        public static XYZ operator /(XYZ a, double f) => a.Divide(f);
        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public double DistanceTo(UV o) => Math.Sqrt((U - o.U) * (U - o.U) + (V - o.V) * (V - o.V));
    }

    public class Transform
    {
        public Transform(Transform source)
        {
            Origin = source.Origin; BasisX = source.BasisX; BasisY = source.BasisY; BasisZ = source.BasisZ;
        }
        private Transform() { }
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public static Transform Identity => new Transform();
        public XYZ OfVector(XYZ v) => BasisX.Multiply(v.X).Add(BasisY.Multiply(v.Y)).Add(BasisZ.Multiply(v.Z));
        public XYZ OfPoint(XYZ p) => Origin.Add(OfVector(p));
        public Transform Multiply(Transform right) => new Transform
        {
            Origin = OfPoint(right.Origin), BasisX = OfVector(right.BasisX), BasisY = OfVector(right.BasisY), BasisZ = OfVector(right.BasisZ)
        };
        public static Transform operator *(Transform a, Transform b) => a.Multiply(b);
        public Transform Inverse
        {
            get
            {
                // Rows of the inverse are the cross products of the columns over the determinant.
                XYZ r0 = BasisY.CrossProduct(BasisZ), r1 = BasisZ.CrossProduct(BasisX), r2 = BasisX.CrossProduct(BasisY);
                double det = BasisX.DotProduct(r0);
                r0 = r0.Divide(det); r1 = r1.Divide(det); r2 = r2.Divide(det);
                var inv = new Transform { BasisX = new XYZ(r0.X, r1.X, r2.X), BasisY = new XYZ(r0.Y, r1.Y, r2.Y), BasisZ = new XYZ(r0.Z, r1.Z, r2.Z) };
                inv.Origin = inv.OfVector(Origin).Negate();
                return inv;
            }
        }
        public static Transform CreateTranslation(XYZ vector) => new Transform { Origin = vector };
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
        {
            XYZ k = axis.Normalize();
            Func<XYZ, XYZ> rotate = v => v.Multiply(Math.Cos(angle)).Add(k.CrossProduct(v).Multiply(Math.Sin(angle)))
                .Add(k.Multiply(k.DotProduct(v) * (1 - Math.Cos(angle))));
            var t = new Transform { BasisX = rotate(XYZ.BasisX), BasisY = rotate(XYZ.BasisY), BasisZ = rotate(XYZ.BasisZ) };
            t.Origin = point.Subtract(t.OfVector(point));
            return t;
        }
    }

    public class Plane
    {
        public XYZ Origin { get; private set; }
        public XYZ Normal { get; private set; }
        public XYZ XVec { get; private set; }
        public XYZ YVec { get; private set; }
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            XYZ n = normal.Normalize();
            XYZ x = (Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).CrossProduct(n).Normalize();
            return new Plane { Origin = origin, Normal = n, XVec = x, YVec = n.CrossProduct(x) };
        }
        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) =>
            new Plane { Origin = origin, XVec = basisX.Normalize(), YVec = basisY.Normalize(), Normal = basisX.CrossProduct(basisY).Normalize() };
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
    }

    public abstract class GeometryObject { }

    public enum SetComparisonResult { Overlap = 8, Disjoint = 4, Subset = 16, Superset = 32, Equal = 64 }

    public class IntersectionResult
    {
        public XYZ XYZPoint { get; set; }
        public double Parameter { get; set; }
    }

    public class IntersectionResultArray : IEnumerable
    {
        private readonly List<IntersectionResult> m_items = new List<IntersectionResult>();
        public int Size => m_items.Count;
        public IntersectionResult get_Item(int index) => m_items[index];
        public void Append(IntersectionResult item) => m_items.Add(item);
        public IEnumerator GetEnumerator() => m_items.GetEnumerator();
    }

    public abstract class Curve : GeometryObject
    {
        public bool IsBound { get; protected set; } = true;
        public Reference Reference { get; set; }
        public abstract XYZ GetEndPoint(int index);
        public abstract double Length { get; }
        /// <summary>The point at a parameter; normalized runs 0..1 from end 0 to end 1.</summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateTransformed(Transform transform);
        public abstract Curve CreateReversed();
        /// <summary>Only line with line is worked out: a single crossing gives Overlap with its point.</summary>
        public SetComparisonResult Intersect(Curve other, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            if (!(this is Line a) || !(other is Line b)) return SetComparisonResult.Disjoint;
            XYZ d1 = a.Direction, d2 = b.Direction, r = b.Origin.Subtract(a.Origin);
            XYZ n = d1.CrossProduct(d2);
            double nn = n.DotProduct(n);
            // Parallel lines give Disjoint here even when they are collinear and overlap. Revit
            // reports such lines as Equal, Subset or Superset instead.
            if (nn < 1e-18) return SetComparisonResult.Disjoint;
            double t = r.CrossProduct(d2).DotProduct(n) / nn;
            double s = r.CrossProduct(d1).DotProduct(n) / nn;
            XYZ p1 = a.Origin.Add(d1.Multiply(t)), p2 = b.Origin.Add(d2.Multiply(s));
            if (p1.DistanceTo(p2) > 1e-9 || !a.Contains(t) || !b.Contains(s)) return SetComparisonResult.Disjoint;
            results.Append(new IntersectionResult { XYZPoint = p1, Parameter = t });
            return SetComparisonResult.Overlap;
        }
    }

    public class Line : Curve
    {
        private XYZ m_start, m_end;
        public XYZ Origin { get; private set; }
        public XYZ Direction { get; private set; }
        public static Line CreateBound(XYZ start, XYZ end)
        {
            // This stub only refuses lines shorter than 1e-9. Revit throws for anything under its
            // far larger short-curve tolerance, so very short lines pass here but fail in Revit.
            if (start.DistanceTo(end) < 1e-9) throw new ArgumentsInconsistentException("Curve length is too small.");
            return new Line { m_start = start, m_end = end, Origin = start, Direction = end.Subtract(start).Normalize() };
        }
        public static Line CreateUnbound(XYZ origin, XYZ direction) =>
            new Line { Origin = origin, Direction = direction.Normalize(), IsBound = false, m_start = origin, m_end = origin.Add(direction.Normalize()) };
        public override XYZ GetEndPoint(int index) => index == 0 ? m_start : m_end;
        public override double Length => IsBound ? m_start.DistanceTo(m_end) : double.PositiveInfinity;
        public override XYZ Evaluate(double parameter, bool normalized) =>
            normalized ? m_start.Add(m_end.Subtract(m_start).Multiply(parameter)) : Origin.Add(Direction.Multiply(parameter));
        internal bool Contains(double parameter) => !IsBound || (parameter >= -1e-9 && parameter <= Length + 1e-9);
        public override Curve CreateTransformed(Transform t) => IsBound
            ? (Curve)CreateBound(t.OfPoint(m_start), t.OfPoint(m_end))
            : CreateUnbound(t.OfPoint(Origin), t.OfVector(Direction));
        public override Curve CreateReversed() => CreateBound(m_end, m_start);
    }

    public class Arc : Curve
    {
        private XYZ Center { get; set; }
        private double Radius { get; set; }
        private XYZ XDirection { get; set; }
        private XYZ YDirection { get; set; }
        private double m_start, m_end;
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) =>
            new Arc { Center = center, Radius = radius, m_start = startAngle, m_end = endAngle, XDirection = xAxis.Normalize(), YDirection = yAxis.Normalize() };
        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
            Create(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnCurve)
        {
            // The centre is where the perpendicular bisectors of the two chords meet in their plane.
            XYZ a = end0.Subtract(pointOnCurve), b = end1.Subtract(pointOnCurve);
            XYZ n = a.CrossProduct(b);
            if (n.GetLength() < 1e-9) throw new ArgumentsInconsistentException("The points are collinear.");
            XYZ center = pointOnCurve.Add(b.Multiply(a.DotProduct(a)).Subtract(a.Multiply(b.DotProduct(b))).CrossProduct(n).Divide(2 * n.DotProduct(n)));
            XYZ x = end0.Subtract(center).Normalize(), normal = n.Normalize().Negate();
            XYZ y = normal.CrossProduct(x);
            Func<XYZ, double> angle = p => { XYZ v = p.Subtract(center); double t = Math.Atan2(v.DotProduct(y), v.DotProduct(x)); return t < 0 ? t + 2 * Math.PI : t; };
            return new Arc { Center = center, Radius = end0.DistanceTo(center), XDirection = x, YDirection = y, m_start = 0, m_end = angle(end1) };
        }
        private XYZ At(double angle) => Center.Add(XDirection.Multiply(Radius * Math.Cos(angle))).Add(YDirection.Multiply(Radius * Math.Sin(angle)));
        public override XYZ GetEndPoint(int index) => At(index == 0 ? m_start : m_end);
        public override double Length => Radius * Math.Abs(m_end - m_start);
        public override XYZ Evaluate(double parameter, bool normalized) => At(normalized ? m_start + (m_end - m_start) * parameter : parameter);
        public override Curve CreateTransformed(Transform t) => new Arc
        {
            Center = t.OfPoint(Center), Radius = Radius * t.BasisX.GetLength(), XDirection = t.OfVector(XDirection).Normalize(),
            YDirection = t.OfVector(YDirection).Normalize(), m_start = m_start, m_end = m_end
        };
        public override Curve CreateReversed() => new Arc { Center = Center, Radius = Radius, XDirection = XDirection, YDirection = YDirection.Negate(), m_start = -m_end, m_end = -m_start };
    }

    /// <summary>Kept as its control polygon: points and lengths are those of the polygon.</summary>
    public class NurbSpline : Curve
    {
        private IList<XYZ> CtrlPoints { get; set; }
        private IList<double> Weights { get; set; }
        private IList<double> Knots { get; set; }
        private int Degree { get; set; }
        private bool isClosed { get; set; }
        private bool isRational { get; set; }
        public static NurbSpline Create(IList<XYZ> controlPoints, IList<double> weights, IList<double> knots, int degree, bool closed, bool rational) =>
            new NurbSpline { CtrlPoints = controlPoints.ToList(), Weights = weights.ToList(), Knots = knots.ToList(), Degree = degree, isClosed = closed, isRational = rational };
        public static NurbSpline Create(IList<XYZ> controlPoints, IList<double> weights) =>
            Create(controlPoints, weights, new List<double>(), 3, false, true);
        public override XYZ GetEndPoint(int index) => index == 0 ? CtrlPoints[0] : CtrlPoints[CtrlPoints.Count - 1];
        public override double Length => CtrlPoints.Zip(CtrlPoints.Skip(1), (a, b) => a.DistanceTo(b)).Sum();
        public override XYZ Evaluate(double parameter, bool normalized)
        {
            double target = (normalized ? parameter : parameter / Length) * Length;
            for (int i = 1; i < CtrlPoints.Count; i++)
            {
                double seg = CtrlPoints[i - 1].DistanceTo(CtrlPoints[i]);
                if (target <= seg || i == CtrlPoints.Count - 1)
                    return CtrlPoints[i - 1].Add(CtrlPoints[i].Subtract(CtrlPoints[i - 1]).Multiply(seg == 0 ? 0 : target / seg));
                target -= seg;
            }
            return CtrlPoints[0];
        }
        public override Curve CreateTransformed(Transform t) => Create(CtrlPoints.Select(t.OfPoint).ToList(), Weights, Knots, Degree, isClosed, isRational);
        public override Curve CreateReversed() => Create(CtrlPoints.Reverse().ToList(), Weights.Reverse().ToList(), Knots, Degree, isClosed, isRational);
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> m_curves = new List<Curve>();
        public void Append(Curve curve) => m_curves.Add(curve);
        public IEnumerator<Curve> GetEnumerator() => m_curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

}

namespace Autodesk.Revit.Exceptions
{
    public class ArgumentsInconsistentException : ApplicationException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }

    public class ApplicationException : System.Exception
    {
        public ApplicationException(string message) : base(message) { }
    }

    /// <summary>Thrown by a pick when the user cancels it (here: when no queued pick is left).</summary>
    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message = "The user aborted the pick operation.") : base(message) { }
    }
}
