/*
 * Calls each registered observer once on Notify and then drops it, so an observer hears only one
 * flush and must register again; observers added during a flush wait for the next Notify.
 */
using System;
using System.Collections.Generic;

namespace WeltaVan
{
	public class FlushEvent : IEvent, IEventRead, IEventWrite
	{
		private LinkedList<Action> Observers = new LinkedList<Action>();
		private FifoQueue<Action> Notifications = new FifoQueue<Action>();
		private Lock Lock = new Lock();
		public void AddObserver(Action observer, ref ISubscription subscription)
		{
			lock (this)
			{
				var node = Observers.AddLast(observer);
				subscription = new OnceEventBase<Action>.Subscription(node, Lock);
			}
		}
		
		public void Notify()
		{
			lock (this)
			{
				Notifications.Enqueue(Observers);
				Observers.Clear();
				while (Notifications.NonEmpty())
				{
					var observer = Notifications.Dequeue();
					observer();
				}
			}
		}
	}
}
