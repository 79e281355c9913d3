/*
 * Orders curves along a direction, modifying the given list in place and returning it. If each
 * curve connects to the next, the chain order is kept, and it is reversed when the step from the
 * first to the second midpoint fails IsVectorPointingToSide for sortDir. Otherwise the list is
 * sorted with CurveByDirectionComparer. Lists of zero or one curve count as connected and come
 * back unchanged.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.Analyzers {
    public static class SortCurvesByVectorEnsureConectability {
        public static List<Curve> Sort(List<Curve> curves, XYZ sortDir) {
            if (IsCurvesContinualyConnected(curves)) {
                if (curves.Count > 1) {
                    var isDirectionInside = curves[0].GetMiddlePointOfCurve().GetVector(curves[1].GetMiddlePointOfCurve()).IsVectorPointingToSide(sortDir, 0);
                    if (!isDirectionInside) {
                        curves.Reverse();
                    }
                }
            }
            else {
                var comparer = new CurveByDirectionComparer(sortDir);
                curves.Sort(comparer);
            }
            return curves;
        }
        private static bool IsCurvesContinualyConnected(List<Curve> curves) {
            for (int i = 0; i < curves.Count - 1; i++) {
                if (!CurveUtils.AreConnected(curves[i], curves[i + 1])) {
                    return false;
                }
            }
            return true;
        }
    }
}
