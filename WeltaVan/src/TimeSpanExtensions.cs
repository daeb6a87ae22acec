/*
 * Sign tests and text formatting for TimeSpan. FormatSignificant names only the largest nonzero
 * unit; Nice renders a countdown into a parts array the caller keeps and returns null when no part
 * changed, with cached number strings cutting allocations between calls.
 */
using System;
namespace WeltaVan
{
	public static class TimeSpanExtensions
	{
		public static TimeSpan NonNegative(this TimeSpan self)
		{
			if (self.IsNegative())
				return TimeSpan.Zero;
			return self;
		}
		
		public static bool IsNegative(this TimeSpan self)
		{
			return self.Ticks < 0;
		}

		public static bool IsPositive(this TimeSpan self)
		{
			return self.Ticks > 0;
		}

		public static string FormatSignificant(this TimeSpan self) 
		{
			var sign = "";
			if (self.Ticks < 0)
			{
				sign = "-";
				self = self.Negate();
			}
			if (self.Days > 0)
				return "{1}{0} Days".FormatX(self.Days, sign);
			if (self.Hours > 0)
				return "{1}{0} Hours".FormatX(self.Hours, sign);
			if (self.Minutes > 0)
				return "{1}{0} Minutes".FormatX(self.Minutes, sign);
			if (self.Seconds > 0)
				return "{1}{0} Seconds".FormatX(self.Seconds, sign);
			if (self.Milliseconds > 0)
				return "{1}{0} Milliseconds".FormatX(self.Milliseconds, sign);
				// Reached when every unit down to milliseconds is zero, e.g. 500 ticks gives "500
				// Ticks"; -90 seconds gives "-1 Minutes" above, since the sign is stripped first.
				return "{1}{0} Ticks".FormatX(self.Ticks, sign);
		}

		private static string[] NumbersCache;

		private static string GetNumberAsString(int num)
		{
			if (NumbersCache == null)
			{
				var cache = new string[60];
				foreach (var i in Sequences.Count(60))
					cache[i] = i.ToString();
				NumbersCache = cache;
			}
			// Only 0 to 59 are cached, enough for minutes and seconds; larger numbers such as day
			// counts are formatted fresh.
			if (num >= NumbersCache.Length)
				return num.ToString();
			return NumbersCache[num];
		}

		private static string[] NumbersD2Cache;

		private static string GetNumberAsD2String(int num)
		{
			// Padding is needed only below 10; 7 becomes "07".
			if (num > 9)
				return GetNumberAsString(num);
			if (NumbersD2Cache == null)
			{
				var cache = new string[10];
				foreach (var i in Sequences.Count(10))
					cache[i] = "0" + i.ToString();
				NumbersD2Cache = cache;
			}
			return NumbersD2Cache[num];
		}

		public static string Nice(this TimeSpan self, ref string[] parts)
		{
			var diff = false;
			string result = null;

			// Spans of an hour or more use the unit form such as "2 Hours", shorter ones the mm:ss
			// form.
			if (self.TotalHours >= 1)
				diff = self.NiceAnalog(ref parts);
			else
				diff = self.NiceDigital(ref parts);

			if (diff)
				result = "".Join(parts);
			return result;
		}

		public static bool NiceDigital(this TimeSpan self, ref string[] parts)
		{
			bool diff = false;
			// A parts array of the other form's length is replaced, so switching forms always
			// reports a change; index 2 holds the fixed colon. For 125 seconds the parts become
			// "", "02", ":", "05", joined as "02:05".
			if (parts == null || parts.Length != 4)
			{
				parts = new string[4];
				parts[2] = ":";
				diff = true;
			}

			var sign = self.IsNegative() ? "-" : "";
			self = self.Duration();
			if (parts[0] != sign)
			{
				parts[0] = sign;
				diff = true;
			}

			var minutes = GetNumberAsD2String(self.Minutes);
			if (parts[1] != minutes)
			{
				parts[1] = minutes;
				diff = true;
			}

			var seconds = GetNumberAsD2String(self.Seconds);
			if (parts[3] != seconds)
			{
				parts[3] = seconds;
				diff = true;
			}


			return diff;
		}

		public static bool NiceAnalog(this TimeSpan self, ref string[] parts)
		{
			bool diff = false;
			if (parts == null || parts.Length != 3)
			{
				parts = new string[3];
				diff = true;
			}

			var sign = self.IsNegative() ? "-" : "";
			self = self.Duration();
			if (parts[0] != sign)
			{
				parts[0] = sign;
				diff = true;
			}

			int num = 0;
			string unit = null;

			// Picks the largest nonzero unit and uses the singular only for 1: 1 day 5 hours gives
			// "1 Day", 3 hours gives "3 Hours".
			if (self.Days > 0)
			{
				num = self.Days;
				unit = (self.Days > 1 ? " Days" : " Day");
			}
			else if (self.Hours > 0)
			{
				num = self.Hours;
				unit = (self.Hours > 1 ? " Hours" : " Hour");
			}
			else if (self.Minutes > 0)
			{
				num = self.Minutes;
				unit = (self.Minutes > 1 ? " Minutes" : " Minute");
			}
			else
			{
				num = self.Seconds;
				unit = (self.Seconds > 1 ? " Seconds" : " Second");
			}

			var s = GetNumberAsString(num);
			if (parts[1] != s)
			{
				parts[1] = s;
				diff = true;
			}

			if (parts[2] != unit)
			{
				parts[2] = unit;
				diff = true;
			}
			return diff;
		}
	}
}
