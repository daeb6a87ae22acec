using System;
using System.Collections.Generic;

namespace WeltaVan
{

  /// A thin wrapper around a dictionary that allows you to specify a value for
  /// missing keys.  For example DefaultDict<int, Piece> would allow trying to
  /// access index -1 without crashing and instead returning a piece.
  /// If the user indexes into a missing key, the missing key is automatically
  /// added into the dictionary with the value returned from the Missing
  /// function.
  public class DefaultDict<Key, Value>
  {
    /// Function that is called whenever the user indexes into the dictionary
    /// and the value is missing.
    protected Func<Key, Value> Missing;

    /// Actual dictionary storing the data.
    protected Dictionary<Key, Value> Saved = new Dictionary<Key, Value>();

    /// Construct a dictionary, if the function isn't passed in the user must
    /// specify all keys.
    public DefaultDict(Func<Key, Value> missing) { Missing = missing; }

    /// If the key exists, return the value, otherwise call Missing to
    /// calculate a value, save it and then return it.
    public Value this[Key key] {
      get {
        Value result;
        // Stored values, including ones written through the setter, win over Missing.
        if (Saved.TryGetValue(key, out result)) return result;

        // Missing is called once per absent key; if it was passed as null this line throws on the
        // first miss.
        result = Missing(key);
        // The computed value is cached, so later reads return the same instance rather than
        // calling Missing again.
        Saved[key] = result;
        return result;
      }
      // Setting overwrites any cached or generated value for the key.
      set { Saved[key] = value; }
    }
  } // Class DefaultDict

} // Namespace
