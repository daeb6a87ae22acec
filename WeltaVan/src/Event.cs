/*
 * Observer lists that call their subscribers in subscription order under one lock per event.
 * Event<T> passes a value to each subscriber and Event passes none. Both queue a snapshot of the
 * observers first and then call them one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WeltaVan
{
    public abstract class EventBase<T>
    {
        protected internal EventBase() { }

        /// <summary>
        /// Appends the observer and hands back a subscription built from its list node and the
        /// event's lock.
        /// </summary>
        public virtual void AddObserver(T observer, ref ISubscription subscription)
        {
            lock (Lock)
            {
                var node = Observers.AddLast(observer);
                subscription = new OnceEventBase<T>.Subscription(node, Lock);
            }
        }

        LinkedList<T> Observers = new LinkedList<T>();
        protected Lock Lock = new Lock();
        IQueue<T> Notifications = new FifoQueue<T>();

        protected abstract void NotifyOne(T observer);

        protected virtual void NotifyAll()
        {
            lock (Lock)
            {
                foreach (var observer in Observers)
                {
                    Notifications.Enqueue(observer);
                }
                // Observers added during this pass are not called until the next notification, and
                // one removed before its turn is skipped.
                while (Notifications.Count() > 0)
                {
                    var item = Notifications.Dequeue();
                    if (Observers.Contains(item))
                        NotifyOne(item);
                }
            }
        }
    }

    public class Event<T> : EventBase<Action<T>>, IEvent<T>, IEventRead<T>, IEventWrite<T>
    {
        T Value;

        public void Notify(T value)
        {
            lock (Lock)
            {
                // Value is set under the lock, so every observer in this notification receives the
                // same value.
                Value = value;
                NotifyAll();
            }
        }

        protected override void NotifyOne(Action<T> observer)
        {
            observer(Value);
        }
    }

    public class Event : EventBase<Action>, IEvent, IEventRead, IEventWrite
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
