/*
 * Gathers a document and its loaded link documents into a list with the host first and no
 * duplicates. It also deletes elements, reporting every failure as an empty list of deleted ids,
 * and decides whether two documents are the same. GetAllDocuments calls GetLinkedDocuments, which
 * collects the link instances and passes them to GetLinkedDocumentsFromLinkElements.
 * IsElementLinked rests on IsActiveUIDocument.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// The documents of a project (the document and its loaded links) and deleting elements.
    /// </summary>
    public static partial class DocumentUtils
    {
        /// <summary>
        /// The document followed by the documents of its loaded links (each once).
        /// </summary>
        public static List<Document> GetAllDocuments(this Document doc, bool includeLinks = true)
        {
            List<Document> documents = new List<Document>();
            if (doc == null)
            {
                return documents;
            }
            documents.Add(doc);
            if (includeLinks)
            {
                foreach (Document linked in GetLinkedDocuments(doc))
                {
                    if (!documents.Contains(linked))
                    {
                        documents.Add(linked);
                    }
                }
            }
            return documents;
        }

        public static List<Document> GetLinkedDocuments(this Document doc)
        {
            IList<Element> links = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).ToElements();
            return GetLinkedDocumentsFromLinkElements(links, doc);
        }

        public static List<Document> GetLinkedDocumentsFromLinkElements(this IList<Element> links, Document doc)
        {
            List<Document> documents = new List<Document>();
            if (links == null)
            {
                return documents;
            }
            foreach (RevitLinkInstance link in links.OfType<RevitLinkInstance>())
            {
                Document linked = link.GetLinkDocument();
                // An unloaded link gives a null document and is skipped, as is the host itself. A
                // document reached through two link instances is listed once.
                if (linked != null && linked != doc && !documents.Contains(linked))
                {
                    documents.Add(linked);
                }
            }
            return documents;
        }

        public static ICollection<ElementId> DeleteElement(this Element element)
        {
            // The element's own document is used, which may be a link document rather than the
            // active one.
            return element == null ? new List<ElementId>() : DeleteElement(element.Document, element.Id);
        }

        public static ICollection<ElementId> DeleteElement(Document doc, Element element)
        {
            return element == null ? new List<ElementId>() : DeleteElement(doc, element.Id);
        }

        public static ICollection<ElementId> DeleteElement(Document doc, ElementId id)
        {
            try
            {
                // On success Revit returns the ids of everything deleted, dependents included. A
                // null or invalid id, or any thrown exception, gives an empty list, so an empty
                // result only says nothing was deleted.
                if (doc != null && id != null && id != ElementId.InvalidElementId)
                {
                    return doc.Delete(id);
                }
            }
            catch
            {
            }
            return new List<ElementId>();
        }

        public static void DeleteElements(List<Element> elements, Document doc)
        {
            // Each element is deleted separately through DeleteElement, so one failure does not
            // stop the rest. An element already removed as a dependent of an earlier one just
            // yields an empty result.
            elements?.ForEach(e => DeleteElement(doc, e));
        }

        public static void DeleteElements(List<FamilyInstance> elements, Document doc)
        {
            elements?.ForEach(e => DeleteElement(doc, e));
        }

        /// <summary>
        /// True when the element belongs to another document than the given one (it comes from a link).
        /// </summary>
        public static bool IsElementLinked(this Element element, Document doc)
        {
            // A null element or document gives false, so such an element counts as not linked.
            return element != null && doc != null && !IsActiveUIDocument(element.Document, doc);
        }

        public static bool IsActiveUIDocument(UIApplication uiApp, Document doc)
        {
            return IsActiveUIDocument(uiApp?.ActiveUIDocument?.Document, doc);
        }

        public static bool IsActiveUIDocument(Document a, Document b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            // Two documents match if they are the same object, or if a is saved (non-empty path)
            // and both have equal path and title. Two unsaved documents with empty paths therefore
            // match only when they are the same object.
            return a == b || (!string.IsNullOrEmpty(a.PathName) && a.PathName == b.PathName && a.Title == b.Title);
        }
    }
}
