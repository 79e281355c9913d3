using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Collects faces interface.
    /// </summary>
    /// <typeparam name="T">Type, representing face.</typeparam>
    /// <typeparam name="TFrom">Type to collect from.</typeparam>
    public interface IFaceCollector<T, TFrom>
    {
        /// <summary>
        /// Collects faces.
        /// </summary>
        /// <param name="element">Entity to collect from.</param>
        /// <returns>Collection of faces.</returns>
        List<T> CollectFaces(TFrom element);
    }

}
