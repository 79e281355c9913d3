using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class PartTypeUtils
    {
        /// <summary>
        /// The part type of the symbol's family (FAMILY_CONTENT_PART_TYPE), Undefined when unset.
        /// </summary>
        public static PartType GetPartType(FamilySymbol symbol)
        {
            Parameter p = symbol?.Family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
            return p != null && p.HasValue ? (PartType)p.AsInteger() : PartType.Undefined;
        }
    }
}
