/*
 * Records one capture (attacker, captured piece and square) plus a settable FollowUp move, which
 * Promotion fills with the pawn upgrade.
 */
using System;

namespace Chess2
{
[Serializable]
public class Capture
{
    public readonly Piece Attacker;
    public readonly Piece Defender;
    public readonly Square Battleground;
    public Move FollowUp;

    public Capture(Piece attacker, Piece defender, Square battleground)
    {
        this.Attacker = attacker;
        this.Defender = defender;
        this.Battleground = battleground;
    }
}
}
