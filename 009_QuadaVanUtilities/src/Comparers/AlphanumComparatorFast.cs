/*
 * Orders items by their ToString text in natural order: each text is cut into runs of digits or
 * non-digits and compared run by run, the first unequal pair deciding and, failing that, the text
 * with characters left over sorting later.
 */
using System;
using System.Collections.Generic;

namespace QuadaVan.Utilities.Comparers
{
    /// <summary>
    /// Natural order of the texts of the items: runs of digits compare as numbers ("a2" before "a10"), other runs ordinally.
    /// </summary>
    public class AlphanumComparatorFast<T> : IComparer<T>
    {
        private readonly StringComparison _comparison;

        public AlphanumComparatorFast() : this(false)
        {
        }

        public AlphanumComparatorFast(bool ignoreCase)
        {
            _comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        }

        public int Compare(T x, T y)
        {
            return Compare(x?.ToString(), y?.ToString(), _comparison);
        }

        internal static int Compare(string a, string b, StringComparison comparison)
        {
            if (a == null || b == null)
            {
                // A null text sorts before any non-null one; two nulls are equal.
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                string runA = NextRun(a, ref i);
                string runB = NextRun(b, ref j);
                int result;
                if (char.IsDigit(runA[0]) && char.IsDigit(runB[0]))
                {
                    // Leading zeros are dropped, then the shorter number is smaller and equal
                    // lengths compare digit by digit: "007" against "7" ties, "9" against "10"
                    // gives -1.
                    string numberA = runA.TrimStart('0');
                    string numberB = runB.TrimStart('0');
                    result = numberA.Length != numberB.Length ? numberA.Length.CompareTo(numberB.Length) : string.CompareOrdinal(numberA, numberB);
                }
                else
                {
                    result = string.Compare(runA, runB, comparison);
                }
                if (result != 0)
                {
                    return result;
                }
            }
            // Reached once either text is used up; the one with characters left sorts later, so
            // "a" precedes "a1".
            return (a.Length - i).CompareTo(b.Length - j);
        }

        private static string NextRun(string s, ref int index)
        {
            int start = index;
            // A run is the longest stretch of one kind from index, never empty since the caller
            // checks the index first.
            bool digits = char.IsDigit(s[index]);
            while (index < s.Length && char.IsDigit(s[index]) == digits)
            {
                index++;
            }
            return s.Substring(start, index - start);
        }
    }
}
