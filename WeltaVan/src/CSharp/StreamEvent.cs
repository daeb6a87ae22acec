using System;
using System.Collections.Generic;

namespace WeltaVan.CSharp
{
	/// <summary>
	/// Every value is kept for the event's lifetime. Each new observer first gets all past values
	/// in order, then live ones.
	/// </summary>
	public class StreamEvent<T> : IEvent<T>, IEventRead<T>, IEventWrite<T>
	{
		List<T> Notifications = new List<T>();
		LinkedList<Action<T>> Observers = new LinkedList<Action<T>>();
		
		Lock Lock = new Lock();

		public void AddObserver(Action<T> observer, ref ISubscription subscription)
		{
			lock (Lock)
			{
				var node = Observers.AddLast(observer);
				subscription = new OnceEventBase<Action<T>>.Subscription(node, Lock);

				// Replay runs under the lock, so no other thread's Notify can interleave, and over a
				// copy, so a value the observer itself posts reaches it once, through Notify.
				foreach (var n in Notifications.ToArray())
					observer(n);
			}
		}

		public void Notify(T value)
		{
			lock (Lock)
			{
				Notifications.Add(value);

				foreach (var observer in Observers.ShallowCopy())
					observer(value);
			}
		}
	}
}
