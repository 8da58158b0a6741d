/*
 * Adds a string Contains overload that takes a StringComparison; a null source gives false instead
 * of throwing.
 */
using System;

namespace Pribedex.PrintableCal.Data
{
    public static class StringExtensions
    {
        public static bool Contains(this string source, string toCheck, StringComparison comparison)
        {
            return source?.IndexOf(toCheck, comparison) >= 0;
        }
    }
}
