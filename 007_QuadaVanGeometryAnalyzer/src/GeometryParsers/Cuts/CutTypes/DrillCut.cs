/*
 * Describes a drilled hole: insertion and depth points, reference planes, diameter, radius,
 * countersink settings, depth, two cross measures and angles. Type and Position work whether or
 * not a CutInfo is attached, falling back to private fields when CutData is null. AreEqual
 * compares Position and the numeric measures with a tolerance; it does not look at Type, Radius,
 * the two text settings, the points or the planes.
 */
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class DrillCut : ICut
    {
        /// <summary>
        /// Backing values used only while CutData is null; the setters keep them current at all
        /// times.
        /// </summary>
        private CutType _type;
        private CutPosition _position;

        public CutInfo CutData { get; set; }
        /// <summary>
        /// A set writes both CutData (when present) and _type, so if CutData is later replaced with
        /// null the getter still returns the last value that was set.
        /// </summary>
        public CutType Type
        {
            get
            {
                if (CutData != null)
                    return CutData.Type;
                return _type;
            }
            set
            {
                if (CutData != null)
                    CutData.Type = value;
                _type = value;
            }
        }
        /// <summary>
        /// Text defaults that are in place before any caller assigns them; AreEqual never reads
        /// either string.
        /// </summary>
        public string CountersinkDepthType { get; set; } = "Without countersink";
        public string SplinterFree { get; set; } = "no";

        public XYZ InsertionPoint { get; set; }
        public XYZ DepthPoint { get; set; }
        public Plane CutPositionPlane { get; set; }

        public Plane crossMeasPlane1 { get; set; }
        public Plane crossMeasPlane2 { get; set; }
        /// <summary>
        /// Same two-way storage as Type: CutData wins when present, otherwise _position.
        /// </summary>
        public CutPosition Position

        {
            get
            {
                if (CutData != null)
                    return CutData.Position;
                return _position;
            }
            set
            {
                if (CutData != null)
                    CutData.Position = value;
                _position = value;
            }
        }
        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }

        public double Diameter { get; set; }
        public double Radius { get; set; }
        public double CountersinkDepth { get; set; }
        public double CountersinkDiam { get; set; }
        public double Depth { get; set; }
        public double CrossMeas1 { get; set; }
        public double CrossMeas2 { get; set; }
        public double Angle { get; set; }
        public double Bevel { get; set; }

        /// <summary>
        /// Two drills of different Type or Radius but with the same position and numbers are
        /// reported equal, because neither value is part of this comparison.
        /// </summary>
        public bool AreEqual(ICut other)
        {
            if (other is DrillCut)
            {
                DrillCut obj = other as DrillCut;
                return (Position == obj.Position
                    && DoubleUtilities.IsDoublesEqual(DistanceFromStart, obj.DistanceFromStart)
                    && DoubleUtilities.IsDoublesEqual(DistanceFromEnd, obj.DistanceFromEnd)
                    && DoubleUtilities.IsDoublesEqual(CrossMeas1, obj.CrossMeas1)
                    && DoubleUtilities.IsDoublesEqual(Angle, obj.Angle)
                    && DoubleUtilities.IsDoublesEqual(Bevel, obj.Bevel)
                    && DoubleUtilities.IsDoublesEqual(Diameter, obj.Diameter)
                    && DoubleUtilities.IsDoublesEqual(CountersinkDepth, obj.CountersinkDepth)
                    && DoubleUtilities.IsDoublesEqual(CountersinkDiam, obj.CountersinkDiam)
                    && DoubleUtilities.IsDoublesEqual(Depth, obj.Depth)
                    && DoubleUtilities.IsDoublesEqual(CrossMeas1, obj.CrossMeas1)
                    && DoubleUtilities.IsDoublesEqual(CrossMeas2, obj.CrossMeas2));
            }
            // Returned for null and for any ICut that is not a DrillCut.
            return false;
        }
    }
}
