using System;

namespace WeltaVan
{
  /// Class representing a single key & value pair.
  [Serializable]
  public class Pair<K, V>
  {
    /// The key for the pair.
    public K Key { get; protected set; }

    /// The value for the pair.
    public V Value { get; protected set; }

    /// Add a new key value pair.
    public Pair(K key, V val)
    {
      // Key and Value are only set here, so a pair cannot be changed after construction.
      Key = key;
      Value = val;
    }
  }
} // WeltaVan
