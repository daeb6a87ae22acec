/*
 * Runs added actions in reverse order when disposed through IDisposable, last added first.
 */
using System;
using System.Collections.Generic;

namespace WeltaVan
{
    public class Defer : IDisposable
    {
        private LinkedList<Action> items = new LinkedList<Action>();

        void IDisposable.Dispose()
        {
            LinkedListNode<Action> node;
            while ((node = items.Last) != null)
            {
                // Removed before running, so each action runs at most once.
                items.RemoveLast();
                node.Value();
            }
        }

        public void Add(Action action)
        {
            items.AddLast(action);
        }
    }
}
