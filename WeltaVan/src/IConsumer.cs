namespace WeltaVan
{
  /// Interface to consume data from an EventRead that supports Pop.
  public interface IConsumer<T>
  {
    /// Retrieve an item.
    T Pop();
  }
} // WeltaVan
