/*
 * Passes family instances whose structural material type equals the one given at construction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    public class FamilyInstanceStructuralMaterialFilter : IFilter<Element>
    {
        private StructuralMaterialType _materialType;

        public string Guid { get; set; }
        public string Name { get; set; }

        public FamilyInstanceStructuralMaterialFilter(StructuralMaterialType materialType)
        {
            _materialType = materialType;
        }

        public bool Belongs(Element item)
        {
            try
            {
                // Elements that are not family instances fail, and any exception from reading the
                // material type also gives false.
                return item is FamilyInstance && (item as FamilyInstance).StructuralMaterialType == _materialType;
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
