using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.MepUtils;

namespace QuadaVan.Revit.Extentions.MEP.Common
{
    public partial class HangersManager
    {
        /// <summary>
        /// Cross-section shape of an MEP element, from its end connectors (round, rectangular, oval); Invalid when it
        /// has none. A host without connectors (a beam or column a hanger hangs from) counts as rectangular.
        /// </summary>
        public static ConnectorProfileType GetShape(Element element, bool isHost = false)
        {
            Connector connector = ConnectorUtils.GetConnectors(element).FirstOrDefault(x => x.ConnectorType == ConnectorType.End)
                ?? ConnectorUtils.GetConnectors(element).FirstOrDefault();
            if (connector != null)
                return connector.Shape;
            if (isHost && element?.Category != null
                && (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming
                    || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns))
                return ConnectorProfileType.Rectangular;
            return ConnectorProfileType.Invalid;
        }
    }
}
