/*
 * Adapts a delegate to IValueProvider so a lambda can stand wherever a provider is expected;
 * Provide is virtual so subclasses can wrap the call.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using System;

namespace QuadaVan.Common.ValueProviders.Implementations
{
    public class FucValueProvider<T, TValue> : IValueProvider<T, TValue>
    {
        private readonly Func<T, TValue> _itemProvider;

        public FucValueProvider(Func<T, TValue> itemProvider)
        {
            _itemProvider = itemProvider;
        }

        public virtual TValue Provide(T value)
        {
            return _itemProvider.Invoke(value);
        }
    }
}
