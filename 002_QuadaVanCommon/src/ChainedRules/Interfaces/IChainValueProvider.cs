/*
 * Contract for one link of a value-provider chain: a predicate, the provider used when the
 * predicate matches, and the next link to use otherwise.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using System;

namespace QuadaVan.Common.ChainedRules.Interfaces
{
    public interface IChainValueProvider<T, TValue> : IValueProvider<T, TValue>
    {
        Func<T, bool> Predicate { get; set; }
        IValueProvider<T, TValue> ValueProvider { get; set; }
        IValueProvider<T, TValue> NextValueProvider { get; set; }
    }
}
