/*
 * Splits a list of elements into LINQ groupings keyed by TKey.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Common.Grouping
{
  public interface IGrouper<TKey,TElement>
    {
    List<IGrouping<TKey,TElement>> Group(List<TElement> items);
  }
}
