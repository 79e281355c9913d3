/*
 * Picks a position-vectors calculator for an element from an ordered list of predicate and
 * calculator pairs given to the constructor, which rejects a null list with ArgumentNullException;
 * when no predicate matches, a new beam calculator is returned.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class PositionVectorsCalculatorsProvider: IValueProvider<Element, IPositionVectorsCalculator>
    {
        private List<Tuple<Func<Element, bool>, IPositionVectorsCalculator>> _positionVectorsParsers = new List<Tuple<Func<Element, bool>, IPositionVectorsCalculator>>();
        public PositionVectorsCalculatorsProvider(List<Tuple<Func<Element, bool>, IPositionVectorsCalculator>> positionVectorsParsers)
        {
            if (positionVectorsParsers == null)
                throw new ArgumentNullException();
            _positionVectorsParsers = positionVectorsParsers;
        }
        public IPositionVectorsCalculator Provide(Element item)
        {
            // Predicates run in list order and the first true one wins, so earlier entries take
            // precedence over later overlapping ones.
            var parser = _positionVectorsParsers.Find(x => x.Item1(item));
            if (parser != null) return parser.Item2;
            return new BeamPositionVectorsCalculator();
        }
    }
}
