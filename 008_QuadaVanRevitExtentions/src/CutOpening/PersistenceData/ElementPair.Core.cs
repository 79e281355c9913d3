/*
 * ElementPair links a cutting element to the host element it passes through, giving both the same
 * PairGuid. It exposes display strings for grids, which fall back to a localized placeholder when
 * the live Revit element isn't available. Static helpers regroup pairs into nested dictionaries,
 * first by host GUID, then by cutting-element category, then by insulation thickness; each step
 * takes the previous step's output. Other helpers turn pairs into ElementInfoCS grid rows, detect
 * IFC-imported cutting elements, flatten joined pairs into their leaf pairs, and match a pair read
 * from XML against one built from the model. Most helpers swallow exceptions and return null,
 * false or a partly filled result.
 */
namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    #region Namespaces

    using Autodesk.Revit.DB;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;


    using QuadaVan.Revit.Extentions.Common.Openings;
    using QuadaVan.Revit.Extentions.CutOpening.Interfaces;
    using QuadaVan.Revit.Extentions.CutOpening.HelperClasses;
    using QuadaVan.Revit.Extentions.MEP.Geometry;
    using QuadaVan.Revit.Extentions.Common.StorageClasses;
    using Ac.Mui;
    using QuadaVan.Revit.Extentions.IFC;
    using QuadaVan.ElementExtentions;
    using QuadaVan.ElementUtils;
    using QuadaVan.Geometry;
    using QuadaVan.Utilities;
    using QuadaVan.Revit.UnitUtilities;
    using QuadaVan.Revit.Extentions.Utilities;
    using QuadaVan.Common;
    using QuadaVan.CommonControls.HelperClasses;
    using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

    #endregion

    public partial class ElementPair : IPair
    {
        private int _id = -1;

        #region Fields
        /// <summary>
        /// Session state is marked XmlIgnore and so is not saved with the pair.
        /// </summary>
        [XmlIgnore]
        public ElementChangeType PairStateTypeInSession = ElementChangeType.None;
        /// <summary>
        /// Public fields without XmlIgnore are written by XmlSerializer, and these defaults apply
        /// to newly built pairs.
        /// </summary>
        public string MarkingValue = string.Empty;
        public CalculationSystem ElevationSystem = CalculationSystem.Project;
        public CalculationType ElevationPosition = CalculationType.Bottom;
        /// <summary>
        /// FullIntersect is not serialized, so it is true again after every load.
        /// </summary>
        [XmlIgnore]
        public bool FullIntersect = true;
        /// <summary>
        /// Both shapes are serialized and start as rectangles; ElementForm and CurrentElementForm
        /// are stored separately.
        /// </summary>
        public OpeningShape ElementForm = OpeningShape.Rectangle;
        public OpeningShape CurrentElementForm = OpeningShape.Rectangle;

        /// <summary>
        /// Private fields are ignored by XmlSerializer, so these strings exist only in memory.
        /// </summary>
        string _cuttingElementCategoryName = "";

        string _htmlCutElementReportString = "";
        string _htmlHostElementReportString = "";
        #endregion

        #region Properties

        /// <summary>
        /// Wraps _excludeReason and is not serialized.
        /// </summary>
        [XmlIgnore]
        public ExcludeReason ExcludeReason
        {
            get
            {
                return _excludeReason;
            }
            set
            {
                _excludeReason = value;
            }
        }

        /// <summary>
        /// Returns the localized description of ExcludeReason, for display in grids.
        /// </summary>
        [XmlIgnore]
        public string ExcludeReasonMui
        {
            get
            {
                return ExcludeReason.GetDescription();
            }
        }

        /// <summary>
        /// The HTML report strings are held in memory only and are never serialized.
        /// </summary>
        [XmlIgnore]
        public string HtmlCutElementReportString
        {
            get
            {
                return _htmlCutElementReportString;
            }
            set
            {
                _htmlCutElementReportString = value;
            }
        }

        [XmlIgnore]
        public string HtmlHostElementReportString
        {
            get
            {
                return _htmlHostElementReportString;
            }
            set
            {
                _htmlHostElementReportString = value;
            }
        }

        /// <summary>
        /// Reads the calculated size parameter of the live cutting element. Without one, it returns
        /// the localized placeholder.
        /// </summary>
        [XmlIgnore]
        public string CuttingElementSize
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    return ParameterUtils.GetParameterValueString(CuttingElement.oElement, BuiltInParameter.RBS_CALCULATED_SIZE);
                }
                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string ExcludeErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Converts the cutting element's insulation thickness from internal units to a length
        /// display string, using the units of that element's document.
        /// </summary>
        [XmlIgnore]
        public string InsulationThicnessValue
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    return MyUnit.ConvertFromApiToVisibleStringValue( CuttingElement.InsulationThickness,
                                                                      CuttingElement.oElement.Document,
                                                                      Autodesk.Revit.DB.UnitType.UT_Length,
                                                                      true);
                }
                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        /// <summary>
        /// Prefers the live element's id and falls back to the stored Id. With no cutting element
        /// at all, it returns the string form of InvalidElementId.
        /// </summary>
        [XmlIgnore]
        public string CuttingElementId
        {

            get
            {
                if (CuttingElement != null)
                {
                    if (CuttingElement.oElement != null)
                    {
                        return CuttingElement.oElement.Id.IntegerValue.ToString();
                    }
                    else
                    {
                        return CuttingElement.Id.ToString();
                    }
                }
                return ElementId.InvalidElementId.ToString();
            }
        }

        /// <summary>
        /// Gives "Family : Type", or just the type name when the family name is blank.
        /// </summary>
        [XmlIgnore]
        public string CuttingElementFamilyAndType
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    string family = CuttingElement.oElement.GetFamilyName();
                    if (!string.IsNullOrWhiteSpace(family))
                    {
                        family = family + " : " + CuttingElement.oElement.Name;
                    }
                    else
                    {
                        family = CuttingElement.oElement.Name;
                    }
                    return family;
                }
                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        /// <summary>
        /// Uses the same fallback order as CuttingElementId, applied to the host element.
        /// </summary>
        [XmlIgnore]
        public string HostElementId
        {

            get
            {
                if (HostElement != null)
                {
                    if (HostElement.oElement != null)
                    {
                        return HostElement.oElement.Id.IntegerValue.ToString();
                    }
                    else
                    {
                        return HostElement.Id.ToString();
                    }
                }
                return ElementId.InvalidElementId.ToString();
            }
        }

        /// <summary>
        /// The host's family, type and category names all need the live host element; without it
        /// each returns the placeholder.
        /// </summary>
        [XmlIgnore]
        public string HostFamilyName
        {
            get
            {
                if (HostElement != null && HostElement.oElement != null)
                {
                    return HostElement.oElement.GetFamilyName();
                }
                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string HostTypeName
        {
            get
            {
                if (HostElement != null && HostElement.oElement != null)
                {
                    return HostElement.oElement.Name;
                }
                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        [XmlIgnore]
        public string HostCategoryName
        {
            get
            {
                if (HostElement != null && HostElement.oElement != null)
                {
                    return HostElement.oElement.Category.Name;
                }
                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        #endregion

        /// <summary>
        /// !!! For Xml serializing / work !!!
        /// </summary>
        public ElementPair()
        {
            // XmlSerializer needs this parameterless constructor. Every construction generates a
            // fresh PairGuid.
            PairGuid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Both sides take the pair's GUID so they can be traced back to it. The host's integer id
        /// is kept as OriginalId, and a failure there is ignored.
        /// </summary>
        public ElementPair(Element pipe, Element host)
            : this()
        {
            CuttingElement = new CuttingElement(pipe);
            CuttingElement.PairGuid = PairGuid;
            HostElement = new HostElement(host);
            HostElement.PairGuid = PairGuid;
            try
            {
                HostElement.OriginalId = host.Id.IntegerValue;
            }
            catch { }
        }

        /// <summary>
        /// Same as the two-element constructor, but each side also receives its own DocumentInfo.
        /// </summary>
        public ElementPair(Element pipe, DocumentInfo pipeDocument, Element host, DocumentInfo hostDocument)
            : this()
        {
            CuttingElement = new CuttingElement(pipe, pipeDocument);
            CuttingElement.PairGuid = PairGuid;
            HostElement = new HostElement(host, hostDocument);
            HostElement.PairGuid = PairGuid;

            try
            {
                HostElement.OriginalId = host.Id.IntegerValue;
            }
            catch { }
        }

        /// <summary>
        /// Builds a pair with only a cutting element; with no host, the host properties return
        /// their fallbacks.
        /// </summary>
        public ElementPair(Element pipe)
            : this()
        {
            CuttingElement = new CuttingElement(pipe);
            CuttingElement.PairGuid = PairGuid;
        }

        #region Methods

        /// <summary>
        /// Clears the pair's own element reference, GUID and Id, leaving the cutting and host data
        /// in place.
        /// </summary>
        public void ResetOpening()
        {
            oElement = null;
            GUID = "";
            Id = -1;
        }

        /// <summary>
        /// Groups pairs by host GUID, with a null host mapped to the empty string, and sorts the
        /// groups by key. An empty input, or a null one whose exception is swallowed, returns null
        /// rather than an empty dictionary.
        /// </summary>
        public static Dictionary<string, List<ElementPair>> GroupByHost(List<ElementPair> elementPairs)
        {
            Dictionary<string, List<ElementPair>> result = null;
            try
            {
                var groupedElementPairsByHost = elementPairs.GroupBy(op => op.HostElement?.GUID ?? string.Empty)
                                                            .OrderBy(openingsByHostGroup => openingsByHostGroup.Key);
                if (groupedElementPairsByHost != null &&
                    groupedElementPairsByHost.Count() > 0)
                {
                    result = groupedElementPairsByHost.ToDictionary(x => x.Key, y => y.ToList());
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Re-keys host groups as category, then host key, then pairs. Pairs without a cutting
        /// element are dropped. For example, pipes on hosts "A" and "B" plus a duct on "A" give
        /// Pipes → {A, B} and Ducts → {A}. A null input gives an empty dictionary.
        /// </summary>
        public static Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>> GroupByElementCategory(Dictionary<string, List<ElementPair>> groupedPairsByHost)
        {
            Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>> result =
                new Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>();
            try
            {
                if (groupedPairsByHost != null &&
                    groupedPairsByHost.Count > 0)
                {
                    foreach (var pairBygost in groupedPairsByHost)
                    {
                        if (pairBygost.Value != null)
                        {
                            foreach (var opening in pairBygost.Value)
                            {
                                if (opening.CuttingElement != null)
                                {
                                    ElementCategory cat = opening.CuttingElement.ElementCategory;

                                    if (!result.ContainsKey(opening.CuttingElement.ElementCategory))
                                    {
                                        result.Add(opening.CuttingElement.ElementCategory, new Dictionary<string, List<ElementPair>>());
                                    }

                                    if (!result[cat].ContainsKey(pairBygost.Key))
                                    {
                                        result[cat].Add(pairBygost.Key, new List<ElementPair>());
                                    }

                                    result[cat][pairBygost.Key].Add(opening);
                                }

                            }
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Works like GroupByElementCategory but keys on the cutting element's CategoryInfo,
        /// compared by CategoryInfo's own equality.
        /// </summary>
        public static Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>> GroupByCategory(Dictionary<string, List<ElementPair>> groupedPairsByHost)
        {
            Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>> result =
                new Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>();
            try
            {
                if (groupedPairsByHost != null &&
                    groupedPairsByHost.Count > 0)
                {
                    foreach (var pairBygost in groupedPairsByHost)
                    {
                        if (pairBygost.Value != null)
                        {
                            foreach (var opening in pairBygost.Value)
                            {
                                if (opening.CuttingElement != null)
                                {
                                    CategoryInfo cat = opening.CuttingElement.Category;

                                    if (!result.ContainsKey(opening.CuttingElement.Category))
                                    {
                                        result.Add(opening.CuttingElement.Category, new Dictionary<string, List<ElementPair>>());
                                    }

                                    if (!result[cat].ContainsKey(pairBygost.Key))
                                    {
                                        result[cat].Add(pairBygost.Key, new List<ElementPair>());
                                    }

                                    result[cat][pairBygost.Key].Add(opening);
                                }

                            }
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// The outermost key is the configured insulation thickness. A pair with zero thickness
        /// takes the smallest positive thickness among pairs on the same host. For example,
        /// thicknesses 0, 0.1 and 0.2 on one host give key 0.1 with two pairs and key 0.2 with one.
        /// Keys are compared with IsDoublesEqual, so near-equal values share the first key added.
        /// </summary>
        public static Dictionary<double, Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>> GroupByInsulationThincnessElementCategoryAndHost(Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>> groupedByElementCatgoryAndHost)
        {
            Dictionary<double, Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>> result = new Dictionary<double, Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>>();
            try
            {
                if (groupedByElementCatgoryAndHost != null &&
                    groupedByElementCatgoryAndHost.Count > 0)
                {
                    foreach (var opeByCat in groupedByElementCatgoryAndHost)
                    {
                        if (opeByCat.Value != null)
                        {
                            foreach (var hostByOpe in opeByCat.Value)
                            {
                                if (hostByOpe.Value != null)
                                {
                                    foreach (var opening in hostByOpe.Value)
                                    {
                                        if (opening.CuttingElement != null)
                                        {
                                            double th = opening.JoinerySettings.InsulationThicknessByConfig;
                                            if (th.IsDoublesEqual(0) &&
                                               hostByOpe.Value.Any(x => x != null &&
                                                               x.JoinerySettings.InsulationThicknessByConfig > th))
                                            {
                                                th = hostByOpe.Value.Where(x => x != null &&
                                                                                x.JoinerySettings.InsulationThicknessByConfig > th &&
                                                                                !th.IsDoublesEqual(x.JoinerySettings.InsulationThicknessByConfig))
                                                                    .Select(x => x.JoinerySettings.InsulationThicknessByConfig)
                                                                    .OrderBy(x => x)
                                                                    .FirstOrDefault();
                                            }

                                            // Dictionary lookup would need exact equality, so the
                                            // matching key is found by scanning the keys with the
                                            // tolerance compare.
                                            if (!result.Keys.Any(x => x.IsDoublesEqual(th)))
                                            {
                                                result.Add(th, new Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>());
                                            }
                                            foreach (var res in result)
                                            {
                                                if (res.Key.IsDoublesEqual(th))
                                                {
                                                    if (!res.Value.ContainsKey(opeByCat.Key))
                                                    {
                                                        res.Value.Add(opening.CuttingElement.ElementCategory, new Dictionary<string, List<ElementPair>>());
                                                    }
                                                    if (!res.Value[opeByCat.Key].ContainsKey(hostByOpe.Key))
                                                    {
                                                        res.Value[opeByCat.Key].Add(hostByOpe.Key, new List<ElementPair>());
                                                    }
                                                    res.Value[opeByCat.Key][hostByOpe.Key].Add(opening);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Works the same as the ElementCategory overload, but takes the CategoryInfo grouping.
        /// </summary>
        public static Dictionary<double, Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>> GroupByInsulationThincnessElementCategoryAndHost(Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>> groupedByElementCatgoryAndHost)
        {
            Dictionary<double, Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>> result = new Dictionary<double, Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>>();
            try
            {
                if (groupedByElementCatgoryAndHost != null &&
                    groupedByElementCatgoryAndHost.Count > 0)
                {
                    foreach (var opeByCat in groupedByElementCatgoryAndHost)
                    {
                        if (opeByCat.Value != null)
                        {
                            foreach (var hostByOpe in opeByCat.Value)
                            {
                                if (hostByOpe.Value != null)
                                {
                                    foreach (var opening in hostByOpe.Value)
                                    {
                                        if (opening.CuttingElement != null)
                                        {
                                            double th = opening.JoinerySettings.InsulationThicknessByConfig;
                                            if (th.IsDoublesEqual(0) &&
                                               hostByOpe.Value.Any(x => x != null &&
                                                               x.JoinerySettings.InsulationThicknessByConfig > th))
                                            {
                                                th = hostByOpe.Value.Where(x => x != null &&
                                                                                x.JoinerySettings.InsulationThicknessByConfig > th &&
                                                                                !th.IsDoublesEqual(x.JoinerySettings.InsulationThicknessByConfig))
                                                                    .Select(x => x.JoinerySettings.InsulationThicknessByConfig)
                                                                    .OrderBy(x => x)
                                                                    .FirstOrDefault();
                                            }

                                            if (!result.Keys.Any(x => x.IsDoublesEqual(th)))
                                            {
                                                result.Add(th, new Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>());
                                            }
                                            foreach (var res in result)
                                            {
                                                if (res.Key.IsDoublesEqual(th)) 
                                                {
                                                    if (!res.Value.ContainsKey(opeByCat.Key))
                                                    {
                                                        res.Value.Add(opening.CuttingElement.Category, new Dictionary<string, List<ElementPair>>());
                                                    }
                                                    if (!res.Value[opeByCat.Key].ContainsKey(hostByOpe.Key))
                                                    {
                                                        res.Value[opeByCat.Key].Add(hostByOpe.Key, new List<ElementPair>());
                                                    }
                                                    res.Value[opeByCat.Key][hostByOpe.Key].Add(opening);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Builds a plane at the origin from the pair's stored height and width vectors. Returns
        /// null when the origin or either vector is missing, or when building the plane throws.
        /// </summary>
        public Plane GetHostPlane(XYZ origin, bool inverted = true)
        {
            try
            {
                if (origin != null && WidthVector != null && HeightVector != null)
                {
                    return GetHostPlane(HeightVector.GetXYZ(), WidthVector.GetXYZ(), origin);
                }
            }
            catch { }
            return null;
        }

        public static Plane GetHostPlane(XYZ hV, XYZ wV, XYZ origin)
        {
            return PlaneUtils.NewPlane(hV, wV, origin);
        }

        /// <summary>
        /// Loads a saved list of pairs from XML. Returns null when the file can't be read or
        /// deserialized.
        /// </summary>
        public static List<ElementPair> OpenXmlFile(string filePath)
        {
            try
            {
                return AppDomainUtils.ApplicationData.DeserializeXmlFromPath(typeof(List<ElementPair>), filePath, false) as List<ElementPair>;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Each pair yields its host row and then its cutting row, so the output alternates host
        /// and cutting rows. Rows whose element is in a linked document are marked ReadOnly, which
        /// the grid honours when editing. A null or empty input gives an empty list.
        /// </summary>
        public static List<ElementInfoCS> ConvertElementPairsToElementInfoCSList(List<ElementPair> elementPairs, Document currentDoc)
        {
            List<ElementInfoCS> result = new List<ElementInfoCS>();
            try
            {
                if (!elementPairs.IsNullOrEmpty())
                {
                    foreach (var elPair in elementPairs)
                    {
                        if (elPair != null)
                        {
                            if (elPair.HostElement != null)
                            {
                                try
                                {
                                    ElementInfoCS elementInfo = GetPairsHostElementInfo(elPair);
                                    if (elementInfo != null)
                                    {
                                        try
                                        {
                                            if (currentDoc != null && elementInfo.Element != null && elementInfo.Element.IsElementLinked(currentDoc))
                                            {
                                                elementInfo.ReadOnly = true;
                                            }
                                        }
                                        catch { }
                                        result.Add(elementInfo);
                                    }
                                }
                                catch { }
                            }
                            if (elPair.CuttingElement != null)
                            {
                                try
                                {
                                    ElementInfoCS elementInfo = GetPairsCuttingElementInfo(elPair);
                                    if (elementInfo != null)
                                    {
                                        try
                                        {
                                            if (currentDoc != null && elementInfo.Element != null && elementInfo.Element.IsElementLinked(currentDoc))
                                            {
                                                elementInfo.ReadOnly = true;
                                            }
                                        }
                                        catch { }
                                        result.Add(elementInfo);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// The row is initialised only when the live host element exists. It always carries the
        /// pair and the host as AdditionalData and AdditionalElement.
        /// </summary>
        public static ElementInfoCS GetPairsHostElementInfo(ElementPair pair)
        {
            if (pair.HostElement != null)
            {
                try
                {
                    ElementInfoCS elementInfo = new ElementInfoCS();
                    if (pair.HostElement.oElement != null)
                    {
                        elementInfo.Init(pair.HostElement.oElement);
                    }
                    elementInfo.AdditionalData = pair;
                    elementInfo.AdditionalElement = pair.HostElement;
                    return elementInfo;
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// The row prefers the pair's own element over the cutting element's, and carries the pair
        /// and its cutting element.
        /// </summary>
        public static ElementInfoCS GetPairsCuttingElementInfo(ElementPair pair)
        {
            if (pair.CuttingElement != null)
            {
                try
                {
                    ElementInfoCS elementInfo = new ElementInfoCS();
                    if (pair.oElement != null)
                    {
                        elementInfo.Init(pair.oElement);
                    }
                    else if (pair.CuttingElement.oElement != null)
                    {
                        elementInfo.Init(pair.CuttingElement.oElement);
                    }
                    elementInfo.AdditionalData = pair;
                    elementInfo.AdditionalElement = pair.CuttingElement;
                    return elementInfo;
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Returns true only for a FamilyInstance or DirectShape that has an IFC GUID, lies in a
        /// predefined cutting category, and yields no insert data. When insert data is found and
        /// IFC elements are enabled, the cutting element is flagged as IFC with its data, IFC GUID
        /// and id, and the still-false result is returned. When they are disabled, false is
        /// returned without touching the flags. All other paths clear the IFC flags.
        /// </summary>
        public static bool IsElementIFCElement(Element el, ElementPair oElementPair)
        {
            bool result = false;
            try
            {
                if (el.GetParameter(BuiltInParameter.IFC_GUID) != null)
                {
                    if ((el is FamilyInstance || el is DirectShape) &&
                         GlobalParametersOpenings.predefinedCategoriesCutting.Contains(el.Category.Id.IntegerValue))
                    {
                        // wir über IFC aus andere Software insert, prüfe, ob standard family
                        BuiltInCategory bic = (BuiltInCategory)el.Category.Id.IntegerValue;
                        InsertElementData d = IfcGeometry.GetInsertElementData(el, bic, false, true);

                        if (d != null)
                        {
                            if (ElementChecker.ENABLE_IFC_ELEMENTS)
                            {
                                oElementPair.CuttingElement.IsIFCElement = true;
                                oElementPair.CuttingElement.IFCElementData = d;
                                oElementPair.CuttingElement.IFC_GUID = el.GetParameterValueString(BuiltInParameter.IFC_GUID);
                                oElementPair.CuttingElement.Id = el.Id.IntegerValue;
                                return result;
                            }
                            return false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
                oElementPair.CuttingElement.IsIFCElement = false;
                oElementPair.CuttingElement.IFCElementData = null;
            }
            catch { }
            return result;
        }

        /// <summary>
        /// A pair counts as joined when it has at least one sub-pair.
        /// </summary>
        public static bool IsOpeningJoined(ElementPair elPair)
        {
            try
            {
                return !elPair.SubElementPairs.IsNullOrEmpty();
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Collects the leaf pairs depth-first. For example, A with subs B (subs C and D) and E
        /// gives C, D, E. A pair with no subs returns just itself.
        /// </summary>
        public static List<ElementPair> GetLowestLevelOpenings(ElementPair elementPair)
        {
            List<ElementPair> result = new List<ElementPair>();
            try
            {
                GetLowestLevel(elementPair, ref result);
            }
            catch { }
            return result;
        }

        public static void GetLowestLevel(ElementPair elementPair, ref List<ElementPair> lowestLevelOpenings)
        {
            if (IsOpeningJoined(elementPair))
            {
                foreach (var joinedOpening in elementPair.SubElementPairs)
                {
                    GetLowestLevel(joinedOpening, ref lowestLevelOpenings);
                }
            }
            else
            {
                lowestLevelOpenings.Add(elementPair);
            }
        }

        /// <summary>
        /// Pairs match on category names, cut category names, host Id and cutting Id. GUIDs are
        /// then compared case-insensitively, but only when both sides have one. Failing that, an
        /// IFC cutting element matches on an equal, non-blank IFC GUID and the same host Id. Null
        /// parts throw, and the result is false.
        /// </summary>
        public static bool IsEqual(ElementPair xmlOpening, ElementPair rvtOpening)
        {
            try
            {
                if (xmlOpening != null && rvtOpening != null)
                {
                    if (xmlOpening.CuttingElement.Category.Name == rvtOpening.CuttingElement.Category.Name &&
                        xmlOpening.CuttingElement.CutCategoryName == rvtOpening.CuttingElement.CutCategoryName &&
                        xmlOpening.HostElement.Id == rvtOpening.HostElement.Id &&
                        xmlOpening.CuttingElement.Id == rvtOpening.CuttingElement.Id)
                    {
                        if (!string.IsNullOrWhiteSpace(xmlOpening.CuttingElement.GUID))
                        {
                            if (!string.IsNullOrWhiteSpace(rvtOpening.CuttingElement.GUID))
                            {
                                if (xmlOpening.CuttingElement.GUID.ToLower() != rvtOpening.CuttingElement.GUID.ToLower())
                                {
                                    return false;
                                }
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(xmlOpening.HostElement.GUID))
                        {
                            if (!string.IsNullOrWhiteSpace(rvtOpening.HostElement.GUID))
                            {
                                if (xmlOpening.HostElement.GUID.ToLower() != rvtOpening.HostElement.GUID.ToLower())
                                {
                                    return false;
                                }
                            }
                        }

                        return true;
                    }
                    else if (xmlOpening.CuttingElement.IsIFCElement &&
                             !string.IsNullOrWhiteSpace(xmlOpening.CuttingElement.IFC_GUID) &&
                             xmlOpening.CuttingElement.IFC_GUID == rvtOpening.CuttingElement.IFC_GUID &&
                             xmlOpening.HostElement.Id == rvtOpening.HostElement.Id)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// True when the model pair or any of its nested sub-pairs, at any depth, equals the XML
        /// pair.
        /// </summary>
        public static bool IsEqualOrSubOpening(ElementPair xmlOpening, ElementPair rvtOpening)
        {
            try
            {
                if (IsEqual(xmlOpening, rvtOpening))
                {
                    return true;
                }
                if (rvtOpening.SubElementPairs != null &&
                    rvtOpening.SubElementPairs.Count > 0)
                {
                    foreach (var subOpening in rvtOpening.SubElementPairs)
                    {
                        if (IsEqualOrSubOpening(xmlOpening, subOpening))
                        {
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Unlike IsEqualOrSubOpening, this never matches the model pair itself, only its
        /// descendants.
        /// </summary>
        public static bool IsEqualSubOpening(ElementPair xmlOpening, ElementPair rvtOpening)
        {
            try
            {
                if (xmlOpening != null && rvtOpening != null)
                {
                    if (rvtOpening.SubElementPairs != null &&
                        rvtOpening.SubElementPairs.Count > 0)
                    {
                        foreach (var subOpening in rvtOpening.SubElementPairs)
                        {
                            if (IsEqualOrSubOpening(xmlOpening, subOpening))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Null input or a row without an element gives false; otherwise the call goes to the
        /// Element overload.
        /// </summary>
        public static bool IsOpening(ElementInfoCS elementInfo)
        {
            try
            {
                if (elementInfo != null && elementInfo.Element != null)
                {
                    return IsOpening(elementInfo.Element);
                }
            }
            catch { }
            return false;
        }
        #endregion
    }
}
