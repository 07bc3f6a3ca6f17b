/*
 * Relays connection-status messages between the message bus and the in-process Prism event
 * aggregator. Outgoing, it publishes a heartbeat to the Measure Server. Incoming, each of the
 * three handlers logs the message and republishes the same object, unchanged, as a PubSubEvent
 * typed by the message interface. Every handler finishes synchronously and returns a completed
 * task.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pegasus.Common.Constants;
using Pegasus.Common.Contracts.AnalysisEngine;
using Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.Contracts.MeasureEngine;
using Pegasus.Common.MessagingInterfaces;
using Pegasus.Common.Utilities;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    public class ConnectionStateClient : IConnectionStateClient,
        IHandle<IInstrumentConnectionStateChanged>, IHandle<IPcServiceHeartbeatAck>,
        IHandle<ILCStateChangedEvent>
    {
        private readonly ILogger _logger;
        private readonly IPublishEndpoint _publishEndpoint;
        private readonly IEventAggregator _eventAggregator;

        public ConnectionStateClient(IPublishEndpoint publishEndpoint, IEventAggregator eventAggregator)
        {
            // The logger comes from CommonLogger by category name rather than by injection, so
            // only the endpoint and aggregator need supplying.
            _logger = CommonLogger.GetCurrent("ConnectionStateClient");
            _publishEndpoint = publishEndpoint;
            _eventAggregator = eventAggregator;
        }

        public void SendHeartBeatCommand()
        {
            _logger.LogDebug($"Send heart beat command to MeasureServer.");
            // Each heartbeat carries a new CorrelationId, and no code here matches acks back to
            // it.
            _publishEndpoint.Publish<IPcServiceHeartbeat>(new PcServiceHeartbeat
            {
                CorrelationId = Guid.NewGuid()
            });
        }

        public Task Handle(IInstrumentConnectionStateChanged message)
        {
            _logger.LogInformation(
                $"Instrument connection state is changed. The current instrument connection state: [{message.IsConnected}].");
            // Subscribers must ask for PubSubEvent of this exact interface type, because Prism
            // keys events by their closed generic type.
            _eventAggregator.GetEvent<PubSubEvent<IInstrumentConnectionStateChanged>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IPcServiceHeartbeatAck message)
        {
            // Logged at Trace, a lower level than the other handlers use.
            _logger.LogTrace(
                $"Receive PcServiceHeartbeatAck message, Measure Server is still running. The current instrument connection state: [{message.IsInstrumentConnected}].");
            _eventAggregator.GetEvent<PubSubEvent<IPcServiceHeartbeatAck>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(ILCStateChangedEvent message)
        {
            _logger.LogDebug($"Receive LCStateChangedEvent message. Instrument is at the home page [{ message.IsAtHomePage}].");
            _eventAggregator.GetEvent<PubSubEvent<ILCStateChangedEvent>>().Publish(message);
            return Task.CompletedTask;
        }
    }
}
