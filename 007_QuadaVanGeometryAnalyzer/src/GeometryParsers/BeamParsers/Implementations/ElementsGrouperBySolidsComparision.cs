/*
 * Satisfies the element-grouper contract without grouping anything: GroupElements ignores its
 * input and always returns null, never a list.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ElementsGrouperBySolidsComparision : IElementsGrouper<Element>
    {
        public List<List<Element>> GroupElements(List<Element> items)
        {

            return null;
        }
    }
}
