/*
 * Turns the ref-based AddObserver into calls that return the subscription, and adds two observer
 * wrappers: one that unsubscribes itself before its first call runs, and one that holds its target
 * only through a weak reference and ends the subscription once that target is collected.
 */
using System;
using WeltaVan;

namespace WeltaVan
{
	public static class IEventExtensions
	{
		public static ISubscription WeakObserverStatic<TWeak>(IEventRead self, TWeak weak, Action<TWeak> notify )
		{
			return new WeakSubscription<TWeak>(weak, notify, self);
		}

		public static ISubscription WeakObserverStatic<TWeak, TEvent>(IEventRead<TEvent> self, TWeak weak, Action<TWeak,TEvent> notify)
		{
			return new WeakSubscription<TWeak, TEvent>(weak, notify, self);
		}


		private abstract class WeakSubscriptionBase<TWeak, TAction>
		{
			protected WeakReferenceNotify<TWeak> WeakRef;
			protected ISubscription Subscription;
			protected TAction Notify;

			protected internal WeakSubscriptionBase(TWeak weak, TAction notify)
			{
				WeakRef = new WeakReferenceNotify<TWeak>(weak);
				Notify = notify;
				// Collection of the target also ends the subscription through CleanedUp, without
				// waiting for the next event.
				WeakRef.CleanedUp.AddObserver(Unsubscribe);
			}
			public void Unsubscribe()
			{
				Subscription.Unsubscribe();
			}

			protected abstract void NotifyOne(TWeak reference);

			/// <summary>
			/// The target is copied into a local before IsAlive is checked, so it stays reachable
			/// for the whole NotifyOne call; a dead target ends the subscription instead.
			/// </summary>
			protected void EventBase()
			{
				var self = WeakRef.Target;
				if (WeakRef.IsAlive)
					NotifyOne(self);
				else
					Unsubscribe();
			}
		}


		private class WeakSubscription<TWeak> : WeakSubscriptionBase<TWeak, Action<TWeak>>, ISubscription
		{
			public WeakSubscription(TWeak weak, Action<TWeak> notify, IEventRead iEvent)
				: base(weak, notify)
			{
				Subscription = iEvent.AddObserver(EventBase);
			}
			protected override void NotifyOne(TWeak reference)
			{
				Notify(reference);
			}
		}


		private class WeakSubscription<TWeak, TEvent> : WeakSubscriptionBase<TWeak, Action<TWeak, TEvent>>, ISubscription
		{
			/// <summary>
			/// Holds the latest event value just long enough for EventBase to hand it to NotifyOne.
			/// </summary>
			private TEvent Value;

			public WeakSubscription(TWeak weak, Action<TWeak, TEvent> notify, IEventRead<TEvent> iEvent)
				: base(weak, notify)
			{
				Subscription = iEvent.AddObserver(Event);
			}
			
			protected override void NotifyOne(TWeak reference)
			{
				Notify(reference, Value);
			}

			private void Event( TEvent value)
			{
				Value = value;
				EventBase();
			}
		}


		public static ISubscription AddObserver<T>(this IEventRead<T> self, Action<T> observer)
		{
			ISubscription subscription = null;
			self.AddObserver(observer, ref subscription);
			return subscription;
		}

		public static ISubscription AddObserver(this IEventRead self, Action observer)
		{
			ISubscription subscription = null;
			self.AddObserver(observer, ref subscription);
			return subscription;
		}

		public static ISubscription AddObserverOnce(this IEventRead self, Action observer)
		{
			ISubscription subscription = null;
			var first = true;
			// The lambda reads the same captured subscription variable that AddObserver fills
			// through ref, so the event must assign it before calling the observer, as
			// OnceEventBase and StreamEvent do when they replay; first keeps a repeated call from
			// running observer again.
			Action notifier = () =>
			{
				if (first)
				{
					first = false;
					subscription.Unsubscribe();
					observer();
				}
			};
			self.AddObserver(notifier, ref subscription);
			return subscription;
		}
		public static ISubscription AddObserverOnce<T>(this IEventRead<T> self, Action<T> observer)
		{
			ISubscription subscription = null;
			var first = true;
			Action<T> notifier = (t) =>
			{
				if (first)
				{
					first = false;
					subscription.Unsubscribe();
					observer(t);
				}
			};
			self.AddObserver(notifier, ref subscription);
			return subscription;
		}
	}
}
