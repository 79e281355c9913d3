/*
 * Placeholder key providers for a "none" choice. Both return an empty string for any item, ignore
 * KeyValueProvider, and are told apart by fixed Guid strings.
 */
using System.Data.SqlClient;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Grouping
{
    public class EmptyGenericSortingKeyProvider<T>:ISortingKeyProvider<T>, IKeyProvider<T>
    {
        public IValueProvider<T, object> KeyValueProvider { get; set; }
        public object Provide(T item)
        {
            // In GroupKeyConstructor this adds only "-" to every key, so it never splits groups.
            return "";
        }

        public string Guid { get; set; } = "9B440F51-27B3-4899-AF76-661F2D6B8EDE";
        public string Name { get; set; } = "none";
        public SortOrder Order { get; set; } = SortOrder.Unspecified;
    }

    public class EmptyGenericKeyProvider<T> : IKeyProvider<T>
    {
        public IValueProvider<T, object> KeyValueProvider { get; set; }
        public object Provide(T item)
        {
            return "";
        }

        public string Guid { get; set; } = "A0FBBDD0-DB04-478C-8C4D-F203681D0C67";
        public string Name { get; set; } = "none";
    }
}
