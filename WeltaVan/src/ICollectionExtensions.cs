/*
 * Small list and collection helpers for splitting out matching items and checking size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class ICollectionExtensions
{
    /// <summary>
    /// Moves every matching item, in order, into a new list and removes them from self. match runs
    /// twice per item, so it must give the same answer both times.
    /// </summary>
    public static ICollection<T> Separate<T>(this List<T> self, Func<T,bool> match)
    {
        var found = new List<T>();
        found.AddRange(self.Where(match));
        self.RemoveAll(match.Invoke);
        return found;
    }

    /// <summary>
    /// Gives -1 for an empty collection.
    /// </summary>
    public static int LastIndex<T>(this ICollection<T> self)
    {
        return self.Count - 1;
    }

    public static bool IsEmpty<T>(this ICollection<T> self)
    {
        return self.Count == 0;
    }

    public static bool NonEmpty<T>(this ICollection<T> self)
    {
        return self.Count != 0;
    }
}
