/*
 * Holds a ContourCut's distances and profile curves. Unlike most cut classes here, Position is its
 * own field rather than a view of the CutInfo.
 */
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public class ContourCut : ICut
    {
        #region Properties

        public int ReferenceSide = 1;
        public CutPosition Position;
        public CutInfo CutData { get; set; }

        /// <summary>
        /// Reads CutData, which no constructor sets, so Type and ToString throw until CutData is
        /// assigned.
        /// </summary>
        public CutType Type
        {
            get => CutData.Type;
            set => CutData.Type = value;
        }

        public double DistanceFromStart { get; set; }
        public double DistanceFromEnd { get; set; }
        public List<Curve> ProfileCurves { get; set; }
        #endregion

        public override string ToString()
        {
            return Type.ToString();
        }

        /// <summary>
        /// Always false, even for the same instance, so every ContourCut counts as distinct to
        /// callers of AreEqual.
        /// </summary>
        public bool AreEqual(ICut other)
        {
            return false;
        }
    }
}
