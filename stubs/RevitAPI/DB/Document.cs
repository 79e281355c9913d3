// Stand-in for Autodesk.Revit.DB.Document (Revit cannot be had here): a small in-memory model that holds its
// elements by ElementId and keeps an undo log, so that a rolled-back transaction restores the model.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        private readonly Dictionary<BuiltInCategory, Category> categories = new Dictionary<BuiltInCategory, Category>();
        internal readonly List<Action> undoLog = new List<Action>();
        internal readonly Stack<int> openTransactions = new Stack<int>();
        private int nextId = 1000;

        public Document(string title = "Project1")
        {
            Title = title;
        }

        public string Title { get; set; }

        public string PathName { get; set; } = string.Empty;

        public bool IsFamilyDocument { get; set; }

        public bool IsModifiable => openTransactions.Count > 0;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var element) ? element : null;

        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        /// <summary>All the elements of the model, in the order they were added.</summary>
        internal IEnumerable<Element> Elements => elements.Values.OrderBy(e => e.Id.IntegerValue);

        /// <summary>Stand-in only: adds an element to the model (what the host does when it loads or creates one).</summary>
        public T Add<T>(T element) where T : Element
        {
            element.Document = this;
            if (element.Category != null)
            {
                element.Category = GetCategory((BuiltInCategory)element.Category.Id.IntegerValue, element.Category);
            }
            if (element.Id == ElementId.InvalidElementId)
            {
                element.Id = new ElementId(nextId++);
            }
            elements[element.Id.IntegerValue] = element;
            undoLog.Add(() => elements.Remove(element.Id.IntegerValue));
            parameterBindings?.GiveParameters(element);
            return element;
        }

        /// <summary>Deletes the element with the elements that depend on it (its sketch, the instances it hosts); returns all their ids.</summary>
        public ICollection<ElementId> Delete(ElementId id)
        {
            var element = GetElement(id);
            if (element == null)
            {
                return new List<ElementId>();
            }
            elements.Remove(id.IntegerValue);
            undoLog.Add(() => elements[id.IntegerValue] = element);
            var deleted = new List<ElementId> { id };
            var dependents = element.dependents.Concat(elements.Values.OfType<FamilyInstance>().Where(i => i.Host == element).Select(i => i.Id)).ToList();
            foreach (var dependent in dependents)
            {
                deleted.AddRange(Delete(dependent));
            }
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> ids) => ids.ToList().SelectMany(Delete).ToList();

        /// <summary>The document's one category object of that id (the proposed one when the document has none yet).</summary>
        internal Category GetCategory(BuiltInCategory builtInCategory, Category proposed = null)
        {
            if (!categories.TryGetValue(builtInCategory, out var category))
            {
                category = proposed ?? new Category(builtInCategory);
                categories[builtInCategory] = category;
            }
            return category;
        }

        /// <summary>Sets a value of an element and records how to undo it.</summary>
        internal static void Change<T>(Element element, Func<T> get, Action<T> set, T value)
        {
            var old = get();
            set(value);
            element?.Document?.undoLog.Add(() => set(old));
        }

        /// <summary>Sets a value held by the document and records how to undo it.</summary>
        internal static void Change<T>(Document document, Func<T> get, Action<T> set, T value)
        {
            var old = get();
            set(value);
            document?.undoLog.Add(() => set(old));
        }

        internal void RollBackTo(int mark)
        {
            for (int i = undoLog.Count - 1; i >= mark; i--)
            {
                undoLog[i]();
            }
            undoLog.RemoveRange(mark, undoLog.Count - mark);
        }
    }
}
