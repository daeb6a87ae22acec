/*
 * Runs in the first scene. It posts a startup analytic and hooks Logger so error-like messages are
 * queued and posted as error analytics. It keeps itself, the HUD camera and a FrameStats object
 * alive across scene loads, sets up the HUD cameras, and swaps to the Loader scene. Update adds a
 * DeferOnGUICls that shares the queue once a message is waiting, and trims the queue over time.
 * The log hook, Update and OnGUI each lock the queue before touching it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;

public class Startup : VelrotoBehavior {
	private DeferOnGUICls DeferOnGUI;
	readonly Queue<string> LogMessages = new Queue<string>();
	/// <summary>
	/// Counts Update calls only while messages are queued. It is incremented after the test, so the
	/// first trim happens on the 30th such frame.
	/// </summary>
	int elapsed = 1;

	void InitializeLogger () {
		(new VelrotoObject()).Destroy(false);
		Logger.OnLog += message => {
			lock (LogMessages) {
				var m = message.ToLower();
				// The error and exception match ignores case, but the exclusions below are
				// case-sensitive and are checked against the original message.
				if (m.Contains("error") || m.Contains("exception")) {
					if (
						!message.Contains("AccountAlreadyExists") &&
						!message.Contains("CreateAccount") &&
						!message.Contains("Photon.OnStatusChanged") &&
						!message.Contains("Could not communicate") &&
						!message.Contains("Looks like your Internet") &&
						!message.Contains("TTT")
				    ) {
						LogMessages.Enqueue(message);
						// Posting failures are swallowed, so the log hook never throws back into
						// Logger.
						try {
							var analytic = new Analytic("error");
							analytic.Add("error", message);
							analytic.Post();
						} catch {}
					}
				}
			}
		};
	}

	void Start () {
		TrainTracks.InitializeCache();
		var startup = new Analytic("startup");
		startup.Add("resolution", Screen.currentResolution);
		startup.Add("fullscreen", Screen.fullScreen);
		startup.Add("platform", Platforms.Current.GetType().Name);
		startup.Post();
		InitializeLogger();
		// Marked persistent before Level.Swap, so this object and the HUD camera survive the scene
		// change.
		DontDestroyOnLoad(this);
		var HUDCamera = GameObject.Find("HUDCamera");
		var HUDCamera3D = HUDCamera.transform.Child("HUDCamera3D");
		DontDestroyOnLoad(HUDCamera);
		var framestats = new VelrotoObject();
		framestats.gameObject.name = "FrameStats";
		framestats.gameObject.AddComponent<FrameStats>();
		framestats.DontDestroyOnLoad();
		framestats.gameObject.transform.localPosition = new Vector3(1817, -1025);
		// In 3D the HUD is split the same way as the menu cameras: the main camera on the right
		// half and the 3D camera on the left half.
		if (GlobalSettings.Use3D) {
			HUDCamera3D.camera.aspect *= 1;
			HUDCamera.camera.aspect *= 1;
			Logger.Log(HUDCamera.camera.aspect);
			HUDCamera.camera.rect = new Rect(0.5f, 0, 0.5f, 1);
			HUDCamera3D.camera.rect = new Rect(   0, 0, 0.5f, 1);
		} else {
			HUDCamera3D.gameObject.SetActive(false);
		}
		Level.Swap(Scenes.Loader);
	}

	void Update () {
		lock (LogMessages) {
			if (LogMessages.Count > 0) {
				// Added only once. The component keeps a reference to this same queue, so it sees
				// later messages without being updated.
				if (DeferOnGUI == null) {
					DeferOnGUI = gameObject.AddComponent<DeferOnGUICls>();
					DeferOnGUI.LogMessages = LogMessages;
				}
				// While more than 5 messages are queued, the oldest is dropped every 30 frames.
				// For example, 8 messages fall to 5 after 90 such frames.
				if (elapsed++ % 30 == 0 && LogMessages.Count() > 5) {
					LogMessages.Dequeue();
				}
			}
		}
	}
}

/// <summary>
/// Draws the queued log messages on screen each GUI pass, oldest first, one per line.
/// </summary>
class DeferOnGUICls : VelrotoBehavior {
	public Queue<string> LogMessages;
	GUIStyle Foreground = new GUIStyle();
	GUIStyle Background = new GUIStyle();
	GUIStyle Highlight = new GUIStyle();
	void Start () {
		Foreground.normal.textColor = new Color(1, 0, 0, 0.9f);
		Background.normal.textColor = new Color(0, 0, 0, 0.5f);
		Highlight.normal.textColor = new Color(1, 1, 1, 0.5f);
		Foreground.fontSize = 20;
		Highlight.fontSize = 20;
		Background.fontSize = 20;
	}

	void OnGUI () {
		var overscan = Platforms.Current.Overscan();
		// Overscan is raised to at least 10 on each axis so the text never touches the screen
		// edge.
		overscan.x = Math.Max(10, overscan.x);
		overscan.y = Math.Max(10, overscan.y);
		lock (LogMessages) {
			if (LogMessages.Count() > 0) {
				var txt = "\n".Join(LogMessages.ToArray());
				// The text is drawn three times, shifted by 0, -2 and -1: dark, then light, then
				// red on top, giving the red text a soft outline.
				GUI.Label(new Rect(overscan.x, overscan.y, 0, 0), txt, Background);
				GUI.Label(new Rect(overscan.x - 2, overscan.y - 2, 0, 0), txt, Highlight);
				GUI.Label(new Rect(overscan.x - 1, overscan.y - 1, 0, 0), txt, Foreground);
			}
		}
	}
}
