/*
 * Persists a Revit HermiteSpline as its control points and periodic flag, and rebuilds one with
 * HermiteSpline.Create. Tangents are not stored, so the rebuilt spline gets the tangents Create
 * derives.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaHermiteSpline
    {
        public bool IsPeriodic;
        public List<PelreLiaCutPoint> ControlPoints;

        public PelreLiaHermiteSpline()
        {

        }

        /// <summary>
        /// A null spline or null control points leave IsPeriodic false and ControlPoints null.
        /// </summary>
        public PelreLiaHermiteSpline(HermiteSpline hermiteSpline)
        {
            if (hermiteSpline != null && hermiteSpline.ControlPoints != null)
            {
                this.IsPeriodic = hermiteSpline.IsPeriodic;
                this.ControlPoints = new List<PelreLiaCutPoint>();

                foreach (XYZ xyz in hermiteSpline.ControlPoints)
                {
                    this.ControlPoints.Add(new PelreLiaCutPoint(xyz));
                }
            }
        }

        /// <summary>
        /// A null ControlPoints list yields an empty list rather than null.
        /// </summary>
        private IList<XYZ> GetXYZArray()
        {
            IList<XYZ> xyz = new List<XYZ>();
            if (ControlPoints != null)
            {
                foreach (PelreLiaCutPoint point in this.ControlPoints)
                {
                    xyz.Add(new XYZ(point.X, point.Y, point.Z));
                }
            }
            return xyz;
        }


        public HermiteSpline GetHermiteSpline(UIApplication uiApp)
        {
            return HermiteSpline.Create(this.GetXYZArray(), this.IsPeriodic);
        }
        
    }
}
