/*
 * Returns a document's roof-category elements as a list, using
 * CollectorUtils.GetElementsOfCategory with the fixed OST_Roofs category.
 */
using System.Collections.Generic;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueProviders.Implementations.ElementValues
{
    public class RoofProvider : IValueProvider<Document, List<Element>>
    {
        public List<Element> Provide(Document doc)
        {
            return CollectorUtils.GetElementsOfCategory(doc, BuiltInCategory.OST_Roofs);
        }
    }
}
