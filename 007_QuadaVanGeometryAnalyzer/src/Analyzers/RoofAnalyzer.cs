/*
 * Turns the contour curves of roof host faces into roof-edge beam models and can place wood
 * framing beams for them in the Revit document. Curves come from the faces' profile loops with
 * duplicates removed and are mapped through the inverse of HostModel.TLinked when it is set. Each
 * simplified curve that borders at least two faces with different normals becomes a RoofBeamM with
 * left and right faces and top angles; hip and valley rafters also get end angles. RoofEdgeBeams
 * is shared state: analysis appends to it and insertion reads it, so analysis must run first, and
 * it is never cleared, so repeated analysis adds more beams. Insertion picks a family symbol by
 * beam type and writes the computed angles as instance parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.HostModel;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.CollectionExtensions;
using Autodesk.Revit.DB.Structure;
using System.Xml.Serialization;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.Analyzers {
    public class RoofAnalyzer {
        public HostM HostModel { get; set; }
        /// <summary>
        /// Returns null when HostModel is null; callers dereference DocH.Doc directly, so HostModel
        /// must be set before any analysis or insertion.
        /// </summary>
        private QuadaVan.ElementExtentions.DocumentContainer DocH {
            get { return HostModel != null ? HostModel.DocH : null; }
        }

        /// <summary>
        /// Excluded from XML serialization. The constructor overwrites this initializer with its
        /// argument, so omitting that argument leaves the field null.
        /// </summary>
        [XmlIgnore]
        public List<object> SelectedHostInUiWhichLeadedToFormingThisObject = new List<object>();
        /// <summary>
        /// Filled by AnalyzeProfileEdges and read by insertion and by every beam's end-angle
        /// recalculation.
        /// </summary>
        public List<RoofBeamM> RoofEdgeBeams = new List<RoofBeamM>();
        public RoofAnalyzer(HostM hostM, List<object> selectedHostInUiWhichLeadedToFormingThisObject = null) {
            HostModel = hostM;
            SelectedHostInUiWhichLeadedToFormingThisObject = selectedHostInUiWhichLeadedToFormingThisObject;
        }

        /// <summary>
        /// Analyzes only HostModel.SelectedFace and inserts beams straight away. Returns true as
        /// soon as profile curves exist, even when no beam was formed or none was placed, because
        /// InserBeamTest catches its own exceptions. Any other exception gives false.
        /// </summary>
        public bool AnalyzeSelectedFaceForBeamTypes() {
            try {
                var selectedFace = HostModel.SelectedFace;
                var profileCurves = CollectProfileCurvesFromHostFaces(new List<HostFaceM> { selectedFace });

                if (!profileCurves.IsNullOrEmptyIList()) {
                    AnalyzeProfileEdges(profileCurves);
                    if (!RoofEdgeBeams.IsNullOrEmptyIList()) {
                        var validBeamTypes = BeamUtils.GetValidBeamTypes(DocH.Doc, false, true, true);
                        RoofEdgeBeams.ForEach(x => {
                            InserBeamTest(x, validBeamTypes);
                        });
                    }
                    return true;
                }
            }
            catch {
            }

            return false;
        }

        /// <summary>
        /// Analyzes every face on HostModel.Layer without inserting anything; call
        /// InsertRoofBeamsTest afterwards to place the beams.
        /// </summary>
        public bool AnalyzeLayerFacesForBeamTypes() {
            try {
                var layerHostFaces = HostModel.HostAllFaces.FindAll(x => x.Layer == HostModel.Layer);
                var profileCurves = CollectProfileCurvesFromHostFaces(layerHostFaces);
                if (!profileCurves.IsNullOrEmptyIList()) {
                    AnalyzeProfileEdges(profileCurves);
                    return true;
                }
            }
            catch {
            }

            return false;
        }
        public void InsertRoofBeamsTest() {
            if (!RoofEdgeBeams.IsNullOrEmptyIList()) {
                // The valid type list is fetched once and shared by every beam in the loop.
                var validBeamTypes = BeamUtils.GetValidBeamTypes(DocH.Doc, false, true, true);
                RoofEdgeBeams.ForEach(x => {
                    InserBeamTest(x, validBeamTypes);
                });
            }
        }
        /// <summary>
        /// For each simplified curve, finds the faces that share it, works out which face lies left
        /// and which right, and classifies the beam. End angles against the other beams are then
        /// recalculated across the whole list.
        /// </summary>
        private void AnalyzeProfileEdges(List<Curve> profileEdges) {
            if (!profileEdges.IsNullOrEmptyIList()) {
                // Select(...).ToList() hands ConnectAndRemoveRedundantLines a new list, so
                // profileEdges itself is not the list being processed. The curves themselves are
                // shared between the two lists.
                var profileEdgesSimplified = profileEdges.Select(x => x).ToList().ConnectAndRemoveRedundantLines();

                foreach (var c in profileEdgesSimplified) {
                    var rb = new RoofBeamM();
                    var curveConnectedFaces = HostModel.FindFacesByEdgeCurveInFace(c);

                    // A curve with fewer than two faces has no second side to measure against, so
                    // no beam is made from it.
                    if (!curveConnectedFaces.IsNullOrEmptyIList() && curveConnectedFaces.Count > 1) {

                        // When more than two faces meet, only the first face per normal is kept,
                        // so coplanar faces collapse into one. If every face shares one normal, a
                        // single face remains, CalculateTopAngles throws on index 1 and catches
                        // it, leftF stays null, and no beam is added.
                        if (curveConnectedFaces.Count > 2) {
                            var curveConnectedFaces1 = new List<HostFaceM>();
                            foreach (var hfm in curveConnectedFaces) {
                                if (!curveConnectedFaces1.Any(x => x.FaceI.N.IsAlmostEqualTo(hfm.FaceI.N))) {
                                    curveConnectedFaces1.Add(hfm);
                                }
                            }
                            curveConnectedFaces = curveConnectedFaces1;
                        }

                        var rLTA = 0.0;
                        var lTA = 0.0;
                        var rTA = 0.0;
                        HostFaceM leftF = null;
                        HostFaceM rightF = null;

                        CalculateTopAngles(c, curveConnectedFaces, out rLTA, out lTA, out rTA, out leftF, out rightF);

                        // Both faces are non-null only when CalculateTopAngles reached the
                        // left/right split without an exception.
                        if (leftF != null && rightF != null) {
                            // Orienting LC by the same positive vector used in CalculateTopAngles
                            // keeps its start, end, left and right consistent with the stored
                            // angles.
                            rb.LC = c.MakeCurveGoDirection(c.GetVectorOfCurveByToPositiveDirection());
                            rb.TLinked = HostModel.TLinked;
                            rb.LeftFace = leftF;
                            rb.RightFace = rightF;
                            rb.BeamInfo.SlopeAngle = AngleUtils.SlopeAngle(c.GetVectorOfCurveByToPositiveDirection());
                            rb.BeamInfo.RLTA = rLTA;
                            rb.BeamInfo.LTA = lTA;
                            rb.BeamInfo.RTA = rTA;
                            rb.DefineBeamType();
                            // Only hip and valley rafters get end angles and end curves; the other
                            // beam types keep their defaults.
                            if (rb.RoofbeamType == RoofBeamType.HipRafter || rb.RoofbeamType == RoofBeamType.ValleyRafter) {
                                CalculateEndAngles(profileEdgesSimplified, rb);
                            }
                            rb.RecalculateTopAnglesByBeamType();
                            RoofEdgeBeams.Add(rb);
                        }
                    }
                }
                // This runs after all curves are processed, so every beam sees the complete list,
                // including beams from earlier calls.
                if (!RoofEdgeBeams.IsNullOrEmptyIList()) {
                    RoofEdgeBeams.ForEach(x => x.RecalculateEndAnglesInRegardWithOtherBeams(RoofEdgeBeams, DocH.Doc));
                }
            }
        }
        /// <summary>
        /// Cuts both faces with the plane normal to the connection curve at its midpoint. Each
        /// face's trace in that plane gives an inward vector from the edge, and all three angles
        /// are measured about the curve direction. rlta runs from the left vector to the right, lta
        /// from the left vector to "up", and rta from "up" to the right. When "up" lies between
        /// them, lta + rta = rlta, for example 60° + 60° = 120°. Every output is reset first, so an
        /// exception leaves zeros and null faces.
        /// </summary>
        private void CalculateTopAngles(Curve connectionCurve, List<HostFaceM> connectedFaces, out double rlta, out double lta, out double rta, out HostFaceM leftF, out HostFaceM rightF) {
            rlta = 0;
            lta = 0;
            rta = 0;
            leftF = null;
            rightF = null;
            try {
                var middlePointOfConnectionCurve = connectionCurve.GetMiddlePointOfCurve();
                var connectionCurveVectorPositive = connectionCurve.GetVectorOfCurveByToPositiveDirection();
                var planeVertical = PlaneUtils.NewPlane(connectionCurveVectorPositive, middlePointOfConnectionCurve);
                // Projecting a point 10 units above the midpoint onto the section plane gives the
                // upward direction perpendicular to the curve.
                var vectorPerppendicularToConnectionCurveTowSides = middlePointOfConnectionCurve.GetVector(ProjectionUtils.PointProjectionOnPlane(planeVertical, middlePointOfConnectionCurve + XYZ.BasisZ * 10));

                var planeByFace1AndConnectionCurve = PlaneUtils.NewPlane(connectedFaces[0].FaceI.N, middlePointOfConnectionCurve);
                var planeByFace2AndConnectionCurve = PlaneUtils.NewPlane(connectedFaces[1].FaceI.N, middlePointOfConnectionCurve);

                var line1AtIntersectionByFace1AndConnectionCurve = IntersectionUtils.PlanePlaneIntersection(planeVertical, planeByFace1AndConnectionCurve);
                var line2AtIntersectionByFace2AndConnectionCurve = IntersectionUtils.PlanePlaneIntersection(planeVertical, planeByFace2AndConnectionCurve);

                // The edge's midpoint on each face is the start point, and the document's
                // short-curve tolerance is passed through as the geometric tolerance.
                var v1 = FaceUtils.GetVectorToFaceInsideFromPointAndLine(connectedFaces[0].FaceI.FindEdgeCurve(connectionCurve).GetMiddlePointOfCurve(), line1AtIntersectionByFace1AndConnectionCurve, connectedFaces[0].FaceI.F, DocH.Doc.Application.ShortCurveTolerance);
                var v2 = FaceUtils.GetVectorToFaceInsideFromPointAndLine(connectedFaces[1].FaceI.FindEdgeCurve(connectionCurve).GetMiddlePointOfCurve(), line2AtIntersectionByFace2AndConnectionCurve, connectedFaces[1].FaceI.F, DocH.Doc.Application.ShortCurveTolerance);

                if (v1 != null && v2 != null) {
                    XYZ lV = null;
                    XYZ rV = null;
                    DefineLeftRightSideFacesInRespectToConnectionCurve(connectionCurveVectorPositive, v1, v2, connectedFaces[0], connectedFaces[1], out leftF, out rightF, out lV, out rV);

                    if (lV != null && rV != null) {
                        rlta = lV.AngleOnPlaneTo(rV, connectionCurveVectorPositive);
                        MyUnit.ConvertFromApiWithRounding(rlta, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, DocH.Doc);
                        lta = lV.AngleOnPlaneTo(vectorPerppendicularToConnectionCurveTowSides, connectionCurveVectorPositive);
                        rta = vectorPerppendicularToConnectionCurveTowSides.AngleOnPlaneTo(rV, connectionCurveVectorPositive);
                    }
                }
            }
            catch {
            }
        }
        /// <summary>
        /// Measures, about each face's own normal, the angle from the curve direction to that
        /// face's inward vector; the face with the smaller angle becomes left. For example, 90°
        /// against 270° makes f1 left. Equal angles fall to the else branch and make f2 left.
        /// </summary>
        private void DefineLeftRightSideFacesInRespectToConnectionCurve(XYZ connectionCurveVectorPositive, XYZ v1, XYZ v2, HostFaceM f1, HostFaceM f2, out HostFaceM leftF, out HostFaceM rightF, out XYZ lV, out XYZ rV) {
            leftF = null; rightF = null; lV = null; rV = null;
            try {
                var angleBetweenV1AndPositiveDirectionOfLineForSide = connectionCurveVectorPositive.AngleOnPlaneTo(v1, f1.FaceI.N);
                var angleBetweenV2AndPositiveDirectionOfLineForSide = connectionCurveVectorPositive.AngleOnPlaneTo(v2, f2.FaceI.N);
                if (angleBetweenV1AndPositiveDirectionOfLineForSide < angleBetweenV2AndPositiveDirectionOfLineForSide) {
                    leftF = f1;
                    rightF = f2;
                    lV = v1;
                    rV = v2;
                }
                else {
                    leftF = f2;
                    rightF = f1;
                    lV = v2;
                    rV = v1;
                }
            }
            catch {
            }
        }
        /// <summary>
        /// For each side face and each end of LC (point 0 is start, point 1 is end), takes the face
        /// contour curves joined to LC at that end. It stores the chosen rotated angle, its
        /// horizontal angle and the curve. When no contour curve meets an end, that end's values
        /// and curve are left untouched.
        /// </summary>
        private void CalculateEndAngles(List<Curve> connectedProfileCurves, RoofBeamM rb) {
            var lsaCurves = rb.LeftFace.HostFaceProfileByVectors.ContourLoop.FindAll(x => x.AreConnectedInEndPoint(rb.LC, rb.LC.GetEndPoint(0)));

            if (!lsaCurves.IsNullOrEmptyIList()) {
                Curve lsaC = null;
                var lLSA_H = 0.0;
                rb.BeamInfo.LSAO = CalculateEndAngle(rb.LC, lsaCurves, Position.Left, rb.LeftFace, ref lsaC, ref lLSA_H);
                rb.BeamInfo.LSAHO = lLSA_H;
                rb.LSAC = lsaC;
            }

            var rsaCurves = rb.RightFace.HostFaceProfileByVectors.ContourLoop.FindAll(x => x.AreConnectedInEndPoint(rb.LC, rb.LC.GetEndPoint(0)));
            if (!rsaCurves.IsNullOrEmptyIList()) {
                Curve rsaC = null;
                var rRSA_H = 0.0;
                rb.BeamInfo.RSAO = CalculateEndAngle(rb.LC, rsaCurves, Position.Right, rb.RightFace, ref rsaC, ref rRSA_H);
                rb.BeamInfo.RSAHO = rRSA_H;
                rb.RSAC = rsaC;
            }

            var leaCurves = rb.LeftFace.HostFaceProfileByVectors.ContourLoop.FindAll(x => x.AreConnectedInEndPoint(rb.LC, rb.LC.GetEndPoint(1)));
            if (!leaCurves.IsNullOrEmptyIList()) {
                Curve leaC = null;
                var lLEA = 0.0;
                rb.BeamInfo.LEAO = CalculateEndAngle(rb.LC, leaCurves, Position.Left, rb.LeftFace, ref leaC, ref lLEA);
                rb.BeamInfo.LEAHO = lLEA;
                rb.LEAC = leaC;
            }

            var reaCurves = rb.RightFace.HostFaceProfileByVectors.ContourLoop.FindAll(x => x.AreConnectedInEndPoint(rb.LC, rb.LC.GetEndPoint(1)));
            if (!reaCurves.IsNullOrEmptyIList()) {
                Curve reaC = null;
                var lREA_H = 0.0;
                rb.BeamInfo.REAO = CalculateEndAngle(rb.LC, reaCurves, Position.Right, rb.RightFace, ref reaC, ref lREA_H);
                rb.BeamInfo.REAHO = lREA_H;
                rb.REAC = reaC;
            }
        }

        /// <summary>
        /// Keeps the candidate with the smallest rotated angle; angle starts at double.MaxValue, so
        /// the first valid candidate always wins its comparison. Because the test is less-or-equal,
        /// a later tie replaces an earlier one: with angles 1.2, 0.8, 0.8 it returns 0.8 from the
        /// third curve. Candidates that throw or report failure are skipped. With no valid
        /// candidate it returns 0 and leaves the ref arguments unchanged.
        /// </summary>
        public static double CalculateEndAngle(Curve lc, List<Curve> curvesInEnd, Position side, HostFaceM hostFace, ref Curve angleCurve, ref double horizontalAngle) {
            try {
                var angle = double.MaxValue;
                var isValidAngle = false;
                foreach (var curveInEnd in curvesInEnd) {
                    try {
                        if (RoofBeamM.CalculateEndAngleRotatedAndHorizontal(lc, curveInEnd, side, hostFace, out var angleI, out var horizontalAngleI)) {
                            if (angleI.IsLessOrEqual(angle)) {
                                isValidAngle = true;
                                angle = angleI;
                                angleCurve = curveInEnd;
                                horizontalAngle = horizontalAngleI;
                            }
                        }
                    }
                    catch {
                    }
                }
                if (isValidAngle) {
                    return angle;
                }
            }
            catch {
            }
            return 0;
        }

        /// <summary>
        /// Returns null for a null or empty face list, otherwise a list that may be empty. A curve
        /// already present in either direction is skipped, so an edge shared by two faces is
        /// collected once.
        /// </summary>
        private List<Curve> CollectProfileCurvesFromHostFaces(List<HostFaceM> hostFaces) {
            if (!hostFaces.IsNullOrEmptyIList()) {
                var profileCurves = new List<Curve>();

                foreach (var h in hostFaces) {
                    if (h.HostFaceProfileByVectors != null && !h.HostFaceProfileByVectors.ContourLoop.IsNullOrEmptyIList()) {
                        foreach (var c in h.HostFaceProfileByVectors.ContourLoop) {
                            if (!profileCurves.Any(x => x.IsCurvesEqualAnyDirection(c))) {
                                profileCurves.Add(c);
                            }
                        }
                    }
                }
                if (!profileCurves.IsNullOrEmptyIList() && !profileCurves.IsNullOrEmptyIList() && HostModel.TLinked != null) {
                    profileCurves = profileCurves.GetCurvesTransformed(HostModel.TLinked.Inverse);
                }
                return profileCurves;
            }
            return null;
        }

        /// <summary>
        /// Only hip and valley rafters get past the first check. The beam is placed along
        /// LCTransformed cast to Line, and its parameters are applied straight after placement.
        /// </summary>
        public void InserBeamTest(RoofBeamM beam, List<FamilySymbol> beamTypes) {
            try {
                if (beam.RoofbeamType != RoofBeamType.HipRafter && beam.RoofbeamType != RoofBeamType.ValleyRafter)
                    return;

                string nameOfTypeHr = "M_Roof_Frame_Hip Rafter";
                string nameOfTypeVr = "M_Roof_Frame Valley Rafter";
                string nameOfTypeR = "M_Rafter_Ridge Beam";
                string nameOfTypeRb = "M_Rafter_Roof Beam";
                string nameOfTypeCommon = "M_Rafter_Common Rafter";
                string nameOfTypeTrimmer = "M_Rafter_Trimmer";

                List<string> familyNames = new List<string>();
                if (beam.RoofbeamType == RoofBeamType.HipRafter) {
                    familyNames.Add(nameOfTypeHr);
                }
                else if (beam.RoofbeamType == RoofBeamType.ValleyRafter) {
                    familyNames.Add(nameOfTypeVr);
                }
                else if (beam.RoofbeamType == RoofBeamType.Ridge) {
                    familyNames.Add(nameOfTypeR);
                }
                else if (beam.RoofbeamType == RoofBeamType.Purlin) {
                    familyNames.Add(nameOfTypeTrimmer);
                }
                else if (beam.RoofbeamType == RoofBeamType.Common) {
                    familyNames.Add(nameOfTypeRb);
                    familyNames.Add(nameOfTypeCommon);
                }
                else {
                    familyNames.Add(nameOfTypeCommon);
                }
                if (!familyNames.IsNullOrEmptyIList()) {
                    // Restricts the candidates to wood symbols matching the chosen names, and the
                    // first match is used.
                    var beamTypesFiltered = beamTypes.FilterOutFamilySymbols(familyNames, null, null, StructuralMaterialType.Wood);
                    if (!beamTypesFiltered.IsNullOrEmptyIList()) {
                        var revitBeamInstance = BeamUtils.Insert(DocH.Doc, beam.LCTransformed as Line, beamTypesFiltered[0]);
                        ApplyBeamParameters(beam, revitBeamInstance);
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Gathers parameter values by name and writes them in one SetParameterValues call. A ridge
        /// only gets cut values when RLTA is not π (flat): RLTA = 200° sets Cut_Top_Out true and
        /// Cut_Top_In false. A purlin takes the side whose face is not Flashing, checking the left
        /// first; when both are Flashing it gets none. The slope angle is written under all three
        /// slope names for every type.
        /// </summary>
        public void ApplyBeamParameters(RoofBeamM beam, FamilyInstance beamInstance) {
            if (beamInstance != null && beamInstance.Id != ElementId.InvalidElementId) {
                var parameters = new Dictionary<string, object>();

                if (beam.RoofbeamType == RoofBeamType.Ridge) {
                    if (!beam.BeamInfo.RLTA.IsDoublesEqual(Math.PI)) {
                        parameters["Cut_Top_Out"] = beam.BeamInfo.RLTA > Math.PI;
                        parameters["Cut_Top_In"] = beam.BeamInfo.RLTA < Math.PI;
                        parameters["Ch_RTA"] = beam.BeamInfo.RTA;
                        parameters["Ch_LTA"] = beam.BeamInfo.LTA;
                    }
                }

                else if (beam.RoofbeamType == RoofBeamType.Purlin) {
                    if (beam.LeftFace.Layer != LayerType.Flashing) {
                        parameters["Ch_LTA"] = beam.BeamInfo.LTA;
                        parameters["Ch_RTA"] = 0.0;
                    }
                    else if (beam.RightFace.Layer != LayerType.Flashing) {
                        parameters["Ch_LTA"] = 0.0;
                        parameters["Ch_RTA"] = beam.BeamInfo.RTA;
                    }
                }

                else if (beam.RoofbeamType == RoofBeamType.HipRafter || beam.RoofbeamType == RoofBeamType.ValleyRafter) {
                    parameters["#Slope_T_Angle_Right"] = beam.BeamInfo.RTA;
                    parameters["#Slope_T_Angle_Left"] = beam.BeamInfo.LTA;


                    parameters["Slope_Angle_End_Left"] = beam.BeamInfo.LEAH;
                    parameters["Slope_Angle_End_Right"] = beam.BeamInfo.REAH;

                    parameters["Slope_Angle_Start_Left"] = beam.BeamInfo.LSAH;
                    parameters["Slope_Angle_Start_Right"] = beam.BeamInfo.RSAH;
                }

                MyUnit.ConvertFromApiWithRounding(beam.BeamInfo.LEAHO, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, DocH.Doc);
                MyUnit.ConvertFromApiWithRounding(beam.BeamInfo.REAHO, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, DocH.Doc);

                parameters["Slope_Angle"] = beam.BeamInfo.SlopeAngle;

                parameters["Slope Angle Start"] = beam.BeamInfo.SlopeAngle;
                parameters["Slope Angle End"] = beam.BeamInfo.SlopeAngle;

                // The flag is read from the family type, not the instance. A missing parameter
                // keeps the default values; a false value replaces the start angles.
                var verticalCutNotNormalParam = beamInstance.Symbol.GetParameter("Vertical_Start_Cut");
                if (verticalCutNotNormalParam != null) {
                    var isVerticalCutNormal = beamInstance.Symbol.GetParameterValueAsBooleanNotNullable("Vertical_Start_Cut");
                    if (!isVerticalCutNormal) {
                        RecalculateStartAnglesForSlopedVerticalCut(beamInstance, beam, parameters);
                    }
                }
                beamInstance.SetParameterValues(parameters);
            }
        }

        /// <summary>
        /// Rotates the beam's vertical plane by a roof angle derived from the slope, the right
        /// eaves slope and the right horizontal start angle. It then measures the start faces'
        /// angles in that tilted plane and overwrites the start parameters. Any exception keeps the
        /// values already in the dictionary.
        /// </summary>
        private void RecalculateStartAnglesForSlopedVerticalCut(FamilyInstance beamInstance, RoofBeamM beam, Dictionary<string, object> parameters) {
            try {
                //Rotating Plane around Slope (Y in our position case) by calulated angle recieved from eaves Angle (So we got vertical plane)
                var slopeAngle = beam.BeamInfo.SlopeAngle;
                var eavesAngle = beam.GetRightSlope();
                var horizontalAngle = beam.BeamInfo?.RSAH ?? 0;

                // Example: slope 0.5 rad, eaves π/4 (tan 1) and horizontal π/2 (sin 1) give 0.5 −
                // atan(1) ≈ 0.5 − 0.785 = −0.285 rad. A horizontal angle of 0 makes the division
                // infinite, and atan then returns ±π/2.
                var calculatedRoofAngle = slopeAngle - Math.Atan(Math.Tan(eavesAngle) / Math.Sin(horizontalAngle));

                //Start Point
                var bCurveStartPos = beam.LCTransformed.GetEndPoint(0);

                //Curve Object Vector
                var axisX = beam.LCTransformed.GetVectorOfCurveFromEndPoint(0);

                //Flattened Axis X Vector (Z is 0)
                var projectedAxisX = new XYZ(axisX.X, axisX.Y, 0);

                //Vector Perpendicular In Z Axis From Curve Vector
                var axisY = axisX.GetCrossProduct(projectedAxisX).Normalize();

                //Point Away From BCurve Position For RC Rotation from start position
                var pointAwayFromBCurvePos = bCurveStartPos + axisX;

                //Rotating point awaym (Making plane rotation) using calculated Roofe angle
                pointAwayFromBCurvePos = TransformUtils.GetPointRotated(pointAwayFromBCurvePos, bCurveStartPos, axisY, calculatedRoofAngle);

                //From rotatede points making vector and using this vector to get vector perpendicular to beam
                var planeSideAfterRotation = bCurveStartPos.GetVector(pointAwayFromBCurvePos)
                                                           .Normalize()
                                                           .GetCrossProduct(axisY)
                                                           .Normalize();

                //In rotated plane get angles between beam curve and start and end faces  
                var vectorByStartFace = beam.LSAC.GetVectorFromPoint(bCurveStartPos, true);
                // LSAC and RSAC come from CalculateEndAngles. If either is null, this throws and
                // the catch leaves the earlier parameter values in place.
                var vectorByEndFace = beam.RSAC.GetVectorFromPoint(bCurveStartPos, true);

                //Angles may be more then 90, so there is no problem to substact 90 after
                var angleFromAxis2TillStartFace = axisX.AngleOnPlaneTo(vectorByStartFace, planeSideAfterRotation);
                // Folds the angle to its distance from 90°: 120° becomes 30°, 70° becomes 20°, and
                // exactly 90° stays 90°.
                if (angleFromAxis2TillStartFace > Math.PI / 2) {
                    angleFromAxis2TillStartFace -= Math.PI / 2;
                }
                else if (angleFromAxis2TillStartFace < Math.PI / 2) {
                    angleFromAxis2TillStartFace = Math.PI / 2 - angleFromAxis2TillStartFace;
                }

                // Measured in the reverse order (face to axis) so the right-side angle is taken in
                // the opposite rotation from the left.
                var angleFromAxis2TillEndFace = vectorByEndFace.AngleOnPlaneTo(axisX, planeSideAfterRotation);
                if (angleFromAxis2TillEndFace > Math.PI / 2) {
                    angleFromAxis2TillEndFace -= Math.PI / 2;
                }
                else if (angleFromAxis2TillEndFace < Math.PI / 2) {
                    angleFromAxis2TillEndFace = Math.PI / 2 - angleFromAxis2TillEndFace;
                }

                //Replace parameter values
                parameters["Slope_Angle_Start_Left"] = angleFromAxis2TillStartFace;
                parameters["Slope_Angle_Start_Right"] = angleFromAxis2TillEndFace;
                parameters["Slope Angle Start"] = calculatedRoofAngle;
            }
            catch {
            }
        }
    }
}
