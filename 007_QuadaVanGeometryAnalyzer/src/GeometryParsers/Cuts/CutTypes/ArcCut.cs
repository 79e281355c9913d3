/*
 * Holds the measurements of one arc cut and compares two of them field by field. Position reads
 * and writes the wrapped CutInfo. Type is a separate property that starts as ArcCut and is never
 * copied to or from that CutInfo.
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
    public  class ArcCut : ICut
    {
        #region Properties

        /// <summary>
        /// Forwards to CutData, so it throws a NullReferenceException while CutData is null. Any
        /// cuts sharing one CutInfo all see a change made here.
        /// </summary>
        public Enums.CutPosition Position
        {
            get => CutData.Position;
            set => CutData.Position = value;
        }

        public CutType Type { get; set; } = CutType.ArcCut;

        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }

        public double CutDepth { get; set; }
        public double CutLenght { get; set; }

        public Plane CutPositionPlane { get; set; }
        public XYZ InsertionPoint { get; set; }
        public XYZ DepthPoint { get; set; }
       
        #endregion

        /// <summary>
        /// Stores the CutInfo without checking it; a null argument only fails later, when Position
        /// or ToString is used.
        /// </summary>
        public ArcCut(CutInfo cutInfo)
        {
            CutData = cutInfo;
        }

        /// <summary>
        /// Prints CutData.Type, not the Type property, so the two can differ once either one is
        /// reassigned.
        /// </summary>
        public override string ToString()
        {
            return CutData.Type.ToString();
        }

        public bool AreEqual(ICut other)
        {
            if (other is ArcCut otherCut)
            {
                
                // Evaluation stops at the first mismatch. CutLenght, CutPositionPlane and both
                // points take no part, so two cuts that differ only there count as equal.
                return Position == otherCut.Position &&
                       Type == otherCut.Type &&
                       DistanceFromStart.IsDoublesEqual(otherCut.DistanceFromStart)&&             
                       DistanceFromEnd.IsDoublesEqual(otherCut.DistanceFromEnd)&&
                       CutDepth.IsDoublesEqual(otherCut.CutDepth);
            }

            return false;
        }

        public CutInfo CutData { get; set; }
    }
}
