namespace WeltaVan
{
  /// Does this class have a deep copy function.  A deep copy returns a new
  /// instance of itself with all possible copies.  In C++ this would be called
  /// a copy constructor.
  public interface IDeepCopyable<T>
  {
    /// Build a deep (full) copy of an object.
    T DeepCopy();
  } // Class IDeepCopyable

} // Namespace
