/*
 * Builds the composite filter that selects which Revit elements a sort-mark run works on, from the
 * SMFilter entries kept in an SMConfig. When the saved entries have guids but no live provider or
 * comparer, the config overload sets the numbering type from the first element's category. It then
 * rebinds each entry to a matching available filter and criteria comparer, and passes the entries
 * to the list overload. The list overload can wrap everything in an And with a non-zero-volume
 * filter, and it combines the first three entries. Exceptions are swallowed, leaving the config as
 * it was or returning an empty filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.Filtering.Implementations;
using QuadaVan.Common.ValueConverter.Implementations;
using QuadaVan.Common.Filtering.Model;
using QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters;
using QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues;

using QuadaVan.Utilities;
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Forms;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMark.Controllers
{
    public static class FilterSortMarkElements
    {
        public static ICompositionFilter<Element> ConstructCompositionFilter(List<Element> elements, SMConfig config)
        {
            try
            {
                // Rebinding runs only when the entries need it, so entries that already hold a
                // provider and a comparer are kept as they are.
                if (IsFiltersMissingData(config.ElementsFilter))
                {

                    // Only the first element's category is checked. Structural framing or columns
                    // get structural subnumbering, walls get wall subnumbering, and any other
                    // category gets the standard type.
                    if (elements.FirstOrDefault()?.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming || elements.FirstOrDefault()?.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                    {
                        config.NumberingType = SMNumberingType.StructuralSubnumberingAndMarking;
                    }
                    else if (elements.FirstOrDefault()?.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls)
                    {
                        config.NumberingType = SMNumberingType.WallSubnumberingAndMarking;
                    }
                    else
                    {
                        config.NumberingType = SMNumberingType.Standard;
                    }

                    // An empty element list makes this line throw. The catch below then leaves the
                    // config unchanged, and the list overload still runs.
                    Document doc = elements.FirstOrDefault().Document;
                    var parameters = SMParameterAnalizer.CollectParameters(config, elements);

                    config.FixAndRemoveNonAvailableParams(parameters);

                    var availableFilters = FormSortMark.FillAvailableFiltersCollection(parameters, doc);
                    // The comparer pool puts the empty comparer first, then the string, double and
                    // yes/no comparers, so a saved criteria guid can match any of them.
                    List<ICriteriaComparer<object>> allCriterias = new List<ICriteriaComparer<object>> {new EmptyCriteriaComparer()};
                    allCriterias.AddRange(CriteriaProvider.GetAllStringCriteriaComparers());
                    allCriterias.AddRange(CriteriaProvider.GetAllDoubleCriteriaComparers());
                    allCriterias.AddRange(CriteriaProvider.GetAllYesNoCriterias());

                    foreach (var smFilter in config.ElementsFilter)
                    {
                        // An entry is matched to an available filter by FilterByGuid. Entries with
                        // no match keep their current provider, comparer and converters.
                        IFilterBy<Element, object> availableFilter = availableFilters.Find(x => x.Guid == smFilter.FilterByGuid);
                        if (availableFilter != null)
                        {
                            smFilter.ValueProvider = availableFilter.ValueProvider;
                            smFilter.CriteriaComparer = allCriterias.Find(x => x.Guid == smFilter.FilterCriteriaGuid);
                            smFilter.CriteriaValueConverterToApi = availableFilter.CriteriaValueConverterToApi;
                            smFilter.CriteriaValueConverterFromApi = availableFilter.CriteriaValueConverterFromApi;
                        }
                    }
                }
            }
            catch
            {
            }

            // This runs whether or not the rebinding above succeeded.
            return ConstructCompositionFilter(config.ElementsFilter, config.ExcludeVoidElements);
        }

        public static ICompositionFilter<Element> ConstructCompositionFilter(List<SMFilter> elementsFilter, bool excludeVoidElements)
        {
            IFactory<ICompositionFilter<Element>, FilterBooleanOperation> filterFactory = new CompositionElementFilterFactory();
            ICompositionFilter<Element> filter = new CompositeElementEmptyFilter();

            try
            {
                if (excludeVoidElements)
                {
                    filter = filterFactory.Construct(FilterBooleanOperation.And);
                    filter.Filters.Add(new IsNonZeroVolumeFilter());
                }

                // If no entry is usable, only the start filter is returned: an empty filter, or
                // the And with the volume check.
                if (elementsFilter.All(x => x == null) || elementsFilter.All(x=>x.ValueProvider == null || x.CriteriaComparer == null))
                {
                    return filter;
                }


                // Needs at least three entries; with fewer, the indexing throws and the catch
                // returns an empty filter. The result is entry0 op0 (entry1 op1 entry2). For
                // example, with op0 = And and op1 = Or, an element must pass entry0 and also pass
                // entry1 or entry2.
                ICompositionFilter<Element> criteriaFilter = filterFactory.Construct(elementsFilter[0].NextFilterJoinOperation);
                criteriaFilter.Filters.Add(CreateFilterFromSMFilter(elementsFilter[0]));

                ICompositionFilter<Element> smFilter = filterFactory.Construct(elementsFilter[1].NextFilterJoinOperation);

                var smFilter2 = CreateFilterFromSMFilter(elementsFilter[1]);
                // The comparer is never null here, because a missing one is replaced by the empty
                // comparer. An empty-comparer entry is therefore dropped from the inner group.
                if (smFilter2 != null && smFilter2.CriteriaComparer.Guid != EmptyCriteriaComparer.EmptyCriteriaComparerGUID)
                {
                    smFilter.Filters.Add(smFilter2);
                }

                var smFilter3 = CreateFilterFromSMFilter(elementsFilter[2]);
                if (smFilter3 != null && smFilter3.CriteriaComparer.Guid != EmptyCriteriaComparer.EmptyCriteriaComparerGUID)
                {
                    smFilter.Filters.Add(smFilter3);
                }

                // The inner group is attached only if entry1 or entry2 was kept, so an empty
                // composite is never nested.
                if (!CollectionUtils.IsNullOrEmptyIList(smFilter.Filters))
                {
                    criteriaFilter.Filters.Add(smFilter);
                }

                // Without the volume check, the criteria filter becomes the result itself; with
                // it, the criteria filter is appended to the And.
                if (filter is CompositeElementEmptyFilter)
                {
                    filter = criteriaFilter;
                }
                else
                {
                    filter.Filters.Add(criteriaFilter);
                }
            }
            catch
            {
                // Any failure discards partly built filters and falls back to an empty filter.
                filter = new CompositeElementEmptyFilter();
            }

            return filter;
        }

        private static ParameterValueFilter CreateFilterFromSMFilter(SMFilter smFilter)
        {
            // Uses the entry's CriteriaApi value with an empty converter, and substitutes empty
            // objects for a missing comparer or provider, so the caller never receives null
            // members.
            ParameterValueFilter filter = new ParameterValueFilter
            {
                Criteria = smFilter.CriteriaApi,
                CriteriaValueConverterToApi = new EmptyValueConverter(),
                CriteriaComparer = smFilter.CriteriaComparer ?? new EmptyCriteriaComparer(),
                ValueProvider = smFilter.ValueProvider ?? new EmptyValueProvider()
            };                                                                                 

            return filter;
        }

        private static bool IsFiltersMissingData(List<SMFilter> elementsFilter)
        {
            Predicate<SMFilter> isFilterInvalid = filter => 
            String.IsNullOrWhiteSpace(filter.FilterByGuid) &&
            String.IsNullOrWhiteSpace(filter.FilterCriteriaGuid);

            // Returns true only when every entry is non-null, has at least one guid set, and lacks
            // a provider or a comparer. An empty list also returns true.
            return elementsFilter.All(x => x != null && (!isFilterInvalid(x)) && (x.ValueProvider == null || x.CriteriaComparer == null));
        }
    }
}
