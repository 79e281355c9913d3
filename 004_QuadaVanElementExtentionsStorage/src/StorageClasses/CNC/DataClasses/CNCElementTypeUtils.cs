using QuadaVan.ElementUtils.StorageClasses;

namespace QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses
{
    public static class CNCElementTypeUtils
    {
        public static bool IsPlate(CNCElementType type)
        {
            return type == CNCElementType.Plate || type == CNCElementType.PlateWall;
        }

        public static bool IsStud(CNCElementType type)
        {
            return type == CNCElementType.Stud;
        }
    }
}
