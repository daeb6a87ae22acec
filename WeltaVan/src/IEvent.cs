namespace WeltaVan
{
    /// <summary>
    /// An event that can be both subscribed to and notified.
    /// </summary>
    public interface IEvent : IEventRead, IEventWrite
    {
    }

    /// <summary>
    /// An event carrying a value that can be both subscribed to and notified.
    /// </summary>
    public interface IEvent<T> : IEventRead<T>, IEventWrite<T>
    {
    }
}
