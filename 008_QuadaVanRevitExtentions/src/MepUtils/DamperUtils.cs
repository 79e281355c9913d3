using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.MepUtils
{
    /// <summary>
    /// The ducts a damper (a two-connector duct accessory) sits between.
    /// </summary>
    public static class DamperUtils
    {
        /// <summary>
        /// Fittings passed at most before giving up the search for a duct.
        /// </summary>
        private const int MaxIntermediateFittings = 10;

        /// <summary>
        /// The duct on each side of an element with two connectors (through fittings in between); empty unless the
        /// element has exactly two connectors.
        /// </summary>
        public static List<MEPCurve> GetStartAndEndMepCurvesForElementWith2Connectors(Element element)
        {
            var result = new List<MEPCurve>();
            List<Connector> connectors = ConnectorUtils.GetConnectors(element);
            if (connectors.Count != 2)
                return result;
            foreach (Connector connector in connectors)
            {
                if (GetMepCurveAndIntermediateFittingForConnector(connector).LastOrDefault() is MEPCurve mepCurve)
                    result.Add(mepCurve);
            }
            return result;
        }

        /// <summary>
        /// The elements met from the connector on: the fittings in between, in order, then the duct or pipe reached.
        /// </summary>
        public static List<Element> GetMepCurveAndIntermediateFittingForConnector(Connector connector)
        {
            var result = new List<Element>();
            Connector current = connector;
            for (int i = 0; i <= MaxIntermediateFittings && current != null; i++)
            {
                Connector next = current.AllRefs.Cast<Connector>()
                    .FirstOrDefault(x => x.Owner != null && x.Owner.Id != current.Owner.Id && x.ConnectorType != ConnectorType.Logical);
                if (next == null)
                    break;
                Element owner = next.Owner;
                result.Add(owner);
                if (owner is MEPCurve)
                    break;
                current = ConnectorUtils.GetConnectors(owner).FirstOrDefault(x => x.Id != next.Id && !x.Origin.IsAlmostEqualTo(next.Origin));
            }
            return result;
        }
    }
}
