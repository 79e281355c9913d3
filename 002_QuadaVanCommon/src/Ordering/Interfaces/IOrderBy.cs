/*
 * Named ordering step whose Order method takes and returns a value of the same type T.
 */
namespace QuadaVan.Common.Ordering.Interfaces
{
  public interface IOrderBy<T>
  {
    string Name { get; set; }
    string Guid { get; set; }

    T Order(T items);
  }
}
