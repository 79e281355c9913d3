/*
 * A chained collector that also holds a getter-and-setter for a parameter value read from or
 * written to a source.
 */
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ChainedRules.Interfaces
{
    public interface IParameterValueCollector<T, TParamSource, TParamValue> : IChainedCollector<T>
    {
        IValueGeterAndSetter<TParamSource, TParamValue> ParameterValueProvider { get; set; }
    }
}
