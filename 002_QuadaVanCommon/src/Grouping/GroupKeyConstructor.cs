/*
 * Builds a string group key for an item by joining the values of its key providers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;

namespace QuadaVan.Common.Grouping
{
    public class GroupKeyConstructor<T>: IGroupKeyProvider<T>, IValueProvider<T,string>
    {
        public List<IKeyProvider<T>> ValueProviders { get; set; }
        public GroupKeyConstructor(List<IKeyProvider<T>> valueProviders)
        {
            ValueProviders =valueProviders;
        }

        public string Provide(T item)
        {
            StringBuilder builder=new StringBuilder();
            if (!ValueProviders.IsNullOrEmptyIList()) 
                foreach (var currentValueProvider in ValueProviders)
                {
                    // Each value is prefixed with "-", and null becomes empty: providers returning
                    // "A", null and 3 give "-A--3". When IsNullOrEmptyIList is true the loop is
                    // skipped and "" results.
                    builder.Append("-");
                    builder.Append(currentValueProvider.Provide(item)?.ToString()??"");
                }
            return builder.ToString();
        }
    }
}
