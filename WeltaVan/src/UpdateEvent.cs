/*
 * Events that remember they have fired: an observer added after any notification is registered and
 * then called at once with the current value, both under the lock NotifyAll also takes, so no
 * notification can fall between the two steps.
 */
using System;
namespace WeltaVan
{
	public abstract class UpdateEventBase<T> : EventBase<T>
	{
		private bool HasValue;

		protected internal UpdateEventBase()
		{
		}

		public override void AddObserver(T observer, ref ISubscription subscription)
		{
			lock (Lock)
			{
				base.AddObserver(observer, ref subscription);
				if (HasValue)
					NotifyOne(observer);
			}
		}

		protected override void NotifyAll()
		{
			lock (Lock)
			{
				HasValue = true;
				base.NotifyAll();
			}
		}
	}



	public class UpdateEvent<T> : UpdateEventBase<Action<T>>, IEvent<T>, IEventRead<T>, IEventWrite<T>
	{
		private T Value;
		public void Notify(T value)
		{
			lock (Lock)
			{
				// Value is stored before NotifyAll so current and late observers both receive it.
				Value = value;
				NotifyAll();
			}
		}
		protected override void NotifyOne(Action<T> observer)
		{
			observer(Value);
		}
	}


	public class UpdateEvent : UpdateEventBase<Action>, IEvent, IEventRead, IEventWrite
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
}
