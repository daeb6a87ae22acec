using System.Collections.Generic;

namespace WeltaVan
{
    public static class IntExtensions
    {
        /// <summary>
        /// Any nonzero value, negatives included, gives true.
        /// </summary>
        public static bool ToBool(this int self)
        {
            return self != 0;
        }

        /// <summary>
        /// 0 up to but not including self, as Sequences.Count: 3.Count() gives 0, 1, 2.
        /// </summary>
        public static IEnumerable<int> Count(this int self)
        {
            return Sequences.Count(self);
        }
    }
}
