using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.Geometry;

namespace QuadaVan.Revit.Extentions.ExplodeWall
{
    /// <summary>
    /// Faces of a host that can carry hosted families (openings).
    /// </summary>
    public static class NewWallInformation
    {
        /// <summary>
        /// For each face, the equal face of the host's geometry computed with references (so that a family can be
        /// hosted on it); the face itself when the host has no equal one.
        /// </summary>
        public static List<Face> GetFacesWithReferences(Element host, List<Face> faces, Options options = null)
        {
            if (options == null)
                options = new Options();
            options.ComputeReferences = true;

            List<Face> hostFaces = new List<Face>();
            GeometryElement geometry = host.get_Geometry(options);
            if (geometry != null)
            {
                foreach (GeometryObject item in geometry)
                {
                    if (item is Solid solid)
                        hostFaces.AddRange(solid.Faces.Cast<Face>());
                    else if (item is GeometryInstance instance)
                        hostFaces.AddRange(instance.GetInstanceGeometry().OfType<Solid>().SelectMany(x => x.Faces.Cast<Face>()));
                }
            }
            return faces.Select(face => hostFaces.FirstOrDefault(x => x.Reference != null && FaceUtils.IsFacesEqual(x, face)) ?? face).ToList();
        }
    }
}
