// Stand-in for the Revit API: solids, faces and edges. An element's geometry is what the host side
// gave it, not computed from a model; only plain measures (areas, normals) are worked out here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ApiArray<T> : IEnumerable<T>
    {
        private readonly List<T> m_items = new List<T>();
        public ApiArray() { }
        public ApiArray(IEnumerable<T> items) { m_items.AddRange(items); }
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public T get_Item(int index) => m_items[index];
        public void Append(T item) => m_items.Add(item);
        public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FaceArray : ApiArray<Face> { public FaceArray(IEnumerable<Face> faces) : base(faces) { } }
    public class EdgeArray : ApiArray<Edge> { public EdgeArray() { } public EdgeArray(IEnumerable<Edge> edges) : base(edges) { } }
    public class EdgeArrayArray : ApiArray<EdgeArray> { public EdgeArrayArray(IEnumerable<EdgeArray> loops) : base(loops) { } }
    public class ReferenceArray : ApiArray<Reference> { }
    public class LeaderArray : ApiArray<Leader> { }

    public class Edge : GeometryObject
    {
        private readonly Curve m_curve;
        private readonly Face[] m_faces = new Face[2];
        /// <summary>Host side: an edge along a curve, optionally between two faces.</summary>
        public Edge(Curve curve, Face face0 = null, Face face1 = null)
        {
            m_curve = curve; m_faces[0] = face0; m_faces[1] = face1;
            Reference = new Reference(this);
        }
        public Reference Reference { get; set; }
        public Curve AsCurve() => m_curve;
        public Face GetFace(int index) => m_faces[index];
        /// <summary>The curve runs as given along face 0 and reversed along face 1.</summary>
        public Curve AsCurveFollowingFace(Face face) => face != null && face == m_faces[1] ? m_curve.CreateReversed() : m_curve;
    }

    public abstract class Face : GeometryObject
    {
        private EdgeArrayArray m_loops = new EdgeArrayArray(new EdgeArray[0]);
        protected Face() { Reference = new Reference(this); }
        public Reference Reference { get; set; }
        public EdgeArrayArray EdgeLoops { get => m_loops; set => m_loops = value; }
        /// <summary>The area enclosed by the first loop, with the end points of its edges as polygon.</summary>
        public virtual double Area
        {
            get
            {
                if (m_loops.IsEmpty) return 0;
                List<XYZ> pts = m_loops.get_Item(0).Select(e => e.AsCurve().GetEndPoint(0)).ToList();
                XYZ sum = XYZ.Zero;
                for (int i = 0; i < pts.Count; i++) sum = sum.Add(pts[i].CrossProduct(pts[(i + 1) % pts.Count]));
                return sum.GetLength() / 2;
            }
        }
        public abstract XYZ ComputeNormal(UV point);
        public IList<CurveLoop> GetEdgesAsCurveLoops() => m_loops.Select(loop =>
        {
            var cl = new CurveLoop();
            foreach (Edge e in loop) cl.Append(e.AsCurve());
            return cl;
        }).ToList();
    }

    public class PlanarFace : Face
    {
        /// <summary>Host side: a plane face with the given origin, axes and edge loops.</summary>
        public PlanarFace(XYZ origin, XYZ xVector, XYZ yVector, IEnumerable<IEnumerable<Curve>> loops = null)
        {
            Origin = origin; XVector = xVector.Normalize(); YVector = yVector.Normalize();
            if (loops != null) EdgeLoops = new EdgeArrayArray(loops.Select(l => new EdgeArray(l.Select(c => new Edge(c, this)))));
        }
        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal => XVector.CrossProduct(YVector).Normalize();
        public override XYZ ComputeNormal(UV point) => FaceNormal;
    }

    public class Solid : GeometryObject
    {
        /// <summary>Host side: a solid from its faces, its edges and its volume.</summary>
        public Solid(IEnumerable<Face> faces, IEnumerable<Edge> edges, double volume)
        {
            Faces = new FaceArray(faces); Edges = new EdgeArray(edges); Volume = volume;
        }
        public FaceArray Faces { get; }
        public EdgeArray Edges { get; }
        public double Volume { get; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> m_objects;
        /// <summary>Host side.</summary>
        public GeometryElement(IEnumerable<GeometryObject> objects) { m_objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => m_objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement m_symbol;
        /// <summary>Host side: symbol geometry placed by a transform.</summary>
        public GeometryInstance(GeometryElement symbolGeometry, Transform transform) { m_symbol = symbolGeometry; Transform = transform; }
        public Transform Transform { get; }
        public GeometryElement GetSymbolGeometry() => m_symbol;
        public GeometryElement GetInstanceGeometry() => m_symbol;
    }

    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }

    public class Options
    {
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Undefined;
        public bool IncludeNonVisibleObjects { get; set; }
        public bool ComputeReferences { get; set; }
        public View View { get; set; }
    }
}
