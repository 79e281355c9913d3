/*
 * Builds a beam parser that reads a beam only through its bounding planes. It wires in a
 * position-vector calculator chosen by element kind, a joined-solid extractor, a face collector, a
 * boundary-plane parser and a marking collector. Each Construct call creates a new parser with its
 * own new collaborators, so returned parsers share no state.
 */
using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Repository.Data.Factory.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers
{
    public class BeamParserOnlyBoundigPlanesProvider : IFactory<IBeamParser>
    {
        public IBeamParser Construct()
        {
            // The two predicates are exact complements. A DirectShape goes to
            // PositionVectorsCalculatorForDirectShape, and every other element goes to
            // BeamPositionVectorsCalculator. For any element exactly one of the two predicates is
            // true, so the order of the two entries in the list cannot change which calculator
            // fits.
            return new BeamParserOnlyBoundingPlanes
            {
                PositionVectorsCalculatorProvider = new PositionVectorsCalculatorsProvider(
                    new List<Tuple<Func<Element, bool>, IPositionVectorsCalculator>>()
                    {
                        new Tuple<Func<Element, bool>, IPositionVectorsCalculator>(element => !(element is DirectShape), new BeamPositionVectorsCalculator()),
                        new Tuple<Func<Element, bool>, IPositionVectorsCalculator>(element => element is DirectShape, new PositionVectorsCalculatorForDirectShape())
                    }),
                SolidsExtractor = new JoinedSolidExtractor(),
                BeamFacesCollector = new SimpleFaceInfoCollectorFromSolids(),
                BoundaryPlanesParser = new BoundingPlanesParser(),
                MarkingCollector = new Implementations.MarkingInfoCollectors.MarkingInfoCollectorByBoundaryPlanes(null)

            };
        }
    }
}
