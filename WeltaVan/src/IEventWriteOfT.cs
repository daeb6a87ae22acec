namespace WeltaVan
{

  /// Interface class for event writers.
  public interface IEventWrite<T>
  {
    /// <summary>
    /// The value is passed to each subscribed observer.
    /// </summary>
    void Notify(T value);
  } // Class IEventWrite.cs

} // Namespace
