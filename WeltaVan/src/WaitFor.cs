using System.Threading;

namespace WeltaVan
{
	// this if for one shot and two threads,
	// the Ready function wakes up if Wait was called first
	// if Ready was called first then wait returns instantly
	public class WaitFor<T>
	{
		protected T Value;

		protected bool Waiting = true;

		public void Ready(T value)
		{
			lock (this)
			{
				Value = value;
				Waiting = false;
				Monitor.PulseAll(this);
			}
		}

		/// <summary>
		/// Waiting is rechecked after every wake-up, so spurious wake-ups do not return early.
		/// </summary>
		public T Wait()
		{
			while (true)
			{
				lock (this)
				{
					if (Waiting)
						Monitor.Wait(this);
					else
						return Value;
				}
			}
		}
		/// <summary>
		/// Clears the value so the same instance can hand over the next one. The lock is held
		/// across the clear, so a Ready cannot slip in between.
		/// </summary>
		public T WaitAndReset()
		{
			lock (this)
			{
				var result = Wait();
				Waiting = true;
				Value = default(T);
				return result;
			}
		}
	}

	/// <summary>
	/// Once Ready is called, every later Wait returns at once. There is no reset.
	/// </summary>
	public class WaitFor
	{
		protected bool Waiting = true;

		public void Ready()
		{
			lock (this)
			{
				Waiting = false;
				Monitor.PulseAll(this);
			}
		}

		public void Wait()
		{
			while (true)
			{
				lock (this)
				{
					if (Waiting)
						Monitor.Wait(this);
					else
						return;
				}
			}
		}
	}
}
