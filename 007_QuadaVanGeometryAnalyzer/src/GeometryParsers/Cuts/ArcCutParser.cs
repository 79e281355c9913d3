/*
 * Derives an arc cut from a single cylindrical cut face. GetArcTrimmedByCutPositionPlane rebuilds
 * the face's full circle, cuts it with the position plane and keeps the arc on the side where the
 * face lies. Calculate measures that arc: chord length, depth from the arc midpoint to the plane,
 * and insertion point. IsPossibleArcCut uses the same arc and accepts it only when it is shorter
 * than half a circle.
 */
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class ArcCutParser : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cutInfo)
        {
            try
            {
                // A null arc, for a face that is not one cylinder or does not cross the plane
                // twice, leads to the empty list.
                Arc arcTrimedbyCutPositionPlane = GetArcTrimmedByCutPositionPlane(beam, cutInfo);
                if (arcTrimedbyCutPositionPlane != null)
                {
                    XYZ arcMidPoint = arcTrimedbyCutPositionPlane.GetMiddlePointOfCurve();
                    Plane positionPlane = beam.BP.GetBoundingPlaneByPosition(cutInfo.Position);
                    // The insertion point is the arc midpoint dropped onto the position plane, so
                    // CutDepth below is the arc's height above that plane.
                    XYZ insertionPoint = ProjectionUtils.PointProjectionOnPlane(positionPlane, arcMidPoint);

                    if (insertionPoint != null)
                    {
                        // CutLenght is the chord between the arc ends, not the arc length.
                        // Example: radius 1 with the plane 0.5 from the axis gives chord
                        // 2·√(1−0.25) ≈ 1.732 and depth 1 − 0.5 = 0.5.
                        ICut operation = new ArcCut(cutInfo)
                        {
                            CutLenght = CurveUtils.GetEndPoint(arcTrimedbyCutPositionPlane, 0).DistanceTo(CurveUtils.GetEndPoint(arcTrimedbyCutPositionPlane, 1)),
                            CutPositionPlane = positionPlane,
                            CutDepth = arcMidPoint.DistanceTo(insertionPoint),
                            InsertionPoint = insertionPoint,
                            DepthPoint = arcMidPoint,
                            DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(insertionPoint, beam.BP.StartPlaneForDistance),
                        };
                        return new List<ICut>() { operation };
                    }
                }
            }
            catch
            {
            }
            return new List<ICut>();
        }

        public static Arc GetArcTrimmedByCutPositionPlane(IParsedBeam beam, CutInfo cut)
        {
            // Only a cut with exactly one face, that face cylindrical, can yield an arc.
            if (cut.CutFaces.Count == 1 && cut.CutFaces[0].F is CylindricalFace)
            {
                try
                {
                    CylindricalFace cylindricalFace = cut.CutFaces[0].F as CylindricalFace;
                    // The cylinder axis must be perpendicular to the position plane's normal, so
                    // the plane runs along the axis and cuts each cross-section circle along a
                    // line.
                    if (AngleUtils.GetRealAngle(cylindricalFace.Axis, beam.BP.GetBoundingPlaneByPosition(cut.Position).Normal).IsDoublesEqual(Math.PI/2))
                    {
                        XYZ cylinderOriginPoint = cylindricalFace.Origin;
                        // The radius is the length of the face's radius vector at index 0.
                        double radius = cylinderOriginPoint.DistanceTo(cylinderOriginPoint + cylindricalFace.get_Radius(0));
                        // Full circle (0 to 2π) in the plane normal to the axis through the
                        // cylinder origin.
                        Arc arc = CurveUtils.NewArc(PlaneUtils.NewPlane(cylindricalFace.Axis, cylinderOriginPoint), radius, 0, 2 * Math.PI);
                        List<XYZ> apc = arc.ArcPlaneIntersection(beam.BP.GetBoundingPlaneByPosition(cut.Position));
                        // Exactly two crossings are required; a tangent plane or a plane that
                        // misses the circle gives null.
                        if (!apc.IsNullOrEmptyIList() && apc.Count == 2)
                        {
                            // The chord midpoint gives a direction from the centre. The face's
                            // point at the middle of its UV box shows which side the face
                            // occupies, and the direction is flipped when the face lies opposite.
                            XYZ arcPointInCrossSection = apc.GetMiddlePoint();
                            XYZ toChord = arcPointInCrossSection - arc.Center;
                            BoundingBoxUV faceBox = cylindricalFace.GetBoundingBox();
                            XYZ facePoint = cylindricalFace.Evaluate(new UV((faceBox.Min.U + faceBox.Max.U) / 2, (faceBox.Min.V + faceBox.Max.V) / 2));
                            if ((facePoint - arc.Center).DotProduct(toChord) < 0)
                            {
                                arcPointInCrossSection = arc.Center - toChord;
                            }
                            // A long segment from the centre along the chosen direction is
                            // intersected with the circle to find the middle of the wanted arc.
                            Line line = Line.CreateBound(arc.Center, arc.Center + arc.Center.GetVector(arcPointInCrossSection) * 1000);
                            XYZ pointOfArcMiddle = arc.GetCurvesIntersectionPoint(line);
                            if (pointOfArcMiddle != null)
                            {
                                // Three-point arc through both crossings and that middle point, so
                                // it bulges toward the face.
                                return CurveUtils.NewArc(apc[0], apc[1], pointOfArcMiddle);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Example: with radius 1 a half circle is π ≈ 3.14 long, so a 120° arc (≈2.09) passes and
        /// a 240° arc (≈4.19) fails.
        /// </summary>
        public static bool IsPossibleArcCut(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                Arc arcTrimedbyCutPositionPlane = GetArcTrimmedByCutPositionPlane(beam, cut);
                if (arcTrimedbyCutPositionPlane != null)
                {
                    return arcTrimedbyCutPositionPlane.ApproximateLength < Math.PI * arcTrimedbyCutPositionPlane.Radius;
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
