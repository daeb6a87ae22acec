/*
 * Runs actions at scheduled UTC times on whichever thread calls ExecuteTasksForever. AddTask
 * queues under Sync and sets the AutoResetEvent; the loop holds Sync except while waiting for a
 * task or its due time and while running an action, whose exceptions are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WeltaVan
{
	public class TaskSchedulerX
	{
		protected IQueue<ScheduledItemX> Tasks = new PriorityQueue<ScheduledItemX>();
		protected Lock Sync = new Lock();
		private AutoResetEvent Wait = new AutoResetEvent(false);

		public ScheduledItemX AddTask(Action what, DateTime whenUTC)
		{
			var item = new ScheduledItemX(what, whenUTC);
			lock (Sync)
			{
				Tasks.Enqueue(item);
				Wait.Set();
			}
			return item;
		}

		public void ExecuteTasksForever()
		{
			while (true)
			{
				lock (Sync)
				{
					while (Tasks.Count() == 0)
					{
						Sync.Exit();
						Wait.WaitOne();
						Sync.Enter();
					}
					var peek = Tasks.Peek();
					var timespan = peek.WhenUTC - DateTime.UtcNow;
					if (timespan.IsPositive())
					{
						// Reset clears a Set from an earlier AddTask, so the timed wait ends at
						// the due time or on a task added after the lock is released; the timeout
						// is capped because WaitOne rejects more than int.MaxValue milliseconds.
						Wait.Reset();
						Sync.Exit();
						Wait.WaitOne(TimeSpan.FromMilliseconds(Math.Min(timespan.TotalMilliseconds, int.MaxValue)));
						Sync.Enter();
						continue;
					}
					var item = Tasks.Dequeue();
					Sync.Exit();
					try
					{
						item.What();
					}
					catch (Exception ex)
					{
						Logger.Log(ex);
					}
					finally
					{
						// Re-entering here keeps Sync held at the top of every loop pass.
						Sync.Enter();
					}
				}
			}
		}

		public class ScheduledItemX : Identifiable, IComparable<ScheduledItemX>, IEquatable<ScheduledItemX>
		{
			internal readonly Action What;
			internal readonly DateTime WhenUTC;

			public ScheduledItemX(Action what, DateTime whenUTC)
			{
				What = what;
				WhenUTC = whenUTC;
			}

			public int CompareTo(ScheduledItemX other)
			{
				// Negating the reversed comparison orders earlier times first; equal times use the
				// un-negated ID comparison, so of IDs 1 and 2 the item with ID 2 compares smaller.
				var c = other.WhenUTC.CompareTo(WhenUTC);
				if (c == 0)
					return other.ID.CompareTo(ID);
				else
					return c * (-1);
			}

			public bool Equals(ScheduledItemX other)
			{
				return ID == other.ID;
			}
		}
	}


	public class Identifiable : IEquatable<Identifiable>
	{
		public readonly long ID = IDGen.Next();

		private static IDGenerator IDGen = new IDGenerator();

		public override bool Equals(object obj)
		{
			var other = obj as Identifiable;
			if (other == null) return false;
			return other.Equals(this);
		}
		public override int GetHashCode()
		{
			return ID.GetHashCode();
		}
		public bool Equals(Identifiable other)
		{
			if (other == null) return false;
			return this.ID == other.ID;
		}
	}
}
