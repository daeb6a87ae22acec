using System;
using System.Collections.Generic;

namespace WeltaVan
{
    /// <summary>
    /// Smallest item first, by its own ordering. Items that compare equal come out in the order
    /// they went in.
    /// </summary>
    public class PriorityQueue<T> : IQueue<T> where T : IComparable<T>
    {
        System.Collections.Generic.PriorityQueue<T, (T, long)> Items =
            new System.Collections.Generic.PriorityQueue<T, (T, long)>(Comparer<(T, long)>.Create((a, b) =>
            {
                var order = a.Item1.CompareTo(b.Item1);
                return order != 0 ? order : a.Item2.CompareTo(b.Item2);
            }));
        long Added;

        public void Enqueue(T item) { Items.Enqueue(item, (item, Added++)); }
        public T Dequeue() { return Items.Dequeue(); }
        public T Peek() { return Items.Peek(); }
        public int Count() { return Items.Count; }
    }
}
