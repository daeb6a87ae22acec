// Stands in for the Steam wrapper (UnityCommunityExpress, namespace CommunityExpressNS), which no
// registry serves. Only the members Chess2.Game calls, written from those callers: the remote
// storage keeps real files in a folder of the user's own, so settings last between runs; achievements
// record what is unlocked; the signed-in user is this machine's user, or the CHESS2_STEAM_USER
// environment variable's name, so that two programs on one machine are two users.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CommunityExpressNS
{
	/// <summary>The component the game adds to its persistent "Steam" object.</summary>
	public class UnityCommunityExpress : MonoBehaviour
	{
		static readonly string UserName = Environment.GetEnvironmentVariable("CHESS2_STEAM_USER");

		/// <summary>Where the remote storage keeps its files (one folder per named user); settable before the component is added.</summary>
		public static string StorageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), UserName == null ? "Chess2" : "Chess2-" + UserName);

		public RemoteStorage RemoteStorage { get; private set; }
		public Achievements UserAchievements { get; private set; }
		public User User { get; private set; }

		public UnityCommunityExpress()
		{
			RemoteStorage = new RemoteStorage(StorageFolder);
			UserAchievements = new Achievements();
			User = new User(UserName ?? Environment.UserName);
		}
	}

	/// <summary>The signed-in user: a name, and an id made from the machine and user names, the same between runs.</summary>
	public class User
	{
		public readonly string PersonaName;
		public readonly ulong SteamID;

		public User(string name)
		{
			PersonaName = name;
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + name));
			SteamID = BitConverter.ToUInt64(hash, 0);
		}
	}

	public class RemoteStorage
	{
		readonly string Folder;

		public RemoteStorage(string folder)
		{
			Folder = folder;
		}

		/// <summary>A file that does not exist yet has size 0.</summary>
		public RemoteFile GetFile(string name)
		{
			return new RemoteFile(Path.Combine(Folder, name));
		}

		public bool WriteFile(string name, string contents)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Path.Combine(Folder, name), contents);
			return true;
		}
	}

	public class RemoteFile
	{
		readonly string Path;

		public RemoteFile(string path)
		{
			Path = path;
		}

		public int FileSize { get { return File.Exists(Path) ? (int)new FileInfo(Path).Length : 0; } }

		public byte[] ReadBytes()
		{
			return File.ReadAllBytes(Path);
		}
	}

	public class Achievements
	{
		readonly HashSet<string> Known = new HashSet<string>();
		readonly HashSet<string> Unlocked = new HashSet<string>();

		/// <summary>Names the achievements the game has; only these can be unlocked.</summary>
		public void InitializeAchievementList(string[] ids)
		{
			lock (Known) Known.UnionWith(ids);
		}

		/// <summary>Records the achievement as unlocked (kept at once, stored or not), writing a line the first time; false for an id not in the list.</summary>
		public bool UnlockAchievement(string id, bool store)
		{
			lock (Known)
			{
				if (!Known.Contains(id)) return false;
				if (Unlocked.Add(id)) Console.WriteLine("steam.achievement " + id);
				return true;
			}
		}

		public bool IsUnlocked(string id)
		{
			lock (Known) return Unlocked.Contains(id);
		}
	}
}
