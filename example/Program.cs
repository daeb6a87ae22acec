// Does the engine's part of running the game, on the engine stand-in: it knows which scripts each
// scene starts, loads "Startup" and runs frames until standard input ends. Each input line is one
// of: a key name (Return, ...), pressed for one frame; "click NAME", the pointer over the object of
// that name and a click; "look", the name and text of each active text; "wait N", N frames.
// It prints what the log records.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;
using WeltaVan;

static class Program
{
	static void Main()
	{
		Logger.OnLog += Console.WriteLine;
		Engine.AddScene("Startup", typeof(Startup));
		Engine.AddScene("Loader", typeof(LoaderSceneScript));
		Engine.AddScene("Menus", typeof(MenuSceneScript), typeof(CameraRotator), typeof(AspectRatioEnforcer), typeof(GUIManager));
		Application.LoadLevelAsync("Startup");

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

	static void Do(string[] words)
	{
		int frames;
		KeyCode key;
		if (words[0] == "look")
			foreach (var text in Engine.All<TextMesh>()) Console.WriteLine("{0}: {1}", text.name, text.text);
		else if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out frames))
			Run(frames);
		else if (words[0] == "click" && words.Length == 2)
			Click(words[1]);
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

	/// <summary>The clickable area of the object of that name is the one on it or under it.</summary>
	static void Click(string name)
	{
		var target = Engine.All<GUIReceiver>().FirstOrDefault(r => Path(r.transform).Any(t => t.name == name));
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
