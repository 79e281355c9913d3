using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Common.Grouping
{
    public class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
    {
        //key of grouping is KEY - it can be number or text, but it can be another group of elements
        private readonly TKey key;
        private readonly IEnumerable<TElement> values;
        //constructor
        public Grouping(TKey key, IEnumerable<TElement> values)
        {
            if (values == null)
            {
                // The IEnumerable constructor rejects null values.
                throw new ArgumentNullException("values");
            }
            this.key = key;
            this.values = values;
        }
        //alternate constructor
        public Grouping(TKey key, List<TElement> detailParts)
        {
            this.key = key;
            // Overload resolution picks this constructor for List arguments, so the null check
            // above does not apply here.
            this.values = detailParts as IEnumerable<TElement>;
        }
        //key
        public TKey Key
        {
            get { return this.key; }
        }
        //enumerator
        public IEnumerator<TElement> GetEnumerator()
        {
            // The sequence is enumerated as given and not copied, so later changes to the source
            // list show up here.
            return this.values.GetEnumerator();
        }
        //IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
