/*
 * Passes elements whose name starts with any of the given prefixes, ignoring case. An optional
 * ElementCaster can turn the element into another element before its name is read.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    /// <summary>
    /// Tikrina ar vardas prasideda kažkuo iš pateikto
    /// </summary>
    public class ElementNameStartWithFilter : IFilter<Element>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Prefixes to test; the list is held as given, not copied.
        /// </summary>
        List<string> _allowedNames { get; set; }

        public IValueProvider<Element, Element> ElementCaster { get; set; }

        public ElementNameStartWithFilter(List<string> allowedNames)
        {
            // A null or empty list is rejected at construction.
            if (allowedNames.IsNullOrEmptyIList())
                throw new ArgumentNullException("allowedNames");

            _allowedNames = allowedNames;
        }

        public bool Belongs(Element item)
        {
            try
            {
                // If the caster is unset or returns null, the original item is used. The prefix
                // test lowercases both sides, so "Beam" matches "beam-200"; an empty prefix
                // matches every name. Any exception, such as a null name, makes the element fail.
                var e = ElementCaster?.Provide(item) ?? item;
                // Casting for example framing to family instances

                return _allowedNames.Any(x => e.Name.ToLower().StartsWith(x.ToLower()));
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
