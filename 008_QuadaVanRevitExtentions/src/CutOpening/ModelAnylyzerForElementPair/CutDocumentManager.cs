using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.ElementExtentions.StorageClasses;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using QuadaVan.Revit.Extentions.IFC;

namespace QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair
{
    /// <summary>
    /// The documents the openings job works on (the active project and, with includeDocumentInstances, its linked
    /// models), the host and cutting categories, the look-up of the elements an ElementPair names (by document title
    /// and UniqueId, else by id), and the transaction of the project.
    /// </summary>
    public class CutDocumentManager
    {
        private readonly List<Document> _allDocuments;
        private readonly List<DocumentInfo> _allDocumentsInfo;
        private Transaction _transaction;

        public CutDocumentManager(UIApplication uiApp) : this(uiApp, true)
        {
        }

        public CutDocumentManager(UIApplication uiApp, bool includeDocumentInstances)
        {
            UiApp = uiApp;
            _allDocuments = new List<Document> { CurrentProjectDocument };
            _allDocumentsInfo = new List<DocumentInfo>();
            if (includeDocumentInstances)
            {
                _allDocuments.AddRange(CurrentProjectDocument.GetLinkedDocuments().Where(x => x != null && !_allDocuments.Contains(x)));
                _allDocumentsInfo = DocumentInfo.GetLinkedDocumentsInformation(CurrentProjectDocument) ?? new List<DocumentInfo>();
            }
        }

        public UIApplication UiApp { get; }

        public UIDocument ActiveUiDocument
        {
            get { return UiApp.ActiveUIDocument; }
        }

        public Document CurrentProjectDocument
        {
            get { return UiApp.ActiveUIDocument.Document; }
        }

        /// <summary>
        /// The project first, then its linked models.
        /// </summary>
        public IEnumerable<Document> AllDocuments
        {
            get { return _allDocuments; }
        }

        /// <summary>
        /// The linked models, each with its link instance.
        /// </summary>
        public IEnumerable<DocumentInfo> AllDocumentsInfo
        {
            get { return _allDocumentsInfo; }
        }

        /// <summary>
        /// Category ids of the elements openings are cut into: walls, floors, roofs and ceilings, and beams and
        /// columns when they are included.
        /// </summary>
        public HashSet<int> HostCategories
        {
            get { return GlobalParametersOpenings.PredefinedHostCategoriesToCut(); }
        }

        /// <summary>
        /// Category ids of the elements that cut: ducts, pipes, cable trays, conduits and beams.
        /// </summary>
        public HashSet<int> CuttingCategories
        {
            get { return GlobalParametersOpenings.predefinedCategoriesCutting; }
        }

        #region Transactions

        public void StartTransaction(string name)
        {
            _transaction = new Transaction(CurrentProjectDocument, name);
            _transaction.Start();
        }

        public void CommitTransaction()
        {
            if (_transaction != null && _transaction.GetStatus() == TransactionStatus.Started)
                _transaction.Commit();
            _transaction = null;
        }

        public void RegenerateDocument()
        {
            CurrentProjectDocument.Regenerate();
        }

        #endregion

        #region Documents

        /// <summary>
        /// The document of that title (with or without its extension), else the project.
        /// </summary>
        public Document GetDocumentByTitleOrDefault(string title)
        {
            return _allDocuments.FirstOrDefault(x => IsSameTitle(x.Title, title)) ?? CurrentProjectDocument;
        }

        /// <summary>
        /// The information of the linked document of that title; else that of the project (without link instance).
        /// </summary>
        public DocumentInfo GetDocumentInfoByTitleOrDefault(string title)
        {
            return _allDocumentsInfo.FirstOrDefault(x => IsSameTitle(x.DocTitle, title))
                ?? new DocumentInfo { Doc = CurrentProjectDocument, DocTitle = CurrentProjectDocument.Title };
        }

