/*
 * Models a tenon cut: a point and an opposite point, distances, angles and sizes, a reference side
 * that defaults to 1, and an orientation that defaults to Left. Type always reports
 * CutType.DovtailTenon, and Position is a plain field that is kept apart from CutData. AreEqual
 * compares the enums, the reference side, Point and the numeric measures with a tolerance;
 * PointOposite and CutData are not compared.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class DovtailTenon : ICut, IDovatailTenonBaseCut
    {
        public CutInfo CutData { get; set; }
        /// <summary>
        /// The getter ignores CutData and always returns DovtailTenon, so a value written through
        /// the setter changes only CutData.Type, and the setter throws if CutData is null.
        /// </summary>
        public CutType Type { get => CutType.DovtailTenon; set => CutData.Type = value; }
        /// <summary>
        /// A public field rather than a property, initialised to 1 and compared exactly in
        /// AreEqual.
        /// </summary>
        public int ReferenceSide = 1;
        public VectorDirection Orientation { get; set; } = VectorDirection.Left;

        public XYZ Point { get; set; }
        public XYZ PointOposite { get; set; }
        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }
        public double CrossMeas { get; set; }
        public double Angle { get; set; }
        public double Bevel { get; set; }
        public double Rotation { get; set; }
        public double Offset { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }
        public double Cone { get; set; }
        public double Depth { get; set; }
        public double MiddlePlane { get; set; }
        /// <summary>
        /// A field of its own, unlike the classes that route Position through CutData, so setting
        /// CutData does not change it.
        /// </summary>
        public CutPosition Position;

        public override string ToString()
        {
            return Type.ToString();
        }

        /// <summary>
        /// Type is constant here, so the Type comparison always holds between two instances, and
        /// the real tests are Position, ReferenceSide, Orientation, Point and the doubles.
        /// </summary>
        public bool AreEqual(ICut other)
        {
            if (other is DovtailTenon)
            {
                DovtailTenon obj = other as DovtailTenon;
                return (Position == obj.Position
                    && Type == obj.Type
                    && ReferenceSide == obj.ReferenceSide
                    && Orientation == obj.Orientation
                    && Point.IsTwoPointsEqualByDoubleComparison(obj.Point)
                    && DoubleUtilities.IsDoublesEqual(DistanceFromStart, obj.DistanceFromStart)
                    && DoubleUtilities.IsDoublesEqual(DistanceFromEnd, obj.DistanceFromEnd)
                    && DoubleUtilities.IsDoublesEqual(CrossMeas, obj.CrossMeas)
                    && DoubleUtilities.IsDoublesEqual(Angle, obj.Angle)
                    && DoubleUtilities.IsDoublesEqual(Bevel, obj.Bevel)
                    && DoubleUtilities.IsDoublesEqual(Rotation, obj.Rotation)
                    && DoubleUtilities.IsDoublesEqual(Offset, obj.Offset)
                    && DoubleUtilities.IsDoublesEqual(Length, obj.Length)
                    && DoubleUtilities.IsDoublesEqual(Width, obj.Width)
                    && DoubleUtilities.IsDoublesEqual(Cone, obj.Cone)
                    && DoubleUtilities.IsDoublesEqual(Depth, obj.Depth)
                    && DoubleUtilities.IsDoublesEqual(MiddlePlane, obj.MiddlePlane));
            }
            // Returned for null and for any ICut that is not a DovtailTenon.
            return false;
        }
    }
}
