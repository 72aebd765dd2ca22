/*
 * Scores a space-separated search string against a source string: 1 when they are equal, 0 for an
 * empty source, otherwise the total length of the terms found in the source divided by the source
 * length.
 */
using System;
using System.Linq;

namespace ProductKeysWin
{
    static class PkmExtensionMethods
    {
        internal static decimal CalculateSimilarity(this string search, string source)
        {
            if (search.Equals(source))
                return 1;

            if (source.Length <= 0)
                return 0;

            decimal result = 0;
            string[] terms = search.Split(' ');

            foreach (string term in terms)
            {
                if (source.Contains(term))
                    result = result + term.Length;
            }

            // Example: "ab zz" against "abcd" gives 2 / 4 = 0.5.
            return result / source.Length;
        }

        internal static void CalculateSimilarity(this string search, string source, ref decimal result)
        {
            result = search.CalculateSimilarity(source);
        }
    }
}
