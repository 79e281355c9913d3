using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class FilteredElementCollectorUtils
    {
        /// <summary>
        /// The elements whose bounding box holds the point (widened by the tolerance), those excluded left out.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByPointContains(Document doc, XYZ point, double tolerance, List<ElementId> exclude)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc).WherePasses(new BoundingBoxContainsPointFilter(point, tolerance));
            if (exclude != null && exclude.Count > 0)
            {
                collector = collector.Excluding(exclude);
            }
            return collector;
        }
    }
}
