/*
 * One-shot events: observers wait in a linked list until NotifyAll swaps it for null under the
 * lock and then calls each one, and an observer added afterwards is called at once and gets
 * NullSubscription. Subscription removes its node under the event's lock.
 */
using System;
using System.Collections.Generic;
using WeltaVan;

namespace WeltaVan
{
	public abstract class OnceEventBase<T>
	{
		protected abstract void NotifyOne(T observer);

		internal class Subscription : ISubscription
		{
			LinkedListNode<T> Item;
			Lock Lock;
			public Subscription(LinkedListNode<T> item, Lock lock_)
			{
				Item = item;
				Lock = lock_;
			}
			public void Unsubscribe()
			{
				lock (Lock)
				{
					// A node already removed has no List, so a second Unsubscribe does nothing.
					if (Item.List != null)
						Item.Remove();
				}
			}
		}

		protected LinkedList<T> Observers = new LinkedList<T>();
		
		protected Lock Lock = new Lock();
		
		protected internal OnceEventBase()
		{
		
		}

		public void AddObserver(T observer, ref ISubscription subscription)
		{
			lock (Lock)
			{
				if (Observers != null)
				{
					var node = Observers.AddLast(observer);
					subscription = new Subscription(node, Lock);
				}
				else
				{
					subscription = NullSubscription.Singleton;
					NotifyOne(observer);
				}
			}
		}

		protected void NotifyAll()
		{
			LinkedList<T> observers;
			lock (Lock)
			{
				observers = Observers;
				Observers = null;
			}
			if (observers != null)
			{
				// Walks a copy so an observer that unsubscribes itself or another does not disturb
				// the walk; a later NotifyAll finds null and calls nobody.
				foreach (var observer in observers.ShallowCopy())
					NotifyOne(observer);
			}
		}
	}


	public class OnceEvent<T> : OnceEventBase<Action<T>>, IEvent<T>, IEventRead<T>, IEventWrite<T>
	{
		private T Value;
		public void Notify(T value)
		{
			lock (Lock)
			{
				// Value is rewritten on every Notify, so observers added after a second Notify
				// receive the newer value.
				Value = value;
				this.NotifyAll();
			}
		}
		protected override void NotifyOne(Action<T> observer)
		{
			observer(Value);
		}
	}


	public class OnceEvent : OnceEventBase<Action>, IEvent, IEventRead, IEventWrite
	{
		public void Notify()
		{
			NotifyAll();
		}
		protected override void NotifyOne(Action observer)
		{
			observer();
		}
	}


	public sealed class NullSubscription : ISubscription
	{
		private NullSubscription()
		{
		}

		public static ISubscription Singleton = new NullSubscription();

		public void Unsubscribe()
		{
		}
	}
}
