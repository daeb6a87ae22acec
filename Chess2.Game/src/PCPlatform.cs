/*
 * Sets up the desktop Steam platform. PCPlatform.Setup creates mouse input, installs the cursor
 * texture, adds a persistent Steam component, and then loads settings from Steam remote storage.
 * PCInput reads the mouse directly and gets camera motion from a BoardDragCamera attached to
 * "BoardLow" on demand. PCInputUpdater turns Enter key releases into Select notifications. The
 * Platforms static constructor makes PC current and calls DontSetup on the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using UnityEngine;

using CommunityExpressNS;

using WeltaVan;

class PCInput : InputMappings
{
	BoardDragCamera Script;

	/// <summary>
	/// The updater object is created here and kept across scene loads.
	/// </summary>
	public PCInput()
	{
		new PCInputUpdater().DontDestroyOnLoad();
	}

	public Vector2 Camera()
	{
		// Attaches the drag script only once an object named BoardLow exists; until then no script
		// is added here.
		if (BoardDragCamera.Instance == null)
		{
			GameObject board = GameObject.Find("BoardLow");
			if (board != null)
			{
				board.AddComponent<BoardDragCamera>();
			}
		}

		Vector2 result = BoardDragCamera.LatestValue;
		// Drag output is scaled per axis, so a drag of (1, 1) becomes (1.1, 1.9).
		result = new Vector2(result.x * 1.1f, result.y * 1.9f);
		return result;
	}

	public bool Pause()
	{
		return false;
	}

	public bool Pointy()
	{
		return true;
	}

	public Vector2? CursorPosition()
	{
		// Returns Unity screen coordinates, whose origin is the bottom-left corner.
		return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
}

public class PCInputUpdater : VelrotoObject
{
	public override void Update()
	{
		base.Update();
		if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter)) Controls.Select.Trigger.Notify();
	}
}

public class PCPlatform : Platform
{
	InputMappings _Input;

	public UnityCommunityExpress Steam;
	public SteamAchievements Achievements;

	public IPlatformSettings Settings { get; protected set; }

	public void DontSetup()
	{
	}

	public void Setup()
	{
		_Input = new PCInput();
		GUIManager.SetInputFunction(_Input.CursorPosition);
		CursorManager.Primary = new CursorManager.Cursor()
		{
			Texture = Loader.Load<Texture2D>("MouseCursor"),
			Hotspot = new Vector2(0, 0)
		};
		// Input() returns null until _Input is assigned in this method.
		VelrotoObject steamObj = new VelrotoObject();
		steamObj.gameObject.name = "Steam";
		Steam = steamObj.gameObject.AddComponent<UnityCommunityExpress>();
		steamObj.DontDestroyOnLoad();

		Achievements = new SteamAchievements();

		// Created after Steam so its constructor can read remote storage through that component.
		Settings = new SteamCloudSettings(Steam);
	}

	public Pairs<Type, string> Load()
	{
		Pairs<Type, string> resources = new Pairs<Type, string>();
		resources.Add(typeof(Texture2D), "MouseCursor");
		resources.Add(typeof(Texture2D), "CursorRotate");
		return resources;
	}

	public string ServerPlatform { get { return "Steam"; } }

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
		return new Vector2(96, 54);
	}
}

public class SteamCloudSettings : IPlatformSettings
{
	const string Filename = "Settings.xml";

	private CommunityExpressNS.RemoteStorage RemoteStorage;
	private Dictionary<string, string> Cache = new Dictionary<string, string>();

	public SteamCloudSettings(UnityCommunityExpress steam)
	{
		RemoteStorage = steam.RemoteStorage;

		var File = RemoteStorage.GetFile(Filename);
		// An empty file leaves the cache empty. Otherwise each child of the root becomes one key,
		// and a repeated element name makes Cache.Add throw.
		if (File.FileSize > 0)
		{
			byte[] bytes = File.ReadBytes();
			var contents = GetTextWithoutBOM(bytes);

			XElement root = XElement.Parse(contents);
			foreach (var e in root.Elements())
			{
				Cache.Add(e.Name.LocalName, e.Value);
			}
		}
	}

	public string Get(string name)
	{
		return Cache.GetDefault(name, false);
	}

	public void Set(string name, string value)
	{
		Cache[name] = value;
		// Each Set rewrites the whole cache, so keys A and B yield
		// <root><A>..</A><B>..</B></root>.
		XElement elem = new XElement("root", from kv in Cache select new XElement(kv.Key, kv.Value));

		RemoteStorage.WriteFile(Filename, elem.ToString());
	}

	public static string GetTextWithoutBOM(byte[] bytes)
	{
		var memoryStream = new System.IO.MemoryStream(bytes);
		// Detecting encoding from byte order marks lets the reader consume a leading BOM so it
		// never reaches XElement.Parse.
		var reader = new System.IO.StreamReader(memoryStream, true);
		string text = reader.ReadToEnd();
		reader.Close();
		memoryStream.Close();
		return text;
	}
}

public static class Platforms
{
	public static Platform Current;

	public static OUYAPlatform Ouya = new OUYAPlatform();
	public static PCPlatform PC = new PCPlatform();
	public static IOSPlatform IOS = new IOSPlatform();

	static Platforms()
	{
		// Every platform other than Current gets DontSetup; Setup on Current is not called here.
		Current = PC;
		Platform[] platforms = new Platform[] { Ouya, PC, IOS };
		foreach (var p in platforms)
		{
		  if (p != Current) p.DontSetup();
		}
	}
}
