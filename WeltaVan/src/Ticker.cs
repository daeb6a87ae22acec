/*
 * Calls OnTick at once on its own thread, then every Interval until Stop is seen; the thread is
 * background only while sleeping, so the process can exit then, not mid-tick.
 */
using System;
using System.Threading;

namespace WeltaVan
{
	public class Ticker
	{
		private Action OnTick;
		private TimeSpan Interval;
		private Thread Thread;
		public bool Stop;
		public Ticker(Action onTick, TimeSpan interval)
		{
			OnTick = onTick;
			Interval = interval;
			Thread = new Thread(RunForever);
			Thread.Start();
		}
		private void RunForever()
		{
			OnTick();
			while (true)
			{
				Thread.IsBackground = true;
				Thread.Sleep(Interval);
				Thread.IsBackground = false;
				if (Stop)
					return;
				OnTick();
			}
		}
	}
}
