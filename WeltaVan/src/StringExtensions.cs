using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// String helpers, in the global namespace so every folder sees them.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// string.Format, culture invariant.
    /// </summary>
    public static string FormatX(this string format, params object[] args)
    {
        return string.Format(CultureInfo.InvariantCulture, format, args);
    }

    /// <summary>
    /// The items with the separator between each two.
    /// </summary>
    public static string Join(this string separator, IEnumerable<string> items)
    {
        return string.Join(separator, items);
    }

    public static bool IsNullOrEmpty(this string self)
    {
        return string.IsNullOrEmpty(self);
    }

    /// <summary>
    /// The first letter in upper case, the rest as it is.
    /// </summary>
    public static string Capitalize(this string self)
    {
        if (self.IsNullOrEmpty())
            return self;
        return char.ToUpperInvariant(self[0]) + self.Substring(1);
    }
}
