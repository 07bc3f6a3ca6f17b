using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Moq;
using Pegasus.Common.Contracts.BaseDefinitions;
using Pegasus.Common.MessagingInterfaces;
using Pegasus.Stubs.Bus;
using Prism.Events;
using Xunit;

namespace Pegasus.Client.Core.Messaging.Tests
{
    /// <summary>
    /// Joins a client to the in-memory bus and the event aggregator as the program does; the test
    /// plays the back end on the bus and the user interface on the aggregator.
    /// </summary>
    public abstract class BusTest
    {
        protected readonly InMemoryBus Bus = new InMemoryBus();
        protected readonly EventAggregator Events = new EventAggregator();

        protected T Join<T>(T client)
        {
            Bus.Subscribe(client);
            return client;
        }

        /// <summary>
        /// The last message of type T that reached the bus while the action ran, else null.
        /// </summary>
        protected T Sent<T>(Action action) where T : class
        {
            T sent = null;
            Bus.Subscribe(new Handler<T>(m => sent = m));
            action();
            return sent;
        }

        /// <summary>
        /// Publishes the reply on the bus and returns what reached the user interface.
        /// </summary>
        protected List<T> Reach<T>(T reply) where T : class
        {
            var seen = Seen<T>();
            Bus.Publish(reply);
            return seen;
        }

        protected List<T> Seen<T>()
        {
            var seen = new List<T>();
            Events.GetEvent<PubSubEvent<T>>().Subscribe(seen.Add);
            return seen;
        }

        /// <summary>
        /// A reply whose payload members hold empty stand-in objects rather than null.
        /// </summary>
        protected static T Reply<T>(Guid correlationId) where T : class, IMessage
        {
            var reply = new Mock<T> { DefaultValue = DefaultValue.Mock };
            reply.SetupGet(m => m.CorrelationId).Returns(correlationId);
            return reply.Object;
        }

        protected void AssertFiltered<T>(Guid currentId) where T : class, IMessage
        {
            Assert.Empty(Reach(Reply<T>(Guid.NewGuid())));
            Assert.Single(Reach(Reply<T>(currentId)));
        }

        protected void AssertForwarded<T>() where T : class, IMessage
        {
            var reply = Reply<T>(Guid.NewGuid());
            Assert.Same(reply, Assert.Single(Reach(reply)));
        }

        protected class Handler<T> : IHandle<T>
        {
            private readonly Action<T> _action;

            public Handler(Action<T> action)
            {
                _action = action;
            }

            public Task Handle(T message)
            {
                _action(message);
                return Task.CompletedTask;
            }
        }
    }
}
