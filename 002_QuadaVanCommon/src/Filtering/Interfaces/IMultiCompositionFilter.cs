/*
 * A filter over T that also holds a list of composition filters over T.
 */
using System.Collections.Generic;

namespace QuadaVan.Common.Filtering.Interfaces
{
  public interface IMultiCompositionFilter<T> : IFilter<T>
  {
    List<ICompositionFilter<T>> Filters { get; set; }
  }
}
