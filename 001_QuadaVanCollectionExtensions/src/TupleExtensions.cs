/*
 * Finds the element with the smallest or largest key from a key selector and returns the element
 * and its key as a Tuple. It returns null when the sequence is empty or its first element is null.
 */
namespace QuadaVan.CollectionExtensions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public static class TupleExtensions
  {
    public static Tuple<T, TCompare> GetMin<T, TCompare>(this IEnumerable<T> sequence, Func<T, TCompare> comparer)
      where T : class
      where TCompare : IComparable<TCompare>
    {
      if( sequence.FirstOrDefault() == null )
      {
        return null;
      }
      var min = sequence
        .Select( i => new { Item = i, Comparer = comparer( i ) } )
        .Aggregate( (i1, i2) => i2.Comparer.CompareTo( i1.Comparer ) < 0 ? i2 : i1 );

      return new Tuple<T, TCompare>( min.Item, min.Comparer );
    }

    public static Tuple<T, TCompare> GetMax<T, TCompare>(this IEnumerable<T> sequence, Func<T, TCompare> comparer)
      where T : class
      where TCompare : IComparable<TCompare>
    {
      if( sequence.FirstOrDefault() == null )
      {
        return null;
      }
      var min = sequence
        .Select( i => new { Item = i, Comparer = comparer( i ) } )
        .Aggregate( (i1, i2) => i2.Comparer.CompareTo( i1.Comparer ) > 0 ? i2 : i1 );

      return new Tuple<T, TCompare>( min.Item, min.Comparer );
    }
  }
}
