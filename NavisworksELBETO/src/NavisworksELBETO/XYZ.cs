/*
 * Single-precision 3D vector used for points, normals and texture coordinates. It offers cross and
 * dot products, length, normalization, subtraction, scaling and exact component equality; the
 * double constructor narrows its inputs to float.
 */
using System;
using System.Runtime.CompilerServices;

namespace NavisworksELBETO
{
    public struct XYZ
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ(float _X, float _Y, float _Z)
        {
            X = _X;
            Y = _Y;
            Z = _Z;
        }

        /// <summary>
        /// Each double is cast to float, so large coordinates lose precision: 123456789.0 becomes
        /// 123456792.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ(double _X, double _Y, double _Z)
            : this((float)_X, (float)_Y, (float)_Z)
        {
        }

        /// <summary>
        /// "No value", e.g. a texture coordinate not yet known.
        /// </summary>
        public static XYZ NaN
        {
            // Since NaN never equals NaN, XYZ.NaN == XYZ.NaN is false; test for this value with
            // float.IsNaN on a component.
            get { return new XYZ(float.NaN, float.NaN, float.NaN); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ Cross(XYZ u, XYZ v)
        {
            // Right-handed: Cross((1,0,0),(0,1,0)) gives (0,0,1), and swapping the arguments flips
            // the sign.
            return new XYZ(u.Y * v.Z - u.Z * v.Y, u.Z * v.X - u.X * v.Z, u.X * v.Y - u.Y * v.X);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Dot(XYZ u, XYZ v)
        {
            return u.X * v.X + u.Y * v.Y + u.Z * v.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ normalize()
        {
            float l = Length();
            // Only an exact zero length takes this branch; it returns the zero vector instead of
            // the NaN components that dividing by zero would give.
            if (l == 0)
                return new XYZ(0, 0, 0);
            return new XYZ(X / l, Y / l, Z / l);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(XYZ v1, XYZ v2)
        {
            if (v1.X != v2.X || v1.Y != v2.Y || v1.Z != v2.Z)
                return false;
            else
                return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(XYZ v1, XYZ v2)
        {
            return !(v1 == v2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ operator *(float A, XYZ v2)
        {
            return new XYZ(A * v2.X, A * v2.Y, A * v2.Z);
        }

        /// <summary>
        /// Multiplying two vectors gives the dot product, the same as Dot. Scaling only exists as
        /// float * XYZ, so the scalar must stand on the left.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float operator *(XYZ v1, XYZ v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ operator -(XYZ v1, XYZ v2)
        {
            return new XYZ(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // XOR of the component hashes, so vectors with the same components in another order,
            // such as (1,2,3) and (3,2,1), share a hash.
            return ((X != null ? X.GetHashCode() : 0) ^
                (Y != null ? Y.GetHashCode() : 0) ^
                (Z != null ? Z.GetHashCode() : 0));
        }

        public float X, Y, Z;
    }
}
