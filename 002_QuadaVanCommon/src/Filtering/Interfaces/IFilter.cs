/*
 * Filter contracts: one tests an item alone and can be reset, the other tests an item against a
 * criteria value of the same type.
 */
namespace QuadaVan.Common.Filtering.Interfaces
{
  public interface IFilter<T>
  {
    string Name { get; set; }
    string Guid { get; set; }

    bool Belongs(T item);
    void Reset();
  }


  public interface ISearchFilter<T>
  {
    string Name { get; set; }
    string Guid { get; set; }

    bool Belongs(T item, T criteria);
  }

}
