/*
 * Named provider of an object key for an item, with an inner value provider that also returns
 * object.
 */
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Grouping
{
  public interface IKeyProvider<T>
    {
    string Guid { get; set; }
    string Name { get; set; }
    IValueProvider<T, object> KeyValueProvider { get; set; }

    object Provide(T item);
  }
}
