// Stand-in for Autodesk.Revit.DB.ConnectorElement (Revit cannot be had here): a duct or pipe connector of a
// family document, with its profile and the connector parameters that a family writes.
namespace Autodesk.Revit.DB
{
    public partial class ConnectorElement : Element
    {
        /// <summary>Stand-in only: a connector of that profile, as the host creates it in a family.</summary>
        public ConnectorElement(ConnectorProfileType shape)
        {
            Shape = shape;
            AddParameter(BuiltInParameter.RBS_CONNECTOR_DESCRIPTION, string.Empty);
            AddParameter(BuiltInParameter.CONNECTOR_DIAMETER, 0.0);
            AddParameter(BuiltInParameter.CONNECTOR_WIDTH, 0.0);
            AddParameter(BuiltInParameter.CONNECTOR_HEIGHT, 0.0);
            AddParameter(BuiltInParameter.CONNECTOR_FLOW, 0.0);
            AddParameter(BuiltInParameter.RBS_PRESSURE_DROP, 0.0);
            AddParameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, 0);
            AddParameter(BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, 0);
            AddParameter(BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, 0.0);
            AddParameter(BuiltInParameter.RBS_PIPE_FLOW_CONNECTION_ENABLE_PARAM, 0);
            AddParameter(BuiltInParameter.RBS_FLOW_CONNECTOR_PRESSURE_DROP_PARAM, 0.0);
            AddParameter(BuiltInParameter.RBS_CSTY_FLOW_PARAM, 0.0);
        }

        public ConnectorProfileType Shape { get; }
    }
}
