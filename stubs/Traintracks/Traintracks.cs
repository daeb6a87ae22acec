// Stands in for the Traintracks analytics SDK (namespace Traintracks), which no registry serves. Only
// the members Chess2.Game calls, written from those callers: nothing is sent anywhere; each
// posted event is written as one line to standard output, its name and then its data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Traintracks
{
	public class TraintracksSDK
	{
		public static TraintracksSDK Instance { get; } = new TraintracksSDK();

		public bool IsDebugModeOn { get; set; }
		public bool AutoStart { get; set; }

		/// <summary>Nothing is sent, so the address, keys and who posts are not kept.</summary>
		public void Init(string url, string apiKey, string apiSecret, string version, string device, string userId, string username, string uniqueId)
		{
		}

		/// <summary>Writes "name {key: value, ...}" as one line, keys in order, nested tables in braces.</summary>
		public void PostEvent(string name, Hashtable data)
		{
			Console.Out.WriteLine(name + " " + Format(data));
		}

		static string Format(object value)
		{
			var table = value as Hashtable;
			if (table == null) return Convert.ToString(value);
			var entries = table.Keys.Cast<object>().Select(k => Convert.ToString(k) + ": " + Format(table[k]));
			return "{" + string.Join(", ", entries.OrderBy(e => e, StringComparer.Ordinal)) + "}";
		}
	}

	public static class TraintracksUtil
	{
		public static class DeviceInformation
		{
			/// <summary>The operating system and processor of this machine.</summary>
			public static string Device { get { return RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture; } }
		}

		/// <summary>An id for this machine and user, the same between runs.</summary>
		public static string GetUniqueIdentifier()
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return new Guid(hash).ToString();
		}
	}
}
