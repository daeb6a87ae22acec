// Stands in for the Unity engine: the running player, its levels and its log.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Exception }

	public enum RuntimePlatform { OSXWebPlayer, WindowsWebPlayer, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback logCallback;

		/// <summary>Always playing: there is no editor.</summary>
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>The host may set the platform the code should see; by default this machine's.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		/// <summary>The user's own folder for the game's files, kept between runs; the host may point it elsewhere.</summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Chess2");

		/// <summary>The level is loaded at the end of the current frame.</summary>
		public static AsyncOperation LoadLevelAsync(string name) { return Queue(name, false); }
		/// <summary>Adds the level's scripts, keeping every object there is.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(name, true); }

		static AsyncOperation Queue(string name, bool additive)
		{
			var op = new AsyncOperation(name, additive);
			Engine.loads.Add(op);
			return op;
		}

		/// <summary>Replaces the one handler that gets logged messages.</summary>
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			var handler = logCallback;
			if (handler != null) handler(condition, stackTrace, type);
		}

		/// <summary>Nothing is drawn, so there is nothing to capture.</summary>
		public static void CaptureScreenshot(string filename, int superSize) { }
	}
}
