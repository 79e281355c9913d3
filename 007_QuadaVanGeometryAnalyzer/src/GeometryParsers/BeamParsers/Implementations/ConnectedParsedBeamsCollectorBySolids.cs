/*
 * Marks a beam as connected to beamM when beamM's element intersects a proximity cylinder built
 * around either end of the other beam's solid-based curve. The cylinders come from
 * SolidUtilities.GetProximityCylinder, using the other beam's solid height and width each divided
 * by 1.5, so 0.6 and 0.3 become 0.4 and 0.2. They are stored in the other beam's
 * AdditionalCachedProperties, so later calls for a different beamM reuse them instead of
 * rebuilding them.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ConnectedParsedBeamsCollectorBySolids : IConnectedParsedBeamsCollector
    {
        public List<ConnectedParsedBeamInfo> CollectConnectedBeams(IParsedBeam beamM, List<IParsedBeam> otherBeams)
        {
            List<ConnectedParsedBeamInfo> connectedBeams = new List<ConnectedParsedBeamInfo>();

            foreach (IParsedBeam otherBeam in otherBeams)
            {
                if (otherBeam.Beam.UniqueId == beamM.Beam.UniqueId)
                {
                    continue;
                }

                // A cached entry is used only when it is present and is a Solid; otherwise the
                // cylinder is rebuilt, and the write below replaces the entry.
                Solid proximityCylinderStart = otherBeam.AdditionalCachedProperties.ContainsKey("proximityStart") && otherBeam.AdditionalCachedProperties["proximityStart"] as Solid != null ? otherBeam.AdditionalCachedProperties["proximityStart"] as Solid : SolidUtilities.GetProximityCylinder(otherBeam.LC_by_Solids.GetEndPoint(0), otherBeam.H_by_Solids / 1.5, otherBeam.W_by_Solids / 1.5);
                Solid proximityCylinderEnd = otherBeam.AdditionalCachedProperties.ContainsKey("proximityEnd") && otherBeam.AdditionalCachedProperties["proximityEnd"] as Solid != null ? otherBeam.AdditionalCachedProperties["proximityEnd"] as Solid : SolidUtilities.GetProximityCylinder(otherBeam.LC_by_Solids.GetEndPoint(1), otherBeam.H_by_Solids / 1.5, otherBeam.W_by_Solids / 1.5);

                // These entries stay on otherBeam after the call; if its curve or size changes,
                // the cached cylinders remain until the entries are removed.
                otherBeam.AdditionalCachedProperties["proximityStart"] = proximityCylinderStart;
                otherBeam.AdditionalCachedProperties["proximityEnd"] = proximityCylinderEnd;

                ElementIntersectsSolidFilter eisfStart = new ElementIntersectsSolidFilter(proximityCylinderStart);
                ElementIntersectsSolidFilter eisfEnd = new ElementIntersectsSolidFilter(proximityCylinderEnd);

                // The OR filter passes when beamM intersects either cylinder, so a hit at one end
                // is enough.
                if (new LogicalOrFilter(eisfStart, eisfEnd).PassesFilter(beamM.Beam))
                {
                    connectedBeams.Add(new ConnectedParsedBeamInfo(otherBeam));
                }
            }
            return connectedBeams;
        }
    }
}
