/*
 * Holds the parameters of one tenon, including Shape, Orientation, Point and PointOposite, and
 * compares two of them. No constructor sets CutData, so it stays null until assigned. Position and
 * ReferenceSide are fields of their own rather than views of the CutInfo.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class Tenon : ICut, IDovatailTenonBaseCut
    {
        #region Properties

        public VectorDirection Orientation { get; set; } = VectorDirection.Length;
        /// <summary>
        /// Defaults to Round. Shape does not affect Type, which stays RoundedTenon for every shape.
        /// </summary>
        public TenonShape Shape { get; set; } = TenonShape.Round;
        public CutPosition Position;
        public int ReferenceSide = 1;
        public CutInfo CutData { get; set; }

        public CutType Type
        {
            // Constant getter; the setter only writes CutData.Type and throws while CutData is
            // null.
            get => CutType.RoundedTenon;
            set => CutData.Type = value;
        }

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
        public double Radius { get; set; }
        public double Depth { get; set; }
        #endregion

        public override string ToString()
        {
            return Type.ToString();
        }

        public bool AreEqual(ICut other)
        {
            if (other is Tenon otherCut)
            {

                // Checks Shape and Orientation as enums, Point with PointUtils at a 0.0001
                // threshold, and Radius and the other doubles through IsDoublesEqual. PointOposite
                // and ReferenceSide take no part.
                return Position == otherCut.Position &&
                       Type == otherCut.Type &&
                       Orientation == otherCut.Orientation &&
                       Shape == otherCut.Shape &&
                       PointUtils.IsTwoPointsEqualByDoubleComparison(Point, otherCut.Point, 0.0001) &&
                       DistanceFromStart.IsDoublesEqual(otherCut.DistanceFromStart) &&
                       DistanceFromEnd.IsDoublesEqual(otherCut.DistanceFromEnd) &&
                       CrossMeas.IsDoublesEqual(otherCut.CrossMeas) &&
                       Angle.IsDoublesEqual(otherCut.Angle) &&
                       Bevel.IsDoublesEqual(otherCut.Bevel) &&
                       Rotation.IsDoublesEqual(otherCut.Rotation) &&
                       Offset.IsDoublesEqual(otherCut.Offset) &&
                       Length.IsDoublesEqual(otherCut.Length) &&
                       Width.IsDoublesEqual(otherCut.Width) &&
                       Radius.IsDoublesEqual(otherCut.Radius) &&
                       Depth.IsDoublesEqual(otherCut.Depth);
            }

            return false;
        }
    }
}
