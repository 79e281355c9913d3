/*
 * Keeps only the first element seen for each key built by
 * ElementCategoryFamilyAssemblyGroupKeyProvider. The keys seen so far stay in the filter between
 * calls, so results depend on call order. Reset must be called before a new pass over elements, or
 * elements seen earlier will be rejected.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Implementations.ElementUniqueIds;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    /// <summary>
    /// Removes elements which create same category, family and type
    /// </summary>
    public class DistinctElementFilter : IFilter<Element>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Keys of elements already passed; Belongs adds to this set and Reset replaces it.
        /// </summary>
        private HashSet<string> _seenKeys = new HashSet<string>();

        IValueProvider<Element, string> _keyProvider;

        public DistinctElementFilter()
        {
            _keyProvider = new ElementCategoryFamilyAssemblyGroupKeyProvider();
        }

        public bool Belongs(Element item)
        {
            try
            {
                // HashSet.Add returns false for a key already present, so a second element with
                // the same key fails. A null key is also accepted once. If the key provider
                // throws, the element fails.
                return _seenKeys.Add(_keyProvider.Provide(item));
            }
            catch { }

            return false;
        }

        public void Reset()
        {
            // Starts a fresh set, so the next call accepts every key again.
            _seenKeys = new HashSet<string>();
        }
    }
}
