/*
 * Contract for finding, within a list of parsed beams, the ones connected to a given beam.
 */
using QuadaVan.GeometryAnalyzer.Models;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    public interface IConnectedParsedBeamsCollector
    {
        List<ConnectedParsedBeamInfo> CollectConnectedBeams(IParsedBeam beamM, List<IParsedBeam> otherBeams);
    }
}
