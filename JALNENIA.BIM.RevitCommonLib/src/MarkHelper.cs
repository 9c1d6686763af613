/*
 * Geometry helpers for placing grid and level marks in Revit views. Element geometry is read into
 * faces or edges, which are filtered to the band between two levels by the Z of a face origin or
 * an edge midpoint. Grids are picked by their direction and where they cross a line, then sorted
 * by distance from a reference point. Each remaining face or edge is paired with the grids beside
 * it, and edges also with suitable levels, into LZMarkData. OrderLzMarkData sorts these, and the
 * GetRef methods turn them into a ReferenceArray, as link references for linked models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace JALNENIA.BIM.RevitCommonLib
{
    public static class MarkHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Level> GetLevelList(Document doc)
        {
            // Cast throws InvalidCastException if the collector yields any element that is not a
            // Level; the list keeps the collector's order.
            FilteredElementCollector collector = doc.GetLevelCollector();
            return collector.Cast<Level>().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DimensionType> GetDimTypes(this Document doc, params DimensionStyleType[] dimTypes)
        {
            FilteredElementCollector collector = doc.GetDimensionTypeCollector();
            // A type is kept when its DIM_STYLE_TYPE integer equals any of dimTypes, so passing
            // Linear and Angular returns types of both styles; types without the parameter are
            // dropped, and so is every type when dimTypes is empty.
            return collector.Cast<DimensionType>().Where(d =>
                {
                    Parameter param = d.get_Parameter(BuiltInParameter.DIM_STYLE_TYPE);
                    if (param != null)
                    {
                        foreach (DimensionStyleType dimType in dimTypes)
                        {
                            if (param.AsInteger() == (int) dimType)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }).ToList();
        }


        /// <summary>
        /// 获取图元（墙，楼板）的最大面积的平面
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="normal"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Face GetMaxAreaPlanerFace(this Element ele, XYZ normal, Document doc)
        {
            try
            {
                List<Face> faces = ele.GetAllFaceInSolidEle(doc);
                // The normal of each face is sampled at UV (0.5, 0.5) and must match normal within
                // the default IsAlmostEqualTo tolerance, so the reverse direction is not a match.
                // First throws InvalidOperationException when no face matches, and the catch
                // rethrows it unchanged.
                return faces.Where(f => normal.IsAlmostEqualTo(f.ComputeNormal(new UV(0.5, 0.5)))).OrderByDescending(f => f.Area).First();
            }
            catch (Exception)
            {

                throw;
            }
            
        }

        /// <summary>
        /// Gathers every face of each non-empty top-level solid, and of each non-empty solid one
        /// level inside a geometry instance, at fine detail and without hidden objects. Instance
        /// solids come from the symbol geometry when it exists, which is in the family's own
        /// coordinates rather than the project's; instance geometry is used only when symbol
        /// geometry is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Face> GetAllFaceInSolidEle(this Element ele, Document doc)
        {
            List<Face> faces = new List<Face>();
            Options opts = doc.Application.Create.NewGeometryOptions();
            opts.DetailLevel = ViewDetailLevel.Fine;
            opts.IncludeNonVisibleObjects = false;

            GeometryElement geometryEle = ele.get_Geometry(opts);
            foreach (GeometryObject obj in geometryEle)
            {
                if (obj is Solid)
                {
                    Solid solid = obj as Solid;
                    // Solids with no faces or no volume are skipped, because Revit geometry often
                    // includes such empty solids.
                    if (solid == null || solid.Faces == null || solid.Faces.Size == 0 || solid.Volume <= 0.0)
                    {
                        continue;
                    }

                    foreach (Face face in solid.Faces)
                    {
                        faces.Add(face);
                    }
                }

                if (obj is GeometryInstance)
                {
                    GeometryInstance geoInstance = obj as GeometryInstance;
                    GeometryElement geoEle = geoInstance.GetSymbolGeometry() ?? geoInstance.GetInstanceGeometry();
                    if (geoEle == null) continue;
                    foreach (GeometryObject subObj in geoEle)
                    {
                        if (subObj is Solid)
                        {
                            Solid solid = subObj as Solid;
                            if (solid == null || solid.Faces == null || solid.Faces.Size == 0 || solid.Volume <= 0.0)
                            {
                                continue;
                            }

                            foreach (Face face in solid.Faces)
                            {
                                faces.Add(face);
                            }
                        }
                    }
                }

            }

            return faces;
        }


        /// <summary>
        /// Returns the first non-empty solid found inside a geometry instance, in symbol
        /// coordinates, and writes that instance's Transform to transform so the caller can map the
        /// solid into the project. Top-level solids are ignored; when nothing is found it returns
        /// null and leaves transform as it was passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Solid GetSolid(this Element ele, Document doc, ref Transform transform)
        {
            Options opts = doc.Application.Create.NewGeometryOptions();
            opts.DetailLevel = ViewDetailLevel.Fine;
            opts.IncludeNonVisibleObjects = false;

            GeometryElement geometryEle = ele.get_Geometry(opts);
            foreach (GeometryObject obj in geometryEle)
            {
                if (obj is GeometryInstance)
                {
                    GeometryInstance instance = obj as GeometryInstance;
                    GeometryElement eleGeo = instance.GetSymbolGeometry() ?? instance.GetInstanceGeometry();
                    if (eleGeo == null) continue;
                    foreach (GeometryObject geoObj in eleGeo)
                    {
                        if (geoObj is Solid)
                        {
                            if (geoObj == null || ((Solid) geoObj).Faces == null ||
                                ((Solid) geoObj).Faces.Size == 0 ||
                                ((Solid) geoObj).Volume <= 0.0) continue;
                            transform = instance.Transform;
                            return geoObj as Solid;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the planar faces of non-empty top-level solids only; solids nested in geometry
        /// instances are not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<PlanarFace> GetAllPlanarFaces(this Element ele, Document doc)
        {
            List<PlanarFace> planarFaces = new List<PlanarFace>();
            Options opt = doc.Application.Create.NewGeometoryOptionsView();
            GeometryElement geoEle = ele.get_Geometry(opt);
            foreach (GeometryObject obj in geoEle)
            {
                Solid solid = obj as Solid;
                if (solid == null || solid.Faces == null || solid.Faces.Size == 0 || solid.Volume <= 0.0)
                {
                    continue;
                }
                foreach (Face face in solid.Faces)
                {
                    if (face is PlanarFace)
                    {
                        planarFaces.Add(face as PlanarFace);
                    }
                }
            }
            return planarFaces;
        }

        /// <summary>
        /// Lazy iterator: the geometry is read only when the caller enumerates. It yields the edges
        /// of each non-empty solid, and for solids nested in a geometry instance it uses symbol
        /// geometry when present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Edge> GetGeometryEleEdge(this Element ele, XYZ normal, Document doc, XYZ pickPoint, bool isViewSection)
        {
            Options opt = doc.Application.Create.NewGeometoryOptionsView();
            GeometryElement geoEle = ele.get_Geometry(opt);
            foreach (GeometryObject obj in geoEle)
            {
                if (obj is Solid)
                {
                    Solid solidTemp = obj as Solid;
                    if (solidTemp == null || solidTemp.Faces == null || solidTemp.Faces.Size == 0 ||
                        solidTemp.Volume <= 0.0)
                    {
                        continue;
                    }
                    foreach (Edge edgeT in solidTemp.Edges)
                    {
                        yield return edgeT;
                    }
                }else if (obj is GeometryInstance)
                {
                    GeometryInstance instance = obj as GeometryInstance;
                    GeometryElement eleGeo = instance.GetSymbolGeometry() ?? instance.GetInstanceGeometry();
                    if (eleGeo == null) continue;

                    foreach (GeometryObject geoObj in eleGeo)
                    {
                        if (geoObj is Solid)
                        {
                            
                            Solid geoSolid = geoObj as Solid;
                            if (geoSolid == null || geoSolid.Faces == null || geoSolid.Faces.Size == 0 ||
                                geoSolid.Volume <= 0.0) continue;
                            foreach (Edge edgeTemp in geoSolid.Edges)
                            {
                                yield return edgeTemp;
                            }
                        }
                    }

                }
            }
        }

        //过滤参照轴网标记，筛去法向量相反，但是端点坐标值相同的轴线
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FilterSameOrientationEdge(List<Edge> edges, XYZ normal, XYZ pickPoint, bool isLineWall)
        {
            // Walks backward so that removals do not shift the entries still to be visited.
            for (int index = edges.Count - 1; index >= 0; index--)
            {
                Edge edge = edges[index];
                
                // dir runs from the edge's end point to its start point, and with a unit normal an
                // edge stays only when the cosine of their angle is at least 0.99, about 8
                // degrees. For normal (1,0,0), an edge from (5,0,0) to (0,0,0) gives dir (1,0,0)
                // and stays; the same edge reversed gives a dot product of -1 and is removed. When
                // isLineWall is true every edge is removed.
                XYZ dir = edge.AsCurveFollowingFace(0).GetEndPoint(0).Subtract(edge.AsCurveFollowingFace(0).GetEndPoint(1)).Normalize();
                if (Math.Abs(dir.DotProduct(normal) - 1) > 0.01 || isLineWall)
                {
                    edges.Remove(edge);
                }
            }
        }

        //得到链接或者本专业图元的所有相交的竖向的轴网
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Grid> GetVerticalGridsWithLine(this Line line, Document doc, FamilyInstance famInstance, Transform tranLink = null)
        {
            // A grid is kept when its curve, moved by tranLink (identity when null), is a Line in
            // the same direction as line, not the reverse, and crosses line strictly inside the
            // grid as GetCurveIntersections reports. It must also be seen nearly end-on in the
            // active view: crossing the view direction with the unnormalized grid vector gives the
            // grid length times the sine of their angle, and that must stay under 1 /
            // RevitCommonMethod.INCHRATIORMM.
            List<Grid> grids = doc.GetGridCollector().ToElements().Cast<Grid>().Where(g =>
            {
                Curve curveC = g.Curve.CreateTransformed(tranLink == null ? Transform.Identity : tranLink);
                return curveC is Line && line.Direction.IsAlmostEqualTo(((Line)curveC).Direction) 
                && GetCurveIntersections(line, curveC).Any() && doc.ActiveView.ViewDirection.CrossProduct(curveC.GetEndPoint(0).Subtract(curveC.GetEndPoint(1))).GetLength() < 1 / RevitCommonMethod.INCHRATIORMM;
            }).ToList();
            // line is mapped back into link coordinates because the sort below measures from the
            // grids' own curves, which are not transformed.
            Line lineInLink = line.CreateTransformed(tranLink != null ? tranLink.Inverse : Transform.Identity) as Line;
            if (lineInLink == null) return grids;
            // The reference point lies 3000 units behind the line's origin. For origin (0,0,0) and
            // direction (1,0,0) it is (-3000,0,0), so a grid starting at x=10 sorts before one
            // starting at x=50.
            XYZ tranLocationP = lineInLink.Origin.Subtract(lineInLink.Direction.Normalize().Multiply(3000));

            grids.Sort((g1, g2) =>
            {
                XYZ startPt = g1.Curve.GetEndPoint(0);
                XYZ startPtTemp = g2.Curve.GetEndPoint(0);
                return startPt.DistanceTo(tranLocationP)
                    .CompareTo(startPtTemp.DistanceTo(tranLocationP));
            });

            return grids;
        }

        //得到与Line方向平行的轴网的集合
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Grid> GetParallelGridsWithLine(this Line line, Document doc)
        {
            //获取当前专业中的轴网，并把与墙体方向平行的作为参考的轴网
           List<Grid> grids = doc.GetGridCollector().ToElements().Cast<Grid>().Where(g =>
                                                                           line.Direction.IsParalleTo(
                                                                               g.Curve.GetEndPoint(1)
                                                                                   .Subtract(g.Curve.GetEndPoint(0)))).ToList();
            // The reference point lies 10000 units ahead of the line's start along its unit
            // direction, and grids are sorted by the distance of their start points to it, nearest
            // first. For a line from the origin along (1,0,0), a grid starting at x=50 comes
            // before one at x=10. Grids are read from doc with no transform.
            XYZ besidepoint = new XYZ(line.GetEndPoint(0).X + line.Direction.X * 10000, line.GetEndPoint(0).Y + line.Direction.Y * 10000, line.GetEndPoint(0).Z + line.Direction.Z * 10000);
            grids.Sort((g1, g2) =>
            {
                XYZ startPt = g1.Curve.GetEndPoint(0);
                XYZ startPtTemp = g2.Curve.GetEndPoint(0);
                return startPt.DistanceTo(besidepoint)
                    .CompareTo(startPtTemp.DistanceTo(besidepoint));
            });
            return grids;
        }

        //获取所有与这条线相交的曲线的交点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<XYZ> GetCurveIntersections(Curve curve1, Curve curve2, double unit=0.001)
        {
            // Points come only from a SetComparisonResult of Overlap, where the curves cross; any
            // other result gives an empty list. Points within unit of either end of curve2 are
            // dropped: with curve2 from (0,0,0) to (10,0,0) and unit 0.001, a crossing at x=5 is
            // kept and one at x=0.0005 is not. The ends of curve1 are not tested.
            List<XYZ> lstIntersectPnts = new List<XYZ>();
            SetComparisonResult setResult = curve1.Intersect(curve2, out IntersectionResultArray result);
            if (setResult != SetComparisonResult.Overlap)
                return lstIntersectPnts;
            lstIntersectPnts.AddRange(from IntersectionResult item in result where item.XYZPoint.DistanceTo(curve2.GetEndPoint(0)) > unit && item.XYZPoint.DistanceTo(curve2.GetEndPoint(1)) > unit && item.XYZPoint.DistanceTo(curve2.GetEndPoint(0)) < curve2.Length - unit && item.XYZPoint.DistanceTo(curve2.GetEndPoint(1)) < curve2.Length - unit select item.XYZPoint);
            return lstIntersectPnts;
        }
        //判断grid和墙在同一垂直平面
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsVerticalWithLine(this Line line, Line lineN)
        {
            // result is the normal of the plane spanned by both directions; when they are parallel
            // the cross product is zero, and line's direction flattened to XY is tried instead.
            // result1 is the normal of the plane through lineN that holds line's start point.
            // Parallel normals mean line lies in that plane, so the test asks whether the two
            // lines share a plane.
            XYZ result = line.Direction.CrossProduct(lineN.Direction).Normalize();
            if (result.IsAlmostEqualTo(XYZ.Zero))
            {
                result =
                    new XYZ(line.Direction.X, line.Direction.Y, 0).CrossProduct(lineN.Direction).Normalize();
            }
            XYZ result1 = line.GetEndPoint(0).Subtract(lineN.GetEndPoint(0)).CrossProduct(lineN.Direction).Normalize();
            if (result.IsParalleTo(result1))
            {
                return true;
            }
            return result.IsParalleTo(result1);
        }

        //过滤出与夹在两标高之间的面
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<PlanarFace> FilterFaceByLevelValue(this Level bottomLevel, Level topLevel, IEnumerable<PlanarFace> planarFaces, Line topLine)
        {
            // Faces are filtered first between the two levels' ProjectElevation values, then by
            // branches on level spacing that re-test between their Elevation values. Elevation and
            // ProjectElevation can differ when the level's elevation base is not the project
            // origin. Results are yielded lazily.
            double topLineY = topLine.GetEndPoint(1).Y;
            // The middle branch measures its distances from topLine's end point, while
            // IsRangeValue uses topLine's origin.
            double topLineX = topLine.GetEndPoint(1).X;
            foreach (PlanarFace planarFace in planarFaces)
            {
                if (planarFace.IsRangeValue(bottomLevel.ProjectElevation, topLevel.ProjectElevation, topLine))
                {
                    // Levels farther apart than LZMarkData.Thickness use a plain test against the
                    // Elevation range.
                    if (topLevel.Elevation - bottomLevel.Elevation > LZMarkData.Thickness)
                    {
                        if (planarFace.IsRangeValue(bottomLevel.Elevation, topLevel.Elevation, topLine))
                        {
                            yield return planarFace;
                        }
                    }else if (LZMarkData.IsAboveLevel(topLevel.Elevation))
                    {
                        if (planarFace.IsRangeValue(bottomLevel.Elevation, topLevel.Elevation, topLine))
                        {
                            
                            // dis is the largest squared XY distance from any edge midpoint of the
                            // face to topLine's end point. Below 0.001, every midpoint lies within
                            // about 0.032 of that point in plan, and the face is skipped.
                            double dis = planarFace.GetEdgesAsCurveLoops().SelectMany(c => c.Select(edge =>
                            {
                                XYZ point = edge.Evaluate(0.5, true);
                                return Math.Pow((point.X - topLineX), 2) + Math.Pow((point.Y - topLineY), 2);
                            })).Max();
                            if (dis < 0.001)
                            {
                                continue;
                            }

                            yield return planarFace;
                        }
                    }else if (planarFace.IsRangeValue(bottomLevel.Elevation, topLevel.Elevation, topLine))
                    {
                        yield return planarFace;
                    }
                }
            }
        }

        //对轮廓进行过滤
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Edge> FilterEdgeByLevelValue(this Level bottomLevel, Level topLevel,
	        IEnumerable<Edge> edges)
        {
	        // Lazy filter that keeps edges whose midpoint Z lies strictly between the
	        // ProjectElevation values of the two levels.
	        foreach (Edge edge in edges)
	        {
		        if (edge.IsRangeValue(bottomLevel.ProjectElevation, topLevel.ProjectElevation))
		        {
			        yield return edge;
		        }
	        }
        }


        //对标高夹在椎体间进行过滤
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRangeValue(this Edge edge, double baseValue, double topValue)
        {
            // The midpoint uses normalized parameter 0.5 and both bounds are strict: with bounds 0
            // and 10, an edge at z 0 or z 10 is excluded and one at z 5 is kept.
            XYZ point = edge.AsCurveFollowingFace(0).Evaluate(0.5, true);
            double z = point.Z;
            return z > baseValue && z < topValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //对标高线在椎体间进行过滤
        public static bool IsRangeValue(this PlanarFace planarFace, double baseValue, double topValue, Line topLine)
        {
            // A face passes only if every curve of its first edge loop has a midpoint X at most
            // 0.020 beyond the face origin's X and a midpoint Y less than 0.01 beyond topLine's
            // origin Y. The face origin's Z must then lie in (baseValue, topValue], so unlike the
            // edge test, a face exactly at the top value passes.
            XYZ topOrigin = topLine.Origin;
            double headx = topOrigin.X, heady = topOrigin.Y;
            XYZ plFace = planarFace.Origin;
            // The loop runs GetBoundary().Size times, recomputes the edge loops on each pass and
            // takes the i-th curve of the first loop.
            for (int i = 0; i < planarFace.GetBoundary().Size; i++)
            {
                XYZ pointB = planarFace.GetEdgesAsCurveLoops().First().ElementAt(i)
                    .Evaluate(0.5, true);

                if (pointB.X - plFace.X <= 0.020)
                {
                    if (pointB.Y - heady < 0.01)
                    {
                        
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (pointB.X - plFace.X > 0.020)
                {
                    return false;
                }
            }
            double z = planarFace.Origin.Z;
            return z > baseValue && z <= topValue;
        }

        #region 开发不充分的代码
        [MethodImpl(MethodImplOptions.NoInlining)]
        //对每层只能创建一次轴网阵列标注的进行判断
        public static void ExcludeGrids(this Document m_doc, List<Grid> grids, Wall wall)
        {
            for (int index = grids.Count - 1; index >= 0; index--)
            {
                Grid grid = grids[index];
                if (new FilteredElementCollector(m_doc).OfClass(typeof(FamilyInstance))
                    .WhereElementIsNotElementType()
                    .Cast<FamilyInstance>()
                    .Any(f => f.Symbol.Family.Id == wall.Document.GetCategoryElement("LzGridMark").family.Id
                              && (wall.LookupParameter("轴网").AsInteger() & 
                                  wall.Document.GetCategoryElement("LzGridMark").ParamDict["轴网"])
                              == wall.Document.GetCategoryElement("LzGridMark").ParamDict["轴网"]
                              && f.get_Parameter("参照轴网1").AsValueString() ==
                              wall.get_Parameter("参照轴网1").AsValueString()
                              && f.get_Parameter("参照轴网2").AsValueString() ==
                              wall.get_Parameter("参照轴网2").AsValueString()
                              && f.GetRelationGridsNames(m_doc).Contains(grid.Name)))
                {
                    grids.Remove(grid);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExcludeGrids(this Document m_doc, List<Grid> grids, List<Wall> walls, XYZ offsetPt)
        {
            for (int index = grids.Count - 1; index >= 0; index--)
            {
                Grid grid = grids[index];
				//对于每个阵列，每条轴线只能采集一次
                foreach (Wall wall in walls)
                {
                    if (new FilteredElementCollector(m_doc).OfClass(typeof(FamilyInstance))
                        .WhereElementIsNotElementType()
                        .Cast<FamilyInstance>()
                        .Any(f => f.Symbol.Family.Id == wall.Document.GetCategoryElement("LzGridMark").family.Id
                                && (wall.LookupParameter("轴网").AsInteger() &
                                    wall.Document.GetCategoryElement("LzGridMark").ParamDict["轴网"])
                                == wall.Document.GetCategoryElement("LzGridMark").ParamDict["轴网"]
                                && f.GetRelationGridsNames(m_doc).Contains(grid.Name)))
                    {
                        grids.Remove(grid);
                    }
                    else
                    {
                        break;
                    }
                }
                
            }
        }
        #endregion
        /// <summary>
        /// With an invalid level id every LzGridTag family instance in doc is returned; otherwise
        /// only those on that level are returned. As an iterator it collects nothing until
        /// enumerated, and it builds the whole list on the first MoveNext.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<FamilyInstance> GetFamilyInstance(this Document doc, ElementId levelId, BuiltInCategory builtinCategory)
        {
            ICollection<FamilyInstance> lstFamInstances;
            if (levelId == ElementId.InvalidElementId)
            {
                lstFamInstances =
                    doc.GetElementsFilteredByFamily("LzGridTag").OfType<FamilyInstance>().ToList();
            }
            else
            {
                lstFamInstances =
                    doc.GetElementsFamilyFilteredByLevel("LzGridTag", levelId).OfType<FamilyInstance>().ToList();
            }

            if (lstFamInstances == null)
            {
                yield break;
            }

            foreach (FamilyInstance inst in lstFamInstances)
            {
                yield return inst;
            }
        }

        #region 网格方式的标高标记生成
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static List<LZMarkData> GetLzMarkData(List<PlanarFace> faces, List<Grid> grids)
        {
            // Each face is located by the origin of the first curve of its first edge loop. That
            // curve and each grid curve must be Lines, or the null from the as cast throws
            // NullReferenceException. A face pairs with a grid when the normalized cross product
            // of the grid direction with the vector from the grid start to that point is +Z or -Z,
            // which holds when the vector is horizontal and not along the grid. One face can pair
            // with several grids, and each pair gives its own LZMarkData.
            List<LZMarkData> datas =
                (from face in faces let point = (face.EdgeLoops.get_Item(0).get_Item(0).AsCurve() as Line).Origin from grid in grids let result = (grid.Curve as Line).Direction.CrossProduct(point.Subtract(grid.Curve.GetEndPoint(0))).Normalize().Negate() where result.IsAlmostEqualTo(XYZ.BasisZ.Negate()) || result.IsAlmostEqualTo(XYZ.BasisZ) select new LZMarkData(grid, face)).ToList();
            return datas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<LZMarkData> GetLzMarkData(List<Edge> edges, List<Grid> grids, List<Level> levels, bool isHorizontal, Transform transform)
        {
            List<LZMarkData> datas = new List<LZMarkData>();
            try
            {
                foreach (Edge edge in edges)
                {
                    // Only line edges are used; arcs and other curves are skipped.
                    Curve curve = edge.AsCurveFollowingFace(0);
                    if (!(curve is Line)) continue;
                    Line line = (curve as Line);
                    // For a horizontal edge, dir is its horizontal normal, the line direction
                    // crossed with Z; otherwise dir is +Z. A grid pairs with the edge when the
                    // normalized cross product of the grid direction with the vector from the grid
                    // start to the edge origin matches dir within 0.001 in dot product. With a
                    // grid along +X from the origin and dir +Z, an edge origin at (5,3,0) gives
                    // (0,0,3), normalized to +Z, and pairs; (5,-3,0) gives -Z and does not.
                    XYZ dir = isHorizontal
                        ? line.Direction.CrossProduct(XYZ.BasisZ).Normalize()
                        : XYZ.BasisZ;
                    foreach (Grid grid in grids)
                    {
                        // Only the grids are moved by transform, so the edges are treated as
                        // already being in the coordinates that transform maps the grids into.
                        Curve curveG = grid.Curve.CreateTransformed(transform);
                        if (!(curveG is Line)) continue;
                        Line lineG = curveG as Line;
                        XYZ resultDir = lineG.Direction.CrossProduct(line.Origin.Subtract(lineG.GetEndPoint(0)))
                            .Normalize();

                        if (Math.Abs(dir.DotProduct(resultDir) - 1) > 0.001)
                        {
                            continue;
                        }

                        // Horizontal edges must also match the grid's length to within 0.0001.
                        if (isHorizontal && Math.Abs(lineG.Length - line.Length) >= 0.0001)
                        {
                            continue;
                        }

                        foreach (Level level in levels)
                        {
                            // A horizontal edge pairs only with levels whose ProjectElevation
                            // equals its start Z to within 0.0001. Any other edge pairs with every
                            // level at or below its start Z, so one edge can yield several
                            // entries.
                            if (isHorizontal)
                            {
                                if (Math.Abs(level.ProjectElevation - line.GetEndPoint(0).Z) > 0.0001)
                                    continue;

                            }
                            //假如是Solid的面，要筛选出大于这个Level但是又要相交的面
                            else if (level.ProjectElevation > line.GetEndPoint(0).Z)
                            {
                                continue;
                            }

                            LZMarkData data = new LZMarkData(grid, edge, level);
                            datas.Add(data);
                        }

                    }
                }

                datas = OrderLzMarkData(datas, isHorizontal);
            }
            catch (Exception)
            {
                
                throw;
            }


            return datas;
        }
        //同上
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<LZMarkData> GetLzMarkData(List<Edge> edges, List<Grid> grids, List<Level> levels, bool isHorizontal, Transform transform, XYZ offsetPt)
        {
            // Uses the same pairing as the overload without offsetPt, which is passed on to each
            // LZMarkData.
            List<LZMarkData> datas = new List<LZMarkData>();
            try
            {
                foreach (Edge edge in edges)
                {
                    Curve curve = edge.AsCurveFollowingFace(0);
                    if (!(curve is Line)) continue;
                    Line line = (curve as Line);
                    XYZ dir = isHorizontal
                        ? line.Direction.CrossProduct(XYZ.BasisZ).Normalize()
                        : XYZ.BasisZ;
                    //筛选得到平行于line的轴网
                    foreach (Grid grid in grids)
                    {
                        Curve curveG = grid.Curve.CreateTransformed(transform);
                        if (!(curveG is Line)) continue;
                        Line lineG = curveG as Line;
                        XYZ resultDir = lineG.Direction.CrossProduct(line.Origin.Subtract(lineG.GetEndPoint(0)))
                            .Normalize();

                        if (Math.Abs(dir.DotProduct(resultDir) - 1) > 0.001)
                        {
                            continue;
                        }

                        if (isHorizontal && Math.Abs(lineG.Length - line.Length) >= 0.0001)
                        {
                            continue;
                        }

                        foreach (Level level in levels)
                        {
                            if (isHorizontal)
                            {
                                if (Math.Abs(level.ProjectElevation - line.GetEndPoint(0).Z) > 0.0001)
                                    continue;

                            }
                            //假如是椎体的面，要筛选出大于这个Level但是又要相交的面
                            else if (level.ProjectElevation > line.GetEndPoint(0).Z)
                            {
                                continue;
                            }

                            LZMarkData data = new LZMarkData(grid, edge, level, offsetPt);
                            datas.Add(data);
                        }

                    }
                }

                datas = OrderLzMarkData(datas, isHorizontal);
            }
            catch (Exception ex)
            {
                
                throw ex;
            }


            return datas;
        }
        //获得点集的参照
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static ReferenceArray GetRefByFaceAndGrid(List<PlanarFace> faces, List<Grid> grids)
        {
            // Uses the same face-to-grid pairing as GetLzMarkData for faces. It returns null
            // rather than an empty array when nothing pairs, and a face paired with two grids is
            // appended twice.
            ReferenceArray refArray = new ReferenceArray();
            List <LZMarkData> datas =
                (from face in faces
                 let point = (face.EdgeLoops.get_Item(0).get_Item(0).AsCurve() as Line).Origin
                 from grid in grids
                 let result = (grid.Curve as Line).Direction.CrossProduct(point.Subtract(grid.Curve.GetEndPoint(0))).Normalize().Negate()
                 where result.IsAlmostEqualTo(XYZ.BasisZ.Negate()) || result.IsAlmostEqualTo(XYZ.BasisZ)
                 select new LZMarkData(grid, face)).ToList();
            if (datas.Count == 0)
            {
                return null;
            }

            foreach (LZMarkData mData in datas)
            {
                refArray.Append(mData.PlanarFace.Reference);
            }

            return refArray;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReferenceArray GetRefByEdgeAndGrid(List<Edge> edges, List<Grid> grids, List<Level> levels, bool isHorizontal, Transform transform)
        {
            ReferenceArray refArray = new ReferenceArray();
            // Uses the same pairing as GetLzMarkData for edges, except that edges are read with
            // AsCurveInView and the direction match is tighter, 0.00001 instead of 0.001. The
            // result is null when nothing pairs and is otherwise ordered by OrderLzMarkData.
            List<LZMarkData> datas =
                (from edge in edges
                 let curve = edge.AsCurveInView(RevitCommonMethod.ACCURACYPLACE)
                 where curve is Line
                 let line = curve as Line
                 let dir = isHorizontal ? line.Direction.CrossProduct(XYZ.BasisZ).Normalize() : XYZ.BasisZ
                 from grid in grids
                 let curveG = grid.Curve.CreateTransformed(transform)
                 where curveG is Line
                 let lineG = curveG as Line
                 let resultDir = lineG.Direction.CrossProduct(line.Origin.Subtract(lineG.GetEndPoint(0))).Normalize()
                 where Math.Abs(dir.DotProduct(resultDir) - 1) <= 0.00001
                 where !(isHorizontal && Math.Abs(lineG.Length - line.Length) >= 0.0001)
                 from level in levels
                 where !(isHorizontal && Math.Abs(level.ProjectElevation - line.GetEndPoint(0).Z) > 0.0001)
                 where isHorizontal || (level.ProjectElevation <= line.GetEndPoint(0).Z)
                 select new LZMarkData(grid, edge, level)).ToList();
            if (datas.Count == 0)
            {
                return null;
            }

            List<LZMarkData> orderedDatas = OrderLzMarkData(datas, isHorizontal);
            foreach (LZMarkData mData in orderedDatas)
            {
                refArray.Append(mData.EdgeRef);
            }

            return refArray;
        }
        //获取链接模型中图元的参照
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReferenceArray GetRefByEdgeAndGrid(List<Edge> edges, List<Grid> grids, List<Level> levels, bool isHorizontal, Transform transform, RevitLinkInstance linkInstace)
        {
            ReferenceArray refArray = new ReferenceArray();
            List<LZMarkData> datas =
                (from edge in edges
                 let curve = edge.AsCurveInView(RevitCommonMethod.ACCURACYPLACE)
                 where curve is Line
                 let line = curve as Line
                 let dir = isHorizontal ? line.Direction.CrossProduct(XYZ.BasisZ).Normalize() : XYZ.BasisZ
                 from grid in grids
                 let curveG = grid.Curve.CreateTransformed(transform)
                 where curveG is Line
                 let lineG = curveG as Line
                 let resultDir = lineG.Direction.CrossProduct(line.Origin.Subtract(lineG.GetEndPoint(0))).Normalize()
                 where Math.Abs(dir.DotProduct(resultDir) - 1) <= 0.00001
                 where !(isHorizontal && Math.Abs(lineG.Length - line.Length) >= 0.0001)
                 from level in levels
                 where !(isHorizontal && Math.Abs(level.ProjectElevation - line.GetEndPoint(0).Z) > 0.0001)
                 where isHorizontal || (level.ProjectElevation <= line.GetEndPoint(0).Z)
                 select new LZMarkData(grid, edge, level)).ToList();
            if (datas.Count == 0)
            {
                return null;
            }

            List<LZMarkData> orderedDatas = OrderLzMarkData(datas, isHorizontal);
            foreach (LZMarkData mData in orderedDatas)
            {
                // CreateLinkReference turns each reference to geometry inside the linked model
                // into one that the host document can use through linkInstace.
                refArray.Append(mData.EdgeRef.CreateLinkReference(linkInstace));
            }

            return refArray;
        }
        //对获得到的数据进行排序
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<LZMarkData> OrderLzMarkData(List<LZMarkData> datas, bool isHorizontal)
        {
            // The first entry's DataFromFace decides the ordering for the whole list; an empty list
            // stays empty.
            if (isHorizontal)
            {
                if (datas.FirstOrDefault()?.DataFromFace == true)
                {
                    datas = datas.OrderByDescending(d => d.Area).ToList();
                }
                else
                {
                    List<List<LZMarkData>> pList = new List<List<LZMarkData>>();
                    // Each pass takes the group for the level of the first remaining entry and
                    // removes it, so groups come out in order of first appearance.
                    while (datas.Count != 0)
                    {
	                    List<LZMarkData> listT = datas.GroupBy(d => d.Level).ToList()[0].ToList();

                        pList.Add(listT);
                        datas.RemoveRange(listT);
                    }

                    List<List<LZMarkData>> remains = new List<List<LZMarkData>>();
                    // Level groups with fewer than 4 entries are pulled out and merged into one
                    // trailing group, and the final sort by size is stable. For groups A 5, B 2, C
                    // 6 and D 1, B and D merge into a group of 3 with D's entries first, because
                    // the loop runs backward, and the order becomes C, A, then the merged group.
                    for (int index = pList.Count - 1; index >= 0; index--)
                    {
                        if (pList[index].Count < 4)
                        {
                            remains.Add(pList[index]);
                            pList.RemoveAt(index);
                        }
                    }
                    if (remains.Count != 0)
                    {
                        pList.Add(remains.SelectMany(r => r).ToList());
                    }
                    List<List<LZMarkData>> targets = pList.OrderByDescending(l => l.Count).ToList();
                    datas = targets.SelectMany(c => c).ToList();
                }
            }
            else
            {
                datas = datas.OrderByDescending(d => d.Length).ToList();
            }

            return datas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //过滤标高线
        public static void FilterMarkLevel(List<Level> levels, XYZ point, View view)
        {
            // Walks backward so that removals do not skip entries; each level that IsMarkedLevel,
            // with no transform, reports as already marked at point's height in view is dropped.
            for (int index = levels.Count - 1; index >= 0; index--)
            {
                Level level = levels[index];
                if (level.IsMarkedLevel(point, view, null))
                {
                    levels.Remove(level);
                }
            }
        }
        //立面图中不重复标标高线
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMarkedLevel(this Level level, XYZ point, View view, Transform transform)
        {
            BoundingBoxXYZ box = view.get_BoundingBox(null);
            XYZ pointmin = box.Min;
            XYZ pointmax = box.Max;
            // The match tolerance is 1% of the height of the view's bounding box: a box from z 0
            // to 200 gives 2, so a mark at z 11.5 counts for a point at z 10.
            double differ = Math.Abs(pointmax.Z - pointmin.Z)*0.01;
            // Collects the positions of LzLevelMark family instances on this level, checked again
            // by family name.
            List<XYZ> points = view.Document.GetElementsFamilyFilteredByLevel("LzLevelMark", level.Id).OfType<FamilyInstance>()
                .Where(inst => inst.Symbol.Family.Name.Equals("LzLevelMark"))
                .Select(inst => inst.GetAnnotationPosition())
                .ToList();

            // The point is moved by transform when one is given, then rounded to four decimals.
            double z = transform != null
                ? Math.Round(transform.OfPoint(point).Z, 4, MidpointRounding.AwayFromZero)
                : Math.Round(point.Z, 4, MidpointRounding.AwayFromZero);
            return points.Any(p => Math.Abs(p.Z - z) < differ);
        }

        #endregion
    }
}
