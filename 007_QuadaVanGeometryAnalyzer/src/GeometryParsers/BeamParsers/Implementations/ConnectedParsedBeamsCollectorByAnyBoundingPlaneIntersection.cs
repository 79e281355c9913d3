/*
 * Finds the beams whose solid-based location curve meets exactly one of beamM's bounding planes at
 * a point inside those bounds, and tags each with the cut position that plane's normal maps to.
 * Results follow the order of otherBeams, and each beam appears at most once.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ConnectedParsedBeamsCollectorByAnyBoundingPlaneIntersection : IConnectedParsedBeamsCollector
    {
        public List<ConnectedParsedBeamInfo> CollectConnectedBeams(IParsedBeam beamM, List<IParsedBeam> otherBeams)
        {
            List<ConnectedParsedBeamInfo> connectedBeams = new List<ConnectedParsedBeamInfo>();

            foreach (IParsedBeam otherBeam in otherBeams)
            {
                // Matching on UniqueId lets callers pass a list that still contains beamM; it is
                // skipped rather than paired with itself.
                if (otherBeam.Beam.UniqueId == beamM.Beam.UniqueId)
                {
                    continue;
                }

                Curve LC = otherBeam.LC_by_Solids;

                // A plane counts when the other curve meets it and the meeting point lies inside
                // beamM's bounds; Any only gates the FindAll below, which applies the same test.
                if (beamM.BP.AllPlanes.Any(x => LC.CurvePlaneIntersection(x, false) != null && beamM.BP.IsPointInside(LC.CurvePlaneIntersection(x, false), true)))
                {
                    List<Plane> plns = beamM.BP.AllPlanes.FindAll(x => LC.CurvePlaneIntersection(x, false) != null && beamM.BP.IsPointInside(LC.CurvePlaneIntersection(x, false), true));


                    // Exactly one qualifying plane is required, so a curve that meets two or more
                    // planes inside the bounds is not recorded.
                    if (!plns.IsNullOrEmptyIList() && plns.Count == 1)
                    {
                        CutPosition cutPos = beamM.BP.FindPositionByNormal(plns[0].Normal);

                        // The beam is dropped when the normal maps to CutPosition.None or when
                        // GetRederenceSide returns -1.
                        if (cutPos != CutPosition.None && cutPos.GetRederenceSide() != -1)
                        {
                            connectedBeams.Add(new ConnectedParsedBeamInfo(otherBeam, cutPos));
                        }
                    }
                }
            }


            return connectedBeams;
        }
    }
}
