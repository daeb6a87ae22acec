using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    public static class LinkedListNodeExtensions
    {
        /// <summary>
        /// Removes this node from the containing List
        ///</summary>
        public static void Remove<T>(this LinkedListNode<T> self)
        {
            self.List.Remove(self);
        }
    }
}
