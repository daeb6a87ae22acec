/*
 * A Result holds the winner, with null meaning a draw, and the reason the game ended. String gives
 * the score as "1-0", "0-1" or "1/2-1/2". ReasonsExtensions classifies each reason as a win, draw
 * or forfeit and supplies a display name.
 */
using System;
using WeltaVan;

namespace Chess2
{
public static class ReasonsExtensions
{
    /// <summary>
    /// RESIGNATION counts as a forfeit, as TIMEOUT and DISCONNECT do.
    /// </summary>
    public static Result.ReasonTypes ReasonType(this Result.Reasons self)
    {
        // A new Reasons value needs a case here and in NiceName, or both methods throw
        // NotImplementedException.
        switch (self)
        {
            case Result.Reasons.CHECKMATE           : return Result.ReasonTypes.WIN;
            case Result.Reasons.MIDLINE_INVASION    : return Result.ReasonTypes.WIN;
            case Result.Reasons.RESIGNATION         : return Result.ReasonTypes.FORFEIT;
            case Result.Reasons.THREEFOLD_REPETITION: return Result.ReasonTypes.DRAW;
            case Result.Reasons.FIFTY_MOVES         : return Result.ReasonTypes.DRAW;
            case Result.Reasons.TIMEOUT             : return Result.ReasonTypes.FORFEIT;
            case Result.Reasons.DISCONNECT          : return Result.ReasonTypes.FORFEIT;
            default: throw new NotImplementedException("Unknown reason {0}".FormatX(self));
        }
    }

    public static string NiceName(this Result.Reasons self)
    {
        switch (self)
        {
            case Result.Reasons.CHECKMATE: return "Checkmate";
            case Result.Reasons.MIDLINE_INVASION: return "Midline Invasion";
            case Result.Reasons.RESIGNATION: return "Resignation";
            case Result.Reasons.THREEFOLD_REPETITION: return "Threefold Repetition";
            case Result.Reasons.FIFTY_MOVES: return "Fifty Moves";
            // The display names differ from the enum names here: TIMEOUT shows as "Time" and
            // DISCONNECT as "Forfeit".
            case Result.Reasons.TIMEOUT: return "Time";
            case Result.Reasons.DISCONNECT: return "Forfeit";
            default: throw new NotImplementedException("Unknown reason {0}".FormatX(self));
        }
    }
}

[Serializable]
public class Result
{
    public Reasons Reason;
    /// <summary>
    /// Null means a draw; the String property relies on this.
    /// </summary>
    public Color? Winner;

    /// <summary>
    /// The score depends only on Winner: Result(Color.Dark, TIMEOUT) gives "0-1", and a null winner
    /// gives "1/2-1/2" whatever the reason.
    /// </summary>
    public String String
    {
        get
        {
            if (Winner == null)
            { return "1/2-1/2"; }

            if (Winner == Color.Light)
            { return "1-0"; }

            return "0-1";
        }
    }

    public Result(Color? winner, Reasons reason)
    {
        Winner = winner;
        Reason = reason;
    }

    public enum Reasons
    {
        CHECKMATE,
        MIDLINE_INVASION,
        RESIGNATION,
        THREEFOLD_REPETITION,
        FIFTY_MOVES,
        TIMEOUT,
        DISCONNECT,
    }

    public enum ReasonTypes
    {
        WIN,
        DRAW,
        FORFEIT,
    }
}
}
