/*
 * Turns a clean straight cut on a parsed beam into one MachineOperation carrying angle, bevel,
 * insertion point, distance from the beam start, depth and width. There is one ICutParser class
 * each for the RCS, Hundegger and WUP variants. Each parser takes the first cut face and builds
 * its plane. It intersects that plane with the beam's Back plane to get the cut line, then
 * measures the bevel inside a plane perpendicular to that line. Faceless cuts keep 90° defaults
 * and are placed at the beam start or end according to their position. A null cut or any thrown
 * exception yields an empty list, while a missing plane intersection yields null.
 */
using System;
using System.Collections.Generic;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Enums;
using System.Windows;
using Autodesk.Revit.DB.Structure;
using static System.Math;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Plain property bag with no behaviour: a connection line, three FaceInfo values, six XYZ
    /// vectors, an angle plane, a position plane and a bevel angle, all public settable properties
    /// that stay null or zero until a caller fills them.
    /// </summary>
    public class OneSidedBirdInitialInfo
    {
        public Line ConnectionLine { get; set; }

        public FaceInfo MainFI { get; set; }

        public FaceInfo FL { get; set; }

        public FaceInfo FR { get; set; }

        public XYZ VonFL { get; set; }

        public XYZ VonFR { get; set; }

        public XYZ VonFLP { get; set; }

        public XYZ VonFRP { get; set; }

        public XYZ VForBevel { get; set; }

        public Plane AnglePlane { get; set; }

        public Plane PositionPlane { get; set; }

        public double BevelAngle { get; set; }

    }

    #region CleanCutParserRCS

    /// <summary>
    /// RCS variant: unlike the other two parsers, it derives Angle from the fence-side points on
    /// the cut line rather than from the cut face normal.
    /// </summary>
    public class CleanCutParserRCS : ICutParser
    {
        /// <summary>
        /// Returns a one-element list for a valid cut and an empty list when cut is null or
        /// anything throws. It returns null when the cut plane is parallel to the Back or Top
        /// plane, so no intersection line exists; callers must handle all three outcomes.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                if (cut != null)
                {
                    var result = new MachineOperation(cut);

                    // Both angles default to PI/2 radians (90°), and a cut without faces keeps
                    // these values.
                    result.Angle = PI / 2;
                    result.Bevel = PI / 2;

                    //!__Важно_для_угла__параметра__
                    if (!cut.CutFaces.IsNullOrEmptyIList())
                    {
                        // Only the first cut face is used; its normal and untransformed origin fix
                        // the cut plane.
                        var cutPlane = PlaneUtils.NewPlane(cut.CutFaces[0].N, cut.CutFaces[0].F.GetNotTransformedOrigin());
                        // The local named frontPlane holds the beam's Back plane, not Front.
                        var frontPlane = beamM.BP.Back;
                        // The line where the cut plane meets the Back plane is the reference edge
                        // for both the angle and the bevel below.
                        var intersectionLine = cutPlane.PlanePlaneIntersection(frontPlane);

                        if (intersectionLine == null)
                        {
                            return null;
                        }

                        // Both fence points must fall inside the segment. The vector from the
                        // opposite-fence point to the fence point is then measured against the
                        // Right normal about the Top normal to give Angle.
                        var fenceOppositeIntersectionPoint = intersectionLine.CurvePlaneIntersection(beamM.BP.FenceSideOp, hasToBeInSegment: true);
                        var fenceIntersectionPoint = intersectionLine.CurvePlaneIntersection(beamM.BP.FenceSide, hasToBeInSegment: true);
                        var vector = fenceOppositeIntersectionPoint.GetVector(fenceIntersectionPoint);
                        result.Angle = AngleUtils.GetAngleOnPlane(beamM.BP.Right.Normal, vector, beamM.BP.TopSide.Normal);

                        result.Angle.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);

                        //!__Важно_для_поворота__параметра__
                        XYZ origin = cut.CutFaces[0].F.GetFaceCenter();
                        // A plane perpendicular to the cut line through the face centre. Its
                        // traces of the cut plane and the Back plane meet at the dihedral angle
                        // between those planes. Example: if the cut face is square to Back, the
                        // two traces are 90° apart before RecalculateAngle.
                        var rotationPlane = PlaneUtils.NewPlane(intersectionLine.Direction, origin);
                        var leftSideVector = rotationPlane.PlanePlaneIntersection(cutPlane).Direction.Normalize();
                        var sideVector = rotationPlane.PlanePlaneIntersection(frontPlane).Direction.Normalize();

                        // Pushing a million units along each direction makes the side-of-plane
                        // tests depend on where the direction points rather than on where the face
                        // centre lies.
                        var sideVectorPoint = origin + sideVector * 1000000;
                        var leftSideVectorPoint = origin + leftSideVector * 1000000;

                        bool pointUpperLeftSideVectorIsInFront = leftSideVectorPoint.IsPointInFrontOfPlaneByNormal(beamM.BP.Front, false);

                        // Orients leftSideVector so that it points toward the Front side.
                        if (!pointUpperLeftSideVectorIsInFront) leftSideVector = leftSideVector.Negate();

                        // Records whether sideVector points in front of the Left plane; only the
                        // Right case acts on this flag.
                        bool rightLeftSideVectorIsInFront = sideVectorPoint.IsPointInFrontOfPlaneByNormal(beamM.BP.Left, false);

                        // For Right, sideVector is turned to point in front of the Left plane.
                        // leftSideVector is negated again on the same flag as above, so a vector
                        // already flipped there returns to its first direction.
                        switch (cut.Position)
                        {
                            case CutPosition.Right:
                                if (!pointUpperLeftSideVectorIsInFront) leftSideVector = leftSideVector.Negate();
                                if (!rightLeftSideVectorIsInFront) sideVector = sideVector.Negate();
                                break;
                        }

                        // Argument order sets the sign of the signed angle: Left measures from the
                        // cut trace to the Back trace, and other positions measure the reverse.
                        if (cut.Position == CutPosition.Left)
                        {
                            result.Bevel = AngleUtils.RecalculateAngle(leftSideVector.AngleOnPlaneTo(sideVector, rotationPlane.Normal));
                        }
                        else
                        {
                            result.Bevel = AngleUtils.RecalculateAngle(sideVector.AngleOnPlaneTo(leftSideVector, rotationPlane.Normal));
                        }

                        result.Bevel.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);

                        if (cut.Position == CutPosition.Left)
                        {
                            result.DistanceFromStart = beamM.L_by_Solids;
                        }

                        // A cut plane parallel to Top gives no line here, and the method returns
                        // null.
                        var topPlane = beamM.BP.Top;
                        var lineTop = cutPlane.PlanePlaneIntersection(topPlane);

                        if (lineTop == null)
                        {
                            return null;
                        }

                        // Meeting point of the cut plane's Back and Top traces, i.e. where the cut
                        // plane crosses the Back-Top edge; the distances below are taken from this
                        // point.
                        result.InsertionPoint = intersectionLine.GetLinesIntersectionPoint(lineTop);

                        // Measured from the beam's start plane, this value replaces any
                        // DistanceFromStart set earlier in the branch.
                        result.DistanceFromStart = result.InsertionPoint.DistanceFromStart(beamM.BP.StartPlaneForDistance);

                        // Depth is the perpendicular distance from the insertion point to the
                        // Front plane, and CutWidth the one to the Bottom plane, each found as the
                        // distance to the point's orthogonal projection.
                        result.Depth = result.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Front, result.InsertionPoint));
                        result.CutWidth = result.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Bottom, result.InsertionPoint));
                    }
                    else
                    {
                        // With no faces there is no geometry to measure, so the cut is placed at 0
                        // for Left, or otherwise at the approximate length of LC_by_Solids.
                        if (cut.Position == CutPosition.Left)
                        {
                            result.DistanceFromStart = 0;
                        }
                        else
                        {
                            result.DistanceFromStart = beamM.LC_by_Solids.ApproximateLength;
                        }
                    }

                    result.Type = QuadaVan.GeometryAnalyzer.Enums.CutType.Cut;

                    return new List<ICut> { result };
                }
            }
            catch
            {
            }

            // Reached for a null cut and for any exception swallowed above.
            return new List<ICut>();
        }
    }

    #endregion

    #region CleanCutParserHundegger

    /// <summary>
    /// Hundegger variant: Angle comes from the cut face normal, and the bevel is measured in one
    /// fixed argument order for every position.
    /// </summary>
    public class CleanCutParserHundegger : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                if (cut != null)
                {
                    var result = new MachineOperation(cut);

                    result.Angle = PI / 2;
                    result.Bevel = PI / 2;

                    //!__Важно_для_угла__параметра__
                    if (!cut.CutFaces.IsNullOrEmptyIList())
                    {
                        var bottomNormal = cut.CutFaces[0].N;

                        if (cut.Position == CutPosition.Left)
                        {
                            // Angle is the signed angle from the Bottom normal to the cut normal
                            // about PV.Front; the Left branch and the other branch use the same
                            // expression.
                            result.Angle = AngleUtils.RecalculateAngle(beamM.BP.Bottom.Normal.AngleOnPlaneTo(bottomNormal, beamM.PV.Front));
                            result.Angle.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);
                        }
                        else
                        {
                            result.Angle = AngleUtils.RecalculateAngle(beamM.BP.Bottom.Normal.AngleOnPlaneTo(bottomNormal, beamM.PV.Front));
                            result.Angle.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);
                        }

                        var cutPlane = PlaneUtils.NewPlane(cut.CutFaces[0].N, cut.CutFaces[0].F.GetNotTransformedOrigin());
                        var frontPlane = beamM.BP.Back;
                        var intersectionLine = cutPlane.PlanePlaneIntersection(frontPlane);

                        if (intersectionLine == null)
                        {
                            return null;
                        }

                        //!__Важно_для_поворота__параметра__
                        XYZ origin = cut.CutFaces[0].F.GetFaceCenter();
                        var rotationPlane = PlaneUtils.NewPlane(intersectionLine.Direction, origin);
                        var leftSideVector = rotationPlane.PlanePlaneIntersection(cutPlane).Direction.Normalize();
                        var sideVector = rotationPlane.PlanePlaneIntersection(frontPlane).Direction.Normalize();

                        var sideVectorPoint = origin + sideVector * 1000000;
                        var leftSideVectorPoint = origin + leftSideVector * 1000000;

                        bool pointUpperLeftSideVectorIsInFront = leftSideVectorPoint.IsPointInFrontOfPlaneByNormal(beamM.BP.Front, false);

                        if (!pointUpperLeftSideVectorIsInFront) leftSideVector = leftSideVector.Negate();

                        bool rightLeftSideVectorIsInFront = sideVectorPoint.IsPointInFrontOfPlaneByNormal(beamM.BP.Left, false);

                        // For Right, only sideVector is reoriented toward the front of the Left
                        // plane; leftSideVector keeps the Front-facing orientation set just above.
                        switch (cut.Position)
                        {
                            case CutPosition.Right:
                                if (!rightLeftSideVectorIsInFront) sideVector = sideVector.Negate();

                                break;
                        }

                        // Because the argument order never changes, the sign of Bevel depends only
                        // on the vector orientations fixed above.
                        result.Bevel = AngleUtils.RecalculateAngle(leftSideVector.AngleOnPlaneTo(sideVector, rotationPlane.Normal));

                        result.Bevel.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);

                        if (cut.Position == CutPosition.Left)
                        {
                            result.DistanceFromStart = beamM.L_by_Solids;
                        }

                        var topPlane = beamM.BP.Top;
                        var lineTop = cutPlane.PlanePlaneIntersection(topPlane);

                        if (lineTop == null)
                        {
                            return null;
                        }

                        // Insertion point, distance, depth and width follow the same rules as in
                        // the RCS parser.
                        result.InsertionPoint = intersectionLine.GetLinesIntersectionPoint(lineTop);

                        result.DistanceFromStart = result.InsertionPoint.DistanceFromStart(beamM.BP.StartPlaneForDistance);

                        result.Depth = result.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Front, result.InsertionPoint));
                        result.CutWidth = result.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Bottom, result.InsertionPoint));
                    }
                    else
                    {
                        if (cut.Position == CutPosition.Left)
                        {
                            result.DistanceFromStart = 0;
                        }
                        else
                        {
                            result.DistanceFromStart = beamM.LC_by_Solids.ApproximateLength;
                        }
                    }

                    result.Type = QuadaVan.GeometryAnalyzer.Enums.CutType.Cut;

                    return new List<ICut> { result };
                }
            }
            catch
            {
            }

            return new List<ICut>();
        }
    }
    #endregion

    #region CleanCutParserWUP

    /// <summary>
    /// WUP variant. Besides the fence-side values, it fills the opposite-side insertion point,
    /// distance, depth and width, and the angle of the cut line against the Right normal.
    /// </summary>
    public class CleanCutParserWUP : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                if (cut != null)
                {
                    var result = new MachineOperation(cut);

                    result.Angle = PI / 2;
                    result.Bevel = PI / 2;

                    //!__Важно_для_угла__параметра__
                    if (!cut.CutFaces.IsNullOrEmptyIList())
                    {
                        var bottomNormal = cut.CutFaces[0].N;

                        if (cut.Position == CutPosition.Left)
                        {
                            // For Left, the normal is flipped before both the angle and the cut
                            // plane are built. The plane still passes through the same origin, so
                            // only its orientation changes, and with it the signs of angles
                            // measured from it.
                            bottomNormal = bottomNormal.Negate();
                        }

                        result.Angle = AngleUtils.RecalculateAngle(beamM.BP.Bottom.Normal.AngleOnPlaneTo(bottomNormal, beamM.PV.Front));

                        var cutPlane = PlaneUtils.NewPlane(bottomNormal, cut.CutFaces[0].F.GetNotTransformedOrigin());
                        var frontPlane = beamM.BP.Back;
                        var intersectionLine = cutPlane.PlanePlaneIntersection(frontPlane);

                        if (intersectionLine == null)
                        {
                            return null;
                        }

                        //!__Важно_для_поворота__параметра__
                        XYZ origin = cut.CutFaces[0].F.GetFaceCenter();
                        var rotationPlane = PlaneUtils.NewPlane(intersectionLine.Direction, origin);
                        var leftSideVector = rotationPlane.PlanePlaneIntersection(cutPlane).Direction.Normalize();
                        var sideVector = rotationPlane.PlanePlaneIntersection(frontPlane).Direction.Normalize();

                        // Only leftSideVector is oriented here; sideVector keeps the direction
                        // returned by the Back-plane intersection for every position.
                        var leftSideVectorPoint = origin + leftSideVector * 1000000;

                        bool pointUpperLeftSideVectorIsInFront = leftSideVectorPoint.IsPointInFrontOfPlaneByNormal(beamM.BP.Front, false);

                        if (!pointUpperLeftSideVectorIsInFront) leftSideVector = leftSideVector.Negate();

                        result.Bevel = AngleUtils.RecalculateAngle(leftSideVector.AngleOnPlaneTo(sideVector, rotationPlane.Normal));

                        result.Bevel.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);

                        if (cut.Position == CutPosition.Left)
                        {
                            result.DistanceFromStart = beamM.L_by_Solids;
                        }

                        // FenceSideOp and Back are held under these local names. The cut plane's
                        // trace on FenceSideOp locates the opposite-side point.
                        var frontPlaneOppositeSide = beamM.BP.FenceSideOp;
                        var topPlane = beamM.BP.Top;
                        var lineTop = cutPlane.PlanePlaneIntersection(topPlane);

                        if (lineTop == null)
                        {
                            return null;
                        }

                        var backPlaneOppositeSide = beamM.BP.Back;
                        // A cut plane parallel to FenceSideOp gives no line, and the method
                        // returns null.
                        var lineOppositeSide = cutPlane.PlanePlaneIntersection(frontPlaneOppositeSide);

                        if (lineOppositeSide == null)
                        {
                            return null;
                        }

                        result.InsertionPoint = intersectionLine.GetLinesIntersectionPoint(lineTop);

                        result.DistanceFromStart = result.InsertionPoint.DistanceFromStart(beamM.BP.StartPlaneForDistance);

                        // Opposite-side insertion point: where the cut plane's Back trace meets
                        // its FenceSideOp trace.
                        result.InsertionPointOnOpositeSide = intersectionLine.GetLinesIntersectionPoint(lineOppositeSide);

                        result.DistanceFromStartOnOposideSide = result.InsertionPointOnOpositeSide.DistanceFromStart(beamM.BP.StartPlaneForDistance);


                        // When the Back plane vector matches the frame's left-to-right vector
                        // within 0.0001, both distances are recomputed from three-plane
                        // intersections. Each distance keeps its earlier value if the helper
                        // returns null.
                        if (beamM.PV.Back.IsTwoPointsEqualByDoubleComparison(beamM.FrameVectors().LeftToRight, delta: 0.0001))
                        {
                            var sidePlane90toFencePlane = beamM.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(topPlane);

                            var calculatedIntersectionPoint = CalculateInserionBy3Planes(cutPlane, topPlane, sidePlane90toFencePlane);

                            if (calculatedIntersectionPoint != null)
                            {
                                result.DistanceFromStart = calculatedIntersectionPoint.DistanceFromStart(beamM.BP.StartPlaneForDistance);
                            }

                            var sidePlane90toFencePlaneFenceSideOppositeSide = beamM.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(frontPlaneOppositeSide);

                            var calculatedIntersectionPointOppositeSide = CalculateInserionBy3Planes(cutPlane, frontPlaneOppositeSide, sidePlane90toFencePlaneFenceSideOppositeSide);

                            if (calculatedIntersectionPointOppositeSide != null)
                            {
                                result.DistanceFromStartOnOposideSide = calculatedIntersectionPointOppositeSide.DistanceFromStart(beamM.BP.StartPlaneForDistance);
                            }
                        }

                        // The cut line is oriented so that stepping 10 units from the insertion
                        // point lands in front of the Top plane. CutAngleInRespectToRightSide is
                        // then the signed angle from that direction to the Right normal about the
                        // Back normal.
                        var directionDeep = intersectionLine.Direction;

                        var locationLinePlusDir = result.InsertionPoint + intersectionLine.Direction * 10;

                        if (!locationLinePlusDir.IsPointInFrontOfPlaneByNormal(topPlane, false))
                        {
                            directionDeep = directionDeep.Negate();
                        }

                        result.CutAngleInRespectToRightSide = directionDeep.AngleOnPlaneTo(beamM.BP.Right.Normal, backPlaneOppositeSide.Normal);

                        // Fence-side values are measured to the Front and Bottom planes, and
                        // opposite-side values to the Front and Top planes.
                        result.Depth = result.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Front, result.InsertionPoint));
                        result.DepthByOppositeSide = result.InsertionPointOnOpositeSide.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Front, result.InsertionPointOnOpositeSide));

                        result.CutWidth = result.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Bottom, result.InsertionPoint));
                        result.CutWidthByOppositeSide = result.InsertionPointOnOpositeSide.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Top, result.InsertionPointOnOpositeSide));
                    }
                    else
                    {
                        if (cut.Position == CutPosition.Left)
                        {
                            result.DistanceFromStart = 0;
                        }
                        else
                        {
                            result.DistanceFromStart = beamM.LC_by_Solids.ApproximateLength;
                        }
                    }

                    result.Type = QuadaVan.GeometryAnalyzer.Enums.CutType.Cut;

                    return new List<ICut> { result };
                }
            }
            catch
            {
            }

            return new List<ICut>();
        }

        /// <summary>
        /// Returns the point shared by the face plane, fence plane and side plane by intersecting
        /// two lines that both lie in the face plane. Returns null if either pair of planes gives
        /// no line or if anything throws.
        /// </summary>
        private XYZ CalculateInserionBy3Planes(Plane facePlane, Plane fencePlane, Plane sidePlane90toFencePlane)
        {
            XYZ result = null;

            try
            {
                var lineByFaceTopFenceOpSideIntersection = facePlane.PlanePlaneIntersection(sidePlane90toFencePlane);

                if (lineByFaceTopFenceOpSideIntersection != null)
                {
                    var lineByfaceFenceOpIntersection = facePlane.PlanePlaneIntersection(fencePlane);

                    if (lineByfaceFenceOpIntersection != null)
                    {
                        result = lineByFaceTopFenceOpSideIntersection.GetLinesIntersectionPoint(lineByfaceFenceOpIntersection);
                    }
                }
            }
            catch
            {
               
            }

            return result;
        }
    }
        #endregion
    }
