/*
 * Holds the parameters of one DovtailMortise cut and compares two of them. There is no
 * constructor, so CutData stays null until a caller assigns it. Position, ReferenceSide,
 * SplinterFree and ReferenceEdge are public fields with values of their own. The Type setter is
 * the only member that touches CutData.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class DovtailMortise : ICut
    {
        #region Properties

        public CutPosition Position;
        /// <summary>
        /// Defaults to 1, and SplinterFree defaults to "No"; AreEqual compares both defaults.
        /// </summary>
        public int ReferenceSide = 1;

        public string SplinterFree = "No";
        public ReferenceEnumerationType ReferenceEdge;
        public CutInfo CutData { get; set; }

        /// <summary>
        /// The getter always returns DovtailMortise, whatever was set. The setter only writes
        /// CutData.Type and throws while CutData is null. ToString therefore always prints
        /// DovtailMortise.
        /// </summary>
        public CutType Type
        {
            get => CutType.DovtailMortise;
            set => CutData.Type = value;
        }

        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }
        public double CrossMeas { get; set; }
        public double CrossMeas2 { get; set; }
        public double Angle { get; set; }
        public double Bevel { get; set; }
        public double Rotation { get; set; }
        public double Offset { get; set; }
        public double CutLength { get; set; }
        public double CutWidth { get; set; }
        public double Cone { get; set; }
        public double AddDepth { get; set; }
        public double CutDepth { get; set; }
        public double MiddlePlane { get; set; }
        #endregion

        public override string ToString()
        {
            return Type.ToString();
        }

        public bool AreEqual(ICut other)
        {
            if (other is DovtailMortise otherCut)
            {
                // Compares the four fields and Type by value, with SplinterFree using ordinal
                // string equality. Then it checks all fourteen doubles through IsDoublesEqual,
                // stopping at the first mismatch. Because Type is fixed, the Type check holds for
                // any two instances, and CutData itself is not compared.
                return Position == otherCut.Position &&
                       Type == otherCut.Type &&
                       ReferenceSide == otherCut.ReferenceSide && 
                       SplinterFree == otherCut.SplinterFree &&
                       ReferenceEdge == otherCut.ReferenceEdge &&
                       DistanceFromStart.IsDoublesEqual(otherCut.DistanceFromStart) &&
                       DistanceFromEnd.IsDoublesEqual(otherCut.DistanceFromEnd) &&
                       CrossMeas.IsDoublesEqual( otherCut.CrossMeas) &&
                       CrossMeas2.IsDoublesEqual( otherCut.CrossMeas2) &&
                       Angle.IsDoublesEqual( otherCut.Angle) &&
                       Bevel.IsDoublesEqual( otherCut.Bevel) &&
                       Rotation.IsDoublesEqual( otherCut.Rotation) &&
                       Offset.IsDoublesEqual( otherCut.Offset) &&
                       CutLength.IsDoublesEqual( otherCut.CutLength) &&
                       CutWidth.IsDoublesEqual( otherCut.CutWidth) &&
                       Cone.IsDoublesEqual( otherCut.Cone) &&
                       AddDepth.IsDoublesEqual( otherCut.AddDepth) &&
                       CutDepth.IsDoublesEqual( otherCut.CutDepth) &&
                       MiddlePlane.IsDoublesEqual( otherCut.MiddlePlane);
            }

            return false;
        }
    }
}
