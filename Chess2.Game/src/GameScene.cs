/*
 * Hosts a running game on screen. The constructor builds the GUI viewer, and Push makes this the
 * current game scene, installs a controls cover and registers the scene as a viewer of the game.
 * OnAdded and OnRemoved slide the shared static menu and resign buttons in and out. Cleanup
 * gathers teardown actions and fires them on removal or on any game update. The static setup lets
 * the pause input on non-pointer platforms, or the Ouya pause event, toggle or close the resign
 * screen. Initialize must run before OnAdded, because it creates the static buttons that OnAdded
 * uses.
 */
using Chess2.BaseClient;
using Chess2.Networking;
using WeltaVan;
using Chess2;
using System;
using UnityEngine;
using Color = Chess2.Color;

public class GameScene : GameScreen, GameViewer
{
	Color ViewFrom;
	Game Game;

	public GameGUIViewer Viewer { get; protected set; }
	DisplayScheduler Scheduler;
	public GameController LightController;
	public GameController DarkController;

	/// <summary>
	/// Teardown hook: AddGUIController and OnAdded add observers, and OnRemoved and OnGameUpdated
	/// notify it.
	/// </summary>
	OnceEvent Cleanup = new OnceEvent();
	static Button MenuButton;
	static Button ResignButton;
	static Vector3 MenuButtonEnabledPosition;
	static Vector3 MenuButtonDisabledPosition;
	static Vector3 ResignButtonEnabledPosition;
	static Vector3 ResignButtonDisabledPosition;

	Action Resign;
	ControllerContext.ContextValue ResignSelect;

	class PauseListener : OuyaSDK.IPauseListener
	{
		Action OnPause;

		public PauseListener(Action onPause)
		{
			OnPause = onPause;
			OuyaSDK.registerPauseListener(this);
		}

		public void OuyaOnPause()
		{
			OnPause();
		}
	}

	static GameScene()
	{
		if (Platforms.Current == Platforms.Ouya)
		{
			new PauseListener(RemoveResign);
		}

		var input = Platforms.Current.Input();
		if (!input.Pointy())
		{
			// Starting at true means a pause held when the listener starts does not count; only a
			// later up-to-down edge toggles the resign screen.
			bool WasDown = true;
			new GameObject("ResignListener").DoForever(() =>
			{
				bool isDown = input.Pause();
				if (!WasDown && isDown)
				{
					ToggleResign();
				}

				WasDown = isDown;
			});
		}
	}

	public static void Initialize()
	{
		GameObject menuButtonGameObject = GameObject.Find("MenuButton");
		MenuButtonEnabledPosition = menuButtonGameObject.transform.localPosition;
		// The disabled spot is 200 local units to the right of the enabled one, and each button
		// starts there, hidden.
		MenuButtonDisabledPosition = MenuButtonEnabledPosition + new Vector3(200, 0, 0);
		menuButtonGameObject.transform.localPosition = MenuButtonDisabledPosition;

		GameObject resignButtonGameObject = GameObject.Find("ResignButton");
		ResignButtonEnabledPosition = resignButtonGameObject.transform.localPosition;
		ResignButtonDisabledPosition = ResignButtonEnabledPosition + new Vector3(200, 0, 0);
		resignButtonGameObject.transform.localPosition = ResignButtonDisabledPosition;

		MenuButton = new Button(new VelrotoWrapper(menuButtonGameObject), () =>
		{
			// Both lambdas read GameScreens.GameScene when clicked, so they act on the scene that
			// Push made current most recently.
			GameScreens.GameScene.ResignSelect.What();
		});

		ResignButton = new Button(new VelrotoWrapper(resignButtonGameObject), () =>
		{
			GameScreens.GameScene.Resign();
		});
	}

	private static void ToggleResign()
	{
		// Closes an open resign screen; otherwise opens one on the game scene the sentinel finds,
		// and does nothing if there is none.
		ResignScreen resignScreen = GameScreens.Sentinel.Find<ResignScreen>();
		if (resignScreen != null)
		{
			RemoveResign();
		}
		else
		{
			var gameScene = GameScreens.Sentinel.Find<GameScene>();
			if (gameScene == null)
			{
				return;
			}

			gameScene.StartResign();
		}
	}

	public static void RemoveResign()
	{
		var resignScreen = GameScreens.Sentinel.Find<ResignScreen>();
		if (resignScreen != null)
		{
			resignScreen.Pop();
		}
	}

