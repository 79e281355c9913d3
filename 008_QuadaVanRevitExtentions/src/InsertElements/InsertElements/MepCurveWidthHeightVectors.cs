using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// Width and height directions of an MEP curve, from the coordinate system of its end connectors (X: width,
    /// Y: height, Z: out of the curve).
    /// </summary>
    public static class MepCurveWidthHeightVectors
    {
        /// <summary>
        /// The vectors of the curve's first end connector; null when it has none.
        /// </summary>
        public static MepCurveWHVectors GetMepCurveWHVectors(MEPCurve mepCurve)
        {
            Connector connector = GetEndConnectors(mepCurve).FirstOrDefault();
            return connector == null ? null : FromConnector(connector);
        }

        /// <summary>
        /// The vectors turned to point in the positive direction: each one so that its first coordinate that is not
        /// zero, taken in the order Z, X, Y, is positive (the height points up on a horizontal curve).
        /// </summary>
        public static MepCurveWHVectors GetMepCurveWHVectorsByPositiveDirection(Element element)
        {
            MepCurveWHVectors vectors = GetMepCurveWHVectors(element as MEPCurve);
            if (vectors == null)
                return null;
            if (IsNegative(vectors.HeigthVector))
                vectors.HeigthVector = vectors.HeigthVector.Negate();
            if (IsNegative(vectors.WidthVector))
                vectors.WidthVector = vectors.WidthVector.Negate();
            return vectors;
        }

        /// <summary>
        /// The vectors of the end connector that lies at the start point of the curve's location line.
        /// </summary>
        public static MepCurveWHVectors GetMepCurveWHVectorsByConnectorOnStartPoint(MEPCurve mepCurve)
        {
            if (!(mepCurve?.Location is LocationCurve locationCurve))
                return null;
            XYZ start = locationCurve.Curve.GetEndPoint(0);
            Connector connector = GetEndConnectors(mepCurve).OrderBy(x => x.Origin.DistanceTo(start)).FirstOrDefault();
            return connector == null ? null : FromConnector(connector);
        }

        private static MepCurveWHVectors FromConnector(Connector connector)
        {
            Transform system = connector.CoordinateSystem;
            return new MepCurveWHVectors(system.BasisX.Normalize(), system.BasisY.Normalize(), connector);
        }

        private static System.Collections.Generic.IEnumerable<Connector> GetEndConnectors(MEPCurve mepCurve)
        {
            if (mepCurve?.ConnectorManager == null)
                return Enumerable.Empty<Connector>();
            return mepCurve.ConnectorManager.Connectors.Cast<Connector>().Where(x => x.ConnectorType == ConnectorType.End);
        }

        /// <summary>
        /// The first coordinate that is not zero, taken in the order Z, X, Y, is negative.
        /// </summary>
        private static bool IsNegative(XYZ vector)
        {
            const double tolerance = 1e-9;
            if (System.Math.Abs(vector.Z) > tolerance)
                return vector.Z < 0;
            if (System.Math.Abs(vector.X) > tolerance)
                return vector.X < 0;
            return vector.Y < 0;
        }
    }
}
