using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of BoundingBoxUtils for putting a box's two corners in min and max order.
    public static partial class BoundingBoxUtils
    {
        /// <summary>
        /// Makes min the smallest and max the largest coordinates of the two corners
        /// </summary>
        public static void FixBBoxMinMax(ref XYZ min, ref XYZ max)
        {
            // Copied first because min is overwritten before max is worked out. Example: (1,5,0)
            // and (3,2,4) give (1,2,0) and (3,5,4).
            XYZ a = min, b = max;
            min = new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
            max = new XYZ(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }
    }
}
