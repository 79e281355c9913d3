/*
 * Groups items by the string key a provider returns for each item.
 */
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Grouping
{
    public class Grouper<T> : IGrouper<string, T>
    {
        private IValueProvider<T, string> _groupKeyProvider;
        public Grouper(IValueProvider<T, string> groupKeyProvider)
        {
            _groupKeyProvider = groupKeyProvider;
        }
        public List<IGrouping<string, T>> Group(List<T> items)
        {
            List<IGrouping<string, T>> listToReturn = new List<IGrouping<string, T>>();
            // GroupBy is deferred, so the key provider runs during the Any check and again in
            // AddRange, and it must return the same key for an item each time. A null items list
            // throws; an empty one gives an empty result.
            var groupped = items.GroupBy(x => _groupKeyProvider.Provide(x));
            if (groupped != null)
                if (groupped.Any(x=>x.Any()))
                    listToReturn.AddRange(groupped);
            return listToReturn;            
        }
    }
}
