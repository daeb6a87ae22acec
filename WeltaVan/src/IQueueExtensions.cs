/*
 * Adds bulk enqueue and emptiness checks to any IQueue<T>, built only on its Enqueue and Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    public static class IQueueExtensions
    {
        /// <summary>
        /// Items go in enumeration order, so a LifoQueue will later give them back reversed.
        /// </summary>
        public static void Enqueue<T>(this IQueue<T> self, IEnumerable<T> items)
        {
            foreach(var item in items)
                self.Enqueue(item);
        }

        public static bool NonEmpty<T>(this IQueue<T> self)
        {
            return self.Count() > 0;
        }

        public static bool Empty<T>(this IQueue<T> self)
        {
            return self.Count() == 0;
        }
    }
}
