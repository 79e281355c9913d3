/*
 * Turns a boolean join operation into a new, empty composition filter. And gives a group in which
 * every child must match, and Or gives a group in which any child may match.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.Filtering.Model;
using QuadaVan.Repository.Data.Factory.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations
{
    public class CompositionElementFilterFactory :
        IFactory<ICompositionFilter<Element>, FilterBooleanOperation>
    {
        public ICompositionFilter<Element> Construct(FilterBooleanOperation joinOperation)
        {
            switch (joinOperation)
            {
                case FilterBooleanOperation.And:
                    return new CompositeElementAndFilter();
                case FilterBooleanOperation.Or:
                    return new CompositeElementOrFilter();
                // Any other FilterBooleanOperation value gives a filter whose Belongs returns true
                // for every element and whose Filters list starts as null.
                default:
                    return new CompositeElementEmptyFilter();
            }
        }
    }
}
