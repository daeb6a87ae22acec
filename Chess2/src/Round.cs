/*
 * Pairs the player attacking this round with the one defending.
 */
namespace Chess2
{
public struct Round
{
    public readonly Player Attacker;
    public readonly Player Defender;

    public Round(Player attacker, Player defender)
    {
        Attacker = attacker;
        Defender = defender;
    }
}
}
