/*
 * Marks a beam as connected to beamM when their solid-based curves are parallel neither in 3D nor
 * in their projections onto the horizontal plane through the origin, and an end of the other curve
 * lies on beamM's curve within 1/1000. Compared with the collector that runs only the 3D test,
 * this one also drops pairs that differ only in slope, such as a sloped beam that runs along beamM
 * in plan.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ConnectedParsedBeamsCollectorByLocationLineIntersectionsAtEndsAndProjectionOnHorizontalPlane : IConnectedParsedBeamsCollector
    {
        public List<ConnectedParsedBeamInfo> CollectConnectedBeams(IParsedBeam beamM, List<IParsedBeam> otherBeams)
        {
            List<ConnectedParsedBeamInfo> connectedBeams = new List<ConnectedParsedBeamInfo>();

            Curve currCurve = beamM.LC_by_Solids;
            Plane plConstHorisontal = PlaneUtils.NewPlane(XYZ.BasisZ, XYZ.Zero);
            Autodesk.Revit.DB.Curve projCurrCurve = currCurve.CurveProjectionOnPlane(plConstHorisontal);

            foreach (IParsedBeam otherBeam in otherBeams)
            {
                if (otherBeam.Beam.UniqueId == beamM.Beam.UniqueId)
                {
                    continue;
                }

                Curve otherCurve = otherBeam.LC_by_Solids;
                Curve projOtherCurve = otherCurve.CurveProjectionOnPlane(plConstHorisontal);

                // Either parallel test alone is enough to skip the pair; a beam rising from
                // beamM's end in the same vertical plane fails the plan test even though the 3D
                // curves are not parallel.
                if (projCurrCurve.AreParallel(projOtherCurve, 0.01) /*not parallel in XY-plane projection*/ || currCurve.AreParallel(otherCurve, 0.01))
                {
                    continue;
                }

                XYZ otherBeamStartPoint = otherCurve.GetEndPoint(0);
                XYZ otherBeamEndPoint = otherCurve.GetEndPoint(1);

                // Only the unprojected curve is used for the endpoint test, so the end must touch
                // beamM in 3D, not merely in plan.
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
