using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// Solids of elements, and solids made to search around points
    /// </summary>
    public static class SolidUtilities
    {
        /// <summary>
        /// The solids (with faces) of the element's geometry, instance geometry in its place, taken through the transform
        /// </summary>
        public static List<Solid> GetVisibleSolids(Element element, Transform t)
        {
            var options = new Options { ComputeReferences = true, DetailLevel = ViewDetailLevel.Fine };
            return GetSolids(element?.get_Geometry(options), t, true);
        }

        /// <summary>
        /// The solids of the family instance's family geometry placed by the instance (for other elements their own solids),
        /// taken through the transform
        /// </summary>
        public static List<Solid> GetOriginalGeometryForFamilyInstance(Element element, Transform t)
        {
            var options = new Options { ComputeReferences = true, DetailLevel = ViewDetailLevel.Fine };
            return GetSolids(element?.get_Geometry(options), t, false);
        }

        private static List<Solid> GetSolids(GeometryElement geometry, Transform t, bool instanceGeometry)
        {
            var solids = new List<Solid>();
            if (geometry == null)
                return solids;

            foreach (GeometryObject o in geometry)
            {
                if (o is Solid solid && solid.Faces.Size > 0)
                {
                    solids.Add(t == null ? solid : SolidUtils.CreateTransformed(solid, t));
                }
                else if (o is GeometryInstance instance)
                {
                    Transform placed = t == null ? instance.Transform : t.Multiply(instance.Transform);
                    solids.AddRange(instanceGeometry
                        ? GetSolids(instance.GetInstanceGeometry(), t, true)
                        : GetSolids(instance.GetSymbolGeometry(), placed, false));
                }
            }

            return solids;
        }

        /// <summary>
        /// An upright cylinder of the radius and the height, standing centred on the point
        /// </summary>
        public static Solid GetProximityCylinder(XYZ center, double radius, double height)
        {
            XYZ bottom = center - XYZ.BasisZ * (height / 2);
            Plane plane = Plane.CreateByOriginAndBasis(bottom, XYZ.BasisX, XYZ.BasisY);
            var loop = new CurveLoop();
            loop.Append(Arc.Create(plane, radius, 0, Math.PI));
            loop.Append(Arc.Create(plane, radius, Math.PI, 2 * Math.PI));
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisZ, height);
        }

        /// <summary>
        /// True when a void instance or a solid cuts the element
        /// </summary>
        public static bool IsElementCutted(Element element)
        {
            return InstanceVoidCutUtils.GetCuttingVoidInstances(element).Any() || SolidSolidCutUtils.GetCuttingSolids(element).Any();
        }
    }
}
