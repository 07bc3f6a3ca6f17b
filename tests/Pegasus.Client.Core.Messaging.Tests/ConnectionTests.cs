/*
 * These tests drive ConnectionStateClient and MeasureServerConnector through the in-memory bus and
 * watch the connection-state changes they publish on the event aggregator. The constructor clears
 * both static flags, joins the client to the bus and queues every change as a (server, instrument)
 * pair. One test answers heartbeats itself, one publishes acknowledgements directly and one leaves
 * heartbeats unanswered. The timer-driven tests wait up to five seconds for the first queued
 * change.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Moq;
using Pegasus.Common.Contracts.MeasureEngine;
using Prism.Events;
using Xunit;

namespace Pegasus.Client.Core.Messaging.Tests
{
    /// <summary>
    /// These tests share ConnectionState.Current and timers, so they stay in one class and run one
    /// after another.
    /// </summary>
    public class ConnectionTests : BusTest
    {
        private readonly ConnectionStateClient _client;
        private readonly ConcurrentQueue<(bool Server, bool Instrument)> _changes = new ConcurrentQueue<(bool, bool)>();

        public ConnectionTests()
        {
            // Both flags start false, so the first acknowledgement in a test counts as a change;
            // the timeout test sets them true itself before running.
            ConnectionState.Current.IsMeasureServerConnected = false;
            ConnectionState.Current.IsInstrumentConnected = false;
            _client = Join(new ConnectionStateClient(Bus, Events));
            Events.GetEvent<PubSubEvent<IConnectionStateChanged>>().Subscribe(
                e => _changes.Enqueue((e.NewState.IsMeasureServerConnected, e.NewState.IsInstrumentConnected)));
        }

        [Fact]
        public void WatchMarksTheServerConnectedOnAcknowledgementAndRelaysNotices()
        {
            var health = new ConcurrentQueue<bool>();
            Events.GetEvent<PubSubEvent<ISystemHealthyStateChanged>>().Subscribe(e => health.Enqueue(e.IsHealthy));
            // This handler plays the server: every heartbeat on the bus is answered with an
            // acknowledgement whose instrument flag is true.
            Bus.Subscribe(new Handler<IPcServiceHeartbeat>(
                h => Bus.Publish(Mock.Of<IPcServiceHeartbeatAck>(a => a.IsInstrumentConnected))));

            new MeasureServerConnector(Events, _client).Run();

            Assert.True(SpinWait.SpinUntil(() => !_changes.IsEmpty, TimeSpan.FromSeconds(5)));
            Assert.Equal((true, true), _changes.First());
            Assert.False(health.First());
            AssertForwarded<IInstrumentConnectionStateChanged>();
            AssertForwarded<ILCStateChangedEvent>();
        }

        [Fact]
        public void SteadyAcknowledgementsPublishTheConnectedStateOnce()
        {
            // Run is not called here, so no heartbeats go out; the test publishes the
            // acknowledgements itself.
            new MeasureServerConnector(Events, _client);
            var ack = Mock.Of<IPcServiceHeartbeatAck>(a => a.IsInstrumentConnected);
            Bus.Publish(ack);
            Bus.Publish(ack);
            // The second identical acknowledgement leaves both flags unchanged, so exactly one
            // change, (true, true), is queued.
            Assert.Equal((true, true), _changes.Single());
        }

        [Fact]
        public void NoAcknowledgementForTheTimeoutClearsBothFlags()
        {
            ConnectionState.Current.IsMeasureServerConnected = true;
            ConnectionState.Current.IsInstrumentConnected = true;
            // Nothing on the bus answers heartbeats in this test, so the change can only come from
            // the connector's timeout elapsing within the five-second wait.
            new MeasureServerConnector(Events, _client).Run();
            Assert.True(SpinWait.SpinUntil(() => !_changes.IsEmpty, TimeSpan.FromSeconds(5)));
            Assert.Equal((false, false), _changes.First());
        }
    }
}
