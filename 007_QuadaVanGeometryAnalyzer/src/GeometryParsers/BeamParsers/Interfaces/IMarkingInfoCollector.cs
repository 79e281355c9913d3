/*
 * Contract for computing a parsed beam's marking points; BeamsPositionAnalyzer caches the result
 * under the "Markings" key.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    public interface IMarkingInfoCollector
    {
        List<MarkingInfo> CalculateBeamMarkings(IParsedBeam beamM);
    }
}
