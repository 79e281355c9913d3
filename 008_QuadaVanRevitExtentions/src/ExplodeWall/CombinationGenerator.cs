/*
 * Builds every arrangement of an array's non-null items that keeps their order while sliding them
 * toward the end, collecting each arrangement in a list. Generate recurses on fresh copies made by
 * Duplicate, so only the first array passed in is stored by reference.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.ExplodeWall
{
    public class CombinationGenerator<T>
    {
        /// <summary>
        /// Trace for [x, y, null], pos 2: adds it, then swaps y right to get [x, null, y] and
        /// recurses with pos 1, which adds that and swaps x to get [null, x, y]. When z is 0, a
        /// swap cannot lead to further moves, so the copy is added directly.
        /// </summary>
        public static void Generate(List<T[]> combinations, T[] a, int pos)
        {
            combinations.Add(a);
            var z = -1;
            for (var i = 0; i <= pos; i++)
                if (a[i] != null)
                    z = i;
            if (z == pos || z == -1)
                return;
            for (var i = z + 1; i <= pos; ++i)
            {
                var b = Duplicate(a);
                var t = b[z];
                b[z] = b[i];
                b[i] = t;
                if (z > 0)
                    Generate(combinations, b, i - 1);
                else
                    combinations.Add(b);
            }
        }

        public static T[] Duplicate(T[] a)
        {
            var b = new T[a.Length];
            for (var i = 0; i < a.Length; i++)
                b[i] = a[i];
            return b;
        }
    }
}
