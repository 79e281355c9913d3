/*
 * Contract for a parser that holds a document, a transform and position vectors. It fills bounding
 * planes and bounding faces from a list of faces, and CalculateBoundingPlanes takes an optional
 * location line that defaults to null.
 */
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BoundaryParser
{
    public interface ISolidBoundaryParser
    {
        Document Doc { get; set; }
        Transform T { get; set; }
        PositionVectors PV { get; set; }
        BoundingPlanes BP { get; set; }
        BoundingFaces BF { get; set; }
        void CalculateBoundingPlanes(List<FaceInfo> facesAll, Line locationLine = null);
        void CalculateBoundingFaces(List<FaceInfo> facesAll);
    }
}
