using WeltaVan;

/// <summary>
/// The game's start, which MenuSceneScript runs last, once the Menus scene is set up and the
/// Loader scene has set up the platform.
/// </summary>
public static class Globals
{
	/// <summary>
	/// Readies the scene objects the screens use, builds the kept screens with the main menu on
	/// top, starts the server connection (which starts the analytics once the player is known)
	/// and, on the first run, opens the welcome menu over the main menu.
	/// </summary>
	public static void Initialize()
	{
		Insignias.Initialize();
		PlayerView.Initialize();
		GameScene.Initialize();
		PlayMenu.Initialize();
		DuelView.Initialize();
		OuyaDuelOfferView.Initialize();
		DuelBluffCalledOfferView.Initialize();

		GameScreens.Sentinel = new GameScreen("Sentinel");
		GameScreens.BackgroundRevealer = new BackgroundRevealer();
		GameScreens.Sentinel.OpaqueCover = GameScreens.BackgroundRevealer;
		// Set before it is pushed: the side screens it builds when added reach it through here.
		GameScreens.MainMenu = new MainMenu();
		GameScreens.BackgroundRevealer.TransparentCover = GameScreens.MainMenu;
		GameScreens.ArmySentinel = new GameScreen("ArmySentinel");
		GameScreens.ArmySelectScreen = new ArmySelectScreen();
		GameScreens.Tutorial = new Tutorial();
		GameScreens.Lobby = new Lobby();
		GameScreens.Correspondence = new CorrespondenceScreen();

		// After the main menu, whose badge the correspondence list sets once a session arrives.
		ServerConnector.Start();
		WelcomeMenu.AddWelcomeMenu();
	}
}
