/*
 * Drives the game that GameRun starts once through its menus with key presses, clicks and frame
 * runs, then checks the active screen, the text meshes, the stored settings and the posted
 * analytics. All tests share one running game. So each test that moves through menus first returns
 * to the main menu through GameRun.MainMenu, and a test that relies on TutorialPlayed sets it
 * first. Job1, Job2 and Job6 read only what was recorded during the single start, and that does
 * not change with test order.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using WeltaVan;
using Xunit;

namespace Tests.GameScripts
{
    /// <summary>The menu jobs of issue 6, played through the running game (see GameRun).</summary>
    public class MenuTests
    {
        /// <summary>
        /// Finds the named child of the given transform and returns its TextMesh text; used for the
        /// tutorial page's labels and the credits card.
        /// </summary>
        static string Text(Transform parent, string child) => parent.FindChild(child).GetComponent<TextMesh>().text;

        [Fact]
        public void Job1_StartRunsStartupLoaderAndMenusToTheMainMenuWithoutErrors()
        {
            // Start returns the shared list, which keeps growing as later tests post analytics;
            // only its first three entries are compared, and those come from the start.
            var analytics = GameRun.Start();
            Assert.Equal(new[] { "startup", "screens.active BackgroundRevealer", "screens.active MainMenu" }, analytics.Take(3));
            Assert.NotNull(Platforms.Current.Settings);
            // Each message the overlay shows is also posted as an "error" analytic.
            Assert.DoesNotContain("chess2.error", GameRun.Printed);
        }

        /// <summary>
        /// Index 3 is the fourth analytic posted at start: the storage folder is new, so the
        /// welcome menu opens after the main menu.
        /// </summary>
        [Fact]
        public void Job2_FirstRunOpensTheWelcomeMenuWhoseSkipStoresTutorialPlayed()
        {
            Assert.Equal("screens.active WelcomeMenu", GameRun.Start()[3]);
            GameRun.MainMenu();
            // Set back to FALSE so that AddWelcomeMenu opens the menu again, even though MainMenu
            // has already left the first one by Back.
            Platforms.Current.Settings.Set("TutorialPlayed", "FALSE");
            WelcomeMenu.AddWelcomeMenu();
            Assert.IsType<WelcomeMenu>(GameRun.Active);
            GameRun.Click("Skip");
            Assert.IsType<MainMenu>(GameRun.Active);
            // The next start reads Settings.xml from the Steam storage.
            Assert.Contains("<TutorialPlayed>TRUE</TutorialPlayed>", File.ReadAllText(Path.Combine(GameRun.Storage, "Settings.xml")));
            Assert.Equal("TRUE", new SteamCloudSettings(Platforms.PC.Steam).Get("TutorialPlayed"));
            // One-second frames let the closed welcome menu's art be removed; with TutorialPlayed
            // now TRUE, AddWelcomeMenu leaves the main menu on top.
            Engine.RunFrames(3, 1f);
            WelcomeMenu.AddWelcomeMenu();
            Assert.IsType<MainMenu>(GameRun.Active);
        }

        [Fact]
        public void Job3_TutorialStepsPagesWithBoardAndNarrationExitsAndItsLastPageSetsTutorialPlayed()
        {
            GameRun.MainMenu();
            // Cleared here because a test that ran earlier may have set it, and only the last page
            // must set it.
            Platforms.Current.Settings.Set("TutorialPlayed", "FALSE");
            GameRun.Click("Study");
            GameRun.Click("Rules");
            var page = GameObject.Find("Menus/Tutorial.psd/Tutorial").transform;
            // The first Basics page has one piece on the board; header, progress and piece count
            // are compared as one tuple.
            Assert.Equal(("Basics", "1/3", 1), (Text(page, "HeaderText"), Text(page, "ProgressText"), Tutorials.CurrentSituation.Position.Pieces().Count()));
            GameRun.Press(KeyCode.Return);
            // Return moves to page 2, which has three pieces and plays the clip Basics02.
            Assert.Equal(("2/3", 3, "Basics02"), (Text(page, "ProgressText"), Tutorials.CurrentSituation.Position.Pieces().Count(), page.GetComponent<AudioSource>().clip.name));
            GameRun.Click("Prev/WeltaVan.Button");
            Assert.Equal("1/3", Text(page, "ProgressText"));
            // Return is pressed until the header reads Finished!, at most 40 times, so a tutorial
            // that never finishes fails the next assertion instead of hanging.
            for (int i = 0; i < 40 && Text(page, "HeaderText") != "Finished!"; i++) GameRun.Press(KeyCode.Return);
            Assert.Equal("TRUE", Platforms.Current.Settings.Get("TutorialPlayed"));
            // On the last page Next is Exit.
            GameRun.Press(KeyCode.Return);
            Assert.IsType<StudyMenu>(GameRun.Active);
            // Clicking this background is how the tests close a side screen back to the main menu.
            GameRun.Click("SideSlide/MagestiesCourtBG");
            Assert.IsType<MainMenu>(GameRun.Active);
        }

        [Fact]
        public void Job4_CreditsRollThenReturnToTheMainMenu()
        {
            GameRun.MainMenu();
            GameRun.Click("Credits");
            var card = GameObject.Find("Envelope/SideSlide/Credits").transform;
            // The card first shows the first credit's name and title, and after four one-second
            // frames it shows another name.
            Assert.Equal(("Dana Whitfield", "Game Designer"), (Text(card, "Name"), Text(card, "Title")));
            Engine.RunFrames(4, 1f);
            Assert.Equal("Sam Porter", Text(card, "Name"));
            Assert.IsType<Credits>(GameRun.Active);
            // Forty more one-second frames let the roll end, and the credits then close by
            // themselves.
            Engine.RunFrames(40, 1f);
            Assert.IsType<MainMenu>(GameRun.Active);
        }

        [Fact]
        public void Job5_EachMainMenuEntryOpensItsSideScreenAndBackClosesItAndPCHasNoStore()
        {
            GameRun.MainMenu();
            // Each entry is paired with the screen type it must open; the same background click
            // closes each one.
            foreach (var (entry, screen) in new[] { ("Play", typeof(PlayMenu)), ("Study", typeof(StudyMenu)), ("Credits", typeof(Credits)) })
            {
                GameRun.Click(entry);
                Assert.IsType(screen, GameRun.Active);
                GameRun.Click("SideSlide/MagestiesCourtBG");
                Assert.IsType<MainMenu>(GameRun.Active);
            }
            // No transform named Store may exist anywhere in the scene on PC.
            Assert.DoesNotContain(Engine.All<Transform>(), t => t.name == "Store");
        }

        [Fact]
        public void Job6_AnalyticsPostedBeforeThePlayerIsKnownAreSentOnceInOrder()
        {
            GameRun.Start();
            // Keeps the printed lines that start with chess2. and reduces each to its first word,
            // plus the text after "name: " when there is one, with closing braces and a carriage
            // return trimmed.
            var sent = GameRun.Printed.Split('\n').Where(l => l.StartsWith("chess2.")).Select(l => l.Split(' ')[0] + (l.Contains("name: ") ? " " + l.Split("name: ")[1].TrimEnd('}', '\r') : ""));
            // Exact equality with these four entries shows that each analytic was printed once, in
            // posting order.
            Assert.Equal(new[] { "chess2.startup", "chess2.screens.active BackgroundRevealer", "chess2.screens.active MainMenu", "chess2.screens.active WelcomeMenu" }, sent);
        }

        [Fact]
        public void TutorialPrevOnTheFirstPageIsHiddenAndDoesNothing()
        {
            GameRun.MainMenu();
            GameRun.Click("Study");
            GameRun.Click("Rules");
            var page = GameObject.Find("Menus/Tutorial.psd/Tutorial").transform;
            var prev = page.FindChild("Prev").gameObject;
            // Counted before the presses, so that only analytics posted by them are checked for
            // errors.
            var posted = GameRun.Analytics.Count;
            // Joystick1Button1 steps back; it is pressed until Prev is hidden, at most 40 times,
            // so the page ends on the first one.
            for (int i = 0; i < 40 && prev.activeSelf; i++) GameRun.Press(KeyCode.Joystick1Button1);
            Assert.Equal(("Basics", "1/3"), (Text(page, "HeaderText"), Text(page, "ProgressText")));
            // One more press on the first page must change nothing.
            GameRun.Press(KeyCode.Joystick1Button1);
            Assert.Equal(("1/3", false), (Text(page, "ProgressText"), prev.activeSelf));
            Assert.DoesNotContain(GameRun.Analytics.Skip(posted), a => a.StartsWith("error"));
            // The tutorial's own background click closes it, then the side slide's click closes
            // the study menu.
            GameRun.Click("Tutorial/MagestiesCourtBG");
            GameRun.Click("SideSlide/MagestiesCourtBG");
            Assert.IsType<MainMenu>(GameRun.Active);
        }
    }
}
