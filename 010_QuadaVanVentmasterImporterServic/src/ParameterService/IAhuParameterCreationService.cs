/*
 * Contract for creating a family's pipe-connection parameters, either for all connections of a
 * document or for one connection from a definition file.
 */
using Autodesk.Revit.DB;
using QuadaVan.VentmasterImporter.Model;
using System.Collections.Generic;

namespace QuadaVan.VentmasterImporter.Service.ParameterService
{
    public interface IAhuParameterCreationService
    {
        void CreatePipeConnectionParameters(Document familyDoc, IEnumerable<PipeConnection> pipeConnections);
        void CreatePipeConnectionParameters(DefinitionFile definitionFile, FamilyManager familyManager, PipeConnection pipeConnection);
    }
}