	void StartResign()
	{
		if (Game == null) return;
		// Once the matchup has a result, resigning is no longer offered.
		if (Game.Situation.Matchup.Result != null) return;

		var controlsParent = Find<ControlsParent>();
		if (controlsParent != null)
		{
			controlsParent.OpaqueCover = new ResignScreen(Resign, ResignSelect);
		}
	}

	public GameScene(Game game, Color viewFrom, PlayerData lightPlayerData, PlayerData darkPlayerData, string lightAccount, string darkAccount, TimeSpan maxTime, Action resign, ControllerContext.ContextValue resignSelect, Client client)
	{
		Game = game;
		Resign = resign;
		ResignSelect = resignSelect;
		ViewFrom = viewFrom;

		Viewer = new GameGUIViewer(Game, viewFrom, lightPlayerData, darkPlayerData, lightAccount, darkAccount, maxTime, client);
		Scheduler = Viewer.Scheduler;
	}

	public GameController AddGUIController(string gameId = null)
	{
		var c = new GameGUIController(Game, Viewer, gameId);
		Cleanup.AddObserver(() =>
		{
			if (GameScreens.GameControlsParent != null)
			{
				GameScreens.GameControlsParent.PopSafe();
			}
		});
		return c;
	}

	public void Push()
	{
		GameScreens.GameScene = this;
		GameScreens.BackgroundRevealer.Reveal(this, new Vector2(4, 0.7f), ViewFrom);

		// The same ControlsParent is stored globally, where AddGUIController's cleanup pops it,
		// and set as this scene's cover.
		TransparentCover = GameScreens.GameControlsParent = new ControlsParent();

		if (GameScreens.ArmySelectScreen != null)
		{
			GameScreens.ArmySelectScreen.PopSafe();
		}

		Game.AddViewer(this);
	}

	protected override void OnAdded()
	{
		base.OnAdded();
		// The action returned for this game is handed to Cleanup, so it runs when the scene is
		// removed or the game updates.
		Action releaseMutex = SafeThreadedController.PlayGameInSafeThread(Game);
		Cleanup.AddObserver(releaseMutex);

		GameSceneScript.ControllerContext.gameObject.transform.Animate("localPosition", new Vector3(112f, -495f, -95f), 0.7f, false);

		// On pointer input only, and each button appears only when its action was supplied.
		if (ResignSelect != null && Platforms.Current.Input().Pointy())
		{
			MenuButton.gameObject.transform.parent.Animate("localPosition", MenuButtonEnabledPosition, 0.5f, false);
			MenuButton.gameObject.RequiredComponent<BoxCollider>().enabled = true;
		}

		if (Resign != null && Platforms.Current.Input().Pointy())
		{
			ResignButton.gameObject.transform.parent.Animate("localPosition", ResignButtonEnabledPosition, 0.5f, false);
			ResignButton.gameObject.RequiredComponent<BoxCollider>().enabled = true;

			// Only the resign button is hidden through Cleanup; OnRemoved hides the menu button
			// directly.
			Cleanup.AddObserver(() =>
			{
				ResignButton.gameObject.transform.parent.Animate("localPosition", ResignButtonDisabledPosition, 0.5f, false);
				ResignButton.gameObject.RequiredComponent<BoxCollider>().enabled = false;
			});
		}
	}

	protected override void OnRemoved()
	{
		base.OnRemoved();
		Viewer.Remove();

		GameSceneScript.ControllerContext.gameObject.transform.Animate(
			"localPosition",
			MenuSceneScript.ControllerContextPosition,
			0.7f,
			false
		);

		Scheduler.Kill();

		if (Platforms.Current.Input().Pointy())
		{
			MenuButton.gameObject.transform.parent.Animate("localPosition", MenuButtonDisabledPosition, 0.5f, false);
			MenuButton.gameObject.RequiredComponent<BoxCollider>().enabled = false;
		}

		Cleanup.Notify();
	}

	#region GameViewer

	public void OnBoardUpdated()
	{
	}

	public void OnGameUpdated()
	{
		// Each game update notifies Cleanup through MainThread.Execute, so the teardown observers
		// run there rather than on the caller's thread.
		MainThread.Execute(() =>
		{
			Cleanup.Notify();
		});
	}

	#endregion
}

public class GameSceneScript
{
	public static ControllerContext ControllerContext;
}
