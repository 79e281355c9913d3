using Autodesk.Revit.DB;
using QuadaVan.VentmasterImporter.Service.MapperService;
using System.Collections.Generic;

namespace QuadaVan.VentmasterImporter.Model
{
    /// <summary>
    /// A pipe connection of the unit; its family parameters are the shared parameters named after the pipe
    /// </summary>
    public class PipeConnection : AhuObjectBase
    {
        private readonly IAhuMapperService _mapperService;

        public PipeConnection(IAhuMapperService mapperService)
        {
            _mapperService = mapperService;
        }

        public string PipeName { get; set; }
        public Enums.FlowDirection FlowDirection { get; set; }
        public double Diameter { get; set; }
        public DisplayUnitType DimensionUnit { get; set; }
        public PressureLoss PressureLoss { get; set; }
        public Flow Flow { get; set; }

        // The connector of the family that stands for this connection
        public ConnectorElement Connector { get; set; }

        // Family parameter names and values: diameter, pressure drop, flow (in this order)
        public Dictionary<string, object> GetParameterNamesWithValues()
        {
            return new Dictionary<string, object>
            {
                { PipeName + " Diameter", Diameter },
                { PipeName + " Pressure Drop", PressureLoss.Value },
                { PipeName + " Flow", Flow.Value }
            };
        }

        // The connector's flow direction: a drain flows out
        public Enums.FlowDirection GetFlowDirecton()
        {
            return FlowDirection == Enums.FlowDirection.Drain ? Enums.FlowDirection.Out : FlowDirection;
        }

        public void MapToFamily(FamilyManager familyManager)
        {
            _mapperService.MapPipeConnectionInfoToFamily(familyManager, this);
        }
    }
}
