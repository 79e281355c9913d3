/*
 * Builds an offset rectangle from four connected edge lines. CheckRectangleLines walks the corners
 * in order, first the last edge to the first and then each edge to the next. For each pair it asks
 * GetOffsetLine to shift the first edge, and appends the shifted lines to the caller's CurveArray.
 * A bad corner or any exception makes the result false.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Geometry;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using System;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;



namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class CORvtUtilities
    {
        public static bool CheckRectangleLines(UIApplication uiApp, List<Autodesk.Revit.DB.Line> lines, double offset, ref CurveArray curveArray)
        {
            try
            {
                XYZ normal = new XYZ(0, 0, -1);
                // Exactly four lines are accepted. Edge i must end where edge i+1 starts, and edge
                // 3 must end where edge 0 starts.
                if (lines.Count == 4)
                {
                    Line l00 = LineUtils.NewLineUnbound(CurveUtils.GetEndPoint(lines[0], 0), (CurveUtils.GetEndPoint(lines[0], 0) - CurveUtils.GetEndPoint(lines[1], 1)).Normalize());
                    Line l01 = LineUtils.NewLineUnbound(CurveUtils.GetEndPoint(lines[0], 1), (CurveUtils.GetEndPoint(lines[0], 1) - CurveUtils.GetEndPoint(lines[2], 1)).Normalize());
                    Line lo = null;
                    // The wrap-around pair goes first, so the array receives the offset edges in
                    // the order 3, 0, 1, 2. Curves appended before a failing corner stay in
                    // curveArray.
                    if (GetOffsetLine(uiApp, normal, lines[lines.Count - 1], lines[0], offset, l00, l01, out lo))
                    {
                        curveArray.Append(lo);
                        for (int i = 0; i < lines.Count - 1; i++)
                        {
                            lo = null;
                            if (!GetOffsetLine(uiApp, normal, lines[i], lines[i + 1], offset, l00, l01, out lo))
                            {
                                return false;
                            }
                            curveArray.Append(lo);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns line0 moved by offset away from the side line1 turns toward, lengthened by
        /// offset at each end, with line0's direction kept. Example: line0 runs (0,0,0)-(10,0,0)
        /// and line1 turns toward +Y, with offset 1. The shifted line runs along y = -1. The
        /// bisector from (0,0,0) along (1,1,0) meets it at (-1,-1,0), and the one from (10,0,0)
        /// along (1,-1,0) meets it at (11,-1,0), giving (-1,-1,0)-(11,-1,0).
        /// </summary>
        private static bool GetOffsetLine(UIApplication uiApp, XYZ normal, Autodesk.Revit.DB.Line line0, Autodesk.Revit.DB.Line line1, double offset, Autodesk.Revit.DB.Line line10, Autodesk.Revit.DB.Line line11, out Autodesk.Revit.DB.Line offsetLine)
        {
            XYZ p0, p1, p10, p11;
            try
            {
                offsetLine = null;
                p0 = CurveUtils.GetEndPoint(line0, 0);
                p1 = CurveUtils.GetEndPoint(line0, 1);
                p10 = CurveUtils.GetEndPoint(line1, 0);
                p11 = CurveUtils.GetEndPoint(line1, 1);
                XYZ v0 = (p1 - p0).Normalize();
                XYZ v1 = (p11 - p10).Normalize();
                // The corner is accepted only when line1's start is within 0.001 of line0's end on
                // every axis.
                if (Math.Abs(p10.X - p1.X) > 0.001 || Math.Abs(p10.Y - p1.Y) > 0.001 || Math.Abs(p10.Z - p1.Z) > 0.001)
                {
                    return false;
                }
                // The two edge directions must be perpendicular to within 0.001 radians.
                if (Math.Abs(v0.AngleTo(v1) - (Math.PI / 2)) > 0.001)
                {
                    return false;
                }

                Autodesk.Revit.DB.Line left = LineUtils.NewLineUnbound(p0 + v1 * -1 * offset, v0);
                XYZ _p0 = null;
                XYZ _p1 = null;
                IntersectionResultArray ira;
                left.Intersect(LineUtils.NewLineUnbound(p0, (v0 + v1).Normalize()), out ira);
                if (ira.Size != 1)
                {
                    return false;
                }
                foreach (IntersectionResult t in ira)
                {
                    _p0 = t.XYZPoint;
                }
                ira = null;
                left.Intersect(LineUtils.NewLineUnbound(p1, (v0 - v1).Normalize()), out ira);
                if (ira.Size != 1)
                {
                    return false;
                }
                foreach (IntersectionResult t in ira)
                {
                    _p1 = t.XYZPoint;
                }
                XYZ n2 = (_p1 - _p0).Normalize();
                // A negative offset shortens the edge. Past half the edge length the two ends
                // cross and n2 flips, so the line is built from _p1 to _p0 to keep direction v0.
                // At exactly half the length both ends meet, n2 cannot match v0, and the corner
                // fails.
                if (v0.IsAlmostEqualTo(n2))
                {
                    offsetLine = LineUtils.NewLineBound(_p0, _p1);
                }
                else if (v0.IsAlmostEqualTo(n2 * -1))
                {
                    offsetLine = LineUtils.NewLineBound(_p1, _p0);
                }
                else
                {
                    offsetLine = null;
                    return false;
                }
            }
            catch
            {
                offsetLine = null;
                return false;
            }
            return true;
        }
    }

}
