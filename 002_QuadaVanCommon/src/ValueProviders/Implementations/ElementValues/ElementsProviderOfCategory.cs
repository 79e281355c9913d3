/*
 * Returns a document's elements in the built-in category passed to the constructor, delegating the
 * search to CollectorUtils.GetElementsOfCategory.
 */
using System.Collections.Generic;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueProviders.Implementations.ElementValues
{
    public class ElementsProviderOfCategory : IValueProvider<Document, List<Element>>
    {
        /// <summary>
        /// The INVALID initializer is always overwritten by the constructor.
        /// </summary>
        private BuiltInCategory _bic = BuiltInCategory.INVALID;

        public ElementsProviderOfCategory(BuiltInCategory bic)
        {
            _bic = bic;
        }

        public List<Element> Provide(Document doc)
        {
            return CollectorUtils.GetElementsOfCategory(doc, _bic);
        }
    }
}
