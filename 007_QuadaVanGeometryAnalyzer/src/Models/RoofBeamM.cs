/*
 * Models one roof beam lying between a left and a right host face, classifies the beam and derives
 * its cut angles. DefineBeamType reads where the beam curve falls in each face profile, with that
 * curve mapped by TLinked when set. It also reads the face layers and the RLTA angle in BeamInfo,
 * then stores Ridge, Rake, Eave, Valley or Hip. RecalculateTopAnglesByBeamType then folds LTA and
 * RTA according to that type. RecalculateEndAnglesInRegardWithOtherBeams rewrites the start and
 * end angles of hip and valley beams by matching LEAC and REAC against the curves and types of the
 * other beams. BeamInfo is the mutable state all these steps read and overwrite, so its raw angles
 * must be filled first and the type set before either recalculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.GeometryAnalyzer.HostModel;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.Models
{
    /// <summary>
    /// Holds one beam's curve, its two faces, its neighbouring end curves and the BeamInfo angle
    /// set. Beams are matched with one another by curve during end angle recalculation, so the list
    /// passed there should hold beams whose types are already defined.
    /// </summary>
    public class RoofBeamM
    {

        #region Private fields
        /// <summary>
        /// Keeps the enum's default value until DefineBeamType or the setter assigns it; a
        /// classification that throws leaves it unchanged.
        /// </summary>
        private RoofBeamType _roofbeamType;
        private Curve _lc;
        /// <summary>
        /// Created up front so BeamInfo is not null before any angle is written; the recalculation
        /// methods overwrite its fields in place.
        /// </summary>
        private CurveInfo _beamInfo = new CurveInfo();
        #endregion

        #region Public propitties
        /// <summary>
        /// When set, LCTransformed maps LC through it. Classification uses that mapped curve, while
        /// end angle matching compares the untransformed LC with the neighbours' curves.
        /// </summary>
        public Transform TLinked { get; set; }
        public RoofBeamType RoofbeamType { get { return _roofbeamType; } set { _roofbeamType = value; } }
        public Curve LC { get { return _lc; } set { _lc = value; } }
        public Curve LCTransformed {
            get {
                var lct = _lc;
                // CreateTransformed returns a new curve, so LC itself is never moved and each read
                // of this property builds a fresh transformed curve.
                if (TLinked != null) lct = lct.CreateTransformed(TLinked);
                return lct;
            }
        }
        /// <summary>
        /// DefineBeamType and the hip end angle path dereference both faces, while the slope
        /// getters tolerate either one being null.
        /// </summary>
        public HostFaceM LeftFace { get; set; }
        public HostFaceM RightFace { get; set; }

        public Curve RSAC { get; set; }
        public Curve LSAC { get; set; }
        /// <summary>
        /// REAC and LEAC are compared with other beams' LC, LEAC and REAC, in either direction with
        /// a 0.0001 tolerance, to find the beam meeting this one at its end.
        /// </summary>
        public Curve REAC { get; set; }
        public Curve LEAC { get; set; }

        /// <summary>
        /// All Geometric parameters which gives a full description regarding position and slope and Z positon
        /// </summary>    
        public CurveInfo BeamInfo { get { return _beamInfo; } set { _beamInfo = value; } }
        #endregion

        #region Public methods

        /// <summary>
        /// Defines beam type based on location of its corners on left and right Host Face 
        /// </summary>
        public void DefineBeamType()
        {      
            // Any exception, for example from a null LeftFace or RightFace, is swallowed and
            // leaves the previous type in place.
            try
            {
                var lLayer = LeftFace.Layer;
                var rLayer = RightFace.Layer;
                // Both positions are taken on the transformed curve, so TLinked must be set before
                // this call whenever LC needs mapping.
                var lPos = LeftFace.HostFaceProfileByVectors.FindCurvePosition(LCTransformed);
                var rPos = RightFace.HostFaceProfileByVectors.FindCurvePosition(LCTransformed);

                // Case order matters: LeftRight on both faces is Ridge; LeftRight on one face with
                // Middle on the other is Rake; only the remaining beams reach the eave and
                // hip/valley tests.
                if (lPos == Position.LeftRight && rPos == Position.LeftRight) _roofbeamType = RoofBeamType.Ridge;

                else if ((lPos == Position.Middle && rPos == Position.LeftRight) || (lPos == Position.LeftRight && rPos == Position.Middle)) _roofbeamType = RoofBeamType.Rake;

                else
                {
                    // An eave needs a ShinglesFlat layer on either face and a Left or Right
                    // position on either face, and the two conditions may come from different
                    // faces. Returning here skips the RLTA test.
                    if (lLayer == LayerType.ShinglesFlat || rLayer == LayerType.ShinglesFlat)
                        if (lPos == Position.Left || lPos == Position.Right || rPos == Position.Left || rPos == Position.Right)
                        {
                            _roofbeamType = RoofBeamType.Eave;
                            return;
                        }

                    // RLTA strictly below π, outside the IsDoublesEqual tolerance, gives Valley;
                    // RLTA equal to π or above it gives Hip. For example, 3.0 is Valley and 3.2 is
                    // Hip.
                    if (_beamInfo.RLTA < Math.PI && !DoubleUtilities.IsDoublesEqual(_beamInfo.RLTA, Math.PI)) _roofbeamType = RoofBeamType.Valley;
                    else _roofbeamType = RoofBeamType.Hip;
                }
            }

            catch
            {

            }
        }

        /// <summary>
        /// Recalculate Tops angles to see where the beam angle in a whole system of angles whoch can be 0-90-180 and 270-360 and 270-360 and 180-270 
        /// </summary>
        public void RecalculateTopAnglesByBeamType()
        {
            // Must run after DefineBeamType; a type that matches none of the branches leaves LTA
            // and RTA untouched.
            var bt = _roofbeamType;
            if (bt == RoofBeamType.Ridge)
            {
                // Ridge and Hip fold twice. Two passes return an angle up to π/2 unchanged (0.3 →
                // 1.2708 → 0.3) and turn one in (π/2, π] into angle − π/2 (2.0 → 1.1416 → 0.4292).
                _beamInfo.LTA = RecalculateTopAngles(_beamInfo.LTA);
                _beamInfo.RTA = RecalculateTopAngles(_beamInfo.RTA);

                _beamInfo.LTA = RecalculateTopAngles(_beamInfo.LTA);
                _beamInfo.RTA = RecalculateTopAngles(_beamInfo.RTA);
            }

            else if (bt == RoofBeamType.Hip)
            {
                _beamInfo.LTA = RecalculateTopAngles(_beamInfo.LTA);
                _beamInfo.RTA = RecalculateTopAngles(_beamInfo.RTA);

                _beamInfo.LTA = RecalculateTopAngles(_beamInfo.LTA);
                _beamInfo.RTA = RecalculateTopAngles(_beamInfo.RTA);
            }

            else if (bt == RoofBeamType.Valley)
            {
                // Valley, Rake and Eave fold once, so 0.3 becomes 1.2708 and 2.0 becomes 1.1416.
                _beamInfo.LTA = RecalculateTopAngles(_beamInfo.LTA);
                _beamInfo.RTA = RecalculateTopAngles(_beamInfo.RTA);
            }

            else if (bt == RoofBeamType.Rake)
            {
                _beamInfo.LTA = RecalculateTopAngles(_beamInfo.LTA);
                _beamInfo.RTA = RecalculateTopAngles(_beamInfo.RTA);
            }

            else if (bt == RoofBeamType.Eave)
            {
                _beamInfo.LTA = RecalculateTopAngles(_beamInfo.LTA);
                _beamInfo.RTA = RecalculateTopAngles(_beamInfo.RTA);
            }
        }

        /// <summary>
        /// Folds by range: an angle up to π/2 becomes its complement, one up to π becomes its
        /// supplement, and anything above π is returned as is. Exactly π/2 takes the first branch
        /// and yields 0.
        /// </summary>
        private double RecalculateTopAngles(double angleTop)
        {
            if(angleTop.IsLessOrEqual( Math.PI / 2)) angleTop = Math.PI / 2 - angleTop;
            else if (angleTop.IsLessOrEqual(Math.PI)) angleTop = Math.PI - angleTop;
            return angleTop;
        }

        /// <summary>
        /// Recalcula End Angles in regard with Other Beams . Left and Rigth logic connections. For more information see ROOF logic documents
        /// </summary>
        internal void RecalculateEndAnglesInRegardWithOtherBeams(List<RoofBeamM> roofEdgeBeams, Document doc)
        {
           
            // Only Hip and Valley beams change; Ridge, Rake and Eave keep their end angles.
            // Neighbour types are read from roofEdgeBeams, so those beams need their types defined
            // before this call.
            if (_roofbeamType == RoofBeamType.Hip ||_roofbeamType == RoofBeamType.Valley)
            {
                if (_roofbeamType == RoofBeamType.Hip)
                {
                   RecalculateHipEndAngles(roofEdgeBeams, doc);

                }
                else if (_roofbeamType == RoofBeamType.Valley)
                {
                    RecalculateValleyEndAngles(roofEdgeBeams);

                }
               
                
              
            }
        }

        /// <summary>
        /// Recalculates End angles for Hip Beam type
        /// </summary>
        private void RecalculateHipEndAngles(List<RoofBeamM> roofEdgeBeams, Document doc)
        {
            // A nonzero LSAO becomes its complement (0.6 → 0.9708), and LSAHO is folded the same
            // way into LSAH; a zero LSAO leaves LSA and LSAH as they were.
            if (!BeamInfo.LSAO.IsDoublesEqual(0))
            {
                BeamInfo.LSA = Math.PI / 2 - BeamInfo.LSAO;
                BeamInfo.LSAH = Math.PI / 2 - BeamInfo.LSAHO;
            }
            if (!BeamInfo.RSAO.IsDoublesEqual(0))
            {
                BeamInfo.RSA = Math.PI / 2 - BeamInfo.RSAO;
                BeamInfo.RSAH = Math.PI / 2 - BeamInfo.RSAHO;
            }
            // The neighbour logic runs only when both raw end angles are nonzero. The first branch
            // handles a beam that touches LC and whose opposite end curve is this beam's end
            // curve.
            if (!BeamInfo.LEAO.IsDoublesEqual(0) && !BeamInfo.REAO.IsDoublesEqual(0))
            {
                if (roofEdgeBeams.Any(x => LEAC.IsCurvesEqualAnyDirection(x.REAC, 0.0001) && LC.AreConnected(x.LC)) || roofEdgeBeams.Any(x => REAC.IsCurvesEqualAnyDirection(x.LEAC, 0.0001) && LC.AreConnected(x.LC)))
                {
                    // When this LEAC is another beam's REAC, the angle is measured on the right
                    // face against LEAC projected vertically onto that face's plane. REA is π/2
                    // minus the measured angle and LEA is its supplement, so an angle of 0.5 gives
                    // REA 1.0708 and LEA 2.0708.
                    if (roofEdgeBeams.Find(x => LEAC.IsCurvesEqualAnyDirection(x.REAC, 0.0001) && LC.AreConnected(x.LC)) != null)
                    {
                        var ac = CreateOpositeCurveOnFaceByVerticalIntersection(LEAC, RightFace.FaceI.P);
                        if (ac != null)
                        {
                            var angle = 0.0;
                            var angleH = 0.0;
                            if (CalculateEndAngleRotatedAndHorizontal(LC, ac, Position.Right, RightFace, out angle, out angleH))
                            {

                                BeamInfo.REA = Math.PI / 2 - angle;
                                BeamInfo.REAH = Math.PI / 2 - angleH;
                                BeamInfo.LEA = Math.PI - BeamInfo.REA;
                                BeamInfo.LEAH = Math.PI - BeamInfo.REAH;
                            }
                        }
                    }
                    // Mirrors the case above on the left face; when both matches exist this case
                    // runs second and its values win.
                    if (roofEdgeBeams.Find(x => REAC.IsCurvesEqualAnyDirection(x.LEAC, 0.0001) && LC.AreConnected(x.LC)) != null)
                    {
                        var ac = CreateOpositeCurveOnFaceByVerticalIntersection(REAC, LeftFace.FaceI.P);
                        if (ac != null)
                        {
                            var angle = 0.0;
                            var angleH = 0.0;
                            if (CalculateEndAngleRotatedAndHorizontal(LC, ac, Position.Left, LeftFace, out angle, out angleH))
                            {
                                BeamInfo.LEA = Math.PI / 2 - angle;
                                BeamInfo.LEAH = Math.PI / 2 - angleH;
                                BeamInfo.REA = Math.PI - BeamInfo.LEA;
                                BeamInfo.REAH = Math.PI - BeamInfo.LEAH;
                            }
                        }
                    }                   
                }
                else
                {
                    // Otherwise looks for neighbouring beams whose own curve is LEAC or REAC.
                    var leafC = roofEdgeBeams.Find(x => LEAC.IsCurvesEqualAnyDirection(x.LC, 0.0001));
                    var reafC = roofEdgeBeams.Find(x => REAC.IsCurvesEqualAnyDirection(x.LC, 0.0001));

                    if (leafC != null)
                    {
                        // A hip or valley neighbour halves the raw angle: with LEAO 1.2, LEA = π/2
                        // − 0.6 = 0.9708 and REA = π − 0.6 = 2.5416. Returning here skips the
                        // right-side check and the fallback.
                        if (leafC.RoofbeamType == RoofBeamType.Hip || leafC.RoofbeamType == RoofBeamType.Valley)
                        {
                            BeamInfo.LEA = Math.PI / 2 - BeamInfo.LEAO / 2;
                            BeamInfo.REA = Math.PI - BeamInfo.LEAO / 2;
                            BeamInfo.LEAH = Math.PI / 2 - BeamInfo.LEAHO / 2;
                            BeamInfo.REAH = Math.PI - BeamInfo.LEAHO / 2;
                            return;
                        }
                    }
                    if (reafC != null)
                    {

                        if (reafC.RoofbeamType == RoofBeamType.Hip || reafC.RoofbeamType == RoofBeamType.Valley)

                        {
                            // Mirrors the rule for a hip or valley beam on REAC; it is reached
                            // only when the left neighbour is absent or of another type.
                            BeamInfo.REA = Math.PI / 2 - BeamInfo.REAO / 2;
                            BeamInfo.LEA = Math.PI - BeamInfo.REAO / 2;
                            BeamInfo.REAH = Math.PI / 2 - BeamInfo.REAHO / 2;
                            BeamInfo.LEAH = Math.PI - BeamInfo.REAHO / 2;
                            return;
                        }
                     }

                    // Fallback when neither neighbour is hip or valley. Each end whose current LEA
                    // or REA is nonzero becomes π minus half its raw angle, so LEAO 1.2 gives
                    // 2.5416.
                    if (!BeamInfo.LEA.IsDoublesEqual( 0))
                    {
                        BeamInfo.LEA = Math.PI - BeamInfo.LEAO / 2;
                        BeamInfo.LEAH = Math.PI - BeamInfo.LEAHO / 2;
                    }
                    if (!BeamInfo.REA.IsDoublesEqual(0))
                    {
                        BeamInfo.REA = Math.PI - BeamInfo.REAO / 2;
                        BeamInfo.REAH = Math.PI - BeamInfo.REAHO / 2;
                    }
                }
            }
        }

        /// <summary>
        /// Creates an oposite curve on face by perpendicular intersection
        /// </summary>
        private Curve CreateOpositeCurveOnFaceByVerticalIntersection(Curve curveToAnalyze, Plane facePlaneOfOpositeCurve)
        {
            // Any exception from the geometry helpers ends in a null return, which the hip path
            // treats as no angle to compute.
            try
            {
                // The corner where LC meets curveToAnalyze anchors the result. The point checked
                // is offset from it by ten times the negated vector that GetVectorFromPoint gives
                // for curveToAnalyze there.
                var connectionpt = LC.GetConnectionPoint(curveToAnalyze, 0.0001);
                var v = VectorUtils.GetVectorFromPoint(curveToAnalyze, connectionpt, true).Negate();
                // The line runs along BasisZ, so the intersection lies on the opposite face plane
                // directly above or below the offset point.
                var line = LineUtils.NewLineUnbound(connectionpt + v * 10, XYZ.BasisZ);
                var ipt = IntersectionUtils.CurvePlaneIntersection(line, facePlaneOfOpositeCurve, true);


                if (ipt != null)
                {
                    // The returned line runs from the shared corner to that plane point and is
                    // what the hip path measures the end angle against.
                    return LineUtils.NewLine(connectionpt, ipt, true);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Recalculates End Angles for a Valley beam type
        /// </summary>
        private void RecalculateValleyEndAngles(List<RoofBeamM> roofEdgeBeams)
        {
            // π/2 − (π − LSAO) simplifies to LSAO − π/2, so LSAO 2.2 gives 0.6292.
            if (!BeamInfo.LSAO.IsDoublesEqual(0))
            {
                BeamInfo.LSA = Math.PI / 2 - (Math.PI - BeamInfo.LSAO);
                BeamInfo.LSAH = Math.PI / 2 - (Math.PI - BeamInfo.LSAHO);
            }
            if (!BeamInfo.RSAO.IsDoublesEqual(0))
            {
                BeamInfo.RSA = Math.PI / 2 - (Math.PI - BeamInfo.RSAO);
                BeamInfo.RSAH = Math.PI / 2 - (Math.PI - BeamInfo.RSAHO);
            }
            if (!BeamInfo.LEAO.IsDoublesEqual(0))
            {
                // With a hip or valley beam on LEAC the raw angle is halved before taking the
                // complement (LEAO 1.0 → 1.0708). Otherwise, including when no beam matches, the
                // full complement is used (1.0 → 0.5708).
                var beam = roofEdgeBeams.Find(x => LEAC.IsCurvesEqualAnyDirection(x.LC, 0.0001));
                if (beam != null)
                {
                    if (beam.RoofbeamType == RoofBeamType.Hip || beam.RoofbeamType == RoofBeamType.Valley)
                    {
                        BeamInfo.LEA = Math.PI / 2 - BeamInfo.LEAO / 2;
                        BeamInfo.LEAH = Math.PI / 2 - BeamInfo.LEAHO / 2;
                    }
                    else
                    {
                        BeamInfo.LEA = Math.PI / 2 - BeamInfo.LEAO;
                        BeamInfo.LEAH = Math.PI / 2 - BeamInfo.LEAHO;
                    }
                }
                else
                {
                    BeamInfo.LEA = Math.PI / 2 - BeamInfo.LEAO;
                    BeamInfo.LEAH = Math.PI / 2 - BeamInfo.LEAHO;
                }
            }
            if (!BeamInfo.REAO.IsDoublesEqual(0))
            {
                // The right end follows the same rule through REAC.
                var beam = roofEdgeBeams.Find(x => REAC.IsCurvesEqualAnyDirection(x.LC, 0.0001));
                if (beam != null)
                {
                    if (beam.RoofbeamType == RoofBeamType.Hip || beam.RoofbeamType == RoofBeamType.Valley)
                    {
                        BeamInfo.REA = Math.PI / 2 - BeamInfo.REAO / 2;
                        BeamInfo.REAH = Math.PI / 2 - BeamInfo.REAHO / 2;
                    }
                    else
                    {
                        BeamInfo.REA = Math.PI / 2 - BeamInfo.REAO;
                        BeamInfo.REAH = Math.PI / 2 - BeamInfo.REAHO;
                    }
                }
                else
                {
                    BeamInfo.REA = Math.PI / 2 - BeamInfo.REAO;
                    BeamInfo.REAH = Math.PI / 2 - BeamInfo.REAHO;
                }
            }

            // An end with a zero raw angle and no end curve takes the supplement of the other end,
            // read after that end was recomputed above; REA 0.5708 gives LEA 2.5708.
            if (BeamInfo.LEAO.IsDoublesEqual(0) && LEAC == null && !BeamInfo.REAO.IsDoublesEqual(0))
            {
                BeamInfo.LEA = Math.PI - BeamInfo.REA;
                BeamInfo.LEAH = Math.PI - BeamInfo.REAH;

            }
            if (BeamInfo.REAO.IsDoublesEqual(0) && REAC == null && !BeamInfo.LEAO.IsDoublesEqual(0))
            {
                BeamInfo.REA = Math.PI - BeamInfo.LEA;
                BeamInfo.REAH = Math.PI - BeamInfo.LEAH;
            }
        }

        /// <summary>
        /// Calculates an End angle between given Curve and Beam Curve when open line 
        /// </summary>
        public static bool CalculateEndAngleRotatedAndHorizontal(Curve lc, Curve c , Position side, HostFaceM hostSide, out double angle, out double horAngle)
        {
            // Outputs start at zero, so they stay zero whenever no connection point or second
            // vector is found.
            angle = 0;
            horAngle = 0;

            try
            {
                var conPositon = LineConection.NotPositioned;
                // conPositon reports which end of lc meets c; a null point or NotPositioned means
                // the curves don't touch, and the method returns false.
                var ipoint = lc.GetConnectionPointAndPosition(c, ref conPositon);


                if (ipoint != null && conPositon != LineConection.NotPositioned)
                {
                    var v = VectorUtils.GetVectorFromPoint(lc, ipoint, true); // get vector direction by taking in attention where is the line 
                    var v1 = VectorUtils.GetVectorFromPoint(c, ipoint, true);

                    if (v1 != null)
                    {
                        // Left with SourceFirstPoint and Right with the other end measure from v
                        // to v1; the other two combinations measure from v1 to v. AngleOnPlaneTo
                        // measures counter-clockwise about the normal from 0 to 2π, so this
                        // operand order sets the rotation sense.
                        if (side == Position.Left)
                        {
                            if (conPositon == LineConection.SourceFirstPoint)
                            {
                                // The rotated angle is measured in the host face plane through its
                                // normal N, while the horizontal angle goes through
                                // HorAngleOnPlane with BasisZ.
                                angle = v.AngleOnPlaneTo(v1, hostSide.FaceI.N);
                                horAngle = v.HorAngleOnPlane(v1, XYZ.BasisZ);
                            }
                            else
                            {
                                angle = v1.AngleOnPlaneTo(v, hostSide.FaceI.N);
                                horAngle = v1.HorAngleOnPlane(v, XYZ.BasisZ);

                            }

                        }
                        else if (side == Position.Right)
                        {
                            if (conPositon == LineConection.SourceFirstPoint)
                            {
                                angle = v1.AngleOnPlaneTo(v, hostSide.FaceI.N);
                                horAngle = v1.HorAngleOnPlane(v, XYZ.BasisZ);

                            }
                            else
                            {
                                angle = v.AngleOnPlaneTo(v1, hostSide.FaceI.N);
                                horAngle = v.HorAngleOnPlane(v1, XYZ.BasisZ);
                            }
                        }

                        // Only an angle up to π counts as success. A larger one stays in the
                        // outputs but the method returns false, and the hip caller then keeps its
                        // earlier end angles.
                        if (angle.IsLessOrEqual(Math.PI))
                            return true;
                    }


                }

            }
            catch
            {
            }
            return false;

        }

        /// <summary>
        /// Gets roof slope from the left face, or from the right face when there is no left face
        /// </summary>
        public double GetRoofSlope()
        {
            // The left face takes precedence; with neither face, or on an exception, the method
            // returns 0, the same value a flat face would give.
            try
            {
                if (LeftFace != null)
                {
                    // The slope is GetMinAngle between the face's BottomToTop vector and the
                    // vector GetXYZWithZ builds from it with a Z of 0.
                    return PointUtils.GetXYZWithZ(LeftFace.FaceVectors.BottomToTop, 0).GetMinAngle(LeftFace.FaceVectors.BottomToTop);
                }
                else if (RightFace != null)
                {
                    return PointUtils.GetXYZWithZ(RightFace.FaceVectors.BottomToTop, 0).GetMinAngle(RightFace.FaceVectors.BottomToTop);
                }
            }
            catch
            {

            }
          
            return 0;
        }

        /// <summary>
        /// Gets left slope of hostobject
        /// </summary>
        public double GetLeftSlope()
        {
            try
            {
                // Unlike GetRoofSlope there is no fallback to the right face, so a missing left
                // face gives 0.
                if (LeftFace != null)
                {
                    return PointUtils.GetXYZWithZ(LeftFace.FaceVectors.BottomToTop, 0).GetMinAngle(LeftFace.FaceVectors.BottomToTop);
                }
            }
            catch
            {

            }
            return 0;
        }

        /// <summary>
        /// Gets Right slope
        /// </summary>
        public double GetRightSlope()
        {
            try
            {
                // The same calculation uses the right face only, and returns 0 without it.
                if (RightFace != null)
                {
                    return PointUtils.GetXYZWithZ(RightFace.FaceVectors.BottomToTop, 0).GetMinAngle(RightFace.FaceVectors.BottomToTop);
                }
            }
            catch
            {

            }
            return 0;
        }
        #endregion
    }
}
