/*
 * Pairs the two players. The constructor links each player to the other as Opponent and sets its
 * Color, so it changes the players passed in. Result stays null while play continues, and
 * Game.Finish steps until it is set.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
public class Matchup
{
    public readonly Player Light;
    public readonly Player Dark;
    public Result Result;

    public Matchup(Player light, Player dark)
    {
        Dark  = dark;
        Light = light;

        Dark.Opponent  = Light;
        Light.Opponent = Dark;

        Light.Color = Color.Light;
        Dark .Color = Color.Dark;
    }

    public IEnumerable<Player> Players()
    {
        yield return Light;
        yield return Dark ;
    }

    /// <summary>
    /// The copies are relinked by the new constructor, and the copy starts with no Result.
    /// </summary>
    public Matchup CopyForSim() { return new Matchup(Light.CopyForSim(), Dark.CopyForSim()); }

    public Player Team(Color ofColor)
    {
        switch (ofColor)
        {
            case Color.Light: return Light;
            case Color.Dark : return Dark ;
        }

        throw new NotImplementedException();
    }
}
}
