using System;

namespace Chess2
{
/*
   2013 January 1
ALWAYS, but only matters for the Elephant: On the Round in which the Elephant uses its Ability, the player must Attempt to move the Elephant all the way in one direction.
ALWAYS: The Reaper can Capture friendly Pieces.
ALWAYS: Two Pawns can support the same allied King.
FALSE   : Allied Pieces can capture friendly King.
FALSE   : A game situation is Checkmate if the defender has zero legal moves.
            When FuzzyCheckmate is true, a game situation is Checkmate if the defender has zero legal moves and no
            Piece from the defender's team was removed since defender's King became the subject of the most recent check.
FALSE   : Whenever the Attacker duels, the first opponent is a defender if the unit is in it's Ramped and rampage state.

   2014 June 15
ALWAYS: When an ally allied with the enemy King is Captured the current Capture Chain fails.
ALWAYS: Two Pawns cannot support the same allied King.
FALSE   : Allied Pieces cannot capture friendly King.
FALSE   : A game situation is Checkmate if the defender has zero legal moves.
            When FuzzyCheckmate is true, a game situation is Checkmate if the defender has zero legal moves and no
            Piece from the defender's team was removed since defender's King became the subject of the most recent check.
FALSE   : Whenever the Attacker duels, the first opponent is a defender if the unit is in it's Ramped and rampage state.

   2014 Aug 10
Anytime the current player has 0 legal moves and has been in check within the current round, the game situation is Checkmate.
Anytime the current player has 0 legal moves, it should act as if it is not checked. Actual checked state can be misrepresented.

   2014 Aug 16
Duelist in ramp rampage always duels last opponent in their path
*/

[Serializable]
public class RulesVersion
{
    /// <summary>
    /// Each flag turns one rule change on or off; the versions below set them by date.
    /// </summary>
    public Boolean BuggyTwoKingPawn;

    public Boolean ReaperCanCaptureFriendly;

    public Boolean ElephantMustRampageMax;

    public Boolean CanCaptureAlliedKing;

    /// <summary>
    /// When true, zero legal moves is mate only if the defender has been checked this round; see
    /// the notes above.
    /// </summary>
    public Boolean FuzzyCheckmate;

    public Boolean CanDuelFirstEnemyInRampage;

    public static RulesVersion v20130101 = new RulesVersion()
    {
        BuggyTwoKingPawn = true,
        ReaperCanCaptureFriendly = true,
        ElephantMustRampageMax = true,
        CanCaptureAlliedKing = false,
        FuzzyCheckmate = false,
        CanDuelFirstEnemyInRampage = true,
    };

    public static RulesVersion v20140725 = new RulesVersion()
    {
        BuggyTwoKingPawn = false,
        ReaperCanCaptureFriendly = false,
        ElephantMustRampageMax = false,
        CanCaptureAlliedKing = true,
        FuzzyCheckmate = false,
        CanDuelFirstEnemyInRampage = true,
    };

    public static RulesVersion v20140810 = new RulesVersion()
    {
        BuggyTwoKingPawn = false,
        ReaperCanCaptureFriendly = false,
        ElephantMustRampageMax = false,
        CanCaptureAlliedKing = true,
        FuzzyCheckmate = true,
        CanDuelFirstEnemyInRampage = true,
    };

    public static RulesVersion v20140816 = new RulesVersion()
    {
        BuggyTwoKingPawn = false,
        ReaperCanCaptureFriendly = false,
        ElephantMustRampageMax = false,
        CanCaptureAlliedKing = true,
        FuzzyCheckmate = true,
        CanDuelFirstEnemyInRampage = false,
    };

    /// <summary>
    /// Default for new games; older versions stay so earlier games can be replayed under their own
    /// rules.
    /// </summary>
    public static RulesVersion Latest = v20140816;
}
}
