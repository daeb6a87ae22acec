/*
 * Sets up the menu scene. Start first gives the cameras half-screen viewports in 3D mode and
 * disables every camera. SetupScene then registers the pieces, places the controller image,
 * enables the required cameras, assigns board render queues, and finally creates the shared
 * Envelope and initializes Globals. Cameras finds the camera parents under RotateFix/Rotator and
 * caches them in statics. It yields the stereoscopic cameras before the normal ones, and only for
 * the sets requested.
 */
using UnityEngine;
using System.Collections.Generic;
using WeltaVan;

public class MenuSceneScript : MonoBehaviour {

	public const float MenuVanishingPointX = 6f;
	public const float MenuVanishingPointY = 0f;

	/// <summary>
	/// Cached lookups. Unity's overloaded null comparison treats a destroyed transform as null, so
	/// the cache is looked up again after the scene reloads.
	/// </summary>
	static Transform NormalCameraParent;
	static Transform StereoscopicCameraParent;

	/// <summary>
	/// Loads the cameras.
	/// </summary>
	/// <param name="normal">If true, get the normal/mono cameras.</param>
	/// <param name="stereoscopic">If true, get the special CardBoard VR cameras (both left & right eyes).</param>
	public static IEnumerable<Camera> Cameras (bool normal=true, bool stereoscopic=false) {
		if (stereoscopic) {
			if (StereoscopicCameraParent == null) StereoscopicCameraParent = GameObject.Find("RotateFix").transform.Child("Rotator").Child("Stereoscopic");
			foreach (var camera in StereoscopicCameraParent.Children()) yield return camera.GetComponent<Camera>();
		}
		if (normal) {
			if (NormalCameraParent == null) NormalCameraParent = GameObject.Find("RotateFix").transform.Child("Rotator").Child("Default");
			foreach (var camera in NormalCameraParent.Children()) yield return camera.GetComponent<Camera>();
		}
	}

	public static Envelope Envelope;
	public static readonly Vector3 ControllerContextPosition = new Vector3(112, -853, -95);
	private void SetupScene () {
		// Pieces
		Instances.AddChildren(GameObject.Find("Pieces"));

		// Controller image
		GameSceneScript.ControllerContext = new ControllerContext();
		// Clears the static reference when the context is destroyed, so GameSceneScript never
		// keeps a destroyed context.
		GameSceneScript.ControllerContext.PreDestroy += () => GameSceneScript.ControllerContext = null;
		GameSceneScript.ControllerContext.gameObject.transform.localPosition = ControllerContextPosition;
		GameSceneScript.ControllerContext.gameObject.transform.Rotate(new Vector3(90, 180, 0));
		GameSceneScript.ControllerContext.gameObject.transform.localScale = new Vector3(8, 8, 8);
		// The controller image stays visible only on Platforms.Ouya.
		if (Platforms.Current != Platforms.Ouya) GameSceneScript.ControllerContext.gameObject.SetActive(false);

		// Activate Cameras
		foreach(var camera in Cameras(normal:true, stereoscopic:GlobalSettings.Use3D))
			camera.enabled = true;
		// The HUD camera clears only depth, so it draws on top of what the scene cameras rendered.
		GameObject.Find("HUDCamera").camera.clearFlags = CameraClearFlags.Depth;

		// Render settings
		RenderSettings.ambientLight = new Color(0.0f, 0.0f, 0.0f);

		// Every active renderer under BoardExport has all of its shared materials moved to the
		// board render queue. Because the materials are shared, any other object using them
		// changes too.
		foreach(var t in GameObject.Find("BoardExport").transform.Hierarchy()) {
			if (t.gameObject.activeInHierarchy == false) continue;
			if (t.gameObject.renderer == null) continue;
			foreach(var m in t.gameObject.renderer.sharedMaterials) m.renderQueue = RenderQueueGame.Board;
			t.gameObject.renderer.sharedMaterial.renderQueue = RenderQueueGame.Board;

		}

		// Static Envelope is the default slider source for SideScreen and the panel that
		// SideScreen opens and closes, so it must exist before any side screen is built.
		Envelope = new Envelope();
		Globals.Initialize();
	}

	void Start () {

		// In 3D, normal cameras render the right half of the screen and stereoscopic cameras the
		// left half.
		if (GlobalSettings.Use3D) {
			foreach(var c in Cameras(normal:true, stereoscopic:false))
				c.rect = new Rect(0.5f, 0, 0.5f, 1);
			foreach(var c in Cameras(normal:false, stereoscopic:true))
				c.rect = new Rect(   0, 0, 0.5f, 1);
		}
		// Every camera is turned off here. SetupScene turns the normal set back on, plus the
		// stereoscopic set only when Use3D is set.
		foreach(var camera in Cameras(normal:true, stereoscopic:true))
			camera.enabled = false;
		DestroyImmediate(GameObject.Find("HUDCamera").GetComponent<AudioListener>());
		SetupScene();
	}
}
