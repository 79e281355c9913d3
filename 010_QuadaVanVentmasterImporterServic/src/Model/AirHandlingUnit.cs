/*
 * Holds one air-handling unit read from an import file and writes it into an open Revit family
 * document. The unit carries its identity, performance values, dimensions, price, sound data,
 * sections and connections. The three services come in through the constructor and stay for the
 * unit's lifetime. The file data service supplies only the source path, while MapToFamily passes
 * the family to the mapper and parameter services and then lets each air and pipe connection map
 * itself.
 */
using Autodesk.Revit.DB;
using QuadaVan.VentmasterImporter.Service.DataService;
using QuadaVan.VentmasterImporter.Service.MapperService;
using QuadaVan.VentmasterImporter.Service.ParameterService;
using System.Collections.Generic;

namespace QuadaVan.VentmasterImporter.Model
{
    /// <summary>
    /// An air-handling unit exported by Ventmaster, in Revit internal units
    /// </summary>
    public class AirHandlingUnit : AhuObjectBase
    {
        private readonly IAhuMapperService _mapperService;
        private readonly ImporterFileDataService _fileDataService;
        private readonly IAhuParameterCreationService _parameterCreationService;

        public AirHandlingUnit(IAhuMapperService mapperService, ImporterFileDataService fileDataService, IAhuParameterCreationService parameterCreationService)
        {
            _mapperService = mapperService;
            _fileDataService = fileDataService;
            _parameterCreationService = parameterCreationService;
        }

        public string ProductType { get; set; }
        public string ProductName { get; set; }
        public EnergyClass EnergyClass { get; set; }
        public AhuSfp Sfp { get; set; }
        public SumCurrent SumCurrent { get; set; }
        public SumPower SumPower { get; set; }
        public ExhaustAirFlow ExhaustAirFlow { get; set; }
        public ExhaustPressure ExhaustPressure { get; set; }
        public SupplyAirFlow SupplyAirFlow { get; set; }
        public SupplyPressure SupplyPressure { get; set; }
        public OfferNumber OfferNumber { get; set; }
        public double Weight { get; set; }
        public double Height { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }
        public double SupportFrameHeight { get; set; }
        public double Price { get; set; }
        public DisplayUnitType DimensionUnit { get; set; }
        public bool EcoDesign2016 { get; set; }
        public bool EcoDesign2018 { get; set; }
        public List<double> SoundGeneration { get; set; }
        public string DxfFullName { get; set; }

        /// <summary>
        /// The three lists are created here and have no setters, so they are never null and are
        /// filled in place by whoever builds the unit.
        /// </summary>
        public List<AhuSection> Sections { get; } = new List<AhuSection>();
        public List<AirConnection> AirConnections { get; } = new List<AirConnection>();
        public List<PipeConnection> PipeConnections { get; } = new List<PipeConnection>();

        // The imported file
        public string VentmasterFilePath
        {
            get
            {
                // Read from the file data service on every get rather than stored, so it reports
                // that service's current path.
                return _fileDataService.FilePath;
            }
        }

        public string SoundGenerationString
        {
            get
            {
                // A null list gives an empty string. Otherwise each value is formatted with the
                // current culture and joined by single spaces, e.g. 63 and 71.5 give "63 71.5"
                // under a culture with a dot for decimals.
                return SoundGeneration == null ? string.Empty : string.Join(" ", SoundGeneration);
            }
        }

        // Writes the unit, its connections and the shared parameters of its pipe connections into the open family
        public void MapToFamily(Document familyDoc)
        {
            _mapperService.MapAhuInfoToFamily(familyDoc.FamilyManager, this);
            // Pipe parameters are created before the per-connection mapping below, and each
            // connection's parameters are named after its PipeName, as GetParameterNamesWithValues
            // in PipeConnection shows.
            _parameterCreationService.CreatePipeConnectionParameters(familyDoc, PipeConnections);
            AirConnections.ForEach(c => c.MapToFamily(familyDoc.FamilyManager));
            PipeConnections.ForEach(c => c.MapToFamily(familyDoc.FamilyManager));
        }
    }
}
