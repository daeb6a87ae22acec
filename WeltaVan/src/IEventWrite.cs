namespace WeltaVan
{

  /// Interface class for event writers.
  public interface IEventWrite
  {
    /// Notify all observers.
    void Notify();
  } // Class IEventWrite.cs

} // Namespace
