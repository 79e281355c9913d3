/*
 * Marks a beam as connected to beamM when the two solid-based location curves are not parallel
 * within 0.01 and either end of the other curve lies on beamM's curve within 1/1000. This finds
 * meetings where the other beam ends on beamM. A beam that only crosses beamM mid-span, with both
 * ends elsewhere, is not recorded.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ConnectedParsedBeamsCollectorByLocationLineIntersectionsAtEnds : IConnectedParsedBeamsCollector
    {
        public List<ConnectedParsedBeamInfo> CollectConnectedBeams(IParsedBeam beamM, List<IParsedBeam> otherBeams)
        {
            List<ConnectedParsedBeamInfo> connectedBeams = new List<ConnectedParsedBeamInfo>();

            Curve currCurve = beamM.LC_by_Solids;

            foreach (IParsedBeam otherBeam in otherBeams)
            {
                if (otherBeam.Beam.UniqueId == beamM.Beam.UniqueId)
                {
                    continue;
                }

                Curve otherCurve = otherBeam.LC_by_Solids;

                // Parallel curves are skipped first, so a collinear beam continuing from beamM's
                // end is not recorded even though its end lies on beamM's curve.
                if (currCurve.AreParallel(otherCurve, 0.01))
                {
                    continue;
                }

                XYZ otherBeamStartPoint = otherCurve.GetEndPoint(0);
                XYZ otherBeamEndPoint = otherCurve.GetEndPoint(1);

                if (currCurve.IsOnCurve(otherBeamStartPoint, 1.0 / 1000.0) || currCurve.IsOnCurve(otherBeamEndPoint, 1.0 / 1000.0))
                {
                    connectedBeams.Add(new ConnectedParsedBeamInfo(otherBeam));
                    continue;
                }
            }

            return connectedBeams;
        }
    }
}
