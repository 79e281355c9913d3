using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of LineUtils for two points moved apart along their line.
    public static partial class LineUtils
    {
        /// <summary>
        /// Moves the two points apart along their line: the first by the start extension, the second by the end extension.
        /// </summary>
        public static void LengthenLine(ref XYZ p0, ref XYZ p1, double startExtension, double endExtension)
        {
            // The direction is taken before either point moves, so both shifts use the original
            // line.
            XYZ direction = (p1 - p0).Normalize();
            p0 = p0 - direction * startExtension;
            // Example: (0,0,0) and (0,4,0) with 1 and 1 become (0,-1,0) and (0,5,0).
            p1 = p1 + direction * endExtension;
        }
    }
}
