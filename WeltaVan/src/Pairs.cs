using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace WeltaVan
{
  /// Class supporting adding multiple values for the same key.
  [Serializable]
  public class Pairs<K, V> : IEnumerable<Pair<K, V>>
  {
    /// List of pairs that are stored.
    private List<Pair<K, V>> Items = new List<Pair<K, V>>();

    /// Add a key and value to the pair list.
    public void Add(K key, V val) { Items.Add(new Pair<K, V>(key, val)); }

    /// Function required by the foreach.
    public IEnumerator<Pair<K, V>> GetEnumerator()
    {
      // List enumeration keeps insertion order, including repeated keys.
      return Items.GetEnumerator();
    }

    /// Function required by foreach.
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    /// Add items from one pairs into another.
    public void Add(Pairs<K, V> pairs) { Items.AddRange(pairs.Items); }

    /// How many pairs are stored.
    public int Count { get { return Items.Count; } }

    /// Return the sequence of keys, one per stored pair.
    public IEnumerable<K> Keys() { return Items.Select(item => item.Key); }

    /// Return a sequence of values.
    public IEnumerable<V> Values() { return Items.Select(item => item.Value); }
  } // class Pairs
} // WeltaVan
