/*
 * Compares values with object.Equals, which accepts nulls, and hashes each value with its own
 * GetHashCode.
 */
namespace QuadaVan.CollectionExtensions.DefaultEqualityComparer
{
  using System.Collections.Generic;

  public class  DefaultEqualityComparer<T> : IEqualityComparer<T>
  {
    public bool Equals(T x, T y)
    {
      return object.Equals( x, y );
    }

    public int GetHashCode(T obj)
    {
      return obj.GetHashCode();
    }
  }
}
