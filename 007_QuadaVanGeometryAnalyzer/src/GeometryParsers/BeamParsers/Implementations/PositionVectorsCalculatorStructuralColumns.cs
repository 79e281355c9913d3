/*
 * Takes a family instance's position vectors straight from the basis of its own transform: BasisX
 * gives Back, BasisY gives Bottom and BasisZ gives Right, with Front, Top and Left as their
 * negations. Other elements yield null, and the transform argument is ignored.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class PositionVectorsCalculatorStructuralColumns : IPositionVectorsCalculator
    {
        public PositionVectors Calculate(Element element, Autodesk.Revit.DB.Transform t)
        {
            var column = element as FamilyInstance;
            if (column != null)
            {
                var positionVectors = new PositionVectors();
                var es = column.GetTransform();
                positionVectors.Right = es.BasisZ;
                positionVectors.Left = positionVectors.Right.Negate();
                positionVectors.Bottom = es.BasisY;
                positionVectors.Top = positionVectors.Bottom.Negate();
                positionVectors.Back = es.BasisX;
                positionVectors.Front = positionVectors.Back.Negate();
                return positionVectors;
            }

            return null;
        }
    }
}
