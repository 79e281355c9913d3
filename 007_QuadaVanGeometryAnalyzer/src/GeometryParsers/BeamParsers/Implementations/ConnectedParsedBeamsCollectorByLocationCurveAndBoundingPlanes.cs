/*
 * Marks a beam as connected to beamM when the plan projections of their solid-based curves are not
 * parallel and either endpoint of the other beam's curve lies inside beamM's bounding planes. Both
 * curves are projected onto the horizontal plane through the origin, so parallelism is judged in
 * plan only.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ConnectedParsedBeamsCollectorByLocationCurveAndBoundingPlanes : IConnectedParsedBeamsCollector
    {
        public List<ConnectedParsedBeamInfo> CollectConnectedBeams(IParsedBeam beamM, List<IParsedBeam> otherBeams)
        {
            List<ConnectedParsedBeamInfo> connectedBeams = new List<ConnectedParsedBeamInfo>();

            // beamM's projection is computed once, before the loop, and compared against every
            // other beam.
            Plane plConstHorisontal = PlaneUtils.NewPlane(XYZ.BasisZ, XYZ.Zero);
            Autodesk.Revit.DB.Curve curM = beamM.LC_by_Solids.CurveProjectionOnPlane(plConstHorisontal);

            foreach (IParsedBeam otherBeam in otherBeams)
            {
                if (otherBeam.Beam.UniqueId == beamM.Beam.UniqueId)
                {
                    continue;
                }

                Curve LC = otherBeam.LC_by_Solids;
                Curve projLC = LC.CurveProjectionOnPlane(plConstHorisontal);

                // Parallel within 0.01 in plan skips the pair before any point test; a beam
                // stacked above beamM along the same plan direction is skipped even if its end
                // touches beamM.
                if (curM.AreParallel(projLC, 0.01)) /*not parallel in XY-plane projection*/
                {
                    continue;
                }

                XYZ otherBeamStartPoint = LC.GetEndPoint(0);
                XYZ otherBeamEndPoint = LC.GetEndPoint(1);

                // The endpoint test uses the unprojected 3D points, so height still matters here.
                if (beamM.BP.IsPointInside(otherBeamStartPoint, true) || beamM.BP.IsPointInside(otherBeamEndPoint, true))
                {
                    connectedBeams.Add(new ConnectedParsedBeamInfo(otherBeam));
                    continue;
                }
            }

            return connectedBeams;
        }
    }
}
