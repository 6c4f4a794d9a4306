/*
 * Provides a comparison for sorting names in natural order.
 */
using System;

namespace ValleTia.GUISupport
{
    public static class UIServices
    {
        /// <summary>
        /// Compares names with their runs of digits taken as numbers, so "wobj2" comes before
        /// "wobj10". Text runs compare without regard to case.
        /// </summary>
        public static int NaturalOrderSort(string x, string y)
        {
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    // Digit runs compare by length after leading zeros are trimmed, then
                    // ordinally: "2" against "10" gives length 1 against 2, so wobj2 sorts first.
                    int result = (a.Length != b.Length) ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                    if (result != 0) return result;
                }
                else
                {
                    int result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (result != 0) return result;
                    i++;
                    j++;
                }
            }
            // When one string runs out, the one with fewer characters left comes first; the
            // ordinal tie-break then orders names equal so far, e.g. "a01" before "a1" and "A"
            // before "a".
            int rest = (x.Length - i).CompareTo(y.Length - j);
            return (rest != 0) ? rest : string.CompareOrdinal(x, y);
        }
    }
}
