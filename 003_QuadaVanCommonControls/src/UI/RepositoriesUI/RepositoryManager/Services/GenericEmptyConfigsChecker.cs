/*
 * Value provider that passes a list of deserialized file objects straight through: Provide returns
 * the same list instance it receives, null included, with nothing filtered.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Repository.Common;
using System.Collections.Generic;

namespace QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryManager.Services
{
    public class GenericEmptyConfigsChecker<T> :
       IValueProvider<List<DeserializedObjectFromFile<T>>,
           List<DeserializedObjectFromFile<T>>>
    {
        public List<DeserializedObjectFromFile<T>> Provide(List<DeserializedObjectFromFile<T>> items)
        {
            return items;
        }
    }
}
