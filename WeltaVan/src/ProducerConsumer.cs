using System.Collections.Generic;
using System.Threading;

namespace WeltaVan
{
    /// <summary>
    /// A queue between threads: Push never blocks, Pop waits until an item is there.
    /// </summary>
    public class ProducerConsumer<T>
    {
        Queue<T> Items = new Queue<T>();

        public void Push(T item)
        {
            lock (Items)
            {
                Items.Enqueue(item);
                Monitor.Pulse(Items);
            }
        }

        public T Pop()
        {
            lock (Items)
            {
                while (Items.Count == 0)
                    Monitor.Wait(Items);
                return Items.Dequeue();
            }
        }
    }
}
