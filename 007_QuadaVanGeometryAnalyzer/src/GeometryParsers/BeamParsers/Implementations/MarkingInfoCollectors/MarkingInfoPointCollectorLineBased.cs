/*
 * For each beam connected to the parsed beam, finds where the connected beam's location line
 * crosses one of the parsed beam's side bounding planes and records that point as a MarkingInfo.
 * The point, the side of the parsed beam it lies on and the end of the connected beam it belongs
 * to are all worked out from planes and lines alone.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.MarkingInfoCollectors
{
    /// <summary>
    /// Markings by location lines: for each connected beam, the point where its location line meets
    /// a side bounding plane of the beam, on the side the connected beam lies.
    /// Needs only the position vectors and bounding planes (no faces).
    /// </summary>
    public class MarkingInfoPointCollectorLineBased : IMarkingInfoCollector
    {
        public List<MarkingInfo> CalculateBeamMarkings(IParsedBeam parsedBeam)
        {
            List<MarkingInfo> result = new List<MarkingInfo>();

            try
            {
                // No bounding planes or no connected beams gives an empty list, never null.
                if (parsedBeam?.BP == null || parsedBeam.ConnectedBeams.IsNullOrEmptyIList())
                {
                    return result;
                }

                foreach (var connected in parsedBeam.ConnectedBeams)
                {
                    // A connected beam whose location line from solids is missing leaves no
                    // marking and does not stop the others.
                    Curve connectedLine = connected.Beam.LC_by_Solids;
                    if (connectedLine == null)
                    {
                        continue;
                    }

                    Plane markingPlane = null;
                    XYZ point = null;
                    // bestSide starts at zero, so a plane is kept only when the connected line's
                    // far end lies strictly on the side its normal points to.
                    double bestSide = 0;
                    foreach (var plane in parsedBeam.BP.SidePlanes)
                    {
                        var intersection = connectedLine.CurvePlaneIntersection(plane, false);
                        if (intersection == null)
                        {
                            continue;
                        }

                        // the side faces the far end of the connected beam
                        XYZ start = connectedLine.GetEndPoint(0);
                        XYZ end = connectedLine.GetEndPoint(1);
                        // Example: a line from (0,0,0) to (10,0,0) meeting the plane at (2,0,0)
                        // has its far end at (10,0,0), and with normal (1,0,0) side is 8.
                        XYZ farEnd = start.DistanceTo(intersection) > end.DistanceTo(intersection) ? start : end;
                        double side = plane.Normal.DotProduct(farEnd - intersection);
                        // When the line crosses several side planes, the plane whose normal points
                        // most toward the far end wins.
                        if (side > bestSide)
                        {
                            bestSide = side;
                            markingPlane = plane;
                            point = intersection;
                        }
                    }

                    if (markingPlane == null)
                    {
                        continue;
                    }

                    // pb and bp are the point's distances to the connected beam's Left and Right
                    // planes; the nearer names the touching end, and a tie gives Right.
                    var pb = point.DistanceTo(ProjectionUtils.PointProjectionOnPlane(connected.Beam.BP.Left, point));
                    var bp = point.DistanceTo(ProjectionUtils.PointProjectionOnPlane(connected.Beam.BP.Right, point));

                    result.Add(new MarkingInfo()
                    {
                        MarkedUID = connected.Beam.Beam.UniqueId,
                        Beam = connected.Beam,
                        BeamEndPosition = pb < bp ? CutPosition.Left : CutPosition.Right,
                        Point = point,
                        Position = parsedBeam.BP.FindPositionByNormal(markingPlane.Normal)
                    });
                }
            }
            catch
            {
                // Markings collected before the failure are dropped too, so a caller gets all of
                // them or none.
                result = new List<MarkingInfo>();
            }

            return result;
        }
    }
}
