/*
 * Value contracts: a provider with no input, providers that map one or two inputs to a value, a
 * setter that returns bool, and a combined getter and setter.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueProviders.Interfaces
{
  public interface IProvider<T>
  {
    T Provide();
  }

  public interface IValueProvider<T,TValue>
  {
    TValue Provide(T item);
  }

  public interface IValueProvider<T, Y, TValue>
  {
    TValue Provide(T tItem, Y yItem);
  }

  public interface IValueSetter<T, TValue>
  {
    bool SetValue(T item, TValue value);
  }

  public interface IValueGeterAndSetter<T, TValue> : IValueProvider<T, TValue>, IValueSetter<T, TValue>
  {
    /// <summary>
    /// Revit provider that gives a Parameter for an Element.
    /// </summary>
    IValueProvider<Element, Parameter> ParameterProvider { get; set; }
  }

}
