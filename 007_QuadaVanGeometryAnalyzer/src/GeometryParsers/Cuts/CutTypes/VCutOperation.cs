/*
 * Holds the two bevels, two angles and distances of one VCutOperation and compares two of them.
 * Position, Type, CutFaces and CutPositionFace all read and write the wrapped CutInfo. That
 * CutInfo must be non-null before any of them is used, and cuts sharing one CutInfo share those
 * values.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class VCutOperation : ICut
    {
        #region Properties
        public VectorDirection Orientation = VectorDirection.Length;
        public CutPosition Position
        {
            get => CutData.Position;
            set => CutData.Position = value;
        }
        /// <summary>
        /// Typed as CutPosition, unlike the int ReferenceSide of several other cut classes. It
        /// starts at the enum's zero value, and AreEqual compares it.
        /// </summary>
        public CutPosition ReferenceSide;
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
        /// Read-only; changes go through CutData.MainFace.
        /// </summary>
        public FaceInfo CutPositionFace => CutData.MainFace;

        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }

        public double Bevel1 { get; set; }
        public double Bevel2 { get; set; }
        public double Angle1 { get; set; }
        public double Angle2 { get; set; }
        public double CrossMeas1 { get; set; }
        public double CutCenterDistanceFromRightSide { get; set; }

        #endregion

        public VCutOperation(CutInfo cutInfo)
        {
            CutData = cutInfo;
        }

        public override string ToString()
        {
            return CutData.Type.ToString();
        }

        public bool AreEqual(ICut other)
        {
            if (other is VCutOperation otherCut)
            {
                // Stops at the first mismatch. Only the enums and the eight doubles, through
                // IsDoublesEqual, are compared; CutFaces and CutPositionFace are not.
                return  Position == otherCut.Position &&
                        Type == otherCut.Type &&
                        ReferenceSide == otherCut.ReferenceSide &&
                        Orientation == otherCut.Orientation &&
                        DistanceFromStart.IsDoublesEqual(otherCut.DistanceFromStart)  &&
                        DistanceFromEnd.IsDoublesEqual(otherCut.DistanceFromEnd)  &&
                        Bevel1.IsDoublesEqual(otherCut.Bevel1)  &&
                        Bevel2.IsDoublesEqual(otherCut.Bevel2)  &&
                        Angle1.IsDoublesEqual(otherCut.Angle1)  &&
                        Angle2.IsDoublesEqual(otherCut.Angle2)  &&
                        CrossMeas1.IsDoublesEqual(otherCut.CrossMeas1)  &&
                        CutCenterDistanceFromRightSide.IsDoublesEqual(otherCut.CutCenterDistanceFromRightSide);
            }

            return false;
        }
    }
}
