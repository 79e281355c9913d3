/*
 * Names the kinds of framing members. IsPlate and IsStud group them into plate kinds and stud
 * kinds.
 */
namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// The kind of a CNC framing member.
    /// </summary>
    public enum CNCElementType
    {
        /// <summary>
        /// As the first member, Other is the default, so default(CNCElementType) and unset values
        /// read as Other.
        /// </summary>
        Other,
        Stud,
        KingStud,
        JackStud,
        CrippleStud,
        TopPlate,
        BottomPlate,
        PlateWall,
        Header,
        Sill,
        Nogging
    }

    public static class CNCElementTypeUtils
    {
        public static bool IsPlate(CNCElementType type)
        {
            // PlateWall counts as a plate alongside the top and bottom plates.
            return type == CNCElementType.TopPlate || type == CNCElementType.BottomPlate || type == CNCElementType.PlateWall;
        }

        public static bool IsStud(CNCElementType type)
        {
            // Headers, sills and noggings are neither studs nor plates.
            return type == CNCElementType.Stud || type == CNCElementType.KingStud || type == CNCElementType.JackStud || type == CNCElementType.CrippleStud;
        }
    }
}
