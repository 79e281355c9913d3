/*
 * Adds list helpers for lazy reverse iteration, running an action on each element, and moving an
 * item one slot by swapping it with its neighbour. MoveUp and MoveDown find the item with IndexOf,
 * return early at the list's edge, then go through MoveBy to SwapIndexes.
 */
namespace QuadaVan.CollectionExtensions
{
  using System.Collections.Generic;

  public static class IListExtensions
  {
    public static IEnumerable<T> Reverse<T>(this IList<T> sequence)
    {
      // The body runs lazily, so nothing is read until the result is enumerated.
      for( int i = sequence.Count - 1; i >= 0; i-- )
      {
        yield return sequence[i];
      }
    }

    public static void ForEach<T>(this IEnumerable<T> sequence, System.Action<T> action)
    {
      foreach( T item in sequence )
      {
        action( item );
      }
    }

    public static void MoveUp<T>(this IList<T> sequence, T item)
    {
      int i = sequence.IndexOf( item );
      if( i == -1 )
      {
        throw new System.ArgumentException( "item was not found in the list", "item" );
      }
      // MoveUp shifts the item toward higher indexes, so the last item is left where it is and
      // index + 1 stays in range.
      if( i == sequence.Count - 1 )
      {
        return;
      }
      sequence.MoveBy( i, 1 );
    }

    public static void MoveDown<T>(this IList<T> sequence, T item)
    {
      int i = sequence.IndexOf( item );
      if( i == -1 )
      {
        throw new System.ArgumentException( "item was not found in the list", "item" );
      }
      if( i == 0 )
      {
        return;
      }
      sequence.MoveBy( i, -1 );
    }

    public static void MoveBy<T>(this IList<T> sequence, int index, int count)
    {
      sequence.SwapIndexes( index, index + count );
    }

    public static void SwapIndexes<T>(this IList<T> sequence, int ind1, int ind2)
    {
      var temp = sequence[ind1];
      sequence[ind1] = sequence[ind2];
      sequence[ind2] = temp;
    }
  }
}
