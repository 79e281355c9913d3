// Stand-in for Autodesk.Revit.DB.BindingMap and CategorySet (Revit cannot be had here): the project parameters
// bound to sets of categories, as instance or type parameters.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> categories = new List<Category>();

        public bool Insert(Category item)
        {
            if (Contains(item))
            {
                return false;
            }
            categories.Add(item);
            return true;
        }

        public bool Contains(Category item) => categories.Any(c => c.Id == item.Id);

        public IEnumerator<Category> GetEnumerator() => categories.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class Binding
    {
    }

    public abstract partial class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories)
        {
            Categories = categories;
        }

        public CategorySet Categories { get; set; }
    }

    public partial class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories)
        {
        }
    }

    public partial class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories) : base(categories)
        {
        }
    }

    public partial class BindingMap
    {
        private readonly Document document;
        private readonly List<KeyValuePair<Definition, Binding>> bindings = new List<KeyValuePair<Definition, Binding>>();

        internal BindingMap(Document document)
        {
            this.document = document;
        }

        public bool Contains(Definition key) => bindings.Any(b => b.Key == key);

        public bool Insert(Definition key, Binding item)
        {
            if (Contains(key))
            {
                return false;
            }
            var binding = new KeyValuePair<Definition, Binding>(key, item);
            bindings.Add(binding);
            document.undoLog.Add(() => bindings.Remove(binding));
            return true;
        }

        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(bindings.ToList());
    }

    public partial class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> bindings;
        private int index = -1;

        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> bindings)
        {
            this.bindings = bindings;
        }

        public bool MoveNext() => ++index < bindings.Count;

        public Definition Key => index >= 0 && index < bindings.Count ? bindings[index].Key : null;

        public object Current => index >= 0 && index < bindings.Count ? bindings[index].Value : null;
    }
}
