/*
 * Lazily yields ascending integers: Count(min, max) stops before max, Count(max) starts at zero,
 * and Count() never ends.
 */
using System.Collections.Generic;

namespace WeltaVan
{
    public static class Sequences
    {
        public static IEnumerable<int> Count(int min, int max)
        {
            // Empty when min >= max; Count(2, 5) yields 2, 3, 4.
            while (min < max)
            {
                yield return min;
                min++;
            }
        }

        public static IEnumerable<int> Count(int max)
        {
            return Count(0, max);
        }

        public static IEnumerable<int> Count()
        {
            var i = 0;
            while (true)
            {
                yield return i;
                i++;
            }
        }
    }
}
