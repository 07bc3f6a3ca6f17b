using System.Threading.Tasks;

namespace Pegasus.Common.MessagingInterfaces
{
    /// <summary>
    /// Sends a message to every subscriber of its type on the message bus. The library's caller
    /// hands in the bus.
    /// </summary>
    public interface IPublishEndpoint
    {
        Task Publish<T>(T message) where T : class;
    }

    /// <summary>
    /// Implemented by a subscriber once for each message type that it receives from the bus.
    /// </summary>
    public interface IHandle<T>
    {
        Task Handle(T message);
    }
}
