/*
 * First-run screen that offers a tutorial or a skip and covers the main menu. AddWelcomeMenu reads
 * the TutorialPlayed setting. If it is "TRUE", it destroys the screen's scene object; otherwise it
 * installs a new WelcomeMenu as the main menu's OpaqueCover. Once added, this menu slides to the
 * centre and the main menu slides left.
 */
using WeltaVan;
using UnityEngine;
using Traintracks;

public class WelcomeMenu : GameScreen
{
    MenuRevealer Revealer;
    Transform Top;

    public WelcomeMenu()
    {
        Top = FindTop();

        var slider = new Envelope.Slider(Top, Vector3.zero);
        var menuScreen = new MenuScreen
        {
            Slider = slider,
            ParentView = slider.Parent.Child("FirstMenu")
        };
        menuScreen.UpdateItems(Items());
        AddComposition(menuScreen);

        Revealer = new MenuRevealer(Top);
    }

    static Transform FindTop()
    {
        return GameObject.Find("MenusOld").transform.FindChild("FirstScreen");
    }

    public static void AddWelcomeMenu()
    {
        // Only the exact string "TRUE" counts as played; a missing or different value shows the
        // menu.
        bool played = Platforms.Current.Settings.Get("TutorialPlayed") == "TRUE";
        if (played)
        {
            FindTop().gameObject.Destroy();
            return;
        }

        GameScreens.MainMenu.OpaqueCover = new WelcomeMenu();
    }

    protected override void OnAdded()
    {
        base.OnAdded();
        Revealer.Center();
        GameScreens.MainMenu.Revealer.Left();
    }

    protected override void OnRemoved()
    {
        base.OnRemoved();
        // The scene object is destroyed two seconds after removal instead of at once.
        Top.gameObject.Delayed(() => Top.gameObject.Destroy(), 2f);
    }

    public Pairs<string, System.Action> Items()
    {
        var items = new Pairs<string, System.Action>();
        // Choosing Tutorial does not store TutorialPlayed, so the welcome menu shows again on the
        // next run until Skip is chosen.
        items.Add("Tutorial", () =>
        {
            GameScreens.Tutorial.Push();
            Revealer.Left(false);
            Pop();
        });
        // Slides the menu off to the right, the opposite side from Tutorial, and records the skip
        // so later runs destroy the screen at once.
        items.Add("Skip", () =>
        {
            Revealer.Right(false);
            Platforms.Current.Settings.Set("TutorialPlayed", "TRUE");
            Pop();
        });

        return items;
    }

}
