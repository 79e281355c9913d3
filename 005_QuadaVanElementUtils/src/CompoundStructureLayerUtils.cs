/*
 * Reads a host type's compound structure and its non-null layers. A null type, a thrown exception
 * or a type with no structure becomes null or an empty sequence, so callers can enumerate the
 * layers without checks.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// The layers of a type's compound structure (empty when it has none).
    /// </summary>
    public static class CompoundStructureLayerUtils
    {
        public static CompoundStructure GetCompoundStructure(HostObjAttributes type)
        {
            try
            {
                return type?.GetCompoundStructure();
            }
            catch
            {
                return null;
            }
        }

        public static IEnumerable<CompoundStructureLayer> GetCompoundStructureLayers(FloorType type)
        {
            return GetCompoundStructure(type)?.GetLayers()?.Where(l => l != null) ?? Enumerable.Empty<CompoundStructureLayer>();
        }
    }
}
