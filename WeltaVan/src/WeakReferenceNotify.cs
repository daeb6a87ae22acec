/*
 * Extends a weak reference with a CleanedUp event that is raised lazily. Every instance for a
 * given T joins one static queue. Each construction, and each read of Target or IsAlive, runs
 * CleanupStep, which notifies dead references until it meets a live one. A notification therefore
 * waits until such a call comes after the collection.
 */
using System;
using System.Linq;

namespace WeltaVan
{
    /// WeakReferenceNotify is a WeakReference<T> with the addition of an event
    /// `CleanedUp`, this event is triggered after the target
    /// value has been cleaned up by the garbage collector.
    public class WeakReferenceNotify<T>
        : WeakReference<T>
    {
        /// <summary>
        /// Shared by all instances with the same T, since static fields belong to each closed
        /// generic type.
        /// </summary>
        static IQueue<WeakReferenceNotify<T>> Cleanup = new RandomQueue<WeakReferenceNotify<T>>();
        static Lock Lock = new Lock();

        static void CleanupStep()
        {
            lock (Lock)
                while (true)
                {
                    if (Cleanup.Count() == 0)
                        break;

                    var reference = Cleanup.Dequeue();

                    // Uses the base check, because the hidden IsAlive would run CleanupStep again
                    // from inside itself.
                    if (reference.IsBaseAlive)
                    {
                        Cleanup.Enqueue(reference);
                        break;
                    }

                    // The lock is released while handlers run, then taken again in finally, so the
                    // loop and the enclosing lock block still hold it.
                    Lock.Exit();
                    try { reference.CleanedUp.Notify(); }
                    finally { Lock.Enter(); }
                }
        }

        public IEvent CleanedUp = new OnceEvent();
        
        public WeakReferenceNotify (T target)
            : base(target)
        {
            lock (Lock)
            {
                CleanupStep();
                Cleanup.Enqueue(this);
            }
        }

        public WeakReferenceNotify (
              T target
            , bool trackResurrection
            )
            : base(target, trackResurrection)
        {
            lock (Lock)
            {
                CleanupStep();
                Cleanup.Enqueue(this);
            }
        }

        protected WeakReferenceNotify (
              System.Runtime.Serialization.SerializationInfo info
            , System.Runtime.Serialization.StreamingContext context
            )
            : base(info, context)
        {
            lock (Lock)
            {
                CleanupStep();
                Cleanup.Enqueue(this);
            }
        }
        
        /// <summary>
        /// Hidden with new, so code that holds this object as a WeakReference&lt;T&gt; reaches the
        /// base members and skips cleanup.
        /// </summary>
        public new T Target
        {
            get
            {
                CleanupStep();
                return base.Target;
            }

            set
            {
                throw new LibraryUsageException("Can not set a new target for a WeakReferenceNotify");
            }
        }

        public new bool IsAlive
        {
            get
            {
                CleanupStep();
                return base.IsAlive;
            }
        }

        internal bool IsBaseAlive
        {
            get { return base.IsAlive; }
        }
    }
}
