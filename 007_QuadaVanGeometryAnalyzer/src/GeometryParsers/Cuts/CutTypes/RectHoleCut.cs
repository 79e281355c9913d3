/*
 * Holds the dimensions, planes and outline of one rectangular hole cut and compares two of them.
 * Position is a view of the wrapped CutInfo. Type is a separate auto-property that starts at its
 * enum default and is never copied to or from the CutInfo. The curves, planes and
 * OpeningLoopOnPositionPlane travel with the cut but are not compared.
 */
using System;
using System.Collections.Generic;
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
    public class RectHoleCut : ICut
    {
        #region Properties
        public CutType Type { get; set; }
        public Enums.CutPosition Position
        {
            get => CutData.Position;
            set => CutData.Position = value;
        }

        public double DistanceFromStart { get; set; }
        public double DistanceFromReferenceSide { get; set; }
        public double DistanceFromEnd { get; set; }
        public double CutDepth { get; set; }
        public double CutWidth { get; set; }
        public double CutLenght { get; set; }
        public double Angle { get; set; }
        public double Bevel { get; set; }
        public double  Rotation{ get; set; }
        public Plane CutPositionPlane { get; set; }
        public Plane LeftSidePlane { get; set; }
        public Plane RightSidePlane { get; set; }
        public Curve LengthCurve { get; set; }
        public Curve WidthCurve { get; set; }
        
        /// <summary>
        /// Has no initializer, so the list stays null until a caller assigns it.
        /// </summary>
        public List<Curve> OpeningLoopOnPositionPlane { get; set; }
        public XYZ InsertionPoint { get; set; }
        /// <summary>
        /// Only code in the same assembly can set DepthPoint.
        /// </summary>
        public XYZ DepthPoint { get; internal set; }
      
        #endregion
      
        /// <summary>
        /// Stores the CutInfo that Position and ToString read from; Type is not taken from it.
        /// </summary>
        public RectHoleCut(CutInfo cutInfo)
        {
            CutData = cutInfo;
        }

        /// <summary>
        /// Prints CutData.Type, which can differ from the Type property because the two are not
        /// linked.
        /// </summary>
        public override string ToString()
        {
            return CutData.Type.ToString();
        }

        public bool AreEqual(ICut other)
        {
            if (other is RectHoleCut otherCut)
            {
               
                // Position reads CutData on both sides and throws if either is null. Both points
                // use PointUtils at a 0.0001 threshold, and the nine doubles use IsDoublesEqual.
                return Position == otherCut.Position &&
                       Type == otherCut.Type &&
                       PointUtils.IsTwoPointsEqualByDoubleComparison(InsertionPoint, otherCut.InsertionPoint, 0.0001) &&
                       PointUtils.IsTwoPointsEqualByDoubleComparison(DepthPoint, otherCut.DepthPoint, 0.0001) &&
                       DistanceFromStart.IsDoublesEqual(otherCut.DistanceFromStart)&&
                       DistanceFromEnd.IsDoublesEqual(otherCut.DistanceFromEnd)&&
                       DistanceFromReferenceSide.IsDoublesEqual(otherCut.DistanceFromReferenceSide)&&
                       CutDepth.IsDoublesEqual(otherCut.CutDepth)&&
                       CutWidth.IsDoublesEqual(otherCut.CutWidth)&&
                       CutLenght.IsDoublesEqual(otherCut.CutLenght)&&
                       Angle.IsDoublesEqual(otherCut.Angle)&&
                       Bevel.IsDoublesEqual(otherCut.Bevel) &&
                       Rotation.IsDoublesEqual(otherCut.Rotation);
            }

            return false;
        }

        public CutInfo CutData { get; set; }
    }
}
