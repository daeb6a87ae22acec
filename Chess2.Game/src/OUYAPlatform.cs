/*
 * Platform implementation for OUYA. The constructor finds the scene's "OuyaGameObject". Setup
 * installs OUYAInput and settings backed by OuyaSDK game data, then passes that object to
 * OUYA.Setup; DontSetup destroys the object instead. Load lists four button textures as type and
 * path pairs.
 */
using WeltaVan;
using System;
using UnityEngine;


public class OUYAPlatform : Platform
{
	private class OuyaSettings : IPlatformSettings
	{
		public string Get(string name)
		{
			return OuyaSDK.getGameData(name);
		}

		public void Set(string name, string value)
		{
			// Writes are passed to MainThread.Execute before reaching OuyaSDK.putGameData, while
			// reads call getGameData directly on the caller's thread.
			MainThread.Execute(delegate
			{
				OuyaSDK.putGameData(name, value);
			});
		}
	}

	private static GameObject OuyaGameObject;
	private InputMappings _Input;

	public IPlatformSettings Settings
	{
		get;
		protected set;
	}

	public OUYAPlatform()
	{
		OuyaGameObject = GameObject.Find("OuyaGameObject");
	}

	public void DontSetup()
	{
		// Callers pick either DontSetup or Setup, since Setup needs the object this destroys.
		ObjectExtensions.Destroy(OuyaGameObject, false);
	}

	public void Setup()
	{
		_Input = new OUYAInput();
		Settings = new OuyaSettings();
		OUYA.Setup(OuyaGameObject);
	}

	public Pairs<System.Type, string> Load()
	{
		Pairs<System.Type, string> ret = new Pairs<System.Type, string>();
		ret.Add(typeof(Texture2D), "OUYAButtons/OUYA_O");
		ret.Add(typeof(Texture2D), "OUYAButtons/OUYA_U");
		ret.Add(typeof(Texture2D), "OUYAButtons/OUYA_Y");
		ret.Add(typeof(Texture2D), "OUYAButtons/OUYA_A");
		return ret;
	}

	public string ServerPlatform { get { return "Ouya"; } }

	public InputMappings Input()
	{
		// Input and Settings stay null until Setup has run.
		return _Input;
	}

	public bool HasCouchMode()
	{
		return true;
	}

	public bool UsesCrowns()
	{
		return true;
	}

	public Vector2 Overscan()
	{
		// A fixed 96 by 54 vector, which is 5% of 1920 and 1080, the resolution OUYA.Setup sets.
		return new Vector2(96, 54);
	}
}
