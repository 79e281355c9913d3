/*
 * Finds elements by id, integer id or unique id, either in one document or in the first of several
 * documents that holds them. It also collects instances, family symbols and view family types by
 * class or category, and reads link instances together with windows and doors. The id look-ups all
 * lead to GetElement(Document, ElementId), which returns null without calling Revit when the
 * document or id is missing or invalid. The list overloads and GetObjectType reuse it, so they
 * share that null handling.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Null-safe element look-up in a document, its types and categories, and across linked documents.
    /// </summary>
    public static partial class CollectorUtils
    {
        public static Element GetElement(Document doc, ElementId id)
        {
            // Rejecting the invalid id here means that passing GetTypeId of an element without a
            // type returns null.
            if (doc == null || id == null || id == ElementId.InvalidElementId)
            {
                return null;
            }
            return doc.GetElement(id);
        }

        public static Element GetElement(Document doc, int id)
        {
            // The integer is wrapped as an ElementId, so -1 becomes the invalid id and yields
            // null.
            return GetElement(doc, new ElementId(id));
        }

        public static Element GetElement(Document doc, string uniqueId)
        {
            // A null or empty unique id returns null instead of reaching Revit.
            if (doc == null || string.IsNullOrEmpty(uniqueId))
            {
                return null;
            }
            return doc.GetElement(uniqueId);
        }

        public static Element GetElement(UIApplication uiApp, ElementId id)
        {
            return GetElement(uiApp?.ActiveUIDocument?.Document, id);
        }

        /// <summary>
        /// The element a reference points to, looked up in the first document that holds it.
        /// </summary>
        public static Element GetElement(List<Document> docs, Reference r)
        {
            if (docs == null || r == null)
            {
                return null;
            }
            // Only the reference's ElementId is used. Documents are tried in list order and the
            // search stops at the first that returns an element, so an id present in two documents
            // resolves to the earlier one.
            return docs.Select(d => GetElement(d, r.ElementId)).FirstOrDefault(e => e != null);
        }

        public static Element GetElement(List<Document> docs, ElementId id)
        {
            if (docs == null)
            {
                return null;
            }
            return docs.Select(d => GetElement(d, id)).FirstOrDefault(e => e != null);
        }

        public static List<Element> GetElementsOfCategory(Document doc, BuiltInCategory category)
        {
            // WhereElementIsNotElementType keeps instances only. The result is a new List, so
            // callers can append to it, as GetLinkedFilesAndOrWindowsDoors does.
            return new FilteredElementCollector(doc).OfCategory(category).WhereElementIsNotElementType().ToElements().ToList();
        }

        public static IList<Element> GetFamilySymbolsOfCategory(Document doc, BuiltInCategory category)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(category).ToElements();
        }

        public static ElementType GetObjectType(this Element element)
        {
            if (element == null)
            {
                return null;
            }
            // The type is looked up in the element's own document; an element without a type gives
            // the invalid id and so null.
            return GetElement(element.Document, element.GetTypeId()) as ElementType;
        }

        public static Category GetCategory(Document doc, int categoryId)
        {
            try
            {
                // Any exception from the lookup becomes null, so an unknown id does not escape as
                // an error.
                return Category.GetCategory(doc, new ElementId(categoryId));
            }
            catch
            {
                return null;
            }
        }

        public static ViewFamilyType GetViewFamilyType(Document doc, ViewFamily family)
        {
            // The first view family type of that family in collector order is returned, or null
            // when there is none.
            return new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().FirstOrDefault(x => x.ViewFamily == family);
        }

        public static FamilySymbol GetFamilySymbolBySymbolNameAndFamilyName(Document doc, string symbolName, string familyName)
        {
            IList<Element> symbols = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).ToElements();
            // The comparison ignores case, because the default ignoreCase is left on.
            return GetFamilySymbolByNameAndFamilyName(symbolName, familyName, symbols);
        }

        public static FamilySymbol GetFamilySymbolByNameAndFamilyName(string name, string familyName, IList<Element> symbols, bool ignoreCase = true)
        {
            System.StringComparison comparison = ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal;
            // Both the symbol name and the family name must match under the same comparison. The
            // first match in list order wins, and a null list yields null.
            return symbols?.OfType<FamilySymbol>().FirstOrDefault(s => string.Equals(s.Name, name, comparison) && string.Equals(s.FamilyName, familyName, comparison));
        }

        /// <summary>
        /// The link instances and the windows and doors of the active document.
        /// </summary>
        public static void GetLinkedFilesAndOrWindowsDoors(UIApplication uiApp, out List<Element> links, out List<Element> windowsDoors)
        {
            // A null application or no open document throws here.
            Document doc = uiApp.ActiveUIDocument.Document;
            links = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).ToElements().ToList();
            windowsDoors = GetElementsOfCategory(doc, BuiltInCategory.OST_Windows);
            // Doors are appended after windows in the same list, so all windows come before all
            // doors.
            windowsDoors.AddRange(GetElementsOfCategory(doc, BuiltInCategory.OST_Doors));
        }
    }
}
