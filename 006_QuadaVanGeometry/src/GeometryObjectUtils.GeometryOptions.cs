using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of GeometryObjectUtils for an element's geometry read with the options of a view or a detail level, and a direct shape's geometry.
    public static partial class GeometryObjectUtils
    {
        /// <summary>
        /// The element's geometry read with these options (of the view, when there is one, else of the detail level)
        /// </summary>
        public static GeometryElement GetGeometryElement(Element element, View view, bool computeReferences, bool includeNonVisibleObjects, ViewDetailLevel detailLevel)
        {
            var options = new Options { ComputeReferences = computeReferences, IncludeNonVisibleObjects = includeNonVisibleObjects };
            // Revit does not accept both a view and a detail level on one Options, so only one of
            // them is set.
            if (view != null)
                options.View = view;
            else
                options.DetailLevel = detailLevel;

            return element.get_Geometry(options);
        }

        public static GeometryElement GetGeometryElement(this DirectShape shape)
        {
            // Read at fine detail, with references computed and hidden objects left out.
            return GetGeometryElement(shape, null, true, false, ViewDetailLevel.Fine);
        }
    }
}
