using System;
using Autodesk.Revit.DB;
using QuadaVan.Utilities;

namespace QuadaVan.Geometry
{
    // Members of AngleUtils for right-angle constants and the angles between vectors, also on a plane and to the horizontal.
    public static partial class AngleUtils
    {
        /// <summary>
        /// Same value as RadAngle_90Deg.
        /// </summary>
        public const double PiBy2 = Math.PI / 2;
        public const double RadAngle_90Deg = Math.PI / 2;
        public const double RadAngle_180Deg = Math.PI;
        public const double RadAngle_270Deg = 3 * Math.PI / 2;
        public const double RadAngle_360Deg = 2 * Math.PI;

        /// <summary>
        /// The angle from the first vector to the second, counterclockwise seen against the normal, 0 to 2 pi
        /// </summary>
        public static double GetAngleOnPlane(this XYZ from, XYZ to, XYZ normal)
        {
            return from.AngleOnPlaneTo(to, normal);
        }

        /// <summary>
        /// The angle between the two vectors, 0 to pi
        /// </summary>
        public static double GetRealAngle(this XYZ vector1, XYZ vector2)
        {
            return vector1.AngleTo(vector2);
        }

        /// <summary>
        /// The smaller angle between the two directions (either sense of each), 0 to pi/2
        /// </summary>
        public static double GetSmallestAngle(this XYZ vector1, XYZ vector2)
        {
            return GetMinAngle(vector1, vector2);
        }

        /// <summary>
        /// The smaller angle between the two directions seen on the plane of the normal (both projected onto it), 0 to pi/2
        /// </summary>
        public static double GetSmallestAngleOnPlane(this XYZ vector1, XYZ vector2, XYZ normal)
        {
            // The normal is normalised so that each projection removes exactly the part along it.
            XYZ n = normal.Normalize();
            XYZ v1 = vector1 - n * vector1.DotProduct(n);
            XYZ v2 = vector2 - n * vector2.DotProduct(n);
            // A vector along the normal has no projection; this gives 0 rather than an error.
            if (v1.IsZeroLength() || v2.IsZeroLength())
                return 0;

            return GetMinAngle(v1, v2);
        }

        /// <summary>
        /// An angle of 0 to 2 pi between two directions whose sense does not count, brought to 0 to pi
        /// </summary>
        public static double RecalculateAngle(this double angle)
        {
            // A value of 2 pi within tolerance counts as 0; otherwise it would come out as pi.
            if (angle.IsDoublesEqual(RadAngle_360Deg))
                return 0;

            // Values above pi are shifted down by pi, e.g. 4pi/3 gives pi/3. Pi itself, within
            // tolerance, stays pi, and 0 to pi is unchanged.
            return angle > Math.PI && !angle.IsDoublesEqual(Math.PI) ? angle - Math.PI : angle;
        }

        /// <summary>
        /// The slope of a direction: its angle to the horizontal plane, 0 to pi/2
        /// </summary>
        public static double SlopeAngle(XYZ vector)
        {
            XYZ v = vector.Normalize();
            // Min(1, ...) keeps Asin from getting a rounded |Z| just above 1, which would give
            // NaN. For example, Z = 0.5 gives pi/6.
            return Math.Asin(Math.Min(1, Math.Abs(v.Z)));
        }

        /// <summary>
        /// The horizontal angle between the vectors: both seen on the plane of the normal, 0 to 2 pi
        /// </summary>
        public static double HorAngleOnPlane(this XYZ from, XYZ to, XYZ normal)
        {
            XYZ n = normal.Normalize();
            // Both vectors are projected onto the plane before the angle is measured around the
            // normal.
            return (from - n * from.DotProduct(n)).AngleOnPlaneTo(to - n * to.DotProduct(n), n);
        }
    }
}
