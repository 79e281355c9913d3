/*
 * Wraps an optional value as a list of zero or one element, so callers can enumerate it or act on
 * it without null checks.
 */
namespace QuadaVan.CollectionExtensions
{
  using System;
  using System.Collections;
  using System.Collections.Generic;

  public class Maybe<T> : IEnumerable<T>
  {
    private IList<T> _item;

    private Maybe(IList<T> item)
    {
      this._item = item;
    }

    public T Value
    {
      get
      {
        T value = default(T);
        // Keeps the last element seen by ForEach; with no element, Value stays default(T).
        _item.ForEach( v => value = v );
        return value;
      }
    }

    public bool HasValue => _item.Count > 0;

    public void Do(Action<T> action)
    {
      _item.ForEach( action );
    }

    public void WhenNoneDo(Action action)
    {
      if( _item.Count == 0 )
      {
        action();
      }
    }

    public IEnumerator<T> GetEnumerator()
    {
      return _item.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _item.GetEnumerator();
    }

    public static Maybe<T> Some(T value)
    {
      // A null value becomes None, so an instance never holds a null element.
      return (value == null) ? Maybe<T>.None() : new Maybe<T>( new[] { value } );
    }

    public static Maybe<T> None()
    {
      return new Maybe<T>( new T[0] );
    }
  }
}
