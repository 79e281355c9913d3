/*
 * Passes elements whose category id matches any of the given integer ids.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    public class ElementsCategoryFilter : IFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        /// <summary>
        /// This initial list is replaced by the constructor argument, which is held as given.
        /// </summary>
        private List<int> _categoriesIds = new List<int>();

        public ElementsCategoryFilter(List<int> categoryIds)
        {
            // A null or empty id list is rejected at construction.
            if (categoryIds.IsNullOrEmptyIList())
                throw new ArgumentNullException("List of categories is empty");

            _categoriesIds = categoryIds;
        }

        public bool Belongs(Element item)
        {
            try
            {
                // An element with no category compares as -1, so it passes only if -1 is in the
                // list. Any exception makes it fail.
                return _categoriesIds.Any(id => id == (item?.Category?.Id.IntegerValue ?? -1));
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
