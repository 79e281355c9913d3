/*
 * Holds a hermite spline as plain data so it can be serialised. The spline constructor copies the
 * control points and tangents into XYZPoint lists in their original order.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// An XML-serialisable hermite spline: its control points, tangents and periodicity.
    /// </summary>
    public class HermiteSplineLine
    {
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create the object.
        /// </summary>
        public HermiteSplineLine()
        {
        }

        public HermiteSplineLine(HermiteSpline spline)
        {
            ControlPoints = spline.ControlPoints.Select(p => new XYZPoint(p)).ToList();
            Tangents = spline.Tangents.Select(p => new XYZPoint(p)).ToList();
            IsPeriodic = spline.IsPeriodic;
        }

        /// <summary>
        /// The lists start empty, not null, so an instance built without a spline has no points.
        /// </summary>
        public List<XYZPoint> ControlPoints { get; set; } = new List<XYZPoint>();

        public List<XYZPoint> Tangents { get; set; } = new List<XYZPoint>();

        public bool IsPeriodic { get; set; }
    }
}
