/*
 * Finds Revit elements (hosts, cutting elements such as pipes, and openings) by integer id or
 * string across a list of documents. Each lookup walks the documents in list order, skips null
 * entries, and returns the first element whose category id is in a set from
 * GlobalParametersOpenings: host categories for hosts, cutting categories for pipes, opening
 * categories for openings. Overloads taking a PelreLiaElementPair hand off to
 * CutOpeningDocumentManager, and the cut-out overloads forward the cut-out's Id. Most lookups
 * catch exceptions and return null, so null means either "not found" or "lookup failed".
 */
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public static class CommonCutOpening
    {
        public static Element GetHost(int hostId, List<Autodesk.Revit.DB.Document> allDocuments)
        {
            // Stays null when no document holds a matching host; the break stops at the first
            // match, so earlier documents in the list take priority.
            Element element = null;
            HashSet<int> hostCategoriesIdsToCut = GlobalParametersOpenings.PredefinedHostCategoriesToCut();
            foreach (Autodesk.Revit.DB.Document doc in allDocuments)
            {
                if (doc == null) continue;
                // This lookup sits outside the try block; only the category check below is
                // guarded.
                Element el = ElementUtils.CollectorUtils.GetElement(doc, hostId);
                try
                {
                    // Element ids are per document, so the same number can name different elements
                    // in different models. For example, id 1234 might be a pipe in one document
                    // and a wall in another; only an element in a host category is accepted.
                    if (el != null && el.Category != null && hostCategoriesIdsToCut.Contains(el.Category.Id.IntegerValue))
                    {
                        element = el; break;
                    }
                }
                catch { }
            }
            return element;
        }
        public static Element GetHost(PelreLiaElementPair elPair, List<Document> allDocuments)
        {
            try
            {
                // Any exception from the manager is turned into a null result.
                return CutOpeningDocumentManager.GetHost(elPair, allDocuments);
            }
            catch
            {
            }
            return null;
        }
        public static Element GetPipe(int pipeId, List<Autodesk.Revit.DB.Document> allDocuments)
        {
            try
            {
                // The ElementId is built once and reused for every document.
                var pipeElId = new ElementId(pipeId);
                foreach (Document document in allDocuments)
                {
                    if (document == null) continue;
                    Element el = ElementUtils.CollectorUtils.GetElement(document, pipeElId);
                    // Uses the cutting-category set, not the host set, so a host element with the
                    // same id is skipped.
                    if (el != null && el.Category != null && GlobalParametersOpenings.predefinedCategoriesCutting.Contains(el.Category.Id.IntegerValue))
                    {
                        return el;
                    }
                }
            }
            catch { }
            return null;
        }
        public static Element GetPipe(string pipeGUID, List<Autodesk.Revit.DB.Document> allDocuments)
        {
            try
            {
                foreach (Document document in allDocuments)
                {
                    if (document == null) continue;
                    // The string is passed to the helper as-is; the category filter still decides
                    // whether a hit counts.
                    Element el = ElementUtils.CollectorUtils.GetElement(document, pipeGUID);
                    if (el != null && el.Category != null && GlobalParametersOpenings.predefinedCategoriesCutting.Contains(el.Category.Id.IntegerValue))
                    {
                        return el;
                    }
                }
            }
            catch { }
            return null;
        }
        public static Element GetHost(string hostGUID, List<Autodesk.Revit.DB.Document> allDocuments)
        {
            try
            {
                // The category set is built inside the try here, so a failure while building it
                // also yields null.
                HashSet<int> hostCategoriesIdsToCut = GlobalParametersOpenings.PredefinedHostCategoriesToCut();
                foreach (Autodesk.Revit.DB.Document doc in allDocuments)
                {
                    if (doc == null) continue;
                    Element el = ElementUtils.CollectorUtils.GetElement(doc, hostGUID);
                    if (el != null && el.Category != null && hostCategoriesIdsToCut.Contains(el.Category.Id.IntegerValue))
                    {
                        return el;
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        public static Element GetPipe(PelreLiaElementPair elPair, List<Document> allDocuments)
        {
            try
            {
                return CutOpeningDocumentManager.GetPipe(elPair, allDocuments);
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Получение проема в документах.
        /// </summary>
        /// <param name="cutOut">Проем</param>
        /// <param name="allDocuments">список документов</param>
        public static Element GetOpening(PelreLia_CutOut cutOut, List<Autodesk.Revit.DB.Document> allDocuments)
        {
            try
            {
                // A null cutOut throws on .Id, which is caught, so the method returns null.
                return GetOpening(cutOut.Id, allDocuments);
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Получение проема в документах
        /// </summary>
        /// <param name="openingId">Id проема</param>
        /// <param name="allDocuments">список документов</param>
        public static Element GetOpening(int openingId, List<Autodesk.Revit.DB.Document> allDocuments)
        {
            try
            {
                var openingElId = new ElementId(openingId);
                foreach (var doc in allDocuments)
                {
                    if (doc == null) continue;
                    var el = ElementUtils.CollectorUtils.GetElement(doc, openingElId);
                    // Only elements in opening categories qualify; an id match in another category
                    // is skipped and the search moves to the next document.
                    if (el != null && el.Category != null && GlobalParametersOpenings.openingCategories.Contains(el.Category.Id.IntegerValue))
                    {
                        return el;
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Получение проема по его данным и документу Ревит
        /// </summary>
        public static Element GetOpening(PelreLia_CutOut rvtOpening, Autodesk.Revit.DB.Document currentDoc, bool getAllDocumetsFromDocumet = true)
        {
            try
            {
                // When true, the search covers the documents returned by
                // GetAllDocuments(currentDoc, true) and applies the opening-category filter. When
                // false, only currentDoc is searched.
                if (getAllDocumetsFromDocumet)
                {
                    var allDocuments = ElementUtils.DocumentUtils.GetAllDocuments(currentDoc, true);
                    return GetOpening(rvtOpening, allDocuments);
                }
                else
                    return ElementUtils.CollectorUtils.GetElement(currentDoc, rvtOpening.Id);
            }
            catch { }
            return null;
        }
    }
}
