/*
 * Returns a document's structural connection elements as a list, using
 * CollectorUtils.GetElementsOfCategory with the fixed OST_StructConnections category.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.Common.ValueProviders.Implementations.ElementValues
{
    public class StructuralConnectionsProvider : IValueProvider<Document, List<Element>>
    {
        public List<Element> Provide(Document doc)
        {
            return CollectorUtils.GetElementsOfCategory(doc, BuiltInCategory.OST_StructConnections);
        }
    }
}
