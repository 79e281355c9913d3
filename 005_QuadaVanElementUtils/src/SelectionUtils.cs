/*
 * Reads the current selection, filtered by category, and runs pick prompts. Prompting goes through
 * PromptUserToSelectAndGetReference, which turns a cancelled pick into null.
 * PromptUserToSelectInModel builds on it and can make the picked element the only selection
 * through SelectElement.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// The current selection filtered by category, and pick prompts (null when the user cancels).
    /// </summary>
    public static class SelectionUtils
    {
        public static List<Element> GetElementsFromSelection(UIDocument uiDoc, List<int> categoryIds)
        {
            // A null category list keeps every category; ids that no longer resolve, and elements
            // without a category, are always dropped.
            return uiDoc.Selection.GetElementIds()
                .Select(id => uiDoc.Document.GetElement(id))
                .Where(e => e != null && e.Category != null && (categoryIds == null || categoryIds.Contains(e.Category.Id.IntegerValue)))
                .ToList();
        }

        public static bool IsMultipleCategoriesSelected(UIDocument uiDoc)
        {
            // True when the selection holds two or more distinct categories; an empty selection
            // gives false.
            return GetElementsFromSelection(uiDoc, null).Select(e => e.Category.Id.IntegerValue).Distinct().Count() > 1;
        }

        public static Reference PromptUserToSelectAndGetReference(UIApplication uiApp, ObjectType type, ISelectionFilter filter, string prompt)
        {
            try
            {
                // Pressing Esc throws OperationCanceledException, which is caught and returned as
                // null; other exceptions reach the caller.
                return uiApp.ActiveUIDocument.Selection.PickObject(type, filter, prompt);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Lets the user pick an element; with <paramref name="selectPicked"/> the picked element becomes the selection.
        /// </summary>
        public static Element PromptUserToSelectInModel(UIDocument uiDoc, ObjectType type, ISelectionFilter filter, string prompt, bool selectPicked)
        {
            Reference reference = PromptUserToSelectAndGetReference(uiDoc.Application, type, filter, prompt);
            Element element = reference == null ? null : uiDoc.Document.GetElement(reference);
            if (element != null && selectPicked)
            {
                // Passing true replaces the current selection, so the picked element ends up as
                // the only one selected.
                SelectElement(uiDoc, element, true);
            }
            return element;
        }

        /// <summary>
        /// Selects the element, replacing the current selection or added to it.
        /// </summary>
        public static void SelectElement(UIDocument uiDoc, Element element, bool replace)
        {
            // Replacing starts from an empty list; otherwise the current selection is kept and
            // extended.
            List<ElementId> ids = replace ? new List<ElementId>() : uiDoc.Selection.GetElementIds().ToList();
            // Guards against adding the same id twice when the element is already selected.
            if (!ids.Contains(element.Id))
            {
                ids.Add(element.Id);
            }
            uiDoc.Selection.SetElementIds(ids);
        }
    }
}
