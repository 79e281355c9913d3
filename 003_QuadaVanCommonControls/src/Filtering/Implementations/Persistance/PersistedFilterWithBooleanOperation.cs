/*
 * Adds the boolean operation that joins a saved filter to its neighbour. It also converts between
 * the UI filter model, this saved form, and a ParameterValueFilter ready for evaluation. Convert
 * snapshots the current UI selection and falls back to an empty filter/criteria pair on any
 * exception. ConvertToParameterValueFilter resolves the saved guids against the available filters
 * and returns null whenever something does not match.
 */
using System.Collections.Generic;
using System.Linq;

using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters;
using QuadaVan.Common.Filtering.Implementations.FiltersBy;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.Filtering.Model;
using QuadaVan.Common.ValueConverter.Implementations;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues;
using QuadaVan.Common.ValueProviders.Interfaces;

using Autodesk.Revit.DB;

namespace QuadaVan.CommonControls.Filtering.Implementations.Persistance
{
	public class PersistedFilterWithBooleanOperation : PersistedFilter
	{
		public FilterBooleanOperation BooleanOperation { get; set; }

		public PersistedFilterWithBooleanOperation()
		{
		}

		/// <summary>
		/// This extends the base uid, so "A-B-5" becomes "A-B-5-And".
		/// </summary>
		public override string GetUid()
		{
			return base.GetUid() + $"-{this.BooleanOperation}";
		}

		public static PersistedFilterWithBooleanOperation Convert(
			FilterVmModelExtended<Element, object> filterBy)
		{
			PersistedFilterWithBooleanOperation ret = null;
			try
			{
				// CriteriaApi stores the search term after conversion to API form. A null
				// conversion result becomes "".
				ret = new PersistedFilterWithBooleanOperation()
				{
					FilterByGuid = filterBy.CurrentFilter.Guid
					, FilterCriteriaGuid = filterBy.CurrentCriteria.Guid
					, Criteria = filterBy.CurrentSearchTerm
					, CriteriaApi = filterBy.CurrentFilter
										.CriteriaValueConverterToApi
										.Convert(filterBy.CurrentSearchTerm)?
										.ToString() ?? ""
					, BooleanOperation = filterBy.CurrentBooleanOperation
				};
			}
			catch
			{
				// Any exception, such as a missing current filter or criteria, yields the
				// empty-guid placeholder with no criteria text.
				ret = new PersistedFilterWithBooleanOperation()
				{
					FilterByGuid = new EmptyFilterBy().Guid
					, FilterCriteriaGuid = new EmptyCriteriaComparer().Guid
				};
			}

			return ret;
		}

		public static ParameterValueFilter ConvertToParameterValueFilter(
			List<IFilterBy<Element, object>> availableFilters
			, PersistedFilterWithBooleanOperation persistedFilter)
		{
			// Placeholder guids and guids not among the available filters skip straight to the
			// null return.
			if (persistedFilter.FilterByGuid != new EmptyFilterBy().Guid
				&& persistedFilter.FilterCriteriaGuid != new EmptyCriteriaComparer().Guid
				&& availableFilters.Any(x => x.Guid == persistedFilter.FilterByGuid))
			{
				var filter = availableFilters.Find(x => x.Guid == persistedFilter.FilterByGuid);
				// A filter without a value provider, or one that lacks the saved criteria guid,
				// also yields null.
				if (filter.ValueProvider != null
					&& filter.Criterias.Any(x => x.Guid == persistedFilter.FilterCriteriaGuid))
				{
					// Criteria is filled from the already converted CriteriaApi and paired with
					// EmptyValueConverter as its to-API converter.
					var parameterValueFilter = new ParameterValueFilter()
					{
						Criteria = persistedFilter.CriteriaApi
						, CriteriaValueConverterToApi = new EmptyValueConverter()
						, CriteriaComparer = filter.Criterias
												.Find(
													x =>
														x.Guid
														== persistedFilter.FilterCriteriaGuid)
						, ValueProvider = filter.ValueProvider ??
											new EmptyValueProvider()
					};
					return parameterValueFilter;
				}
			}

			return null;
		}
	}
}
