/*
 * Reads a typed info object from an element's stored extended data. Each lookup asks the injected
 * provider for the schema, then lets that schema extract the info for the given element.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils.PersistanceUtils;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Persistance.ExtendedData
{
    /// <summary>
    /// InfoFromExtendedDataSchemaProvider
    /// </summary>
    public class InfoFromExtendedDataSchemaProvider<TElementInfo> : IValueProvider<Element,TElementInfo> where TElementInfo : class
    {
        /// <summary>
        /// Access to schema
        /// </summary>
        protected readonly IProvider<GeneralElementSchema<TElementInfo>> PersistanceSchemaProvider;
        public InfoFromExtendedDataSchemaProvider(IProvider<GeneralElementSchema<TElementInfo>> persistanceSchemaProvider)
        {
            PersistanceSchemaProvider = persistanceSchemaProvider;
        }

        /// <summary>
        /// Return the concrete info
        /// </summary>
        /// <param name="girder"></param>
        /// <returns></returns>
        public TElementInfo Provide(Element girder)
        {
            // The schema is requested from the provider on every call, not kept from the
            // constructor, so whatever the provider returns at call time is used.
            return PersistanceSchemaProvider.Provide().GetInfo(girder); 
        }

    }
}
