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
    }
}
