using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.ElementUtils.PartUtilities
{
    /// <summary>
    /// The front face of a part (its largest planar face turned to a normal) and the part it was divided from.
    /// </summary>
    public static class PartUtilities
    {
        public static Face GetPartFrontFace(XYZ normal, Part part)
        {
            Transform t = null;
            return GetPartFrontFace(part.GetFacesAll(ref t, true), t, normal);
        }

        /// <summary>
        /// The largest planar face whose normal (through the transform, when there is one) is the given normal.
        /// </summary>
        public static PlanarFace GetPartFrontFace(List<Face> faces, Transform t, XYZ normal)
        {
            return faces?.OfType<PlanarFace>()
                .Where(f => (t == null ? f.FaceNormal : t.OfVector(f.FaceNormal)).Normalize().IsAlmostEqualTo(normal.Normalize()))
                .OrderByDescending(f => f.Area)
                .FirstOrDefault();
        }

        /// <summary>
        /// The first part of the chain of parts this part was divided from (the part itself when it was made from another element).
        /// </summary>
        public static Part GetPartsMostParentPart(this Part part)
        {
            Part current = part;
            while (current != null)
            {
                Part parent = current.GetSourceElementIds()
                    .Select(id => current.Document.GetElement(id.HostElementId) as Part)
                    .FirstOrDefault(p => p != null);
                if (parent == null)
                {
                    return current;
                }
                current = parent;
            }
            return part;
        }
    }
}
