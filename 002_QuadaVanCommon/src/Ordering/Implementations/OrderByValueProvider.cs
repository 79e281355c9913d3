/*
 * Base ordering that sorts elements by the text of whatever ValueProvider returns; subclasses set
 * Name, Guid and ValueProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Common.Ordering.Interfaces;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Ordering.Implementations
{
    public class OrderByValueProvider : IOrderBy<List<Element>>
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public List<Element> Order(List<Element> items)
        {
            if (items == null) return null;
            // Null values sort as "" and so come first. Comparison is on strings, so "10" sorts
            // before "9". ValueProvider must be set before a non-null list is passed.
            return items.OrderBy(x => ValueProvider.Provide(x)?.ToString() ?? "").ToList();
        }

        public IValueProvider<Element, object> ValueProvider { get; set; }
    }
}
