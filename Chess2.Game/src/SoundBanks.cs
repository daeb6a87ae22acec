/*
 * Holds the game's shared sound banks as static instances. Several fields point to the same bank
 * object, so those uses share one PreviousSelection and avoid repeating each other's last clip.
 */
using System.Collections.Generic;
using UnityEngine;
using WeltaVan;

public static class SoundBanks
{
    public static SoundBank GamePiecePickUp = new SoundBank("GamePiecePickUp", 20);
    public static SoundBank GamePieceDown = new SoundBank("GamePieceDown", 18);
    public static SoundBank GamePiecesCaptured = new SoundBank("GamePiecesCaptured", 25);
    public static SoundBank GameStonesLarge = new SoundBank("GameStonesLarge", 19);
    public static SoundBank GameStonesSmall = new SoundBank("GameStonesSmall", 21);
    /// <summary>
    /// Both card-slide banks draw on the MenuCardSlide set, but each is limited to one clip: close
    /// plays clip 05 and open plays clip 10, so each always sounds the same.
    /// </summary>
    public static SoundBank MenuCardSlideClose = new SubSoundBank("MenuCardSlide", new int[] { 5 });
    public static SoundBank MenuCardSlideOpen = new SubSoundBank("MenuCardSlide", new int[] { 10 });
    /// <summary>
    /// A single exact path means this bank, and the menu cursor alias below, always plays
    /// GameCursorMoved10.
    /// </summary>
    public static SoundBank GameCursorMoved = new SpecificSoundBank(new string[] { "GameCursorMoved/GameCursorMoved10" });
    public static SoundBank BadSelection = new SpecificSoundBank(new string[] { "GameCursorMoved/GameCursorMoved07" });
    /// <summary>
    /// An alias, not a copy: menu and game cursor moves play through the same instance.
    /// </summary>
    public static SoundBank MenuCursorMoved = GameCursorMoved;
    public static SoundBank MenuReveal = new SoundBank("MenuSubCardSlide", 5);
    public static SoundBank TutorialPageTurn = MenuReveal;
    public static SoundBank CreditSwap = MenuReveal;
    public static SoundBank StoreCrownBuy = new SoundBank("StoreCrownBuy", 1);
    public static SoundBank MatchFound = new SubSoundBank("MatchFound", new int[] { 3 });
    public static SoundBank ArmySelect = new SoundBank("ArmySelect", 2);

    /// <summary>
    /// Aliased banks are yielded under every name listed here, so GameCursorMoved and MenuReveal
    /// each come out twice, and any names taken from them repeat. CreditSwap is not yielded.
    /// </summary>
    public static IEnumerable<SoundBank> All()
    {
        yield return GamePiecePickUp;
        yield return GamePieceDown;
        yield return GamePiecesCaptured;
        yield return GameStonesLarge;
        yield return GameStonesSmall;
        yield return MenuCardSlideClose;
        yield return MenuCardSlideOpen;
        yield return GameCursorMoved;
        yield return MenuCursorMoved;
        yield return MenuReveal;
        yield return TutorialPageTurn;
        yield return MatchFound;
        yield return StoreCrownBuy;
        yield return BadSelection;
        yield return ArmySelect;
    }

}
