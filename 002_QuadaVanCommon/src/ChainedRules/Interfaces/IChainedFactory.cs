/*
 * Extends a factory with a CanConstruct test on the helper and a Next factory, so factories can be
 * linked.
 */
using QuadaVan.Repository.Data.Factory.Interfaces;
using System;

namespace QuadaVan.Common.ChainedRules.Interfaces
{
    public interface IChainedFactory<T, THelper> : IFactory<T, THelper>
    {
        Predicate<THelper> CanConstruct { get; set; }
        IChainedFactory<T, THelper> Next { get; set; }
    }
}
