/*
 * Lists every value declared by enum type T, typed as T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    public static class EnumExtensions
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
