using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BoundaryParser;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    /// <summary>
    /// Bounding faces parser: the beam's faces grouped by the bounding plane they bound.
    /// </summary>
    public class BoundingFacesParser : IBoundingFacesParser
    {
        /// <summary>
        /// When set, it gives the start (Left) and end (Right) bounding faces instead of the default search.
        /// </summary>
        public Func<Plane, BoundingPlanes, List<FaceInfo>, List<FaceInfo>> ExtractStartEndBoundingFaces { get; set; }

        public BoundingFaces Parse(PositionVectors pv, BoundingPlanes bp, List<FaceInfo> referenceData)
        {
            if (pv == null || bp == null || referenceData == null) return null;
            var boundaryParser = new BeamBoundaryParser(null, pv, Transform.Identity) { BP = bp };
            boundaryParser.CalculateBoundingFaces(referenceData);
            BoundingFaces bf = boundaryParser.BF;
            if (bf != null && ExtractStartEndBoundingFaces != null)
            {
                bf.LeftFaces = ExtractStartEndBoundingFaces(bp.Left, bp, referenceData) ?? new List<FaceInfo>();
                bf.RightFaces = ExtractStartEndBoundingFaces(bp.Right, bp, referenceData) ?? new List<FaceInfo>();
            }
            return bf;
        }
    }
}
