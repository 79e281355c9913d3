/*
 * A collector whose Collect does nothing and never calls NextStep, so any chain stops here.
 */
using QuadaVan.Common.ChainedRules.Interfaces;

namespace QuadaVan.Common.ChainedRules.Implementations
{
    public class VoidChainedCollector<T> : IChainedCollector<T>
    {
        public IChainedCollector<T> NextStep { get; set; }

        public void Collect(T item)
        { }
    }
}
