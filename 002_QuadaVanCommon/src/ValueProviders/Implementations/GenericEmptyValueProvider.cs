/*
 * Identity provider that returns its input unchanged where a provider is required but no
 * conversion is.
 */
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ValueProviders.Implementations
{
    public class GenericEmptyValueProvider<T> : IValueProvider<T, T>
    {
        public T Provide(T item)
        {
            return item;
        }
    }
}
