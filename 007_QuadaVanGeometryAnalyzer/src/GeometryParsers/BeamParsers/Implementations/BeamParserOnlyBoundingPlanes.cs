/*
 * Runs the same first stages as the full beam parser: position vectors, visible-solid faces, then
 * bounding planes from those faces. It stops there, so the result carries no bounding faces and no
 * cuts. Null position vectors, an empty face list or null bounding planes make Parse return null.
 * The original-geometry comparison and the cut collection are not run, and this is the only
 * difference in behaviour from the full parser.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class BeamParserOnlyBoundingPlanes : IBeamParser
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
                    BoundingPlanes boundingPlanes = BoundaryPlanesParser.Parse(positionVectors, allFaces, t);
                    if (boundingPlanes != null)
                    {
                        // BF and Cuts are left unset on this result. Code that reads them from a
                        // beam built here must expect them to be unset.
                        return new ParsedBeam { Beam = beam, T = t, PV = positionVectors, BP = boundingPlanes, Faces = allFaces };

                    }                   
                }
            }
            // Returned when position vectors are null, no faces were collected, or bounding planes
            // could not be parsed.
            return null;
        }


    }
}
