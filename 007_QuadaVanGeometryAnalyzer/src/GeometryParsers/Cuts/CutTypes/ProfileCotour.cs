/*
 * Models a profile contour cut: a point, a reference edge and start-arch text, an arch count,
 * depths, heels, contour length, step and pitch. Type always reports CutType.ProfileCotour, and
 * Orientation and Position are plain fields that are kept apart from CutData. AreEqual compares
 * the enums, the strings, the count and Point exactly, and the doubles with a tolerance.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class ProfileCotour : ICut
    {
        public CutInfo CutData { get; set; }
        /// <summary>
        /// The getter is fixed to ProfileCotour; the setter only writes CutData.Type and throws
        /// when CutData is null.
        /// </summary>
        public CutType Type { get => CutType.ProfileCotour; set => CutData.Type = value; }
        /// <summary>
        /// A public field defaulting to Left; it is compared in AreEqual just like the property
        /// versions in the other cut types.
        /// </summary>
        public VectorDirection Orientation = VectorDirection.Left;
        public XYZ Point { get; set; }
        public string ReferenceEdge { get; set; }
        public string StartArch { get; set; }
        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }
        public int NumberArches { get; set; }
        public double StartingDepth { get; set; }
        public double EndDepth { get; set; }
        public double BeginHeel { get; set; }
        public double EndHeel { get; set; }
        public double OffsetDepth { get; set; }
        public double ContourLegth { get; set; }
        public double MiddleStep { get; set; }
        public double Pitch { get; set; }
        /// <summary>
        /// A field of its own, not tied to CutData.Position.
        /// </summary>
        public CutPosition Position;

        public override string ToString()
        {
            return Type.ToString();
        }

        /// <summary>
        /// The strings use the == operator, which compares them ordinally and case-sensitively, so
        /// two null ReferenceEdge values count as equal, while "A" and "a" do not.
        /// </summary>
        public bool AreEqual(ICut other)
        {
            if (other is ProfileCotour)
            {
                ProfileCotour obj = other as ProfileCotour;
                return (Position == obj.Position
                    && Type == obj.Type
                    && Orientation == obj.Orientation
                    && ReferenceEdge == obj.ReferenceEdge
                    && StartArch == obj.StartArch
                    && NumberArches == obj.NumberArches
                    && Point.IsTwoPointsEqualByDoubleComparison(obj.Point)
                    && DoubleUtilities.IsDoublesEqual(DistanceFromStart, obj.DistanceFromStart)
                    && DoubleUtilities.IsDoublesEqual(DistanceFromEnd, obj.DistanceFromEnd)
                    && DoubleUtilities.IsDoublesEqual(StartingDepth, obj.StartingDepth)
                    && DoubleUtilities.IsDoublesEqual(EndDepth, obj.EndDepth)
                    && DoubleUtilities.IsDoublesEqual(BeginHeel, obj.BeginHeel)
                    && DoubleUtilities.IsDoublesEqual(EndHeel, obj.EndHeel)
                    && DoubleUtilities.IsDoublesEqual(OffsetDepth, obj.OffsetDepth)
                    && DoubleUtilities.IsDoublesEqual(ContourLegth, obj.ContourLegth)
                    && DoubleUtilities.IsDoublesEqual(MiddleStep, obj.MiddleStep)
                    && DoubleUtilities.IsDoublesEqual(Pitch, obj.Pitch));
            }
            // Returned for null and for any ICut that is not a ProfileCotour.
            return false;
        }
    }
}
