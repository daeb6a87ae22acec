/*
 * Names the two teams a player or piece can belong to.
 */
namespace Chess2
{
    public enum Color
    {
        Dark,
        Light,
    }
}
