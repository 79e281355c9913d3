/*
 * Contract for searching the ends of a parsed beam for structural connectors; it returns nothing.
 */
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    public interface IStructuralConnectorsOnBeamEndsCollector
    {
        void SearchForStructuralConnectorsOnBeamEnds(IParsedBeam parsedBeam);
    }

}
