using System;
using System.Linq;
using System.Collections.Generic;

namespace WeltaVan
{

  public static class IEnumerableExtensions
  {
    /// Class representing (item, index) for enumerate function.
    public class EnumerationItem<T>
    {
      public readonly int Index;
      public readonly T Element;

      public EnumerationItem(int index, T element)
      {
        Index = index;
        Element = element;
      }
    }


    /// Return the only element of a sequence, asserting that the sequence is
    /// length one.
    public static T Only<T>(this IEnumerable<T> obj)
    {
      // The enumerator is only advanced twice, so an endless sequence is checked without being
      // read in full.
      var enumerator = obj.GetEnumerator();
      // Move to the first location.
      if (!enumerator.MoveNext()) 
        throw new LudemeException("Empty");
      // Save our first (only) element
      var result = enumerator.Current;
      // Assert that there is nothing left to query.
      if (enumerator.MoveNext()) 
        throw new LudemeException("More than one");
      // Return the result;
      return result;
    }

    /// Flatten something like List<List<T>> into List<T>.
    public static IEnumerable<TElement> Flatten<TElement, TSequence>(
        this IEnumerable<TSequence> sequences) where TSequence : IEnumerable<TElement>
    {
      foreach (var sequence in sequences)
        foreach (var element in sequence) yield return element;
    }

    /// A new list holding the same items, safe to iterate while the source changes.
    public static List<T> ShallowCopy<T>(this IEnumerable<T> obj)
    {
      return new List<T>(obj);
    }

    /// Shuffle the order of the sequence.
    public static List<T> Shuffled<T>(this IEnumerable<T> obj)
    {
      List<T> result = obj.ToList();
      var rand = Util.NextRandom();
      // Fisher-Yates: each pass swaps a random slot from the first i into position i-1, so all
      // orders are equally likely; lists of 0 or 1 items come back unchanged.
      for (int i = result.Count; i > 1; i--)
      {
        int num = rand.Next(i);
        T temp = result[num];
        result[num] = result[i - 1];
        result[i - 1] = temp;
      }

      return result;
    }

    /// Return one object from the list randomly.
    public static T SelectRandom<T>(this IEnumerable<T> obj)
    {
      // The whole sequence is copied and shuffled just to pick one; an empty sequence throws from
      // First.
      return Shuffled(obj).First();
    }

    /// Given two sequences (left and right), return a sequence of pairs.
    /// Matches one item from left, and one item from right.
    public static IEnumerable<Pair<K, V>> Zip<K, V>(this IEnumerable<K> first, IEnumerable<V> second)
    {
      // Build an iterator for the second sequnece being passed in.
      var secondGetter = second.GetEnumerator();
      // Output length follows the first sequence only.
      foreach (K firstItem in first)
      {
        // Run through first element, push into a pair along with the next item
        // from the second element.
        secondGetter.MoveNext();
        yield return new Pair<K, V>(firstItem, secondGetter.Current);
      }
      // First sequence is complete, second sequence might not be.
      yield break;
    }

    /// Determine if every element in a sequence is true.
    public static bool All(this IEnumerable<bool> self)
    {
      // An empty sequence returns true.
      return self.All(item => item);
    }

    /// Pair every element of a sequence with its position, starting at 0.
    public static IEnumerable<EnumerationItem<T>>
      Enumerate<T>(this IEnumerable<T> sequence)
    {
      // Track our position across the sequence.
      int index = 0;

      foreach (T element in sequence)
      {
        // Push us into the sequence we are returning.
        yield return new EnumerationItem<T>(index, element);
        // Example: a, b, c yields indices 0, 1, 2.
        index++;
      }

      yield break;
    }
  } // Class IEnumerableExtensions

} // Namespace WeltaVan
