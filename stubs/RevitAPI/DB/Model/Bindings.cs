// Stand-in for Autodesk.Revit.DB.BindingMap and CategorySet (Revit cannot be had here): the project parameters
// bound to sets of categories, as instance or type parameters, which the elements of those categories get.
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

        /// <summary>
        /// Works outside a transaction here; Revit refuses to change the binding map outside one.
        /// </summary>
        public bool Insert(Definition key, Binding item)
        {
            if (Contains(key))
            {
                return false;
            }
            var binding = new KeyValuePair<Definition, Binding>(key, item);
            bindings.Add(binding);
            document.undoLog.Add(() => bindings.Remove(binding));
            foreach (var element in document.Elements.ToList())
            {
                GiveParameter(element, key, item);
            }
            return true;
        }

        /// <summary>Replaces the binding of a bound definition (inserts it when unbound) and gives the parameter to the elements of its categories.</summary>
        public bool ReInsert(Definition key, Binding item)
        {
            int index = bindings.FindIndex(b => b.Key == key);
            if (index < 0)
            {
                return Insert(key, item);
            }
            var old = bindings[index];
            bindings[index] = new KeyValuePair<Definition, Binding>(key, item);
            document.undoLog.Add(() => bindings[index] = old);
            foreach (var element in document.Elements.ToList())
            {
                GiveParameter(element, key, item);
            }
            return true;
        }

        /// <summary>Gives a new element the parameters bound to its category.</summary>
        internal void GiveParameters(Element element)
        {
            foreach (var binding in bindings)
            {
                GiveParameter(element, binding.Key, binding.Value);
            }
        }

        /// <summary>An instance binding gives the parameter to the elements of its categories, a type binding to their types.</summary>
        private void GiveParameter(Element element, Definition definition, Binding binding)
        {
            if (binding is ElementBinding elementBinding && element.Category != null && !(element is Family) && elementBinding.Categories.Contains(element.Category)
                && (binding is TypeBinding) == (element is ElementType) && element.get_Parameter(definition) == null)
            {
                var parameter = element.AddParameter(definition, FamilyManager.StorageTypeOf(definition.ParameterType));
                document.undoLog.Add(() => element.parameterList.Remove(parameter));
            }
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
