/*
 * A parameter-value collector whose Collect does nothing. It never reads through
 * ParameterValueProvider and never calls NextStep, so both properties are only stored and a chain
 * stops here.
 */
using QuadaVan.Common.ChainedRules.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ChainedRules.Implementations
{
    public class VoidParameterValueCollectorRule<T, TParamSource, TParamValue> : IParameterValueCollector<T, TParamSource, TParamValue>
    {
        public IValueGeterAndSetter<TParamSource, TParamValue> ParameterValueProvider { get; set; }

        public IChainedCollector<T> NextStep { get; set; }

        public void Collect(T item)
        { }
    }
}
