/*
 * Restricts a pick to elements of given built-in categories. With includeLinked, link instances
 * pass the element stage, and the linked element behind a reference is then checked against the
 * same categories.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace QuadaVan.ElementUtils.SelectionFilter
{
    /// <summary>
    /// Accepts elements of the categories; with <c>includeLinked</c> also elements of the linked documents.
    /// </summary>
    public class ElementCategoryFilter : ISelectionFilter
    {
        private readonly BuiltInCategory[] _categories;
        private readonly bool _includeLinked;
        private readonly List<Document> _documents;

        public ElementCategoryFilter(BuiltInCategory[] categories, bool includeLinked, List<Document> documents = null)
        {
            // A null category list becomes an empty array, so no element matches by category and
            // only link instances can pass.
            _categories = categories ?? new BuiltInCategory[0];
            _includeLinked = includeLinked;
            _documents = documents;
        }

        public bool AllowElement(Element elem)
        {
            return IsOfCategories(elem) || (_includeLinked && elem is RevitLinkInstance);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // Only references to linked elements are accepted here; a reference in the host
            // document has no linked id and is rejected.
            if (!_includeLinked || reference == null || reference.LinkedElementId == ElementId.InvalidElementId)
            {
                return false;
            }
            // The linked element is looked up by id across the given documents and must be of one
            // of the categories.
            return IsOfCategories(CollectorUtils.GetElement(_documents, reference.LinkedElementId));
        }

        private bool IsOfCategories(Element elem)
        {
            return elem?.Category != null && _categories.Any(c => (int)c == elem.Category.Id.IntegerValue);
        }
    }
}
