/*
 * Holds the measured values and reference geometry of one mortise cut and compares two of them.
 * With no CutInfo attached, Type and Position fall back to private backing fields; otherwise they
 * read the CutInfo. Every setter writes both, so a cut can be filled before or after its CutInfo
 * is set. The planes, curves and Shape travel with the cut but do not take part in equality.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class MortiseCut : ICut
    {
        #region Properties

        private CutType _type;

        public CutInfo CutData { get; set; }

        public  CutType Type
        {
            // Example: with CutData null, setting Type to X stores X in _type. Once a CutInfo
            // whose Type is Y is assigned, the getter returns Y, not X.
            get => CutData==null ? _type: CutData.Type;
            set
            {
                if(CutData != null)CutData.Type = value;
                _type = value;
            } 
        }

        CutPosition _position;
        public CutPosition Position
        {
            get => CutData==null? _position :CutData.Position;
            set
            {
                if(CutData != null)CutData.Position = value;
                _position = value;
            } 
        }

        public double DistanceFromStart { get; set; }
        public double DistanceFromReferenceSide { get; set; }
        public double DistanceFromEnd { get; set; }
        public double CornerRadius { get; set; }
        public double CutDepth { get; set; }
        public double CutWidth { get; set; }
        public double CutLenght { get; set; }
        public double Angle { get; set; }
        
        public Plane CutPositionPlane { get; set; }
        public Plane LeftSidePlane { get; set; }
        public Plane RightSidePlane { get; set; }
        public Curve LengthCurve { get; set; }
        public Curve WidthCurve { get; set; }
        public XYZ InsertionPoint { get; set; }
        /// <summary>
        /// Only code in the same assembly can set DepthPoint.
        /// </summary>
        public XYZ DepthPoint { get; internal set; }
        
        public TenonShape Shape { get; set; }
        #endregion

        public MortiseCut(CutInfo cutInfo)
        {
            CutData = cutInfo;
        }

        /// <summary>
        /// Reads CutData directly, so unlike Type it throws a NullReferenceException when CutData
        /// is null.
        /// </summary>
        public override string ToString()
        {
            return CutData.Type.ToString();
        }

        public bool AreEqual(ICut other)
        {
            if (other is MortiseCut otherCut)
            {
                
                // Matches both points with PointUtils at a 0.0001 threshold and the eight doubles
                // through IsDoublesEqual. Evaluation stops at the first false.
                return Position == otherCut.Position &&
                       Type == otherCut.Type &&
                       PointUtils.IsTwoPointsEqualByDoubleComparison(InsertionPoint, otherCut.InsertionPoint, 0.0001) &&
                       PointUtils.IsTwoPointsEqualByDoubleComparison(DepthPoint, otherCut.DepthPoint, 0.0001) &&
                       DistanceFromStart.IsDoublesEqual(otherCut.DistanceFromStart)&&
                       DistanceFromEnd.IsDoublesEqual(otherCut.DistanceFromEnd)&&
                       DistanceFromReferenceSide.IsDoublesEqual(otherCut.DistanceFromReferenceSide)&&
                       CornerRadius.IsDoublesEqual(otherCut.CornerRadius)&&
                       CutDepth.IsDoublesEqual(otherCut.CutDepth)&&
                       CutWidth.IsDoublesEqual(otherCut.CutWidth)&&
                       CutLenght.IsDoublesEqual(otherCut.CutLenght)&&
                       Angle.IsDoublesEqual(otherCut.Angle);
                
            }

            return false;
        }
    }
}
