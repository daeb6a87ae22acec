using WeltaVan;

/// <summary>
/// The screens the game keeps. The Menus scene fills the kept ones once when it starts: Sentinel
/// is the root, BackgroundRevealer its cover and MainMenu the transparent cover of that, since
/// BackgroundRevealer reveals the tutorial and the game as its opaque cover. ArmySentinel is a
/// root of its own, which ArmySelectScreen covers while armies are chosen. GameScene and
/// GameControlsParent are the screens of the game being shown, set as it is pushed.
/// </summary>
public static class GameScreens
{
	public static GameScreen Sentinel;
	public static BackgroundRevealer BackgroundRevealer;
	public static MainMenu MainMenu;
	public static GameScreen ArmySentinel;
	public static ArmySelectScreen ArmySelectScreen;
	public static Tutorial Tutorial;
	public static Lobby Lobby;
	public static CorrespondenceScreen Correspondence;

	public static GameScene GameScene;
	public static ControlsParent GameControlsParent;
}
