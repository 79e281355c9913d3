using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using QuadaVan.ElementExtentions;
using QuadaVan.Utilities;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using QuadaVan.Revit.Extentions.Common.Openings;

namespace QuadaVan.Revit.Extentions.MappingUtilities.Persistance
{
    /// <summary>
    /// Mapping Info
    /// </summary>
    public class MappingInfo
    {

        private List<MappingElementInfo> _mappingElementsInfo;
        /// <summary>
        /// mapped elements
        /// </summary>
        public List<MappingElementInfo> MappingElementsInfo
        {
            get
            {
                // Created on first read, so the getter never returns null, even after a null is
                // assigned or deserialization leaves it unset.
                if (_mappingElementsInfo == null)
                {
                    _mappingElementsInfo = new List<MappingElementInfo>();
                }
                return _mappingElementsInfo;
            }
            set
            {
                _mappingElementsInfo = value;
            }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public MappingInfo()
        { }

        /// <summary>
        /// initializer
        /// </summary>
        /// <param name="mappingElementsInfo"></param>
        public MappingInfo(List<MappingElementInfo> mappingElementsInfo)
        {
            this.MappingElementsInfo = mappingElementsInfo;
        }

        /// <summary>
        /// Get mapped elements list by mapping internal structure
        /// </summary>
        /// <param name="elementInfoCS"></param>
        /// <returns></returns>
        public List<MappingElementInfo> GetInfoForElement(ElementInfoCS elementInfoCS)
        {
            List<MappingElementInfo> mappedElementInfo = null;
            try
            {
                // Reads the field, not the property, so an unset list stays null and the method
                // returns null.
                if (!CollectionUtils.IsNullOrEmptyIList(this._mappingElementsInfo))
                {
                    // The first match by isEquals wins. That compares Id, type names and category,
                    // not UniqueId.
                    MappingElementInfo mElInfo = this._mappingElementsInfo.Where(mI => mI.isEquals(elementInfoCS)).FirstOrDefault();
                    if (mElInfo != null)
                    {
                        mappedElementInfo = mElInfo.mappedTo;
                    }
                }
            }
            catch
            { }
            return mappedElementInfo;
        }

        /// <summary>
        /// get mapped info
        /// </summary>
        /// <param name="oHostElement"></param>
        /// <returns></returns>
        public MappingElementInfo GetMappedInfoForByHost(Element oHostElement)
        {
            MappingElementInfo eInfo = null;
            try
            {
                // The match relies on GetFamilyAndTypeName(false) producing the same "Family :
                // Type" text as FamilyAndType. The first such entry is returned.
                String famAndType = oHostElement.GetFamilyAndTypeName(false);
                eInfo = MappingElementsInfo.Where(mI => mI.FamilyAndType == famAndType).FirstOrDefault();
            }
            catch
            { }
            return eInfo;
        }

        /// <summary>
        /// Get mapped damper config to connector profile type for host element
        /// </summary>
        /// <param name="mappedInfoForHost"></param>
        /// <param name="profileType"></param>
        /// <returns></returns>
        public MappingElementInfo GetMappedDamperInfoByProfileShape(MappingElementInfo mappedInfoForHost, Int32 profileType)
        {
            MappingElementInfo eInfo = null;
            try
            {
                // A null mappedInfoForHost throws into the catch and gives null.
                if (mappedInfoForHost.mappedTo != null && mappedInfoForHost.mappedTo.Count > 0)
                {
                    // profileType is the integer value of ConnectorProfileType, as stored in
                    // connectorProfileType. The first matching mapped entry wins.
                    eInfo = mappedInfoForHost.mappedTo.Where(mI => mI.connectorProfileType == profileType).FirstOrDefault();
                }
            }
            catch
            { }
            return eInfo;
        }

        /// <summary>
        /// Get mapped damper config to connector profile type for host element
        /// </summary>
        /// <param name="oHostElement"></param>
        /// <param name="profileType"></param>
        /// <returns></returns>
        public MappingElementInfo GetMappedDamperInfoByHostProfileShape(Element oHostElement, Int32 profileType)
        {
            MappingElementInfo eInfo = null;
            try
            {
                String famAndType = oHostElement.GetFamilyAndTypeName(false);
                MappingElementInfo mappedInfoForHost = MappingElementsInfo.Where(mI => mI.FamilyAndType == famAndType).FirstOrDefault();
                if( mappedInfoForHost != null )
                {
                    eInfo = this.GetMappedDamperInfoByProfileShape(mappedInfoForHost,profileType);                                    
                }
            }
            catch
            { }
            return eInfo;
        }


        /// <summary>
        /// Get FamilySymbol mapped in the configuration, return null if element not found of wrong (may be no mapping) configuration
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="hostElement">cut on this element</param>
        /// <param name="profileShape"></param>
        /// <returns></returns>
        public FamilySymbol GetFamilySymbolByConfig(Document doc, Element hostElement, Int32 profileShape)
        {           
            //get by type mapping
            try
            {
                var mappingInfo = this.GetMappedDamperInfoByHostProfileShape(hostElement, profileShape);
                if (mappingInfo != null && !String.IsNullOrWhiteSpace(mappingInfo.UniqueId))
                {
                    // The symbol is looked up in doc by its stored UniqueId. The as cast gives
                    // null when the element is not a FamilySymbol.
                    return CollectorUtils.GetElement(doc, mappingInfo.UniqueId) as FamilySymbol;
                }
            }
            catch
            { }

            return null;
        }

        /// <summary>
        /// Find Pairs with no configurations for openings and add them to the new list
        /// </summary>
        /// <param name="elementPairs">
        /// IN/OUT all configured pairs
        /// IN. ElementPair.HostElement must not be null
        /// </param>
        /// <param name="pairsWithoutConfigs">OUT not configured pairs</param>
        public void CheckElementsForAvailableMapping(List<ElementPair> elementPairs, List<ElementPair> pairsWithoutConfigs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
                {
                    foreach (var epair in elementPairs)
                    {
                        // Pairs with any null part are skipped and never added to
                        // pairsWithoutConfigs.
                        if (epair != null && epair.CuttingElement != null && epair.HostElement != null && epair.HostElement.oElement != null)
                        {
                            var mappingInfo = this.GetMappedDamperInfoByHostProfileShape(epair.HostElement.oElement, epair.CuttingElement.ProfileShape);
                            if (mappingInfo == null)
                            {
                                // Unmapped pairs are marked and copied into pairsWithoutConfigs,
                                // which must be non-null. They are not removed from elementPairs.
                                epair.ExcludeCategory = ExcludeCategory.MissingConfiguration;
                                epair.ExcludeReason = ExcludeReason.NoMappingInfo;

                                pairsWithoutConfigs.Add(epair);
                            }
                        }
                    }
                }
            }
            catch
            { }
        }


    }//class
}
