using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of CurveArrayUtils for collinear runs of lines merged into one line, and the model curves of profile loops.
    public static partial class CurveArrayUtils
    {
        /// <summary>
        /// The curves with each run of consecutive collinear lines that meet end to start merged into one line.
        /// </summary>
        public static List<Curve> GetContinuosLinesFromCurveList(List<Curve> curves)
        {
            List<Curve> result = new List<Curve>();
            foreach (Curve curve in curves)
            {
                // Only the last result curve is compared, so only consecutive lines merge.
                Curve last = result.LastOrDefault();
                if (last is Line && curve is Line && last.GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0)) && last.IsCollinearCurves(curve))
                {
                    // The merged line runs from the start of the run to the end of this line.
                    result[result.Count - 1] = Line.CreateBound(last.GetEndPoint(0), curve.GetEndPoint(1));
                }
                else
                {
                    result.Add(curve);
                }
            }
            // The curves closing on themselves: a run across the end and the start is merged into
            // the first curve. With two curves or fewer, nothing is merged.
            if (result.Count > 2 && result[0] is Line && result.Last() is Line
                && result.Last().GetEndPoint(1).IsAlmostEqualTo(result[0].GetEndPoint(0)) && result.Last().IsCollinearCurves(result[0]))
            {
                result[0] = Line.CreateBound(result.Last().GetEndPoint(0), result[0].GetEndPoint(1));
                result.RemoveAt(result.Count - 1);
            }
            return result;
        }

        /// <summary>
        /// All model curves of the profile loops.
        /// </summary>
        public static List<ModelCurve> ToList(this ModelCurveArrArray profiles)
        {
            List<ModelCurve> curves = new List<ModelCurve>();
            // Loop order and curve order within each loop are kept.
            foreach (ModelCurveArray loop in profiles)
            {
                foreach (ModelCurve curve in loop)
                {
                    curves.Add(curve);
                }
            }
            return curves;
        }
    }
}
