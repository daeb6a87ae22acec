/*
 * Drives the menu-to-board camera transition. The constructor captures the rotator's starting
 * rotation and each menu camera's projection matrix. Reveal stores a target yaw and a vanishing
 * point, and the screen's hide and show hooks apply or undo them. Hiding hands the rotator its
 * target, restores each camera's stored projection before shifting its vanishing point, and slides
 * the revealer left. Showing locks manual rotation, steers back to the starting rotation and
 * centers the revealer. Reveal must run before the screen is hidden, because hiding reads what
 * Reveal stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chess2;
using WeltaVan;
using UnityEngine;

public class BackgroundRevealer : GameScreen
{
	/// <summary>
	/// Holds one matrix per camera, in the order Cameras returned them at construction, and
	/// GotoState indexes it by that same position.
	/// </summary>
	List <Matrix4x4> InitialProjectionMatrix = new List <Matrix4x4> ();
	Vector2 TargetVanishingPoint;

	Chess2.Color ViewFrom;
	Quaternion CameraTargetRotation;
	GameObject CameraRotator;
	Quaternion CameraInitialRotation;

	MenuRevealer Revealer;

    public BackgroundRevealer ()
    {
        var o = GameObject.Find ("OccluderBG");

        this.Revealer = new MenuRevealer(o.transform);

        this.CameraRotator = GameObject.Find ("CameraRotator");
        // Captured once: OnShown steers back to this rotation and Reveal builds every target from
        // it, so repeated reveals don't compound.
        this.CameraInitialRotation = this.CameraRotator.transform.localRotation;

        bool use3d = GlobalSettings.Use3D;
        foreach (var c in MenuSceneScript.Cameras(true, use3d))
        {
            this.InitialProjectionMatrix.Add(c.projectionMatrix);
        }
    }

    public void Reveal(GameScreen occluder, Vector2 vanishingPoint, Chess2.Color viewFrom, float angleMult = 1f)
	{
        this.TargetVanishingPoint = vanishingPoint;
        this.ViewFrom = viewFrom;

        // A quarter turn in radians, +90° for Light and -90° for Dark.
        float angle = this.ViewFrom == Chess2.Color.Light ? Mathf.PI / 2 : -Mathf.PI / 2;

        Quaternion cameraRot = this.CameraInitialRotation;
        // Converts 8 degrees to radians and scales it by angleMult, giving about 0.14 rad at the
        // default of 1.
        cameraRot = cameraRot.RotatedBy(new Vector3 (0, 0, 1), Mathf.Deg2Rad * 8 * angleMult);

        // Builds a unit quaternion for a turn of angle about the Y axis from the sine and cosine
        // of the half angle. Multiplying it on the left applies the yaw after the tilted starting
        // rotation.
        this.CameraTargetRotation = new Quaternion(0, Mathf.Sin(angle / 2f), 0, Mathf.Cos(angle / 2f)) * cameraRot;

        this.OpaqueCover = occluder;
    }

	System.Collections.IEnumerator CaptureFramesRoutine (int numFrames, string path)
	{
		var antiAliasing = QualitySettings.antiAliasing;
		var captureFramerate = Time.captureFramerate;
		// The old settings are saved first and restored only after the last frame. A
		// captureFramerate of 30 makes game time advance a fixed 1/30 s per frame, however fast
		// frames render.
		QualitySettings.antiAliasing = 8;
		Time.captureFramerate = 30;
		foreach (var i in Sequences.Count (numFrames)) {
			// Formats the frame index into path and takes the screenshot at twice the screen size.
			Application.CaptureScreenshot (path.FormatX (i), 2);
			yield return Routine.EndOfFrame;
		}
		QualitySettings.antiAliasing = antiAliasing;
		Time.captureFramerate = captureFramerate;
	}
	
	void CaptureFrames (int numFrames, string path)
	{
		CursorManager.Primary = null;
		CursorManager.Secondary = null;
		Screen.showCursor = true;
		Routine.Start (this.CaptureFramesRoutine (numFrames, path));
	}
	
	System.Collections.IEnumerator SwapCameras ()
	{
		var hud = GameObject.Find ("HUDCamera");
		hud.camera.enabled = false;
		var rotator = GameObject.Find ("CameraRotator");
		rotator.RequiredComponent <CameraRotator> ().enabled = false;
		rotator.transform.eulerAngles = new Vector3 (45, 0, 0);
		var originalRot = rotator.transform.eulerAngles;
		
		var gameCam = GameObject.Find ("GameCameras");
		gameCam.camera.nearClipPlane = 1;
		var originalGameCam = gameCam.transform.localPosition;
		
		// Waits for Z to be pressed and then released, so one full press ends the routine.
		while (!Input.GetKey (KeyCode.Z))
			yield return Routine.EndOfFrame;
		
		while (Input.GetKey (KeyCode.Z))
			yield return Routine.EndOfFrame;
		
	}
	
	void GotoState (Vector2 vanishingPoint)
	{
	    bool use3d = GlobalSettings.Use3D;
        foreach (var t in MenuSceneScript.Cameras(true, use3d).Enumerate())
        {
			var camera = t.Element;
			int i = t.Index;
            // Restoring the stored matrix first keeps vanishing-point shifts from stacking across
            // calls. The index lines up only if Cameras yields the same cameras in the same order
            // as in the constructor.
            camera.projectionMatrix = this.InitialProjectionMatrix[i];
            camera.SetVanishingPoint(vanishingPoint);
        }
	}
	
	protected override void OnAdded ()
	{
		base.OnAdded ();
		this.Revealer.Center(true);
	}
	
	protected override void OnHidden ()
	{
		base.OnHidden ();
		// Unlocks manual rotation, but CameraRotator applies input only after it has reached
		// Target and cleared it.
		this.CameraRotator.GetComponent<CameraRotator>().AllowRotate = true;
	    this.CameraRotator.GetComponent<CameraRotator>().Target = this.CameraTargetRotation;

        this.GotoState(this.TargetVanishingPoint);
		this.Revealer.Left(false);
        BoardDragCamera.EnableRotation = true;
	}
	
	protected override void OnShown ()
	{
		base.OnShown ();
		this.CameraRotator.GetComponent<CameraRotator>().AllowRotate = false;
        this.CameraRotator.GetComponent<CameraRotator>().Target = this.CameraInitialRotation;

        this.Revealer.Center(false);

        BoardDragCamera.EnableRotation = false;
	}
}
