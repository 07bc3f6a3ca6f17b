// Stand-in for the message broker between the client and the back-end services, which is not on
// this machine. Subscribers are registered under each IHandle<T> that they implement, and a
// published message is handed to the handlers of its type before Publish returns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pegasus.Common.MessagingInterfaces;

namespace Pegasus.Stubs.Bus
{
    public class InMemoryBus : IPublishEndpoint
    {
        private readonly Dictionary<Type, List<object>> _handlers = new Dictionary<Type, List<object>>();

        public void Subscribe(object subscriber)
        {
            var messageTypes = subscriber.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>))
                .Select(i => i.GetGenericArguments()[0]);
            lock (_handlers)
            {
                foreach (var messageType in messageTypes)
                {
                    if (!_handlers.TryGetValue(messageType, out var handlers))
                    {
                        handlers = new List<object>();
                        _handlers.Add(messageType, handlers);
                    }
                    handlers.Add(subscriber);
                }
            }
        }

        public Task Publish<T>(T message) where T : class
        {
            object[] handlers;
            lock (_handlers)
            {
                handlers = _handlers.TryGetValue(typeof(T), out var list) ? list.ToArray() : new object[0];
            }
            return Task.WhenAll(handlers.Select(h => ((IHandle<T>)h).Handle(message)));
        }
    }
}
