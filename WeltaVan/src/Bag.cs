using System;
using System.Collections.Generic;

namespace WeltaVan
{

  /// A bag holds several copies of an object, the bag doesn't care about order,
  /// you put different objects in the bag and then withdraw a specific number of
  /// objects regardless of order.
  [Serializable]
  public class Bag<T>
  {
    /// For each object, keep track of How many of those objects we stored.
    private readonly Dictionary<T, int> Items = new Dictionary<T, int>();

    /// Increase the amount of the given item stored in the bag.
    public int Add(T item, int amount)
    {
      // A missing item reads as zero, so adding to an unseen item starts from nothing; a negative
      // amount lowers the count without any floor.
      int current = Get(item);
      current += amount;
      Items[item] = current;
      return current;
    }

    /// Add a single copy of an item to the bag.
    public int Add(T item) { return Add(item, 1); }

    /// Decrease the number of objects of a given type stored in the bag.  If there
    /// are no more objects of a type, the type is removed from the bag.
    public int Remove(T item, int amount)
    {
      // Removal is a negative add, so removing 3 from a count of 2 stores -1 before the entry is
      // dropped below.
      int current = Add(item, amount * -1);
      // Any count below one drops the key entirely, so Get reports zero and Total never sees a
      // zero or negative entry.
      if (current < 1) Items.Remove(item);
      // Callers see 0 rather than a negative remainder, e.g. 2 minus 3 returns 0.
      return Math.Max(current, 0);
    }

    /// Remove one object from the bag.
    public int Remove(T item) { return Remove(item, 1); }

    public void RemoveAll(T item) { Items.Remove(item); }

    public void Clear() { Items.Clear(); }

    /// How many objects of a type are stored in the bag.
    public int Get(T item)
    {
      int result;
      // TryGetValue leaves the default int of zero when the item is absent, so no key is added by
      // reading.
      Items.TryGetValue(item, out result);
      return result;
    }

    /// How many objects are in the bag total.
    public int Total()
    {
      int result = 0;
      // Counts are summed as int, so very large totals can overflow.
      foreach (int count in Items.Values) result += count;
      return result;
    }
  } // Class Bag

} // Namespace WeltaVan
