/*
 * Contract for turning imported unit data into model objects and for writing those objects' values
 * into a family through its FamilyManager.
 */
using QuadaVan.VentmasterImporter.Model;
using Autodesk.Revit.DB;

namespace QuadaVan.VentmasterImporter.Service.MapperService
{
    public interface IAhuMapperService
    {
        AirHandlingUnit MapToAhu(AhuData ahuData);
        AhuSection MapToAhuSection(AhuObjectData ahuObjectData);
        AirConnection MapToAirConnection(AhuObjectData ahuObjectData);
        PipeConnection MapToPipeConnection(AhuObjectData ahuObjectData);
        void MapAhuInfoToFamily(FamilyManager familyManager, AirHandlingUnit ahu);
        /// <summary>
        /// AirConnection.MapToFamily forwards here, passing itself.
        /// </summary>
        void MapAirConnectionInfoToFamily(FamilyManager familyManager, AirConnection airConnection);
        void MapPipeConnectionInfoToFamily(FamilyManager familyManager, PipeConnection pipeConnection);
    }
}
