using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
  /// Extension methods for dealing with hash sets.
  public static class HashSetExtensions
  {
    /// Remove and return any one item.
    public static T Remove<T>(this HashSet<T> self)
    {
      // Which item comes out is unspecified set order; an empty set throws from First.
      T result = self.First();
      self.Remove(result);
      return result;
    }
  } // Class HashSetExtensions

} // namespace WeltaVan
