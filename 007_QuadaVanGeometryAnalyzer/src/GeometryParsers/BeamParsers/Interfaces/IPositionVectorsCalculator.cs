using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Position vectors calculator.
    /// </summary>
    public interface IPositionVectorsCalculator
    {
        /// <summary>
        /// Calculates position vectors.
        /// </summary>
        /// <param name="element">Element to calculate by.</param>
        /// <param name="t">Tranform.</param>
        /// <returns>Calculated position vectors.</returns>
        PositionVectors Calculate(Element element, Transform t);

    }
}
