using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Geometry.Comparers;

namespace QuadaVan.Geometry
{
    // Members of PointUtils for lists of points sorted, averaged, made distinct and searched; points compared, tested on a face and swapped.
    public static partial class PointUtils
    {
        public static bool IsTwoPointsEqual(this XYZ a, XYZ b)
        {
            // Either point null gives false.
            return a != null && b != null && a.IsAlmostEqualTo(b);
        }

        /// <summary>
        /// The points ordered along the direction, the one least far along it first
        /// </summary>
        public static List<XYZ> SortPointsInDirection(this List<XYZ> points, XYZ direction)
        {
            // The input is copied, so the caller's list keeps its order.
            var sorted = points.ToList();
            sorted.Sort(new XYZ_ByDirectionComparer(direction));
            return sorted;
        }

        /// <summary>
        /// The points ordered along the first direction, points level on it along the second
        /// </summary>
        public static List<XYZ> SortPointsByMultipleDirections(this List<XYZ> points, XYZ direction1, XYZ direction2)
        {
            var sorted = points.ToList();
            var first = new XYZ_ByDirectionComparer(direction1);
            var second = new XYZ_ByDirectionComparer(direction2);
            // The second direction decides only when the first comparer returns 0.
            sorted.Sort((a, b) => first.Compare(a, b) != 0 ? first.Compare(a, b) : second.Compare(a, b));
            return sorted;
        }

        /// <summary>
        /// The mean of the points
        /// </summary>
        public static XYZ GetMeanPoint(this List<XYZ> points)
        {
            if (points == null || points.Count == 0)
                return null;

            // Example: (0,0,0), (2,0,0) and (4,3,0) give (2,1,0).
            return points.Aggregate(XYZ.Zero, (s, p) => s + p) / points.Count;
        }

        /// <summary>
        /// The middle of the points (their mean)
        /// </summary>
        public static XYZ GetMiddlePoint(this List<XYZ> points)
        {
            return GetMeanPoint(points);
        }

        /// <summary>
        /// The point first met coming from the direction's back: the one least far along the direction, then along the
        /// second and third directions (when given) among those level on it
        /// </summary>
        public static XYZ FindPoint(this List<XYZ> points, XYZ direction1, XYZ direction2 = null, XYZ direction3 = null)
        {
            if (points == null || points.Count == 0)
                return null;

            // Null directions are dropped, so only those given take part in the ordering.
            var directions = new[] { direction1, direction2, direction3 }.Where(x => x != null).ToList();
            var sorted = points.ToList();
            sorted.Sort((a, b) =>
            {
                foreach (XYZ d in directions)
                {
                    int c = new XYZ_ByDirectionComparer(d).Compare(a, b);
                    if (c != 0)
                        return c;
                }
                return 0;
            });
            return sorted.First();
        }

        /// <summary>
        /// The points without repeats
        /// </summary>
        public static List<XYZ> GetDistinctPoints(this List<XYZ> points)
        {
            var result = new List<XYZ>();
            // Nulls are dropped. Of near-equal points, the first one met is kept. Each point is
            // checked against all kept ones, so the cost grows with the square of the count.
            foreach (XYZ p in points)
                if (p != null && !result.Any(x => x.IsTwoPointsEqualByDoubleComparison(p)))
                    result.Add(p);

            return result;
        }

        /// <summary>
        /// The two points furthest apart, an empty list for fewer than two points
        /// </summary>
        public static List<XYZ> GetMostDistantTwoPoints(this List<XYZ> points)
        {
            var result = new List<XYZ>();
            // Starting below zero means two coincident points still form a pair.
            double max = -1;
            for (int i = 0; i < points.Count; i++)
                for (int j = i + 1; j < points.Count; j++)
                    if (points[i].DistanceTo(points[j]) > max)
                    {
                        max = points[i].DistanceTo(points[j]);
                        result = new List<XYZ> { points[i], points[j] };
                    }

            return result;
        }

        /// <summary>
        /// The point furthest from the given point
        /// </summary>
        public static XYZ GetMostDistantPoint(List<XYZ> points, XYZ from)
        {
            // OrderBy is stable, so among equally distant points the one last in the list wins. An
            // empty list gives null, and so does a null list.
            return points?.OrderBy(x => x.DistanceTo(from)).LastOrDefault();
        }

        /// <summary>
        /// True when the point projects onto the face and lies on it within the double tolerance
        /// </summary>
        public static bool IsPointOnFaceByPointDoubleCompare(Face face, XYZ point)
        {
            IntersectionResult result = face?.Project(point);
            // Both a failed projection and a foot that differs from the point give false.
            return result != null && result.XYZPoint.IsTwoPointsEqualByDoubleComparison(point);
        }

        public static void SwapPoints(ref XYZ a, ref XYZ b)
        {
            XYZ t = a;
            a = b;
            b = t;
        }
    }
}
