/*
 * Builds the Study side menu with two items: Rules pushes the tutorial, and Challenges does
 * nothing. The items are set once and the view starts hidden. Off Platforms.Ouya, the controller
 * image is removed and the view is shifted -138 units on y.
 */
using System;

using WeltaVan;

public class StudyMenu : GameScreen {

	public StudyMenu () {
		SideMenuScreen.Add(this, "StudyMenu");
		var c = Composition<MenuScreen>();
		c.UpdateItems(Items());
		c.ParentView.gameObject.SetActive(false);
		if (Platforms.Current != Platforms.Ouya) {
			c.ParentView.Child("OUYA_controller").gameObject.Destroy(false);
			c.ParentView.Translate(0, -138, 0);
		}
	}

	public Pairs<string, Action> Items () {
		var items = new Pairs<string, Action>();
		items.Add("Rules", () => GameScreens.Tutorial.Push());
		items.Add("Challenges", () => {});
		return items;
	}
}
