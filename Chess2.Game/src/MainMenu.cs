using System;
using UnityEngine;
using WeltaVan;

/// <summary>
/// The top menu, on the envelope card. Play, Study, Store (where the platform sells crowns) and
/// Credits each open their side screen beside the card, one at a time; entering the card's
/// background then closes it (see SideScreen). The top menu has no way back.
/// </summary>
public class MainMenu : GameScreen
{
	/// <summary>
	/// The card's background, whose cursor events the side screens hook.
	/// </summary>
	public GUIReceiver Background {get; private set;}
	/// <summary>
	/// The badge on the Play entry; the play menu copies it for its Correspondence entry.
	/// </summary>
	public NotificationView PlayNotifications {get; private set;}
	public MenuRevealer Revealer {get {return Composition<RevealerScreen>().Revealer;}}

	PlayMenu Play;
	StudyMenu Study;
	Store Store;
	Credits Credits;
	int Turns;

	public MainMenu()
	{
		var card = GameObject.Find("Envelope").transform;
		AddComposition(new RevealerScreen(card));
		var menu = new MenuScreen(null)
		{
			Slider = new Envelope.Slider(card, Vector3.zero),
			ParentView = card.Child("MainMenu")
		};
		AddComposition(menu);
		PlayNotifications = new NotificationView(menu.ParentView.Child("Play").Child("NotificationNumber"), () => {});
		Background = Button.AddReceiver(card.Child("Background").gameObject);

		if (!Platforms.Current.UsesCrowns())
			menu.ParentView.Child("Store").gameObject.Destroy(false);
	}

	/// <summary>
	/// The count of correspondence games waiting on the player, shown on the Play entry and on the
	/// play menu's Correspondence entry.
	/// </summary>
	public int CorrespondenceTurns
	{
		set
		{
			Turns = value;
			PlayNotifications.Count = value;
			if (Play != null)
				Play.CorrespondenceNotifications.Count = value;
		}
	}

	/// <summary>
	/// Opens a side screen beside the card in place of the one open now, as the play menu's
	/// Online and Correspondence entries do.
	/// </summary>
	public void OpenSide(GameScreen side)
	{
		if (TransparentCover != null)
			TransparentCover.Pop();
		TransparentCover = side;
	}

	/// <summary>
	/// The side screens are built once, when the menu is first added, since the play menu reaches
	/// this menu's badge through GameScreens.MainMenu, which is set by then.
	/// </summary>
	protected override void OnAdded()
	{
		base.OnAdded();
		if (Play == null)
		{
			Play = new PlayMenu();
			Play.CorrespondenceNotifications.Count = Turns;
			Study = new StudyMenu();
			Store = new Store();
			Credits = new Credits();
			Composition<MenuScreen>().UpdateItems(Items());
		}
	}

	Pairs<string, Action> Items()
	{
		var items = new Pairs<string, Action>();
		items.Add("Play", () => OpenSide(Play));
		items.Add("Study", () => OpenSide(Study));
		if (Platforms.Current.UsesCrowns())
			items.Add("Store", () => OpenSide(Store));
		items.Add("Credits", () => OpenSide(Credits));
		return items;
	}
}
