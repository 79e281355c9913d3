/*
 * Records a beam as connected to beamM when a point query at one end of its solid-based curve
 * returns structural framing instances that are all beamM. Each endpoint is queried through
 * FilteredElementCollectorUtils with a 0.01 tolerance and a list holding beamM's id, and the
 * result is narrowed to OST_StructuralFraming. The start point is tried first. A match there skips
 * the end query, so a beam is added at most once, and it is added with no cut position.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ConnectedParsedBeamsCollectorByBoundingBox : IConnectedParsedBeamsCollector
    {
        public List<ConnectedParsedBeamInfo> CollectConnectedBeams(IParsedBeam beamM, List<IParsedBeam> otherBeams)
        {
            List<ConnectedParsedBeamInfo> connectedBeams = new List<ConnectedParsedBeamInfo>();

            foreach (IParsedBeam otherBeam in otherBeams)
            {
                if (otherBeam.Beam.UniqueId == beamM.Beam.UniqueId)
                {
                    continue;
                }
                
                XYZ otherBeamStartPoint = otherBeam.LC_by_Solids.GetEndPoint(0);
                XYZ otherBeamEndPoint = otherBeam.LC_by_Solids.GetEndPoint(1);

                // If this query returns nothing, or any framing other than beamM, the start does
                // not count and the end is checked next.
                List<FamilyInstance> fisStart = FilteredElementCollectorUtils.GetFilteredElementCollectorByPointContains(beamM.Beam.Document, otherBeamStartPoint, 0.01, new List<ElementId> { beamM.Beam.Id })
                    .OfCategory(BuiltInCategory.OST_StructuralFraming).Cast<FamilyInstance>().ToList();

                if (!fisStart.IsNullOrEmptyIList())
                {
                    // All on a non-empty list means beamM is the only framing instance found at
                    // this point; a result holding beamM plus a third beam fails.
                    if (fisStart.All(x => x.UniqueId == beamM.Beam.UniqueId))
                    {
                        connectedBeams.Add(new ConnectedParsedBeamInfo(otherBeam));

                        // Skipping the end query keeps the beam from being added twice when both
                        // ends qualify.
                        continue;
                    }
                }


                List<FamilyInstance> fisEnd = FilteredElementCollectorUtils.GetFilteredElementCollectorByPointContains(beamM.Beam.Document, otherBeamEndPoint, 0.01, new List<ElementId> { beamM.Beam.Id })
                    .OfCategory(BuiltInCategory.OST_StructuralFraming).Cast<FamilyInstance>().ToList();

                if (!fisEnd.IsNullOrEmptyIList())
                {
                    if (fisEnd.All(x => x.UniqueId == beamM.Beam.UniqueId))
                    {
                        connectedBeams.Add(new ConnectedParsedBeamInfo(otherBeam));
                    }
                }
            }

            return connectedBeams;
        }
    }
}
