namespace WeltaVan
{
  /// Does this class have a shallow copy function.  A shallow copy returns a new
  /// instance of itself that shares its referenced objects with the original.
  public interface IShallowCopyable<T>
  {
    /// Build a shallow (partial) copy of an object.
    T ShallowCopy();
  } // Class IShallowCopyable

} // Namespace
