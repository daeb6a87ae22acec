/*
 * Adapts Queue<T> to IQueue<T> in first-in first-out order; Dequeue and Peek on an empty queue
 * throw as Queue<T> does.
 */
using System.Collections.Generic;

namespace WeltaVan
{
    public class FifoQueue<T> : IQueue<T>
    {
        Queue<T> Items = new Queue<T>();

        public void Enqueue (T item) { Items.Enqueue(item); }
        public T Dequeue ()          { return Items.Dequeue(); }
        public T Peek    ()          { return Items.Peek(); }
        public int Count ()          { return Items.Count; }
    }
}
