// Does the engine's part of running the game, on the engine stand-in: it knows which scripts each
// scene starts, loads "Startup" and runs frames until standard input ends. Each input line is one
// of: a key name (Return, ...), pressed for one frame; "click NAME", the pointer over the object of
// that name and a click; "type TEXT", the text typed; "look", the name and text of each active
// text; "wait N", N frames.
// It prints what the log records.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;
using WeltaVan;

public static class Program
{
	static void Main()
	{
		Logger.OnLog += Console.WriteLine;
		Start();

		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		// While no line waits, frames run at about 60 a second.
		while (!lines.IsCompleted)
		{
			string line;
			if (lines.TryTake(out line, 16)) Do(line.Trim().Split(' ', 2));
			else Run(1);
		}
	}

	/// <summary>
	/// The scenes and their scripts, then "Startup" loaded.
	/// </summary>
	public static void Start()
	{
		Engine.AddScene("Startup", typeof(Startup));
		Engine.AddScene("Loader", typeof(LoaderSceneScript));
		Engine.AddScene("Menus", typeof(MenuSceneScript), typeof(CameraRotator), typeof(AspectRatioEnforcer), typeof(GUIManager));
		// The Menus scene's cameras stand under RotateFix/Rotator/Default; scenes are not written,
		// so the host puts one there, kept across loads.
		UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("RotateFix"));
		new GameObject("Camera", typeof(Camera)).transform.parent = GameObject.Find("RotateFix/Rotator/Default").transform;
		Application.LoadLevelAsync("Startup");
	}

	public static void Do(string[] words)
	{
		int frames;
		KeyCode key;
		if (words[0] == "look")
			Look();
		else if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out frames))
			Run(frames);
		else if (words[0] == "click" && words.Length == 2)
			Click(words[1]);
		else if (words[0] == "type" && words.Length == 2)
		{
			Input.Type(words[1]);
			Run(1);
		}
		else if (Enum.TryParse(words[0], out key) && Enum.IsDefined(key))
		{
			Input.SetKey(key, true);
			Run(1);
			Input.SetKey(key, false);
			Run(1);
		}
		else if (words[0] != "")
			Console.WriteLine("not understood: {0}", string.Join(" ", words));
	}

	/// <summary>
	/// The name and text of each active text; then, seen from above, the texture of each drawn
	/// thing that stands on a clickable area lying flat (a piece or a mark on a square), by the
	/// area's name.
	/// </summary>
	static void Look()
	{
		foreach (var text in Engine.All<TextMesh>()) Console.WriteLine("{0}: {1}", text.name, text.text);
		foreach (var area in Engine.All<BoxCollider>().Where(a => a.enabled && a.size.x > 0 && a.size.y == 0))
			foreach (var art in Engine.All<Renderer>().Where(r => r.enabled && r.sharedMaterial.mainTexture != null))
			{
				var at = area.transform.InverseTransformPoint(art.transform.position) - area.center;
				if (Mathf.Abs(at.x) <= area.size.x / 2 && Mathf.Abs(at.z) <= area.size.z / 2)
					Console.WriteLine("{0}: {1}", area.name, art.sharedMaterial.mainTexture.name);
			}
	}

	/// <summary>
	/// The clickable area of the object of that name, or that path of names ("A/B"), is the one on
	/// it, else the first one under it.
	/// </summary>
	static void Click(string name)
	{
		var parts = name.Split('/');
		Func<Transform, bool> named = t =>
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return true;
		};
		var receivers = Engine.All<GUIReceiver>();
		var target = receivers.FirstOrDefault(r => named(r.transform)) ?? receivers.FirstOrDefault(r => Path(r.transform).Any(named));
		if (target == null)
		{
			Console.WriteLine("nothing to click named {0}", name);
			return;
		}
		Physics.UnderPointer = target.gameObject;
		Input.SetMouseButton(0, true);
		Run(1);
		Input.SetMouseButton(0, false);
		Run(1);
	}

	static System.Collections.Generic.IEnumerable<Transform> Path(Transform from)
	{
		for (var t = from; t != null; t = t.parent) yield return t;
	}

	/// <summary>The scene's pointer sees every layer.</summary>
	static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			foreach (var gui in Engine.All<GUIManager>()) gui.Mask = -1;
			Engine.Frame();
			Thread.Sleep(1);
		}
	}
}