        private static bool IsSameTitle(string title1, string title2)
        {
            if (title1 == null || title2 == null)
                return false;
            string a = title1.Trim();
            string b = title2.Trim();
            if (a.EndsWith(".rvt", StringComparison.OrdinalIgnoreCase))
                a = a.Substring(0, a.Length - 4);
            if (b.EndsWith(".rvt", StringComparison.OrdinalIgnoreCase))
                b = b.Substring(0, b.Length - 4);
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsElementLinked(Element element)
        {
            return element != null && element.Document != CurrentProjectDocument;
        }

        #endregion

        #region Elements of a pair

        public Element GetElement(int id)
        {
            return CurrentProjectDocument.GetElement(new ElementId(id));
        }

        /// <summary>
        /// The opening (or damper) of the pair, in the project.
        /// </summary>
        public Element GetOpening(ElementPair pair)
        {
            return FindElement(CurrentProjectDocument, pair?.GUID, pair?.Id ?? -1);
        }

        public Element GetDamper(ElementPair pair)
        {
            return GetOpening(pair);
        }

        public Element GetHost(ElementPair pair)
        {
            return FindElement(pair?.HostElement);
        }

        /// <summary>
        /// The cutting element of the pair (duct, pipe, beam...), in its document.
        /// </summary>
        public Element GetPipe(ElementPair pair)
        {
            return FindElement(pair?.CuttingElement);
        }

        /// <summary>
        /// The window or door a structural opening was made for, in its document.
        /// </summary>
        public Element GetWindowDoor(ElementPair pair)
        {
            return FindElement(pair?.CuttingElement);
        }

        /// <summary>
        /// The link instance the pair's cutting element comes through; null when it is in the project or the link is
        /// gone.
        /// </summary>
        public Instance GetRVTInstanceForCuttingElement(ElementPair pair)
        {
            string uid = pair?.CuttingElement?.LinkedDocInstancesGUID;
            if (string.IsNullOrWhiteSpace(uid))
                return null;
            return CurrentProjectDocument.GetElement(uid) as Instance;
        }

        private Element FindElement(HostElement element)
        {
            if (element == null)
                return null;
            Document document = string.IsNullOrWhiteSpace(element.RvtFileName)
                ? CurrentProjectDocument
                : _allDocuments.FirstOrDefault(x => IsSameTitle(x.Title, element.RvtFileName));
            return document == null ? null : FindElement(document, element.GUID, element.Id);
        }

        private static Element FindElement(Document document, string uniqueId, int id)
        {
            Element element = null;
            if (!string.IsNullOrWhiteSpace(uniqueId))
                element = document.GetElement(uniqueId);
            if (element == null && id > 0)
                element = document.GetElement(new ElementId(id));
            return element;
        }

        public void CollectElementsForOpeningElementPairs(List<ElementPair> elementPairs)
        {
            CollectElements(elementPairs, GetOpening, IsValidCuttingElement);
        }

        public void CollectElementsForStructuralOpeningElementPairs(List<ElementPair> elementPairs)
        {
            CollectElements(elementPairs, GetOpening, element => true);
        }

        public void CollectElementsForDamperElementPairs(List<ElementPair> elementPairs)
        {
            CollectElements(elementPairs, GetDamper, IsValidCuttingElement);
        }

        /// <summary>
        /// Finds again the elements the pairs (and their sub-pairs) name: the pair's own element, its host and its
        /// cutting elements (those that isCutting accepts), with the information of their documents.
        /// </summary>
        private void CollectElements(List<ElementPair> elementPairs, Func<ElementPair, Element> getOwn, Func<Element, bool> isCutting)
        {
            if (elementPairs == null)
                return;
            foreach (ElementPair pair in elementPairs)
            {
                pair.oElement = getOwn(pair);
                if (pair.HostElement != null)
                {
                    pair.HostElement.oElement = GetHost(pair);
                    pair.HostElement.DocInfo = GetDocumentInfo(pair.HostElement.oElement);
                }
                foreach (CuttingElement cutting in pair.CuttingElements)
                {
                    Element element = FindElement(cutting);
                    cutting.oElement = element != null && isCutting(element) ? element : null;
                    cutting.DocInfo = GetDocumentInfo(cutting.oElement);
                }
                CollectElements(pair.SubElementPairs, getOwn, isCutting);
            }
        }

        private DocumentInfo GetDocumentInfo(Element element)
        {
            if (element?.Document == null)
                return null;
            return _allDocumentsInfo.FirstOrDefault(x => x.Doc == element.Document);
        }

        #endregion

        #region Validity

        public bool IsValidHost(Element element)
        {
            return element?.Category != null && HostCategories.Contains(element.Category.Id.IntegerValue);
        }

        public bool IsValidCuttingElement(Element element)
        {
            return element?.Category != null && CuttingCategories.Contains(element.Category.Id.IntegerValue);
        }

        /// <summary>
        /// The host of that id in its document; when it is not a host there, the first host of that id in any
        /// document, and check is then false (the match is not certain).
        /// </summary>
        public Element GetHostFromHostDocumentOrFallback(ElementId id, Document document, ref bool check)
        {
            return GetFromDocumentOrFallback(id, document, IsValidHost, ref check);
        }

        public Element GetPipeFromPipeDocumentOrFallback(ElementId id, Document document, ref bool check)
        {
            return GetFromDocumentOrFallback(id, document, IsValidCuttingElement, ref check);
        }

        private Element GetFromDocumentOrFallback(ElementId id, Document document, Func<Element, bool> isValid, ref bool check)
        {
            Element element = document?.GetElement(id);
            if (element != null && isValid(element))
                return element;
            check = false;
            return _allDocuments.Select(x => x.GetElement(id)).FirstOrDefault(x => x != null && isValid(x));
        }

        #endregion

        #region Geometry and data of elements

        public List<Element> GetIfcElements()
        {
            return IFC_Finder.GetIfcElements(_allDocuments);
        }

        /// <summary>
        /// Location curve of the cutting element in the project's coordinates (through its link instance).
        /// </summary>
        public Curve GetLocationCurveForCuttingElement(Element element)
        {
            Curve curve = GetLocationCurveCurve(element);
            if (curve == null || element.Document == CurrentProjectDocument)
                return curve;
            RevitLinkInstance link = _allDocumentsInfo.FirstOrDefault(x => x.Doc == element.Document)?.LinkDocInst;
            return link == null ? curve : curve.CreateTransformed(link.GetTransform());
        }

        public static Curve GetLocationCurveCurve(Element element)
        {
            return (element?.Location as LocationCurve)?.Curve;
        }

        /// <summary>
        /// Windows and doors of the documents that are not nested in another family.
        /// </summary>
        public static List<ElementAndDocumentInformation> GetAllProjectNotNestedWindowsAndDoors(IEnumerable<DocumentInfo> documents)
        {
            var result = new List<ElementAndDocumentInformation>();
            foreach (DocumentInfo documentInfo in documents ?? Enumerable.Empty<DocumentInfo>())
            {
                if (documentInfo?.Doc == null)
                    continue;
                var filter = new LogicalOrFilter(new ElementCategoryFilter(BuiltInCategory.OST_Windows), new ElementCategoryFilter(BuiltInCategory.OST_Doors));
                foreach (FamilyInstance instance in new FilteredElementCollector(documentInfo.Doc).WherePasses(filter).WhereElementIsNotElementType().OfType<FamilyInstance>())
                {
                    if (instance.SuperComponent == null)
                        result.Add(new ElementAndDocumentInformation { oElement = instance, DocInfo = documentInfo });
                }
            }
            return result;
        }

        /// <summary>
        /// First opening type (generic model, by family and type name) of the shape: a round one has the diameter
        /// parameter, a rectangular one the width and height parameters (as type parameters, or on its placed
        /// instances).
        /// </summary>
        public static FamilySymbol GetOpeningSymbolByOpeningShape(Document document, OpeningShape shape)
        {
            IList<Element> symbols = CollectorUtils.GetFamilySymbolsOfCategory(document, BuiltInCategory.OST_GenericModel);
            if (symbols == null)
                return null;
            foreach (FamilySymbol symbol in symbols.OfType<FamilySymbol>().OrderBy(x => x.FamilyName).ThenBy(x => x.Name))
            {
                bool round = HasParameter(symbol, GlobalParametersOpenings.D_ParameterName);
                bool rectangular = HasParameter(symbol, GlobalParametersOpenings.b_ParameterName) && HasParameter(symbol, GlobalParametersOpenings.h_ParameterName);
                if ((shape == OpeningShape.Round && round) || (shape == OpeningShape.Rectangle && rectangular && !round))
                    return symbol;
            }
            return null;
        }

        private static bool HasParameter(FamilySymbol symbol, string name)
        {
            return symbol.GetParameter(name) != null
                || new FilteredElementCollector(symbol.Document).OfClass(typeof(FamilyInstance)).OfType<FamilyInstance>().Any(x => x.Symbol?.Id == symbol.Id && x.GetParameter(name) != null);
        }

        /// <summary>
        /// Outer diameter of a pipe or a round duct (with twice its insulation when addInsulation); null for other
        /// elements.
        /// </summary>
        public static double? GetPipeOuterDiameter(Element element, bool addInsulation)
        {
            double? diameter = null;
            if (element is Autodesk.Revit.DB.Plumbing.Pipe)
                diameter = ParameterUtils.GetParameterValueAsDoubleNullable(element, BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
            else if (element is Autodesk.Revit.DB.Mechanical.Duct)
                diameter = ParameterUtils.GetParameterValueAsDoubleNullable(element, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM);
            if (diameter.HasValue && addInsulation)
                diameter += 2 * (ParameterUtils.GetParameterValueAsDoubleNullable(element, BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS) ?? 0);
            return diameter;
        }

        /// <summary>
        /// Inner diameter of a pipe or a round duct; null for other elements.
        /// </summary>
        public static double? GetPipeInnerDiameter(Element element)
        {
            if (element is Autodesk.Revit.DB.Plumbing.Pipe)
                return ParameterUtils.GetParameterValueAsDoubleNullable(element, BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM);
            if (element is Autodesk.Revit.DB.Mechanical.Duct)
                return ParameterUtils.GetParameterValueAsDoubleNullable(element, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM);
            return null;
        }

        /// <summary>
        /// Writes the values onto the parameters of the same name of the element, where it has them.
        /// </summary>
        public static void WriteParamsToElement(FamilyInstance element, List<ParameterInfo> parameters)
        {
            if (element == null || parameters == null)
                return;
            foreach (ParameterInfo parameterInfo in parameters)
            {
                Parameter parameter = ParameterInfo.GetParameter(element, parameterInfo);
                if (parameter != null && !parameter.IsReadOnly)
                    parameter.SetParameterValue((object)parameterInfo.Value);
            }
        }

        #endregion
    }
}
