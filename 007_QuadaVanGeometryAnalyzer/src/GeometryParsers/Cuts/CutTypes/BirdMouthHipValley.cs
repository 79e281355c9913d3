/*
 * Holds the measured values of one BirdMouthHipValley cut on top of a CutInfo record and tells
 * whether two of them match. Type, Position, CutFaces and CutPositionFace are all views onto that
 * CutInfo. Reading any of them needs a non-null CutInfo, and every cut built from the same CutInfo
 * sees the same values. The angles, distances and purlin values are plain properties filled in by
 * whatever builds the cut.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class BirdMouthHipValley : ICut
    {
        #region Properties

        /// <summary>
        /// Public field defaulting to Width; AreEqual compares it, so two cuts that differ only
        /// here are not equal.
        /// </summary>
        public VectorDirection Orientation = VectorDirection.Width;
        public CutInfo CutData { get; set; }

        public CutType Type
        {
            get => CutData.Type;
            set => CutData.Type = value;
        }

        public List<FaceInfo> CutFaces
        {
            get => CutData.CutFaces;
            set => CutData.CutFaces = value;
        }

        /// <summary>
        /// Read-only view of CutData.MainFace; the face can only be changed through the CutInfo
        /// itself.
        /// </summary>
        public FaceInfo CutPositionFace => CutData.MainFace;

        public CutPosition Position
        {
            get => CutData.Position;
            set => CutData.Position = value;
        }

        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }
        public double Bevel { get; set; }
        public double AngleRight { get; set; }
        public double AngleLeft { get; set; }
        public double CutCenterDistanceFromRightSide { get; set; }
        public double RidgeHeight { get; set; }
        public double BMPlumbDepth { get; set; }
        public double PurlinLeft { get; set; }
        public double PurlinRight { get; set; }
        public bool ReliefCut { get; set; }
        #endregion

        /// <summary>
        /// Keeps the given CutInfo as the backing store for Type, Position and the faces.
        /// </summary>
        public BirdMouthHipValley(CutInfo cutInfo)
        {
            CutData = cutInfo;
        }

        public override string ToString()
        {
            return CutData.Type.ToString();
        }

        public bool AreEqual(ICut other)
        {
            if (other is BirdMouthHipValley otherCut)
            {
                // Short-circuits on the first mismatch. Position and Type read CutData on both
                // cuts, then Orientation is checked, then the ten doubles through IsDoublesEqual.
                // ReliefCut, CutFaces and CutPositionFace are not compared.
                return  Position == otherCut.Position &&
                        Type == otherCut.Type &&
                        Orientation == otherCut.Orientation &&
                        DistanceFromStart.IsDoublesEqual(otherCut.DistanceFromStart) &&
                        DistanceFromEnd.IsDoublesEqual(otherCut.DistanceFromEnd) &&
                        Bevel.IsDoublesEqual(otherCut.Bevel) &&
                        AngleRight.IsDoublesEqual(otherCut.AngleRight) &&
                        AngleLeft.IsDoublesEqual(otherCut.AngleLeft) &&
                        CutCenterDistanceFromRightSide.IsDoublesEqual(otherCut.CutCenterDistanceFromRightSide) &&
                        RidgeHeight.IsDoublesEqual(otherCut.RidgeHeight) &&
                        BMPlumbDepth.IsDoublesEqual(otherCut.BMPlumbDepth)&&
                        PurlinLeft.IsDoublesEqual(otherCut.PurlinLeft) &&
                        PurlinRight.IsDoublesEqual(otherCut.PurlinRight);
            }

            // A cut of any other class never matches, even when its values happen to coincide.
            return false;
        }
    }
}
