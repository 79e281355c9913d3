using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of GeometryObjectUtils for the transform of the instance geometry of an element.
    public static partial class GeometryObjectUtils
    {
        /// <summary>
        /// The transform of the instance geometry of the element (a family instance's symbol placed in the model),
        /// the identity when its geometry holds no instance.
        /// </summary>
        public static Transform GetTransformFromElementGeometry(Autodesk.Revit.ApplicationServices.Application app, Element element)
        {
            // A null element, or an element with no geometry, gives the identity.
            GeometryElement geometry = element?.get_Geometry(new Options { ComputeReferences = true });
            if (geometry != null)
            {
                foreach (GeometryObject o in geometry)
                {
                    if (o is GeometryInstance instance)
                    {
                        // Only the top level is scanned, and the first instance found wins.
                        return instance.Transform;
                    }
                }
            }
            return Transform.Identity;
        }
    }
}
