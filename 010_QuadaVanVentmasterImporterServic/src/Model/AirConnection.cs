using Autodesk.Revit.DB;
using QuadaVan.VentmasterImporter.Service.MapperService;
using System.Collections.Generic;

namespace QuadaVan.VentmasterImporter.Model
{
    /// <summary>
    /// A duct connection of the unit; its family parameters are named after its system type
    /// </summary>
    public class AirConnection : AhuObjectBase
    {
        private readonly IAhuMapperService _mapperService;

        public AirConnection(IAhuMapperService mapperService)
        {
            _mapperService = mapperService;
        }

        public Enums.AirConnectionType SystemType { get; set; }
        public double Diameter { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public DisplayUnitType DimensionUnit { get; set; }
        public AirFlow AirFlow { get; set; }
        public PressureLoss PressureLoss { get; set; }
        public List<double> SoundGeneration { get; set; }

        // The connector of the family that stands for this connection
        public ConnectorElement Connector { get; set; }

        // Family parameter names and values: diameter, width, height, air flow, pressure drop (in this order)
        public Dictionary<string, object> GetParameterNamesWithValues()
        {
            return new Dictionary<string, object>
            {
                { SystemType + " Diameter", Diameter },
                { SystemType + " Width", Width },
                { SystemType + " Height", Height },
                { SystemType + " Air Flow", AirFlow.Value },
                { SystemType + " Pressure Drop", PressureLoss.Value }
            };
        }

        public string GetDesicription()
        {
            return Name;
        }

        public void MapToFamily(FamilyManager familyManager)
        {
            _mapperService.MapAirConnectionInfoToFamily(familyManager, this);
        }
    }
}
