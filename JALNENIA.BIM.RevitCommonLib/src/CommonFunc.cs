/*
 * Provides a lazily built wrapper around the current process's main window handle, plus comparers
 * for Revit points, UVs, curves, elements and mark data. The ordering comparers rank points by
 * angle or distance from points fixed when the comparer is built. The equality comparers match
 * values by Id, by name or within a tolerance. Most of them return the constant hash 1, so sets
 * and hash-based LINQ operators put every item in one bucket and call Equals on each pair, which
 * is what lets tolerance matching work.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Windows;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class CommonFunc
    {
        /// <summary>
        /// Cached by GetRevitMain; the handle is read from the process once and then reused for the
        /// rest of the session.
        /// </summary>
        private static WindowWrapper revitMain = null;
        /// <summary>
        /// Builds the wrapper on the first call and returns the same instance on every later call.
        /// </summary>
        public static WindowWrapper GetRevitMain()
        {
            if (revitMain == null)
            {
                revitMain = new WindowWrapper(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            }
            return revitMain;
        }
    }

    public class AngleXYZComparer : IComparer<XYZ>
    {
        XYZ m_referencePoint;
        XYZ m_center;

        /// <summary>
        /// Both points stay fixed for the comparer's lifetime; e.g. with center (0,0,0) and
        /// refPoint (1,0,0), the point (0,1,0) at angle π/2 sorts before (-1,0,0) at angle π.
        /// </summary>
        public AngleXYZComparer(XYZ refPoint, XYZ center)
        {
            m_referencePoint = refPoint;
            m_center = center;
        }

        /// <summary>
        /// Orders by the angle, from 0 to π, between the direction from center to each point and
        /// the direction from center to refPoint. Points at the same angle on either side compare
        /// equal.
        /// </summary>
        public int Compare(XYZ pt1, XYZ pt2)
        {
            return (pt1 - m_center).AngleTo(m_referencePoint - m_center).CompareTo((pt2 - m_center).AngleTo(m_referencePoint - m_center));
        }
    }
    /// <summary>
    /// Intended for sorting, e.g. List.Sort, where nearer points come first.
    /// </summary>
    public class DistanceComparer : IComparer<XYZ>
    {
        XYZ m_referencePoint;

        public DistanceComparer(XYZ refPoint)
        {
            m_referencePoint = refPoint;
        }

        public int Compare(XYZ pt1, XYZ pt2)
        {
            // Orders points by ascending distance from refPoint; equal distances compare equal.
            return m_referencePoint.DistanceTo(pt1).CompareTo(m_referencePoint.DistanceTo(pt2));
        }
    }
    /// <summary>
    /// Equality is whatever the caller's predicate decides; the constant hash lets every pair reach
    /// that predicate, because an arbitrary predicate has no matching hash.
    /// </summary>
    public class PointComparer : IEqualityComparer<XYZ>
    {
        Func<XYZ, XYZ, bool> m_fun;
        public PointComparer(Func<XYZ, XYZ, bool> fun)
        {
            m_fun = fun;
        }

        public bool Equals(XYZ x, XYZ y)
        {
            return m_fun(x, y);
        }

        public int GetHashCode(XYZ obj)
        {
            return 1;
        }
    }
    /// <summary>
    /// Two UVs are equal when their distance is below _unit, 0.00001 by default; e.g. (0,0) and
    /// (0,0.000005) are equal, and (0,0) and (0,0.00002) are not.
    /// </summary>
    public class RvtUVEqualComparer : IEqualityComparer<UV>
    {
        public double _unit;
        public RvtUVEqualComparer(double unit = 0.00001)
        {
            _unit = unit;
        }
        public bool Equals(UV x, UV y)
        {
            return x.DistanceTo(y) < _unit;
        }

        public int GetHashCode(UV obj)
        {
            return 1;
        }
    }
    /// <summary>
    /// Matches elements by ElementId, and hashes that same Id so Equals and GetHashCode stay
    /// consistent.
    /// </summary>
    public class RvtElementEqualComparer : IEqualityComparer<Element>
    {
        public bool Equals(Element x, Element y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(Element obj)
        {
            return obj.Id.GetHashCode();
        }
    }
    /// <summary>
    /// The same Id-based matching for any Element subclass, so it can be passed to, e.g., Distinct
    /// on a list of a derived element type.
    /// </summary>
    public class RvtElementEqualComparer<T> : IEqualityComparer<T> where T : Element
    {
        public bool Equals(T x, T y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(T obj)
        {
            return obj.Id.GetHashCode();
        }
    }
    /// <summary>
    /// Compares only the X of each OBB transform origin: marks count as equal when their X values
    /// differ by less than 3.2808398950131236, whatever their Y and Z.
    /// </summary>
    public class MarkDataCompareX : IEqualityComparer<LZMarkData>
    {
        public bool Equals(LZMarkData x, LZMarkData y)
        {
            return Math.Abs(x.OBB.Transform.Origin.X - y.OBB.Transform.Origin.X) < 3.2808398950131236;
        }

        public int GetHashCode(LZMarkData obj)
        {
            return 1;
        }
    }
    /// <summary>
    /// The same rule as MarkDataCompareX, applied to the Y of the origin.
    /// </summary>
    public class MarkDataCompareY : IEqualityComparer<LZMarkData>
    {
        public bool Equals(LZMarkData x, LZMarkData y)
        {
            return Math.Abs(x.OBB.Transform.Origin.Y - y.OBB.Transform.Origin.Y) < 3.2808398950131236;
        }

        public int GetHashCode(LZMarkData obj)
        {
            return 1;
        }
    }
    /// <summary>
    /// The same rule as MarkDataCompareX, applied to the Z of the origin.
    /// </summary>
    public class MarkDataCompareZ : IEqualityComparer<LZMarkData>
    {
        public bool Equals(LZMarkData x, LZMarkData y)
        {
            return Math.Abs(x.OBB.Transform.Origin.Z - y.OBB.Transform.Origin.Z) < 3.2808398950131236;
        }

        public int GetHashCode(LZMarkData obj)
        {
            return 1;
        }
    }
    /// <summary>
    /// Matches filled region types by Name alone, so two types with the same name count as one.
    /// </summary>
    public class FilledRegionTypeCopmpare : IEqualityComparer<FilledRegionType>
    {
        public bool Equals(FilledRegionType x, FilledRegionType y)
        {
            return x.Name == y.Name;
        }

        public int GetHashCode(FilledRegionType obj)
        {
            return 1;
        }
    }
    /// <summary>
    /// Doubles are equal when they differ by less than m_unit, 0.001 by default; e.g. 1.0 and
    /// 1.0004 match. The methods are explicit interface members, so they can only be reached
    /// through IEqualityComparer&lt;double&gt;.
    /// </summary>
    public class RvtLenghtEqualYComparer : IEqualityComparer<double>
    {
        public double m_unit;
        public RvtLenghtEqualYComparer(double unit = 0.001)
        {
            m_unit = unit;
        }

        bool IEqualityComparer<double>.Equals(double x, double y)
        {
            return Math.Abs(x - y) < m_unit;
        }

        int IEqualityComparer<double>.GetHashCode(double obj)
        {
            return 1;
        }
    }
    /// <summary>
    /// Curves match when start is near start and end is near end, each within 0.001, so a reversed
    /// curve with the same two points does not match.
    /// </summary>
    public class RvtCurveEqualComparer : IEqualityComparer<Curve>
    {
        bool IEqualityComparer<Curve>.Equals(Curve x, Curve y)
        {
            // Overload resolution picks this class's public Equals(Curve, Curve) over
            // object.Equals, so the interface call uses the endpoint test.
            return Equals(x, y);
        }

        int IEqualityComparer<Curve>.GetHashCode(Curve obj)
        {
            return 1;
        }

        public bool Equals(Curve x, Curve y)
        {
            return x.GetEndPoint(0).DistanceTo(y.GetEndPoint(0)) < 0.001 && x.GetEndPoint(1).DistanceTo(y.GetEndPoint(1)) < 0.001;
        }
    }
    /// <summary>
    /// Points are equal when their distance is below _unit, 0.001 by default; the members are
    /// explicit interface members.
    /// </summary>
    public class RvtXYZEqualComparer : IEqualityComparer<XYZ>
    {
        public double _unit;
        public RvtXYZEqualComparer(double unit = 0.001)
        {
            _unit = unit;
        }

        bool IEqualityComparer<XYZ>.Equals(XYZ x, XYZ y)
        {
            return x.DistanceTo(y) < _unit;
        }

        int IEqualityComparer<XYZ>.GetHashCode(XYZ obj)
        {
            return 1;
        }
    }
}
