/*
 * Returns the Cuts list as it stands and ignores every argument, so results depend only on what
 * was put into Cuts. By default the list is empty, and callers receive the same instance on each
 * call.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class CutsPrecollectorEmpty : ICutsPrecollector
    {
        public List<CutInfo> Cuts { get; set; } = new List<CutInfo>();

        public List<CutInfo> CollectPossibleCuts(PositionVectors pv, BoundingPlanes bp, BoundingFaces bf, List<FaceInfo> allFacesCur)
        {            
            return Cuts;
        }
    }
}
