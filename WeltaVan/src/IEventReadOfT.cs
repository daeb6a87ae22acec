using System;

namespace WeltaVan
{
  /// Interface definition for an event receipt (reader).
  public interface IEventRead<T>
  {
    /// Subscribe to an event with an action, it returns an ISubscription object
    /// letting us determine when we are done.
    void AddObserver(Action<T> observer, ref ISubscription subscription);
  }
} // WeltaVan
