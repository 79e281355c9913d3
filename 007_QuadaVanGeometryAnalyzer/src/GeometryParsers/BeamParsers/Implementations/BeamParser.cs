/*
 * Turns a Revit beam element and a transform into a full parsed beam, with each stage feeding the
 * next. The stages run in order: position vectors, faces of the visible solids, bounding planes,
 * bounding faces and precollected cuts. The position-vector calculator is picked per element by a
 * provider. A null position-vector result, an empty face list or null bounding planes stops the
 * chain, and the method returns null. Every collaborator is a settable property, so all of them
 * must be assigned before Parse is called.
 */
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class BeamParser:IBeamParser
    {
        #region Interface Implemented Members
        public IValueProvider<Element, IPositionVectorsCalculator> PositionVectorsCalculatorProvider { get; set; }
        public ISolidExtractor SolidsExtractor { get; set; }
        public IFaceCollector<FaceInfo, List<Solid>> BeamFacesCollector { get; set; }
        public IBoundingPlanesParser BoundaryPlanesParser { get; set; }
        public IBoundingFacesParser BoundaryFacesParser { get; set; }
        public ICutsPrecollector InitialCutsCollector { get; set; }
        public IMarkingInfoCollector MarkingCollector { get; set; }
        #endregion
        public IParsedBeam Parse(Element beam, Transform t)
        {
            PositionVectors positionVectors = PositionVectorsCalculatorProvider.Provide(beam).Calculate(beam, t);
            if (positionVectors != null)
            {
                List<Solid> solids = SolidsExtractor.Get(beam, t, SolidUtilities.GetVisibleSolids);
                List<FaceInfo> allFaces = BeamFacesCollector.CollectFaces(solids);
                if (!CollectionUtils.IsNullOrEmptyIList(allFaces))
                {
                    BoundingPlanes bp = BoundaryPlanesParser.Parse(positionVectors, allFaces, t);
                    if (bp != null)
                    {
                        List<Solid> origSolids = SolidsExtractor.Get(beam, t, SolidUtilities.GetOriginalGeometryForFamilyInstance);
                        List<FaceInfo> allFacesOriginal = BeamFacesCollector.CollectFaces(origSolids);
                        // A face counts as a bounding face if it matches, by point comparison, a
                        // face of the element's original family-instance geometry, or if it lies
                        // on one of the bounding side planes. Both solid extractions use the same
                        // transform, so the comparison happens in one coordinate frame.
                        List<FaceInfo> bpFaces = allFaces.FindAll(x =>
                                allFacesOriginal.Any(f => f.F.IsOnFaceByPointDoubleCompare(x.F)) || bp.FaceIsOnSidePlane(x));
                        BoundingFaces boundingFaces = BoundaryFacesParser.Parse(positionVectors, bp, bpFaces);
                        // Cuts are collected from all visible faces, not only the bounding ones,
                        // so that faces outside bpFaces can still become cuts.
                        List<CutInfo> cutsPrecollected = InitialCutsCollector.CollectPossibleCuts(positionVectors, bp, boundingFaces, allFaces);

                        var parsedBeam = new ParsedBeam { Beam = beam, T = t, PV = positionVectors, BP = bp, BF = boundingFaces, Faces = allFaces, Cuts = cutsPrecollected };
                        // Each cut gets a back-reference to the beam it belongs to. This can only
                        // happen after the ParsedBeam exists, which is why it follows
                        // construction.
                        cutsPrecollected.ForEach(c => c.HostSolidData = parsedBeam);
                        return parsedBeam;
                    }
                }
            }
            // Reached when any stage yields nothing. Callers get null rather than a partly filled
            // beam.
            return null;
        }
    }
}
