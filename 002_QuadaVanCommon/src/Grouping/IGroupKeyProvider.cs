/*
 * Provides a string key for an item and holds a list of key providers for T.
 */
using System.Collections.Generic;

using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Grouping
{
  public interface IGroupKeyProvider<T>:IValueProvider<T,string>
  {
    List<IKeyProvider<T>> ValueProviders { get; set; }
    
  }
}
