/*
 * Builds a selection filter that lets the user pick structural framing instances of one structural
 * material with non-zero volume. The public factory is the only way to get the filter, and the
 * filter keeps the material it was given.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;

namespace QuadaVan.ElementUtils
{
    public static class BeamSelection
    {
        public static ISelectionFilter NonEmptyBeamSelectionFilter(StructuralMaterialType material)
        {
            return new NonEmptyBeamFilter(material);
        }

        /// <summary>
        /// Accepts framing instances of the structural material that have volume.
        /// </summary>
        private class NonEmptyBeamFilter : ISelectionFilter
        {
            private readonly StructuralMaterialType _material;

            public NonEmptyBeamFilter(StructuralMaterialType material)
            {
                _material = material;
            }

            public bool AllowElement(Element elem)
            {
                // The tests run left to right and stop at the first failure, so the category,
                // material and volume are read only for family instances.
                return elem is FamilyInstance fi && CategoryUtils.IsElementOfCategory(fi, BuiltInCategory.OST_StructuralFraming)
                    && fi.StructuralMaterialType == _material && VolumeUtils.IsNonZeroVolume(fi);
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                // Every reference is refused, so only whole elements can pass this filter.
                return false;
            }
        }
    }
}
