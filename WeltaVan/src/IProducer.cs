namespace WeltaVan
{
  /// Interface to produce data for an event write that supports Push.
  public interface IProducer<T>
  {
    /// Enqueue an item.
    void Push(T item);
  }
} // WeltaVan
