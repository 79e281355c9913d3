/*
 * Wraps each input element in its own one-element group, keeping input order, so three elements
 * give three groups of one and an empty input gives an empty list.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ElementsGrouperEmpty : IElementsGrouper<Element>
    {
        public List<List<Element>> GroupElements(List<Element> items)
        {
            List<List<Element>> groupedElements = new List<List<Element>>();
            items.ForEach(e =>
            {
                groupedElements.Add(new List<Element> { e });
            });
            return groupedElements;
        }
    }
}
