/*
 * Contract for searching a parsed beam for structural connectors; it returns nothing.
 */
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    public interface IStructuralConnectorsOnBeamCollector
    {
        void SearchForStructuralConnectorsOnBeam(IParsedBeam parsedBeam);
    }

}
