/*
 * Maps an element to the Family behind its family instance's symbol; a non-instance, a missing
 * symbol, or any exception while reading them gives null.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ValueProviders.Implementations.Elements
{
    public class ElementAsFamilyProvider : IValueProvider<Element, Element>
    {
        public Element Provide(Element item)
        {
            try
            {
                return (item as FamilyInstance)?.Symbol?.Family;
            }
            catch
            {
            }

            return null;
        }
    }
}
