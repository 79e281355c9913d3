using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Revit.Extentions.IFC;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Documents of the legacy cut-opening data (the project and its linked models) and the look-up of the host and
    /// the cutting element of a legacy pair (Linked: the host, Main: the cutting element).
    /// </summary>
    public class CutOpeningDocumentManager
    {
        private readonly List<Document> _allDocuments;
        private readonly List<DocumentInfo> _allDocumentsInfo;

        public CutOpeningDocumentManager(UIApplication uiApp)
        {
            this.uiApp = uiApp;
            _allDocuments = new List<Document> { CurrentProjectDocument };
            _allDocuments.AddRange(CurrentProjectDocument.GetLinkedDocuments().Where(x => x != null && !_allDocuments.Contains(x)));
            _allDocumentsInfo = DocumentInfo.GetLinkedDocumentsInformation(CurrentProjectDocument) ?? new List<DocumentInfo>();
        }

        public UIApplication uiApp { get; }

        public UIDocument UIDocument
        {
            get { return uiApp.ActiveUIDocument; }
        }

        public Document CurrentProjectDocument
        {
            get { return uiApp.ActiveUIDocument.Document; }
        }

        public IEnumerable<DocumentInfo> AllDocumentsInfo
        {
            get { return _allDocumentsInfo; }
        }

        public Element GetHost(PelreLiaElementPair elementPair)
        {
            return GetHost(elementPair, _allDocuments);
        }

        public Element GetPipe(PelreLiaElementPair elementPair)
        {
            return GetPipe(elementPair, _allDocuments);
        }

        /// <summary>
        /// The host of the pair in the documents, by its UniqueId, else by its id.
        /// </summary>
        public static Element GetHost(PelreLiaElementPair elementPair, List<Document> allDocuments)
        {
            PelreLiaCutElement host = elementPair?.Linked;
            if (host == null)
                return null;
            return FirstNotNull(CommonCutOpening.GetHost(host.uId, allDocuments),
                () => CommonCutOpening.GetHost(host.GUID, allDocuments),
                () => CommonCutOpening.GetHost(host.Id, allDocuments));
        }

        /// <summary>
        /// The cutting element of the pair in the documents, by its UniqueId, else by its id.
        /// </summary>
        public static Element GetPipe(PelreLiaElementPair elementPair, List<Document> allDocuments)
        {
            PelreLiaCutElement pipe = elementPair?.Main;
            if (pipe == null)
                return null;
            return FirstNotNull(CommonCutOpening.GetPipe(pipe.uId, allDocuments),
                () => CommonCutOpening.GetPipe(pipe.GUID, allDocuments),
                () => CommonCutOpening.GetPipe(pipe.Id, allDocuments));
        }

        public List<Element> GetIfcElements()
        {
            return IFC_Finder.GetIfcElements(_allDocuments);
        }

        public bool IsElementLinked(Element element)
        {
            return element != null && element.Document != CurrentProjectDocument;
        }

        private static Element FirstNotNull(Element first, params System.Func<Element>[] others)
        {
            Element element = first;
            foreach (System.Func<Element> other in others)
            {
                if (element != null)
                    break;
                element = other();
            }
            return element;
        }
    }
}
