/*
 * Maps true to 1 and false to 0.
 */
namespace WeltaVan
{
    public static class BoolExtensions
    {
        public static int ToInt(this bool self)
        {
            return self ? 1 : 0;
        }
    }
}
