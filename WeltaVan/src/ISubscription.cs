namespace WeltaVan
{
  public interface ISubscription
  {
    /// <summary>
    /// Stops the observer registered with AddObserver from being called.
    /// </summary>
    void Unsubscribe();
  } // Class ISubscription

} // Namespace
