/*
 * Computes the project base point's coordinates by transforming the internal origin with the
 * active project location, then adding the base point's east/west, north/south and elevation
 * offsets.
 */
using System.Linq;

using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class ProjectBasePointUtils
    {
        public static XYZ GetProjectBaseCoordinate(Document document)
        {
            XYZ zero = new XYZ(0, 0, 0);
            XYZ projBase = document.ActiveProjectLocation.GetTotalTransform().OfPoint(zero);

            // The non-shared BasePoint is the project base point rather than the survey point; if
            // none exists, the transformed origin is returned unchanged.
            var projectBasePoint = CollectorUtils.GetElementsOfCategory(document, BuiltInCategory.OST_ProjectBasePoint)
                .Cast<BasePoint>().FirstOrDefault(x => !x.IsShared);

            if (projectBasePoint != null)
            {
                var ns = projectBasePoint.GetParameterValueAsDoubleNotNullable(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM);
                var we = projectBasePoint.GetParameterValueAsDoubleNotNullable(BuiltInParameter.BASEPOINT_EASTWEST_PARAM);
                var el = projectBasePoint.GetParameterValueAsDoubleNotNullable(BuiltInParameter.BASEPOINT_ELEVATION_PARAM);

                // For example, a transformed origin of (0, 0, 0) with east/west 10, north/south 20
                // and elevation 3 gives (10, 20, 3).
                projBase = new XYZ(projBase.X + we, projBase.Y + ns, projBase.Z + el);
            }

            return projBase;
        }
    }
}
