/*
 * Wraps Monitor with the Lock instance itself as the monitor, so a lock statement on a Lock and
 * its Enter, Exit, Wait and Pulse calls share one monitor; this lets code inside lock (x) briefly
 * Exit and re-Enter, as TaskSchedulerX and WaitLoop do.
 */
using System;
using System.Threading;
namespace WeltaVan
{
	public class Lock
	{
		public void Enter()
		{
			Monitor.Enter(this);
		}
		public void Exit()
		{
			Monitor.Exit(this);
		}
		public void Pulse()
		{
			Monitor.Pulse(this);
		}
		public void PulseAll()
		{
			Monitor.PulseAll(this);
		}
		public bool TryEnter()
		{
			return Monitor.TryEnter(this);
		}
		public bool TryEnter(int millisecondsTimeout)
		{
			return Monitor.TryEnter(this, millisecondsTimeout);
		}
		public bool TryEnter(TimeSpan timeout)
		{
			return Monitor.TryEnter(this, timeout);
		}
		public bool Wait()
		{
			return Monitor.Wait(this);
		}
		public bool Wait(int millisecondsTimeout)
		{
			return Monitor.Wait(this, millisecondsTimeout);
		}
		public bool Wait(TimeSpan timeout)
		{
			return Monitor.Wait(this, timeout);
		}
		public bool Wait(int millisecondsTimeout, bool exitContext)
		{
			return Monitor.Wait(this, millisecondsTimeout, exitContext);
		}
		public bool Wait(TimeSpan timeout, bool exitContext)
		{
			return Monitor.Wait(this, timeout, exitContext);
		}
	}
}
