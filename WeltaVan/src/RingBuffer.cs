/*
 * Items works as a circle: Start is the oldest item's slot and Count the filled slots, so index i
 * is slot (Start + i) % Capacity; once full, Add overwrites the oldest and moves Start on.
 */
using System.Collections;
using System.Collections.Generic;

namespace WeltaVan
{
    /// <summary>
    /// Keeps the last Capacity items added. Index 0 is the oldest kept; enumeration runs oldest
    /// to newest.
    /// </summary>
    public class RingBuffer<T> : IEnumerable<T>
    {
        readonly T[] Items;
        int Start;
        int Count;

        public RingBuffer(int capacity)
        {
            Items = new T[capacity];
        }

        public void Add(T item)
        {
            if (Count < Items.Length)
            {
                Items[(Start + Count) % Items.Length] = item;
                Count++;
            }
            else
            {
                Items[Start] = item;
                // With capacity 3 holding a, b, c, adding d writes slot 0 and sets Start to 1, so
                // index 0 is b.
                Start = (Start + 1) % Items.Length;
            }
        }

        public T this[int index]
        {
            get { return Items[(Start + index) % Items.Length]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
