/*
 * Turns a saved TypesFilter into FilterInstance objects wired to the available filters, then tests
 * Elements against them. Init runs once from the constructor. Saved rows whose FilterByGuid is not
 * available are dropped, so Filters can be shorter than the saved list. AllowElement uses a fixed
 * grouping for exactly three filters and Or-runs joined by And for any other count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

using Autodesk.Revit.DB;

namespace QuadaVan.CommonControls.Filtering.Implementations.Persistance
{
	public class TypesFilterInstance
	{
		private readonly TypesFilter _typesFilter;

		public List<FilterInstance> Filters
		{
			get => _filters;
			set => _filters = value;
		}

		public static TypesFilterInstance GetTypesFilterInstance(TypesFilter typesFilter, Document doc, List<IFilterBy<Element,object>> availableFilters)
		{
			return new TypesFilterInstance(typesFilter,availableFilters);
		}

		private List<FilterInstance> _filters = new List<FilterInstance>();

		public TypesFilterInstance(
			TypesFilter typesFilter,
			List<IFilterBy<Element, object>> availableFilters)
		{
			this._typesFilter = typesFilter;

			this.Init(availableFilters);
		}

		private void Init(
			List<IFilterBy<Element, object>> availableFilters)
		{
			if (_typesFilter?.Filters != null)
			{
				foreach (var filter in _typesFilter?.Filters)
				{
					var availableFilter =
						availableFilters.Find(x => x.Guid == filter.FilterByGuid);
					if (availableFilter != null)
					{
						// If the saved criteria guid is not found, CriteriaComparer stays null,
						// and this instance then passes every element.
						var filterInstance = new FilterInstance(filter)
						{
							ValueProvider = availableFilter.ValueProvider
							, CriteriaComparer =
								availableFilter.Criterias.Find(
									x => x.Guid == filter.FilterCriteriaGuid)

							, CriteriaValueConverterToApi = availableFilter.CriteriaValueConverterToApi
							, CriteriaValueConverterFromApi = availableFilter.CriteriaValueConverterFromApi
						};
						this.Filters.Add(filterInstance);
					}
				}
			}
		}

		public bool AllowElement(
			Element element)
		{
			if (Filters.Any())
			{
				// The result is computed as f0 op0 (f1 op1 f2), and the third filter's own
				// operation is ignored. With op0 And, op1 Or and results true, false, true: the
				// inner part is true, so the result is true. All three filters are always
				// evaluated.
				if (Filters.Count == 3)
				{
					var setOneAllow = Filters[0].AllowElement(element);
					var setTwoAllow = Filters[1].AllowElement(element);
					var setThreeAllow = Filters[2].AllowElement(element);
					var setTwoThreeAllow = Filters[1].BooleanOperation == Common.Filtering.Model.FilterBooleanOperation.And
												? setTwoAllow && setThreeAllow
												: setTwoAllow || setThreeAllow;
					var retBool = Filters[0].BooleanOperation == Common.Filtering.Model.FilterBooleanOperation.And
									? setTwoThreeAllow && setOneAllow
									: setTwoThreeAllow || setOneAllow;

					return retBool;
				}
				else
				{
					// Each run of filters whose operation is Or collapses into one value, and all
					// runs must be true. Any operation other than Or acts as And. Take four
					// filters with operations Or, And, Or, And. This gives the runs [f0||f1] and
					// [f2||f3]. An Or on the last filter has nothing to join.
					List<bool> evaluations = new List<bool>();
					for (int i = 0; i < Filters.Count; i++)
					{
						var setTwoAllow = Filters[i].AllowElement(element);
						if (Filters[i].BooleanOperation == Common.Filtering.Model.FilterBooleanOperation.Or
							&& i < Filters.Count - 1)
						{
							// The inner loop advances i itself, so the for loop resumes after the
							// last filter in the run.
							do
							{
								i++;
								setTwoAllow = setTwoAllow || Filters[i].AllowElement(element);
							} while (i < Filters.Count - 1
									&& Filters[i].BooleanOperation == Common.Filtering.Model.FilterBooleanOperation.Or);
						}

						evaluations.Add(setTwoAllow);
					}

					return evaluations.All(x => x);
				}
			}
			else
			{
				// With no instances, for example when no saved guid was available, every element
				// passes.
				return true;
			}
		}

		/// <summary>
		/// This covers only the rows that survived Init, so it can differ from the saved
		/// TypesFilter's uid.
		/// </summary>
		public string GetUid()
		{
			var fliterUid = string.Empty;
			foreach (var postedFilter in Filters)
			{
				fliterUid = fliterUid + postedFilter.GetUid();
			}

			return fliterUid;
		}
	}
}
