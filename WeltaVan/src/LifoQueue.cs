/*
 * Adapts Stack<T> to IQueue<T> in last-in first-out order, so Dequeue returns the most recent
 * Enqueue.
 */
using System.Collections.Generic;

namespace WeltaVan
{
    public class LifoQueue<T>
        : IQueue<T>
        , IEnumerable<T>
    {
        Stack<T> Items = new Stack<T>();

        public void Enqueue (T item)        { Items.Push(item);      }
        public T    Dequeue ()              { return Items.Pop();    }
        public T    Peek    ()              { return Items.Peek();   }
        public int  Count ()                { return Items.Count;    }
        /// <summary>
        /// Stack&lt;T&gt; enumerates from top to bottom, the same order Dequeue would use, without
        /// removing anything.
        /// </summary>
        public IEnumerator<T> GetEnumerator () { return Items.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
