/*
 * Picks a value for an item from one of two providers. When Predicate is set and returns true for
 * the item, ValueProvider supplies the value; otherwise the call passes to NextValueProvider, so
 * links can be chained.
 */
using System;
using QuadaVan.Common.ChainedRules.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ChainedRules.Implementations
{
    public class ChainValueProvider<T, TValue> : IChainValueProvider<T, TValue>
    {
        public Func<T, bool> Predicate { get; set; }
        public IValueProvider<T, TValue> ValueProvider { get; set; }
        public IValueProvider<T, TValue> NextValueProvider { get; set; }

        public TValue Provide(T item)
        {
            if (Predicate != null && Predicate(item))
            {
                return ValueProvider.Provide(item);
            }

            // Also reached when Predicate is null, so NextValueProvider must be set for every
            // link.
            return NextValueProvider.Provide(item);
        }
    }
}
