/*
 * Drives the running game by clicks and frames to check the jobs of playing against the computer.
 * A test reaches a game through the menus (BotGame) or by pushing a GameScene on a set position
 * (Couch). It then steps frames with Until until a screen, a piece on a square or an analytics
 * record appears. It ends through Resign and Continue, or through Leave, so the game is back at
 * the menus. Analytics go into one static list that every test shares, and Last reads the newest
 * record of a type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Chess2;
using Tests.GameScripts;
using UnityEngine;
using WeltaVan;
using Xunit;
using Color = Chess2.Color;

namespace Tests.Play
{
    /// <summary>
    /// The jobs of playing against the computer (issue 7), clicked through the running game (see
    /// GameRun). Games on a set position take the couch game's join: one GUI controller a side.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// Every Analytic posted during the run, in posting order; it is never cleared, so Last can
        /// return a record left by an earlier test.
        /// </summary>
        static readonly List<Analytic> Posted = new List<Analytic>();

        /// <summary>
        /// Subscribes once per process; the lock pairs with the one in Last so adding and reading
        /// never overlap.
        /// </summary>
        static PlayTests() { Analytic.Posted.AddObserver(a => { lock (Posted) Posted.Add(a); }); }

        /// <summary>
        /// Each test starts with no errors, so Until's failure message and the empty checks in
        /// Leave and Continue only see this test's errors.
        /// </summary>
        public PlayTests() { Engine.Errors.Clear(); }

        /// <summary>
        /// Newest record with that type name, or null when none has been posted.
        /// </summary>
        static Analytic Last(string type) { lock (Posted) return Posted.LastOrDefault(a => a.TypeName == type); }

        /// <summary>Frames run, with the game's thread between them, until done (at most ten seconds).</summary>
        static void Until(Func<bool> done)
        {
            // Sleeps a millisecond between frames so the game's thread can run, and stops once
            // done holds or ten seconds pass.
            for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 10; Thread.Sleep(1)) Engine.Frame();
            // On a timeout the message gives the active screen's name and then the engine errors
            // joined by semicolons.
            Assert.True(done(), GameRun.Active.Name + string.Join(";", Engine.Errors));
        }

        static bool Showing(string screen) => GameRun.Active.Name == screen;

        /// <summary>Play, Computer, the army: the game against the computer; gives the player's colour.</summary>
        static Color BotGame(string army = "Classic")
        {
            GameRun.MainMenu();
            // When the main menu already shows the play menu, Play is not clicked again.
            if (!(GameRun.Active is PlayMenu)) GameRun.Click("Play");
            GameRun.Click("Computer");
            GameRun.Click(army);
            // The game scene becoming the background's opaque cover marks the game as started.
            Until(() => GameScreens.BackgroundRevealer.OpaqueCover is GameScene);
            // The player's colour is read back from the army.select record, whose PlayerColor is
            // parsed as a Color name.
            return Enum.Parse<Color>((string)Last("army.select").Data["PlayerColor"]);
        }

        static void Couch(string fen)
        {
            GameRun.MainMenu();
            var game = Tests.Core.Position.At(fen);
            // The game's own steps run the clocks.
            game.Situation.Matchup.Light.Clock.Stop((Undo)null);
            // Five seconds a move; every other optional argument is null.
            var scene = new GameScene(game, Color.Light, null, null, null, null, TimeSpan.FromSeconds(5), null, null, null);
            var light = scene.AddGUIController();
            // Both sides get a GUI controller from the same scene, so the test clicks the moves of
            // both colours.
            game.Controller = new ColorGameController(game, light, scene.AddGUIController());
            scene.Push();
            Until(() => Showing("MoveSelectionView"));
        }

        /// <summary>Leaves the game once the next move is asked for.</summary>
        static void Leave()
        {
            // Pops only while a move is awaited, then waits for the cover to clear as the sign the
            // scene is gone.
            Until(() => Showing("MoveSelectionView"));
            GameScreens.GameScene.PopSafe();
            Until(() => GameScreens.BackgroundRevealer.OpaqueCover == null);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>Whether art of that name (a piece, a mark) stands on the square.</summary>
        static bool On(string square, string art)
        {
            var centre = BoardView.MoveTo(Vector3.zero, new Square(square));
            // Matches an enabled renderer whose texture has that name and lies within 2.5 units of
            // the square's centre on x and z; height is ignored, so pieces and marks both count.
            return Engine.All<Renderer>().Any(r => r.enabled && r.sharedMaterial.mainTexture?.name == art
                && Mathf.Abs(r.transform.position.x - centre.x) < 2.5f && Mathf.Abs(r.transform.position.z - centre.z) < 2.5f);
        }

        /// <summary>
        /// A button counts as shown when any GUI receiver's parent carries its name.
        /// </summary>
        static bool Shown(string button) => Engine.All<GUIReceiver>().Any(r => r.transform.parent?.name == button);

        /// <summary>
        /// Reads a label under the player views, e.g. "Top/Elements/text_time".
        /// </summary>
        static string Text(string path) => GameObject.Find("PlayerViews.psd/" + path + "/Label").GetComponent<TextMeshX>().Text;

        /// <summary>A click on the resign button ends the game as the player's loss.</summary>
        static void Resign()
        {
            GameRun.Click("ResignButton/WeltaVan.Button");
            Until(() => Showing("WinScreen"));
        }

        static void Continue()
        {
            GameRun.Click("Continue/WeltaVan.Button");
            Until(() => GameScreens.BackgroundRevealer.OpaqueCover == null);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Job1_TheArmyScreenShowsTheArmiesAClickStartsTheGameWithOneAndBackReturns()
        {
            GameRun.MainMenu();
            GameRun.Click("Play");
            GameRun.Click("Computer");
            Assert.IsType<ArmySelectScreen>(GameScreens.ArmySentinel.OpaqueCover);
            var armies = Engine.All<GUIReceiver>().Select(r => r.name).ToList();
            // Every listed name, random included, must be among the receivers' names; other
            // receivers may exist too.
            Assert.Subset(armies.ToHashSet(), new HashSet<string> { "random", "Animals", "Classic", "Empowered", "TwoKings", "Nemesis", "Reaper" });
            // A click on the background closes the army screen and returns to the play menu.
            GameRun.Click("ArmySelect/MagestiesCourtBG");
            Assert.Null(GameScreens.ArmySentinel.OpaqueCover);
            Assert.IsType<PlayMenu>(GameRun.Active);
            var you = BotGame("Nemesis");
            // The key joins ArmyType with the player's colour, e.g. "ArmyTypeLight".
            Assert.Equal("Chess2.Nemesis", Last("army.select").Data["ArmyType" + you].ToString());
            Resign();
            Continue();
        }

        [Fact]
        public void Job2_AClickOnAPieceAndASquareMovesItTheBoardShowsItAndTheComputerAnswersInTime()
        {
            var you = BotGame();
            // The wrong square is one the pawn cannot reach from its start.
            var (from, to, wrong, pawn) = you == Color.Light ? ("E2", "E4", "E5", "PawnLight") : ("E7", "E5", "E4", "PawnDark");
            Until(() => Showing("MoveSelectionView"));
            GameRun.Click(from);
            Until(() => On(to, "SquareSelect"));
            GameRun.Click(wrong);
            // The wrong click moves nothing and the game still asks for a move.
            Assert.True(On(from, pawn) && !On(wrong, pawn) && Showing("MoveSelectionView"));
            GameRun.Click(from);
            GameRun.Click(to);
            // Timed from the player's move to the computer's answer, which must take between four
            // and eight seconds.
            var clock = Stopwatch.StartNew();
            Until(() => On(to, pawn) && !On(from, pawn) && !Showing("MoveSelectionView"));
            Until(() => Showing("MoveSelectionView"));
            Assert.InRange(clock.Elapsed.TotalSeconds, 4, 8);
            Resign();
            Continue();
        }

        [Fact]
        public void Job3_TheDefenderIsOfferedTheDuelBothBidAndTheCalledBluffsRewardShowsInTheStones()
        {
            Couch("Cc 4k3/8/8/3p4/4P3/8/8/4K3 w - - 0 0");
            GameRun.Click("E4");
            GameRun.Click("D5");
            // Both sides are GUI controllers, so the duel offer and both bids are clicked here.
            Until(() => Showing("OuyaDuelOfferView"));
            GameRun.Click("Accept/WeltaVan.Button");
            Until(() => Showing("DuelView"));
            Assert.Equal("Bluff", GameObject.Find("DuelView/Bluff/Menu").GetComponent<TextMeshX>().Text);
            GameRun.Click("Bluff/WeltaVan.Button");
            // The first Bluff click is one side's bid; the second is clicked only once the menu
            // reads Zero.
            Until(() => GameObject.Find("DuelView/Bluff/Menu").GetComponent<TextMeshX>().Text == "Zero");
            GameRun.Click("Bluff/WeltaVan.Button");
            Until(() => Showing("DuelBluffCalledOfferView"));
            GameRun.Click("Gain/WeltaVan.Button");
            // Three stones, one for the bluff called and one for the pawn taken; the six templates come first.
            Until(() => GameObject.Find("PlayerViews.psd/Bottom/StonesLight").transform.Children().Skip(6).Count(s => s.renderer.enabled) == 5);
            // The capturing pawn stands on D5 after the duel.
            Assert.True(On("D5", "PawnLight"));
            Leave();
        }

        [Fact]
        public void Job4_PromotionAsksWhichPieceAndTheTwoKingsPassAndWhirlwindButtonsShow()
        {
            Couch("Tc 4k3/1P6/8/8/8/8/8/2K3K1 w - - 0 0");
            GameRun.Click("B7");
            GameRun.Click("B8");
            Until(() => Showing("PromotionView"));
            GameRun.Click("KNIGHT");
            Until(() => On("B8", "KnightLight") && Showing("MoveSelectionView"));
            // Pass shows with the two kings' army after the promotion.
            Assert.True(Shown("PassButton"));
            GameRun.Click("C1");
            // Clicking the king on C1 makes the whirlwind button appear.
            Until(() => Shown("WhirlwindButton"));
            GameRun.Click("WhirlwindButton/WeltaVan.Button");
            // The whirlwind is confirmed by the ai.classifiers record selecting C1X.
            Until(() => (string)Last("ai.classifiers").Data["Selected"] == "C1X");
            Leave();
        }

        [Fact]
        public void Job5_EachSidesNameAndClockShow()
        {
            var you = BotGame();
            // The bottom view is the player's, the top the computer's.
            Assert.Equal(("Player", "Training Dummy"), (Text("Bottom/Elements/text_playername"), Text("Top/Elements/text_playername")));
            // As Light the player moves first, so the computer's clock only runs after that move.
            if (you == Color.Light)
            {
                Until(() => Showing("MoveSelectionView"));
                GameRun.Click("E2");
                GameRun.Click("E4");
            }
            // The computer's clock runs down from its five seconds a move, with its hourglass.
            Until(() => Text("Top/Elements/text_time") == "00:03");
            // Only the computer's hourglass is filled while its clock runs.
            Assert.True(GameObject.Find("PlayerViews.psd/Top/Elements/hourglass_fill_your_turn").renderer.enabled);
            Assert.False(GameObject.Find("PlayerViews.psd/Bottom/Elements/hourglass_fill_your_turn").renderer.enabled);
            Resign();
            Continue();
        }

        [Fact]
        public void Job6_AClickOnTheResignButtonLosesAndTheWinScreenNamesTheOpponent()
        {
            var you = BotGame();
            Resign();
            // The winner text names the opponent's colour through the "{0} Wins" pattern.
            Assert.Equal(("{0} Wins".FormatX(you.Opponent()), "Resignation"), (WinScreen.WinnerText.Text, WinScreen.ReasonText.Text));
            Continue();
        }

        [Fact]
        public void Job7_MidlineInvasionShowsTheWinScreenPostsGameCompleteAndLeadsBackToTheMenu()
        {
            // The king's single step from D4 to D5 ends the game.
            Couch("Cc 4k3/8/8/8/3K4/8/8/8 w - - 0 0");
            GameRun.Click("D4");
            GameRun.Click("D5");
            Until(() => Showing("WinScreen"));
            Assert.Equal(("Light Wins", "Midline Invasion"), (WinScreen.WinnerText.Text, WinScreen.ReasonText.Text));
            Assert.Equal("Light Wins", Last("game.complete").Data["WinnerText"]);
            Continue();
            // Back at the menus either the main menu or its transparent cover is active.
            Assert.True(GameScreens.MainMenu.IsActive() || GameScreens.MainMenu.TransparentCover?.IsActive() == true);
        }
    }
}
