// Stand-in for the Navisworks COM API (Autodesk.Navisworks.Api.Interop.ComApi and ComApiBridge):
// an item's path gives its fragments, each with its matrix and its triangles, and
// GenerateSimplePrimitives calls the callback once per triangle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Navisworks.Api.Interop.ComApi
{
    [Flags]
    public enum nwEVertexProperty { eNORMAL = 1, eCOLOR = 2, eTEX_COORD = 4 }

    public interface InwSimpleVertex
    {
        object coord { get; }
        object tex_coord { get; }
    }

    public interface InwSimplePrimitivesCB
    {
        void Line(InwSimpleVertex v1, InwSimpleVertex v2);
        void Point(InwSimpleVertex v1);
        void SnapPoint(InwSimpleVertex v1);
        void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3);
    }

    public interface InwLTransform3f { object Matrix { get; } }
    public interface InwPHmatrix3 { object Matrix { get; } }
    public interface InwLVec3f { object Item(int index); }
    public interface InwLPos3f { InwLVec3f Coord { get; } }
    public interface InwOaVertex3D { InwLPos3f Point { get; } }
    public interface InwOaFragGeometry3 { IEnumerable Lines(); }

    public interface InwOaFragment3
    {
        InwPHmatrix3 GetLocalToParentTransform();
        InwLTransform3f GetLocalToWorldMatrix();
        object Geometry { get; }
        void GenerateSimplePrimitives(nwEVertexProperty vertexProperties, InwSimplePrimitivesCB callback);
    }

    public interface InwOaPath { IEnumerable Fragments(); }
    public interface InwOaPath3 : InwOaPath { }

    /// <summary>A triangle in the fragment's own coordinates: 9 numbers, and 6 texture coordinates or none.</summary>
    public class Triangle
    {
        public Triangle(double[] points, double[] uvs = null) { Points = points; UVs = uvs; }
        public double[] Points { get; }
        public double[] UVs { get; }
    }

    /// <summary>
    /// Host side: a piece of an item's geometry. Matrix holds 12 numbers in the order the plug-in
    /// reads them: the first column of the rotation then the x translation, the second column then y,
    /// the third column then z.
    /// </summary>
    public class Fragment : InwOaFragment3, InwOaFragGeometry3, InwLTransform3f, InwPHmatrix3
    {
        public Fragment(double[] matrix) { Matrix = matrix; }
        public double[] Matrix { get; }
        public List<Triangle> Triangles { get; } = new List<Triangle>();
        object InwLTransform3f.Matrix => Matrix.Clone();
        object InwPHmatrix3.Matrix => Matrix.Clone();
        public InwPHmatrix3 GetLocalToParentTransform() => this;
        public InwLTransform3f GetLocalToWorldMatrix() => this;
        public object Geometry => this;
        public IEnumerable Lines() => new InwOaVertex3D[0];

        internal Point3D ToWorld(double x, double y, double z) => new Point3D(
            Matrix[0] * x + Matrix[4] * y + Matrix[8] * z + Matrix[3],
            Matrix[1] * x + Matrix[5] * y + Matrix[9] * z + Matrix[7],
            Matrix[2] * x + Matrix[6] * y + Matrix[10] * z + Matrix[11]);

        internal IEnumerable<Point3D> WorldPoints() =>
            Triangles.SelectMany(t => Enumerable.Range(0, 3).Select(i => ToWorld(t.Points[3 * i], t.Points[3 * i + 1], t.Points[3 * i + 2])));

        public void GenerateSimplePrimitives(nwEVertexProperty vertexProperties, InwSimplePrimitivesCB callback)
        {
            foreach (Triangle t in Triangles)
            {
                double[] p = t.Points;
                var v = Enumerable.Range(0, 3).Select(i => new Vertex(
                    new[] { (float)p[3 * i], (float)p[3 * i + 1], (float)p[3 * i + 2] },
                    (vertexProperties & nwEVertexProperty.eTEX_COORD) != 0 && t.UVs != null ? new[] { (float)t.UVs[2 * i], (float)t.UVs[2 * i + 1] } : new float[0])).ToArray();
                callback.Triangle(v[0], v[1], v[2]);
            }
        }

        private class Vertex : InwSimpleVertex
        {
            public Vertex(float[] coord, float[] texCoord) { this.coord = coord; tex_coord = texCoord; }
            public object coord { get; }
            public object tex_coord { get; }
        }
    }

    internal class ItemPath : InwOaPath3
    {
        private readonly ModelItem m_item;
        public ItemPath(ModelItem item) { m_item = item; }
        public IEnumerable Fragments() => m_item.Fragments.ToList();
    }
}

namespace Autodesk.Navisworks.Api.ComApi
{
    using Autodesk.Navisworks.Api.Interop.ComApi;

    public static class ComApiBridge
    {
        /// <summary>The COM path of an item, over its fragments.</summary>
        public static InwOaPath ToInwOaPath(ModelItem item) => new ItemPath(item);
    }
}
