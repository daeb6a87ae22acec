/*
 * Keeps values under keys through weak references, so an entry does not keep its value alive.
 * Mapping holds the references and Cleanup holds each added key. Every public call first runs
 * CleanupStep, which drops entries whose targets are gone until it meets one still alive, so the
 * pruning is spread over ordinary use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    public class Cache<TKey, TValue>
    {
        IQueue<TKey>                            Cleanup = new RandomQueue<TKey>();
        Dictionary<TKey, WeakReference<TValue>> Mapping = new Dictionary<TKey, WeakReference<TValue>>();

        /// <summary>
        /// A live key is put back and the loop stops, so each call does only a little work; a dead
        /// key is dropped from Mapping and not enqueued again.
        /// </summary>
        void CleanupStep()
        {
            while (true)
            {
                if (Cleanup.Count() == 0)
                    return;

                var key = Cleanup.Dequeue();
                
                TValue value;

                if (_TryGetValue(key, out value))
                {
                    Cleanup.Enqueue(key);
                    return;
                }

                Mapping.Remove(key);
            }
        }

        bool _TryGetValue(TKey key, out TValue value)
        {
            WeakReference<TValue> reference;

            if (!Mapping.TryGetValue(key, out reference))
            {
                value = default(TValue);
                return false;
            }

            value = reference.Target;
            return reference.IsAlive;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            CleanupStep();
            return _TryGetValue(key, out value);
        }

        public void Add(TKey key, TValue value)
        {
            CleanupStep();

            WeakReference<TValue> reference;

            // A missing key leaves reference null. An entry that is still dead after cleanup gets
            // the new value as its target, and its key is already in Cleanup, so it is not
            // enqueued twice.
            Mapping.TryGetValue(key, out reference);

            if (reference == null)
            {
                reference = new WeakReference<TValue>(value);
                Mapping.Add(key, reference);
                Cleanup.Enqueue(key);
                return;
            }
            
            if (reference.IsAlive)
                throw new ArgumentException ("An item with the same key has already been added.");

            reference.Target = value;
        }
    }
}
