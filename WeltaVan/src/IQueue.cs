namespace WeltaVan
{

  /// Interface definition for a queue.
  public interface IQueue<T>
  {
    /// Add an item to the back of the queue.
    void Enqueue(T item);

    /// Remove the first item from the queue and return it.
    T Dequeue();

    /// Return the first item in the queue.
    T Peek();

    /// How many elements are in the queue.
    int Count();
  } // Class IQueue<T>

} // Namespace
