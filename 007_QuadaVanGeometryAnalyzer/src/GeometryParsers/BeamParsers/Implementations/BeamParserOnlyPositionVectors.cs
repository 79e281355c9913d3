/*
 * Builds a parsed beam from position vectors alone, with no solid extraction or face collection.
 * It creates six bounding planes directly from the location line and the vectors. If the
 * calculator returns null, the result is null; otherwise a beam is always returned, carrying only
 * Beam, T, PV and BP.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class BeamParserOnlyPositionVectors : IBeamParser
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
                ParsedBeam parsedBeam = new ParsedBeam { Beam = beam, T = t, PV = positionVectors };
                // The location line endpoints are read through the IParsedBeam cast. PV has
                // already been assigned at this point, before LC_by_Solids is read.
                var (Start_P, End_P) = (CurveUtils.GetEndPoint(((IParsedBeam)parsedBeam).LC_by_Solids, 0), CurveUtils.GetEndPoint(((IParsedBeam)parsedBeam).LC_by_Solids, 1));
                XYZ directionLocation = Start_P.GetVector(End_P);
                XYZ midPointLocation = PointUtils.GetMeanPoint(new List<XYZ>() { Start_P, End_P });
                // The end planes sit at the line's endpoints, each facing outward along the line:
                // the start plane uses the negated direction. The Front, Back, Bottom and Top
                // planes all pass through the midpoint of the location line. They therefore run
                // through the beam's centre, not along its outer surfaces.
                BoundingPlanes boundingPlanes = new BoundingPlanes
                {
                    Left = PlaneUtils.NewPlane(directionLocation.Negate(), Start_P),
                    Right = PlaneUtils.NewPlane(directionLocation, End_P),
                    Front = PlaneUtils.NewPlane(positionVectors.Front, midPointLocation),
                    Back = PlaneUtils.NewPlane(positionVectors.Back, midPointLocation),
                    Bottom = PlaneUtils.NewPlane(positionVectors.Bottom, midPointLocation),
                    Top = PlaneUtils.NewPlane(positionVectors.Top, midPointLocation)
                };
                ((IParsedBeam)parsedBeam).BP = boundingPlanes;
                // The returned beam has no Faces, BF or Cuts set.
                return parsedBeam;
            }
            // The only null path: the position-vector calculator gave nothing.
            return null;
        }


    }
}
