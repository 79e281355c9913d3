/*
 * Contract for a collector that handles an item and keeps a link to a next step.
 */
namespace QuadaVan.Common.ChainedRules.Interfaces
{
    public interface IChainedCollector<T>
    {
        IChainedCollector<T> NextStep { get; set; }

        void Collect(T item);
    }
}
