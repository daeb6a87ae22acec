/*
 * Wait blocks until the deadline in WaitUntil has passed, then clears it; setting WaitUntil wakes
 * a sleeping Wait so it recomputes its timeout, and UpdateIfSooner only sets a deadline when none
 * exists or the new one is not later.
 */
using System;
using System.Threading;

namespace WeltaVan
{
	public class WaitLoop
	{
		protected Lock Sync = new Lock();
		AutoResetEvent Waiter = new AutoResetEvent(false);

		private DateTime? _WaitUntil;
		public DateTime? WaitUntil
		{
			get
			{
				return _WaitUntil;
			}
			set
			{
				lock (Sync)
				{
					_WaitUntil = value;
					Waiter.Set();
				}
			}
		}

		public bool UpdateIfSooner(DateTime waitUntil)
		{
			lock (Sync)
			{
				if (WaitUntil == null)
				{
					WaitUntil = waitUntil;
					return true;
				}
				// An equal time counts as sooner and is written again, which wakes the waiter.
				if (WaitUntil.Value < waitUntil)
				{
					return false;
				}
				WaitUntil = waitUntil;
				return true;
			}
		}

		public WaitLoop()
		{
		}

		public void Wait()
		{
			while (true)
			{
				DateTime time;
				lock (Sync)
				{
					while (!WaitUntil.HasValue)
					{
						Sync.Exit();
						Waiter.WaitOne();
						Sync.Enter();
					}
					time = WaitUntil.Value;
					var timespan = WaitUntil.Value - DateTime.UtcNow;
					if (timespan.IsPositive())
					{
						Waiter.Reset();
						Sync.Exit();
						Waiter.WaitOne(TimeSpan.FromMilliseconds(Math.Min(timespan.TotalMilliseconds, int.MaxValue)));
						Sync.Enter();
					}
					else
					{
						WaitUntil = null;
						break;
					}
				}
			}
		}
	}
}
