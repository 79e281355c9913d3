/*
 * Holds three filter rows for element filtering, built together by ConstructFilteringViewModel
 * from one list of filters. Each row is a FilterVmModelExtended over Element with object values,
 * and each carries its own CurrentBooleanOperation and BooleanOperationVisibility.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Revit.WPFStyles.Base;

namespace QuadaVan.Common.Filtering.Model
{
    public class FilteringBy3ViewModel: BindableBase
    {
        private FilterVmModelExtended<Element, object> _filter1;
        private FilterVmModelExtended<Element, object> _filter2;
        private FilterVmModelExtended<Element, object> _filter3;

        public FilterVmModelExtended<Element, object> Filter1
        {
            get => _filter1;
            set
            {
                SetProperty(ref _filter1, value);
            }
        }


        public FilterVmModelExtended<Element, object> Filter2
        {
            get => _filter2;
            set
            {
                SetProperty(ref _filter2, value);
            }
        }
      
        public FilterVmModelExtended<Element, object> Filter3
        {
            get => _filter3;
            set
            {
                SetProperty(ref _filter3, value);
            }
        }

        /// <summary>
        /// Each row gets its own list through Select(...).ToList(), so replacing one row's list
        /// leaves the others alone, but the filter objects inside are shared. Rows 1 and 2 start
        /// with And; row 3 has its boolean operation collapsed and left at the enum default.
        /// </summary>
        public static FilteringBy3ViewModel ConstructFilteringViewModel(List<IFilterBy<Element, object>> filters)
        {
            try
            {
                // Null input skips construction and returns null, and so does any exception thrown
                // while building.
                if (filters != null)
                    return new FilteringBy3ViewModel()
                    {

                          Filter1 = new FilterVmModelExtended<Element, object>()
                          {
                              AvailableFilters = filters.Select(x => x).ToList(),
                              CurrentBooleanOperation = FilterBooleanOperation.And
                          },
                          Filter2 = new FilterVmModelExtended<Element, object>()
                          {
                              AvailableFilters = filters.Select(x => x).ToList(),
                              CurrentBooleanOperation = FilterBooleanOperation.And
                          },
                          Filter3 = new FilterVmModelExtended<Element, object>()
                          {
                              AvailableFilters = filters.Select(x => x).ToList(),
                              BooleanOperationVisibility = System.Windows.Visibility.Collapsed
                          }
                    };
            }
            catch
            {

            }

            return null;
        }
    }
}
