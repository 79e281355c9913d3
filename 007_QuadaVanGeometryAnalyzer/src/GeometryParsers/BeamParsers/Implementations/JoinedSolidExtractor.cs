/*
 * Merges an element's solids into one: the supplied delegate produces the solids for the element
 * and transform, solids with zero or negative volume are dropped, and the rest are combined by
 * successive Revit boolean unions. The result holds one solid, or none when the element or
 * delegate is null or no solid has positive volume.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class JoinedSolidExtractor : ISolidExtractor
    {
        public List<Solid> Get(Element e, Autodesk.Revit.DB.Transform t, Func<Element, Autodesk.Revit.DB.Transform, List<Solid>> solidExtractor)
        {
            var solids = new List<Solid>();
            if (e != null && solidExtractor != null)
            {
                var allSolids = solidExtractor(e, t);
                if (allSolids.IsNullOrEmptyIList()) return solids;
                allSolids?.RemoveAll(x => x.Volume.IsLessOrEqual(0));
                if (allSolids.Count == 0) return solids;
                var resultSolid = allSolids[0];
                // Solids A, B and C are folded left to right: (A union B) union C.
                for (int i = 1; i < allSolids.Count; ++i)
                {
                    resultSolid = BooleanOperationsUtils.ExecuteBooleanOperation(resultSolid, allSolids[i], BooleanOperationsType.Union);
                }
                solids.Add(resultSolid);
            }
            return solids;
        }
    }
}
