using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Elements grouper interface.
    /// </summary>
    /// <typeparam name="T">Element type.</typeparam>
    public interface IElementsGrouper<T>
    {
        /// <summary>
        /// Groups collection into subcollections.
        /// </summary>
        /// <param name="items">Collection.</param>
        /// <returns>Collection of subcollctions.</returns>
        List<List<T>> GroupElements(List<T> items);
        
    }
}
