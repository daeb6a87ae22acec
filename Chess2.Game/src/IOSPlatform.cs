using System;
using System.IO;
using UnityEngine;
using WeltaVan;

/// <summary>
/// The iPhone and iPad build. The engine reports the first touch as the mouse, so touch works
/// the board and menus through the PC's pointer input; there is no couch mode, no crowns store
/// and no overscan. Settings are kept as one file per setting in the app's own data folder.
/// </summary>
public class IOSPlatform : Platform
{
	private class FileSettings : IPlatformSettings
	{
		readonly string Folder = Path.Combine(Application.persistentDataPath, "Settings");

		/// <summary>
		/// Null for a setting never set.
		/// </summary>
		public string Get(string name)
		{
			var path = Path.Combine(Folder, name);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		public void Set(string name, string value)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Path.Combine(Folder, name), value);
		}
	}

	private InputMappings _Input;

	public IPlatformSettings Settings
	{
		get;
		protected set;
	}

	public void DontSetup()
	{
		// The iOS build puts nothing in the scene before Setup, so there is nothing to remove.
	}

	public void Setup()
	{
		_Input = new PCInput();
		GUIManager.SetInputFunction(_Input.CursorPosition);
		Settings = new FileSettings();
	}

	/// <summary>
	/// Touch has no cursor art to load.
	/// </summary>
	public Pairs<Type, string> Load()
	{
		return new Pairs<Type, string>();
	}

	public string ServerPlatform { get { return "IOS"; } }

	public InputMappings Input()
	{
		return _Input;
	}

	public bool HasCouchMode()
	{
		return false;
	}

	public bool UsesCrowns()
	{
		return false;
	}

	public Vector2 Overscan()
	{
		return new Vector2(0, 0);
	}
}
