/*
 * Builds the Play side menu: Human (couch-mode platforms only), Online, Computer and
 * Correspondence. The item list is rebuilt when a server session appears and whenever the
 * correspondence badge changes. The badge is copied from the main menu's play notifications into
 * this menu's slot. Initialize keeps the platform's caption object and destroys the other.
 */
using UnityEngine;
using System;
using WeltaVan;

public class PlayMenu : GameScreen {
	
	Chess2.BaseClient.Client Client;

	public PlayMenu () {
		SideMenuScreen.Add(this, "PlayMenu");
		var parent = Composition<MenuScreen>().ParentView;
		// Stores the session's client, which the Online and Correspondence actions read when they
		// run. Until a session arrives, Client is null.
		ServerConnector.HasSession.AddObserver(client => {
			Client = client;
			Composition<MenuScreen>().UpdateItems(Items());
		});
		// Replaces the placeholder badge under Correspondence with the main menu's
		// PlayNotifications view.
		var correspondence = ReplaceView.Replace(parent.Child("Correspondence").Child("NotificationNumber").gameObject, GameScreens.MainMenu.PlayNotifications.Parent.gameObject, true);
		correspondence.transform.localPosition = new Vector3(614, -323, correspondence.transform.localPosition.z);
		// Every count change rebuilds the items so the menu redraws with the current state.
		CorrespondenceNotifications = new NotificationView(correspondence.transform, () => Composition<MenuScreen>().UpdateItems(Items()));

		// Without couch mode the Human entry is removed and the view is shifted 50 units on y.
		if (!Platforms.Current.HasCouchMode()) {
			parent.Child("Human").gameObject.Destroy(false);
			parent.Translate(0, 50, 0);
		}

		// Starts inactive. SideScreen hands this object to the slider when it is added.
		parent.gameObject.SetActive(false);
	}

	public NotificationView CorrespondenceNotifications {get; protected set;}

	public static void Initialize () {
		var pointy = GameObject.Find("CaptionPointy");
		var ouya = GameObject.Find("CaptionOUYA");
		// On Platforms.Ouya the swap makes the OUYA caption the one kept and renamed "Caption",
		// and the pointy caption is destroyed.
		if (Platforms.Current == Platforms.Ouya) Util.Swap(ref pointy, ref ouya);
		pointy.name = "Caption";
		ouya.Destroy(false);
	}

	public Pairs<string, Action> Items () {
		var items = new Pairs<string, Action>();
		if (Platforms.Current.HasCouchMode())
			items.Add("Human", () => new CouchGame());
		items.Add(new Pairs<string, Action> {
			{"Online", () => GameScreens.Lobby.Push(Client)},
			{"Computer", () => new BotGame()},
			{"Correspondence", () => GameScreens.Correspondence.Push(Client)},
		});
		return items;
	}

}
