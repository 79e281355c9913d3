/*
 * Holds the measurements of one cut: reference planes, start and end faces, a connection curve,
 * direction vectors, distances, angles and sizes. Type, CutFaces and Position have no storage of
 * their own and read and write the CutInfo passed to the constructor. AreEqual compares two
 * instances with a tolerance, using only the position, the type and the nine numeric measures;
 * planes, faces, the curve and the vectors are ignored.
 */
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class BirdMouthSimple : ICut
    {
        public CutInfo CutData { get; set; }

        /// <summary>
        /// These three properties pass through to CutData, so reading or writing them while CutData
        /// is null throws a NullReferenceException.
        /// </summary>
        public CutType Type { get => CutData.Type; set => CutData.Type = value; }
        public List<FaceInfo> CutFaces { get => CutData.CutFaces; set => CutData.CutFaces = value; }
        public CutPosition Position { get => CutData.Position; set => CutData.Position = value; }
        public Plane CutPositionPlane { get; set; }
        public Plane LeftSidePlane { get; set; }
        public Plane RightSidePlane { get; set; }
        public FaceInfo StartFace { get; set; }
        public FaceInfo EndFace { get; set; }
        public Curve ConnectionCurve { get; set; }
        public XYZ StartFaceVectorFromConnection { get; set; }
        public XYZ EndFaceVectorFromConnection { get; set; }
        public XYZ StartFaceVectorFromCutPlane { get; set; }
        public XYZ EndFaceVectorFromCutPlane { get; set; }
        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }
        public double Bevel { get; set; }
        public double Inclination1 { get; set; }
        public double Inclination2 { get; set; }
        public double CutWidth { get; set; }
        public double CutLenght { get; set; }
        public double DepthOfConnectionEdgeToCutPositionSide { get; set; }
        public double CutCenterDistanceFromRightSide { get; set; }

        /// <summary>
        /// Every other property keeps its default (null or 0) until a caller sets it.
        /// </summary>
        public BirdMouthSimple(CutInfo cutInfo)
        {
            this.CutData = cutInfo;
        }

        public override string ToString()
        {
            return CutData.Type.ToString();
        }

        /// <summary>
        /// Doubles go through DoubleUtilities.IsDoublesEqual, so values that differ only by
        /// rounding still count as equal, while Position and Type must match exactly.
        /// </summary>
        public bool AreEqual(ICut other)
        {
            if (other is BirdMouthSimple)
            {
                BirdMouthSimple obj = other as BirdMouthSimple;
                return (Position == obj.Position
                    && Type == obj.Type
                    && DoubleUtilities.IsDoublesEqual(DistanceFromStart, obj.DistanceFromStart)
                    && DoubleUtilities.IsDoublesEqual(DistanceFromEnd, obj.DistanceFromEnd)
                    && DoubleUtilities.IsDoublesEqual(Bevel, obj.Bevel)
                    && DoubleUtilities.IsDoublesEqual(Inclination1, obj.Inclination1)
                    && DoubleUtilities.IsDoublesEqual(Inclination2, obj.Inclination2)
                    && DoubleUtilities.IsDoublesEqual(CutWidth, obj.CutWidth)
                    && DoubleUtilities.IsDoublesEqual(CutLenght, obj.CutLenght)
                    && DoubleUtilities.IsDoublesEqual(DepthOfConnectionEdgeToCutPositionSide, obj.DepthOfConnectionEdgeToCutPositionSide)
                    && DoubleUtilities.IsDoublesEqual(CutCenterDistanceFromRightSide, obj.CutCenterDistanceFromRightSide));
            }
            // Reached for null or for any other ICut type, because the type test above fails for
            // both.
            return false;
        }
    }
}
