/*
 * Collects triangle geometry from Navisworks primitive callbacks into one shared vertex list plus
 * per-material index and UV lists. Triangle rounds each corner to three decimals and drops
 * triangles with coinciding corners. It then finds or appends each position in m_listPtTexCoords
 * and appends three indices and three UVs to the FragmentGeometry stored under the current
 * m_strMatID. Corners without texture coordinates get planar UVs from GetProjectionType and
 * CalcTexCoords. The caller must set m_strMatID before each material's triangles arrive, and the
 * lists keep growing across calls until the caller reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;      // 需要用到Linq库

using System.Diagnostics;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.ComApi;

using System.Runtime.CompilerServices;
using PvLogiciels.dotNetProtector;

using RevitNavisworks;

using NaviGlobal = RevitNavisworks.NavisworksApplication;

namespace NavisworksELBETO
{
    class CallbackGeomListener : InwSimplePrimitivesCB
    {
        // 投影类型
        public enum ProjectionType
        {
            /// <summary>
            /// Each pair names a plane and a sign: the plain name is chosen when the dominant
            /// coordinate is zero or positive, the underscore name when it is negative, and
            /// CalcTexCoords maps both members of a pair the same way.
            /// </summary>
            PlaneYX = 0,
            Plane_YX,
            PlaneZX,
            Plane_ZX,
            PlaneZY,
            Plane_ZY

        }

        public bool m_bIsGetUV;
        public string m_strTran;
        /// <summary>
        /// Keyed by material ID; each value's m_ListIndex holds indices into m_listPtTexCoords,
        /// three per triangle, and its vUv holds one UV per index in the same order.
        /// </summary>
        public Dictionary<string, FragmentGeometry> m_dic = new Dictionary<string, FragmentGeometry>();  // 各点列表
        public Materials m_materials;
        public string m_strMatID;
        /// <summary>
        /// Vertex list shared by all materials, so an index in any FragmentGeometry is a position
        /// in this list; entries are only appended, never removed or reordered.
        /// </summary>
        public List<PtTexCoords> m_listPtTexCoords = new List<PtTexCoords>();
        public Units m_Units;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CallbackGeomListener()
        {
        }

        // line callback 线
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Line(InwSimpleVertex v1, InwSimpleVertex v2)
        {
        }

        //point callback 点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Point(InwSimpleVertex v1)
        {
        }

        // snap point callback 点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SnapPoint(InwSimpleVertex v1)
        {
        }

        // 判断数值是否相等
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool bIsEqual(float fData1, float fData2)
        {
            // 标准转换类型
            fData1 = (int)(fData1 * 1000) / 1000.0f;
            // Truncates toward zero at three decimals, so 1.2341 and 1.2349 both become 1.234 and
            // compare equal, while 0.9999 becomes 0.999 and differs from 1.0.
            fData2 = (int)(fData2 * 1000) / 1000.0f;
            

            if (fData1 == fData2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // 查找数值在列表中的位置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool bIsContainPt(ref List<float> listPt, Array array, ref int nDex)
        {
            // array must hold at least three boxed floats (x, y, z); any other element type throws
            // InvalidCastException.
            float oneX = (float)array.GetValue(0);
            float oneY = (float)array.GetValue(1);
            float oneZ = (float)array.GetValue(2);

            int nSmallIndex = nDex;

            bool bIsFind = false;
            // listPt is a flat x, y, z sequence, so i steps by three and i / 3 is the vertex
            // index; the loop stops at the first match.
            for (int i = 0; i < listPt.Count; i += 3)
            {
                if (bIsEqual(oneX, listPt[i]) == true && bIsEqual(oneY, listPt[i + 1]) == true && bIsEqual(oneZ, listPt[i + 2]) == true)
                {
                    int nIndex = i / 3;
                    // nDex can only go down: with listPt [0,0,0, 1,2,3], point (1,2,3) and nDex 5
                    // the match is vertex 1 and nDex becomes 1, but with nDex 0 it stays 0 and
                    // true is still returned; on no match nDex is left as it was.
                    if (nSmallIndex > nIndex)
                    {
                        nSmallIndex = nIndex;

                    }

                    bIsFind = true;
                    break;
                }
            }
            if (bIsFind == true)
            {
                nDex = nSmallIndex;
                return true;
            }
            else
            {
                return false;
            }


        }

        // triangle callback 三角片 功能：写入三维坐标；贴图坐标VEC2
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2,
         InwSimpleVertex v3)
        {
            // Rounding to three decimals (Math.Round on doubles, ties to even) lets corners that
            // differ only in float noise share one vertex under the exact comparisons in
            // AddPtTexCoords.
            Array arrayPt = (System.Array)v1.coord;
            XYZ pt1 = new XYZ(
                   Math.Round((float)arrayPt.GetValue(0), 3),
                   Math.Round((float)arrayPt.GetValue(1), 3),
                   Math.Round((float)arrayPt.GetValue(2), 3));

            arrayPt = (System.Array)v2.coord;
            XYZ pt2 = new XYZ(
                   Math.Round((float)arrayPt.GetValue(0), 3),
                   Math.Round((float)arrayPt.GetValue(1), 3),
                   Math.Round((float)arrayPt.GetValue(2), 3));

            arrayPt = (System.Array)v3.coord;
            XYZ pt3 = new XYZ(
                  Math.Round((float)arrayPt.GetValue(0), 3),
                  Math.Round((float)arrayPt.GetValue(1), 3),
                  Math.Round((float)arrayPt.GetValue(2), 3));

            // 跳过相同片面
            if (pt1.X == pt2.X && pt1.Y == pt2.Y && pt1.Z == pt2.Z ||
                pt1.X == pt3.X && pt1.Y == pt3.Y && pt1.Z == pt3.Z ||
                pt2.X == pt3.X && pt2.Y == pt3.Y && pt2.Z == pt3.Z)
            {

                // A degenerate triangle is dropped before any vertex is appended, so it leaves
                // neither vertices nor indices behind.
                return;
            }

            // Each point is added only if its position is new; its index is that of the vertex
            // found or added.
            int nDex1 = this.AddPtTexCoords(pt1);
            int nDex2 = this.AddPtTexCoords(pt2);
            int nDex3 = this.AddPtTexCoords(pt3);

            // getUV returns NaN for a corner whose tex_coord array is empty.
            XYZ uv1 = this.getUV((System.Array)v1.tex_coord);
            XYZ uv2 = this.getUV((System.Array)v2.tex_coord);
            XYZ uv3 = this.getUV((System.Array)v3.tex_coord);



            // If even one corner lacks UVs, all three are replaced by projected ones, so a
            // triangle never mixes supplied and projected coordinates.
            bool bIsNaN = false;
            if (float.IsNaN(uv1.X) || float.IsNaN(uv1.Y))
                bIsNaN = true;
            if (float.IsNaN(uv2.X) || float.IsNaN(uv2.Y))
                bIsNaN = true;
            if (float.IsNaN(uv3.X) || float.IsNaN(uv3.Y))
                bIsNaN = true;

            

            if (bIsNaN == true)
            {
                // 投影计算
                CallbackGeomListener.ProjectionType projectionType1 = GetProjectionType(pt1);
                // Each corner picks its plane from its own position, not from the triangle's
                // normal, so corners of one triangle can use different planes, e.g. (5,1,0) uses
                // the ZY pair and (1,5,0) the ZX pair.
                CallbackGeomListener.ProjectionType projectionType2 = GetProjectionType(pt2);
                CallbackGeomListener.ProjectionType projectionType3 = GetProjectionType(pt3);

                // 获取贴图坐标
                uv1 = this.CalcTexCoords(pt1, projectionType1);
                uv2 = this.CalcTexCoords(pt2, projectionType2);
                uv3 = this.CalcTexCoords(pt3, projectionType3);
            }

            // m_strMatID must be non-null, because Dictionary throws ArgumentNullException on a
            // null key; the first triangle of a material creates its entry.
            if (m_dic.ContainsKey(m_strMatID))
            {
                FragmentGeometry fragmentGeometry = m_dic[m_strMatID];
                fragmentGeometry.m_ListIndex.Add(nDex1);  // 索引
                fragmentGeometry.m_ListIndex.Add(nDex2);
                fragmentGeometry.m_ListIndex.Add(nDex3);
                fragmentGeometry.vUv.Add(uv1);  // 纹理
                fragmentGeometry.vUv.Add(uv2);
                fragmentGeometry.vUv.Add(uv3);
            }
            else
            {
                FragmentGeometry fragmentGeometry = new FragmentGeometry();
                fragmentGeometry.m_ListIndex.Add(nDex1);  // 索引
                fragmentGeometry.m_ListIndex.Add(nDex2);
                fragmentGeometry.m_ListIndex.Add(nDex3);
                fragmentGeometry.vUv.Add(uv1);
                fragmentGeometry.vUv.Add(uv2);
                fragmentGeometry.vUv.Add(uv3);
                m_dic.Add(m_strMatID, fragmentGeometry);
            }
         
            
            return;
        }


        // tex_coord 获取贴图坐标, 即uv
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ getUV(Array tex_coord)
        {
            XYZ xyz;
            float u_value, v_value;
            // A non-empty array must hold at least two boxed floats; only the first two are read
            // as u and v.
            if (tex_coord.Length > 0)
            {
                u_value = (float)tex_coord.GetValue(0);
                v_value = (float)tex_coord.GetValue(1);
                xyz = new XYZ(u_value, v_value, 0.0);
            }

            else
            {
                // NaN marks a missing UV, which Triangle detects with float.IsNaN.
                xyz = new XYZ(double.NaN, double.NaN, 0.0);
            }


            return xyz;
        }

        // 纹理坐标投影
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ProjectionType GetProjectionType(XYZ v)
        {
            double absX = v.X >= 0 ? v.X : (0 - v.X);//|x|
            double absY = v.Y >= 0 ? v.Y : (0 - v.Y);//|y|
            double absZ = v.Z >= 0 ? v.Z : (0 - v.Z);//|z|
            ProjectionType type;
            // The axis with the largest absolute value wins, with ties going to Z first and then
            // Y, so (0,0,0) gives PlaneYX, (3,3,1) gives PlaneZX and (1,-5,2) gives Plane_ZX.
            if (absZ >= absX && absZ >= absY)
            {
                if (v.Z >= 0)
                {
                    type = ProjectionType.PlaneYX;
                }
                else
                {
                    type = ProjectionType.Plane_YX;
                }
            }
            else
            {
                if (absY >= absX && absY >= absZ)
                {
                    if (v.Y >= 0)
                    {
                        type = ProjectionType.PlaneZX;
                    }
                    else
                    {
                        type = ProjectionType.Plane_ZX;
                    }
                }
                else
                {
                    if (v.X >= 0)
                    {
                        type = ProjectionType.PlaneZY;
                    }
                    else
                    {
                        type = ProjectionType.Plane_ZY;
                    }
                }
            }
            return type;

        }

        // 根据选择的平面计算贴图坐标
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ CalcTexCoords(XYZ pt, ProjectionType projectionType)
        {
            XYZ ptTexCoord = new XYZ();
            // The dominant axis is dropped and the other two become u and v, ignoring its sign, so
            // (2,3,7) and (2,3,-7) both give (2,3).
            switch (projectionType)
            {
                case ProjectionType.PlaneYX:
                case ProjectionType.Plane_YX:
                    ptTexCoord.X = pt.X;
                    ptTexCoord.Y = pt.Y;
                    break;
                case ProjectionType.PlaneZX:
                case ProjectionType.Plane_ZX:
                    ptTexCoord.X = pt.X;
                    ptTexCoord.Y = pt.Z;
                    break;
                case ProjectionType.PlaneZY:
                case ProjectionType.Plane_ZY:
                    ptTexCoord.X = pt.Y;
                    ptTexCoord.Y = pt.Z;
                    break;
            }

            return ptTexCoord;

        }

        // 追踪顶点索引
        // 根据点获取uv纹理坐标下标
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetDexByPtTexCoords(XYZ pt1, XYZ ptT1)
        {
            // Linear search for an entry whose position and UV both match exactly; the result is
            // the entry's position in m_listPtTexCoords.
            int nDex = 0;
            foreach (PtTexCoords ptTexCoords in m_listPtTexCoords)
            {
                if (ptTexCoords.pt.X == pt1.X &&
                    ptTexCoords.pt.Y == pt1.Y &&
                    ptTexCoords.pt.Z == pt1.Z
                    && ptTexCoords.texCoords.X == ptT1.X
                    && ptTexCoords.texCoords.Y == ptT1.Y
                    )
                {
                    return nDex;

                }
                nDex++;
            }
            // When nothing matches, Debug builds raise an assertion and Release builds just return
            // -1, which callers must check before using it as an index.
            Debug.Assert(false, "Error 没有查找点的索引");

            return -1;
        }

        // 添加点和UV贴图坐标
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int AddPtTexCoords(XYZ pt)
        {
            // Matches on position alone, so a position already stored by either overload is reused
            // whatever texCoords it holds; each scan is linear, so n vertices cost on the order of
            // n² comparisons.
            bool bIsExist = false;
            int nDex = 0;
            foreach (PtTexCoords ptTexCoords in m_listPtTexCoords)
            {
                if (ptTexCoords.pt.X == pt.X &&
                    ptTexCoords.pt.Y == pt.Y &&
                    ptTexCoords.pt.Z == pt.Z)
                {
                    bIsExist = true;
                    break;
                }
                nDex++;
            }
            if (bIsExist == false)
            {
               PtTexCoords ptUv = new PtTexCoords();
               ptUv.pt = pt;
               // UVs are kept per triangle corner in FragmentGeometry.vUv, so the shared vertex
               // stores XYZ.NaN as its own texture coordinate.
               ptUv.texCoords = XYZ.NaN;
               m_listPtTexCoords.Add(ptUv);
            }


            return nDex;
        }

        // 添加顶点
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPtTexCoords(XYZ pt, XYZ ptT)
        {
            // Unlike the one-argument overload, a new entry is added for each distinct position
            // and UV pair, so one position can appear several times; nothing is returned, and
            // GetDexByPtTexCoords must be used to find the index.
            bool bIsExist = false;
            foreach (PtTexCoords ptTexCoords in m_listPtTexCoords)
            {
                if (ptTexCoords.pt.X == pt.X &&
                    ptTexCoords.pt.Y == pt.Y &&
                    ptTexCoords.pt.Z == pt.Z &&
                    ptTexCoords.texCoords.X == ptT.X&&
                    ptTexCoords.texCoords.Y == ptT.Y)
                {
                    bIsExist = true;
                    break;
                }
            }
            if (bIsExist == false)
            {
                PtTexCoords ptUv = new PtTexCoords();
                ptUv.pt = pt;
                ptUv.texCoords = ptT;
                m_listPtTexCoords.Add(ptUv);
            }


            return;
        }
    }
}
