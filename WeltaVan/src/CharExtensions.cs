/*
 * Exposes the static char classification, case and numeric helpers as extension methods, each
 * forwarding unchanged to the matching char method so it can be called on a value, as in
 * c.IsDigit().
 */
using System;
using System.Globalization;

namespace WeltaVan
{
    public static class CharExtensions
    {
        #region Classification
        /// <summary>
        /// IsDigit accepts only decimal digits, while IsNumber also accepts other numeric
        /// characters such as fractions and Roman numerals.
        /// </summary>
        public static bool IsDigit(this char c) { return char.IsDigit(c); }
        public static bool IsLetter(this char c) { return char.IsLetter(c); }
        public static bool IsLetterOrDigit(this char c) { return char.IsLetterOrDigit(c); }
        public static bool IsControl(this char c) { return char.IsControl(c); }
        public static bool IsNumber(this char c) { return char.IsNumber(c); }
        public static bool IsUpper(this char c) { return char.IsUpper(c); }
        public static bool IsLower(this char c) { return char.IsLower(c); }
        public static bool IsSeparator(this char c) { return char.IsSeparator(c); }
        public static bool IsSymbol(this char c) { return char.IsSymbol(c); }
        public static bool IsWhitespace(this char c) { return char.IsWhiteSpace(c); }
        public static bool IsPunctuation(this char c) { return char.IsPunctuation(c); }
        public static bool IsSurrogate(this char c) { return char.IsSurrogate(c); }
        public static bool IsHighSurrogate(this char c) { return char.IsHighSurrogate(c); }
        public static bool IsLowSurrogate(this char c) { return char.IsLowSurrogate(c); }
        /// <summary>
        /// True only when c is a high surrogate and other is a low surrogate, in that order.
        /// </summary>
        public static bool IsSurrogatePair(this char c, char other) { return char.IsSurrogatePair(c, other); }
        #endregion

        #region Change case
        /// <summary>
        /// ToUpper and ToLower follow the current culture; the Invariant forms give the same result
        /// on every machine.
        /// </summary>
        public static char ToUpper(this char c) { return char.ToUpper(c); }
        public static char ToUpperInvariant(this char c) { return char.ToUpperInvariant(c); }
        public static char ToLower(this char c) { return char.ToLower(c); }
        public static char ToLowerInvariant(this char c) { return char.ToLowerInvariant(c); }
        #endregion

        /// <summary>
        /// Returns -1 for a character with no numeric value.
        /// </summary>
        public static double NumericValue(this char c) { return char.GetNumericValue(c); }
        public static UnicodeCategory UnicodeCategory(this char c) { return char.GetUnicodeCategory(c); }
    }
}
