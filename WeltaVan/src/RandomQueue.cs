using System;
using System.Collections.Generic;

namespace WeltaVan
{
    /// <summary>
    /// Items come out in random order. Peek shows the item the next Dequeue returns. Not
    /// thread-safe.
    /// </summary>
    public class RandomQueue<T> : IQueue<T>
    {
        List<T> Items = new List<T>();
        Random Random = Util.NextRandom();

        public void Enqueue(T item)
        {
            Items.Add(item);
            // Swapping the new item to a random slot keeps the last slot a random pick.
            int slot = Random.Next(Items.Count);
            T temp = Items[slot];
            Items[slot] = item;
            Items[Items.Count - 1] = temp;
        }

        public T Dequeue()
        {
            var result = Peek();
            Items.RemoveAt(Items.Count - 1);
            return result;
        }

        public T Peek()
        {
            if (Items.Count == 0)
                throw new InvalidOperationException("Queue empty");
            return Items[Items.Count - 1];
        }

        public int Count() { return Items.Count; }
    }
}
