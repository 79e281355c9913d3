/*
 * Describes a filter on one value of an item: ValueProvider reads and writes that value, while the
 * criteria list, value checker and two same-type converters handle criteria values.
 */
using System.Collections.Generic;

using QuadaVan.Common.ValueChecking.Interfaces;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Interfaces
{

  public interface IFilterBy<T,TValue>
  {
    string Name { get; set; }
    string Guid { get; set; }

    IValueGeterAndSetter<T, TValue> ValueProvider { get; set; }
    List<ICriteriaComparer<TValue>> Criterias { get; set; }
    IValueCheckForObject CriteriaValueChecker { get; set; }
    IValueConverter<TValue,TValue> CriteriaValueConverterToApi { get; set; }
    IValueConverter<TValue,TValue> CriteriaValueConverterFromApi { get; set; }

  }
}
