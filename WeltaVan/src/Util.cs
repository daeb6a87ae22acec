using System;

namespace WeltaVan
{
    public static class Util
    {
        /// <summary>
        /// A new generator on each call, seeded from a shared one, so callers on different
        /// threads each get their own sequence.
        /// </summary>
        public static Random NextRandom()
        {
            return new Random(Random.Shared.Next());
        }

        /// <summary>
        /// The value kept within [min, max].
        /// </summary>
        public static T Clamp<T>(T min, T max, T value) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }
    }
}
