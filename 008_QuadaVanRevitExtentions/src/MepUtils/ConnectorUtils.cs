using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.MepUtils
{
    /// <summary>
    /// Connectors of MEP elements: finding them, comparing and copying their sizes.
    /// </summary>
    public static class ConnectorUtils
    {
        private const double Tolerance = 1e-6;

        /// <summary>
        /// Connectors of a duct, pipe or tray, or of a family instance's MEP model; empty when it has none.
        /// </summary>
        public static List<Connector> GetConnectors(Element element)
        {
            ConnectorManager manager = null;
            if (element is MEPCurve mepCurve)
                manager = mepCurve.ConnectorManager;
            else if (element is FamilyInstance familyInstance)
                manager = familyInstance.MEPModel?.ConnectorManager;
            return manager == null ? new List<Connector>() : manager.Connectors.Cast<Connector>().ToList();
        }

        public static Connector GetConnectorNearest(List<Connector> connectors, XYZ point)
        {
            return connectors?.OrderBy(x => x.Origin.DistanceTo(point)).FirstOrDefault();
        }

        /// <summary>
        /// The end connector of the curves with the largest cross-section.
        /// </summary>
        public static Connector GetBiggestConnectorForSizeFromMepCurves(List<MEPCurve> mepCurves)
        {
            return mepCurves?.SelectMany(x => GetConnectors(x)).Where(x => x.ConnectorType == ConnectorType.End)
                .OrderByDescending(GetArea).FirstOrDefault();
        }

        /// <summary>
        /// True when every connector has the shape and size of the given one.
        /// </summary>
        public static bool AreDimentionsEqualByMepCurveConnector(Connector connector, List<Connector> connectors)
        {
            return connectors.All(x => x.Shape == connector.Shape && IsSameSize(connector, x));
        }

        /// <summary>
        /// Gives the connectors the size of the given one; true when one of them changed.
        /// </summary>
        public static bool SetDimmensionsByMepCurveConnector(Connector connector, List<Connector> connectors)
        {
            bool changed = false;
            foreach (Connector target in connectors)
            {
                if (target.Shape != connector.Shape || IsSameSize(connector, target))
                    continue;
                if (connector.Shape == ConnectorProfileType.Round)
                {
                    target.Radius = connector.Radius;
                }
                else
                {
                    target.Width = connector.Width;
                    target.Height = connector.Height;
                }
                changed = true;
            }
            return changed;
        }

        public static void SetDimentionsByMepCurveConnector(FamilyInstance familyInstance, Connector connector)
        {
            if (connector != null)
                SetDimmensionsByMepCurveConnector(connector, GetConnectors(familyInstance));
        }

        /// <summary>
        /// Line from the element's first connector to its second; null when it has fewer than two or they coincide.
        /// </summary>
        public static Line GetLineBetweenTwoConnector(Element element)
        {
            List<Connector> connectors = GetConnectors(element);
            if (connectors.Count < 2 || connectors[0].Origin.IsAlmostEqualTo(connectors[1].Origin))
                return null;
            return Line.CreateBound(connectors[0].Origin, connectors[1].Origin);
        }

        private static double GetArea(Connector connector)
        {
            return connector.Shape == ConnectorProfileType.Round
                ? Math.PI * connector.Radius * connector.Radius
                : connector.Width * connector.Height;
        }

        private static bool IsSameSize(Connector a, Connector b)
        {
            if (a.Shape == ConnectorProfileType.Round)
                return Math.Abs(a.Radius - b.Radius) < Tolerance;
            return Math.Abs(a.Width - b.Width) < Tolerance && Math.Abs(a.Height - b.Height) < Tolerance;
        }
    }
}
