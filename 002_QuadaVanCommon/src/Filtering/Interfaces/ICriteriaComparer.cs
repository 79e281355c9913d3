/*
 * Contract for a named test with an id that reads an element's value through a provider and checks
 * it against a criteria value.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Interfaces
{
    public interface ICriteriaComparer<T>
    {
        string Guid { get; set; }

        string Name { get; set; }

        bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> item, T criteria);
    }
}
