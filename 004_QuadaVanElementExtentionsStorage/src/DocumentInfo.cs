using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementExtentions
{
    /// <summary>
    /// a document linked into the current one, with the link instance that places it
    /// </summary>
    public class DocumentInfo
    {
        [XmlIgnore]
        public RevitLinkInstance LinkDocInst { get; set; }

        [XmlIgnore]
        public Document Doc { get; set; }

        public string DocTitle { get; set; }

        public DocumentInfo()
        {
        }

        public DocumentInfo(RevitLinkInstance linkInstance)
        {
            LinkDocInst = linkInstance;
            Doc = linkInstance.GetLinkDocument();
            DocTitle = Doc?.Title ?? string.Empty;
        }

        /// <summary>
        /// the point of the linked document in the coordinates of the current one
        /// </summary>
        public XYZ OfPointInMainDocument(XYZ point)
        {
            return LinkDocInst == null ? point : LinkDocInst.GetTransform().OfPoint(point);
        }

        /// <summary>
        /// the loaded links of the document; with a filter (link type name -> instances) only the instances it lists
        /// </summary>
        public static List<DocumentInfo> GetLinkedDocumentsInformation(Document doc, Dictionary<string, List<Instance>> filter = null)
        {
            return GetLinks(doc)
                .Where(x => filter == null || filter.Values.Any(instances => instances.Any(i => i.Id == x.Id)))
                .Select(x => new DocumentInfo(x)).ToList();
        }

        /// <summary>
        /// the links of the document that place one of the linked documents
        /// </summary>
        public static List<DocumentInfo> GetLinkedDocumentsInformation(Document doc, List<Document> linkedDocuments)
        {
            return GetLinks(doc)
                .Where(x => linkedDocuments != null && linkedDocuments.Contains(x.GetLinkDocument()))
                .Select(x => new DocumentInfo(x)).ToList();
        }

        private static IEnumerable<RevitLinkInstance> GetLinks(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()
                .Where(x => x.GetLinkDocument() != null);
        }

        /// <summary>
        /// the link of the link instance's unique id
        /// </summary>
        public static DocumentInfo GetLinkedDocument(List<DocumentInfo> infos, string linkInstanceUniqueId)
        {
            return infos?.FirstOrDefault(x => x.LinkDocInst != null && x.LinkDocInst.UniqueId == linkInstanceUniqueId);
        }

        /// <summary>
        /// the links that place the element's document
        /// </summary>
        public static IEnumerable<DocumentInfo> GetLinkedDocumentEPP(List<DocumentInfo> infos, Element element)
        {
            return infos.Where(x => element != null && x.Doc != null && x.Doc == element.Document);
        }
    }
}
