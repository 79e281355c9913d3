/*
 * MachineOperation holds the measurements of one machining cut on a Revit element and wraps a
 * CutInfo that supplies the cut's type, faces, main face and position. Several properties read
 * from or write to that CutInfo instead of storing their own values, so CutData must be set before
 * they are used; the constructor sets it. Two static helpers bucket operations by Angle or by
 * Bevel using tolerant double comparison. AreEqual compares position, type, points and every
 * scalar measurement, and recursively compares any combined cut, to decide whether two operations
 * can share a group.
 */
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using Autodesk.Revit.DB;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class MachineOperation : ICut
    {
        public Position CutFaceSide;
        public CutInfo CutData { get; set; }
        public MachineOperation CombinedCut { get; set; }
        public XYZ InsertionPoint { get; set; }
        public XYZ InsertionPointOnOpositeSide { get; set; }
        public double DistanceFromStart { get; set; }
        public double DistanceFromStartOnOposideSide { get; set; } 
        public double DistanceFromEnd { get; set; }        
        public double Angle { get; set; }
        public double CutAngleInRespectToRightSide { get; set; }
        public double Bevel { get; set; }
        public double SlopeAngle { get; set; }
        public double RotationAngle { get; set; }
        public double Depth { get; set; }
        public double DepthByOppositeSide { get; set; }
        public double DepthV { get; set; }
        public double CutLenght { get; set; }
        public double Radius { get; set; }
        public double Diameter { get; set; }
        public double CrossMeas1 { get; set; }
        public double CrossMeas2 { get; set; }
        public double CutWidth { get; set; }
        public double CutWidthByOppositeSide { get; set; }
        public XYZ DepthPoint { get; set; }
        public Plane CutPositionPlane { get; set; }
        public Plane OpositePositionPlane { get; set; }
        /// <summary>
        /// Reads the plane of MainFace, so it needs both CutData and its MainFace to be non-null.
        /// </summary>
        public Plane MainFacePlane => MainFace.P;
        public Plane crossMeasPlane1 { get; set; }
        public Plane crossMeasPlane2 { get; set; }
        public List<Curve> CutEdgesOnCutPositionFace { get; set; }
        public FaceInfo DepthFace { get; set; }        

        public int Order = 1;

        /// <summary>
        /// Type, CutFaces, MainFace and CutSidePosition forward to CutData, so setting them changes
        /// the shared CutInfo.
        /// </summary>
        public CutType Type
        {
            get { return CutData.Type; }
            set { CutData.Type = value; }
        }
        public List<FaceInfo> CutFaces
        {
            get { return CutData.CutFaces; }
            set { CutData.CutFaces = value; }
        }
        public FaceInfo MainFace
        {
            get { return CutData.MainFace; }
        }
        public CutPosition CutSidePosition
        {
            get { return CutData.Position; }
            set { CutData.Position = value; }
        }

        public MachineOperation(CutInfo cutInfo)
        {
            CutData = cutInfo;
        }        

        public override string ToString()
        {
            return CutData.Type.ToString();
        }

        /// <summary>
        /// Returns an empty dictionary for null or empty input. Otherwise the first operation with
        /// a new angle becomes that bucket's key, and later operations join the bucket if
        /// IsDoublesEqual treats their angle as equal to the key. For example, with angles 45, 90
        /// and 45 you get two buckets: key 45 holding the first and third operations, and key 90
        /// holding the second.
        /// </summary>
        public static Dictionary<double, List<MachineOperation>> GroupEndCutsByAngle(List<MachineOperation> endCuts)
        {
            Dictionary<double, List<MachineOperation>> dict = new Dictionary<double, List<MachineOperation>>();
            if (!CollectionUtils.IsNullOrEmptyIList(endCuts))
            {
                foreach (var co in endCuts)
                {
                    // When nothing matches, FirstOrDefault returns the default pair, whose Value
                    // is null, and that starts a new bucket. Every operation scans all existing
                    // keys.
                    var valuePair = dict.FirstOrDefault(x => (co.Angle.IsDoublesEqual(x.Key)));
                    if (valuePair.Value == null)
                        dict.Add(co.Angle, new List<MachineOperation>() { co });
                    else
                        valuePair.Value.Add(co);
                }
            }
            return dict;
        }

        /// <summary>
        /// Works the same way as GroupEndCutsByAngle, but keys the buckets by Bevel.
        /// </summary>
        public static Dictionary<double, List<MachineOperation>> GroupEndCutsByBevel(List<MachineOperation> endCuts)
        {
            Dictionary<double, List<MachineOperation>> dict = new Dictionary<double, List<MachineOperation>>();
            if (!CollectionUtils.IsNullOrEmptyIList(endCuts))
            {
                foreach (var co in endCuts)
                {
                    var valuePair = dict.FirstOrDefault(x => (co.Bevel.IsDoublesEqual(x.Key)));
                    if (valuePair.Value == null)
                        dict.Add(co.Bevel, new List<MachineOperation>() { co });
                    else
                        valuePair.Value.Add(co);
                }
            }
            return dict;
        }

        /// <summary>
        /// Compares the data in order to decide if we should create a group ( do not create a new element )
        /// </summary>
        public bool AreEqual(ICut other)
        {
            // Any other ICut implementation is never equal to this one.
            if (other is MachineOperation)
            {
                var op = (other as MachineOperation);
                // The combined cuts must either both be null or both be present and equal by
                // recursive AreEqual; any other mix falls through to false. The planes, edge
                // lists, DepthFace, CutFaces and Order are not part of the comparison.
                if ((CombinedCut == null && op.CombinedCut == null) || 
                   (CombinedCut != null && op.CombinedCut != null && CombinedCut.AreEqual(op.CombinedCut)))

                    return CutData.Position == op.CutData.Position && Type == op.Type && 
                           InsertionPoint.IsTwoPointsEqualByDoubleComparison(op.InsertionPoint) && InsertionPointOnOpositeSide.IsTwoPointsEqualByDoubleComparison(op.InsertionPointOnOpositeSide) 
                           && DepthPoint.IsTwoPointsEqualByDoubleComparison(op.DepthPoint) && DistanceFromStart.IsDoublesEqual(op.DistanceFromStart) 
                           && DistanceFromStartOnOposideSide.IsDoublesEqual(op.DistanceFromStartOnOposideSide) && DistanceFromEnd.IsDoublesEqual(op.DistanceFromEnd) 
                           && Angle.IsDoublesEqual(op.Angle) && CutAngleInRespectToRightSide.IsDoublesEqual(op.CutAngleInRespectToRightSide) 
                           && Bevel.IsDoublesEqual(op.Bevel) && SlopeAngle.IsDoublesEqual(op.SlopeAngle)
                           && RotationAngle.IsDoublesEqual(op.RotationAngle) && Depth.IsDoublesEqual(op.Depth) 
                           && DepthByOppositeSide.IsDoublesEqual(op.DepthByOppositeSide) && DepthV.IsDoublesEqual(op.DepthV) 
                           && CutLenght.IsDoublesEqual(op.CutLenght) && Radius.IsDoublesEqual(op.Radius)                            
                           && Diameter.IsDoublesEqual(op.Diameter) && CrossMeas1.IsDoublesEqual(op.CrossMeas1)
                           && CrossMeas2.IsDoublesEqual(op.CrossMeas2) && CutWidth.IsDoublesEqual(op.CutWidth) 
                           && CutWidthByOppositeSide.IsDoublesEqual(op.CutWidthByOppositeSide);
            }
            // Reached when other is not a MachineOperation or when the combined cuts do not match.
            return false;
        }
    }
}
