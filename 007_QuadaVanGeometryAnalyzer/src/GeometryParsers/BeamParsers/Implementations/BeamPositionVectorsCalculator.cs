/*
 * Derives six direction vectors for a family instance: Back is its facing orientation, Right its
 * hand orientation, Bottom their normalized cross product, and Front, Left and Top their
 * negations. Other elements yield null, and the transform argument is unused.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry;
using Autodesk.Revit.DB;
using System;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class BeamPositionVectorsCalculator : IPositionVectorsCalculator
    {
        public PositionVectors Calculate(Element element, Autodesk.Revit.DB.Transform t)
        {
            var beam = element as FamilyInstance;
            if (beam != null)
            {
                var positionVectors = new PositionVectors();
                positionVectors.Back = beam.FacingOrientation;
                positionVectors.Front = positionVectors.Back.Negate();
                positionVectors.Right = beam.HandOrientation;
                positionVectors.Left = positionVectors.Right.Negate();
                // Example: facing (0,1,0) and hand (1,0,0) give (0,0,-1), so Bottom points down
                // and Top points up.
                positionVectors.Bottom = beam.FacingOrientation.CrossProduct(beam.HandOrientation).Normalize();
                positionVectors.Top = positionVectors.Bottom.Negate();

                return positionVectors;
            }

            return null;
        }
    }
}
