using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class FilteredElementCollectorUtils
    {
        /// <summary>
        /// The elements among those given whose bounding box holds the point (widened by the tolerance).
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByPointContains(Document doc, XYZ point, double tolerance, List<ElementId> ids)
        {
            return new FilteredElementCollector(doc, ids).WherePasses(new BoundingBoxContainsPointFilter(point, tolerance));
        }
    }
}
