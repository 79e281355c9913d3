using System.Collections.Generic;
using Autodesk.Revit.DB;
using System;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Solid extractor.
    /// </summary>
    public interface ISolidExtractor
    {
        /// <summary>
        /// Gets solid collection from geometry element.
        /// </summary>
        /// <param name="e">Element to extract from.</param>
        /// <param name="t">Transform.</param>
        /// <param name="solidExtractor">Extractor function.</param>
        /// <returns>Collection of solids.</returns>
        List<Solid> Get(Element e,
            Transform t,
            Func<Element, Transform, List<Solid>> solidExtractor);
    }
}
