/*
 * Builds one Prism EventAggregator and one InMemoryBus, hands both to the connection-state and
 * measure-engine clients, and registers those clients and a MeasureServerStub on the bus. Main
 * listens only on the aggregator. It prints connection, health and blank events, then calls
 * MeasureServerConnector.Run and blocks until a healthy report sets its reset event, starting the
 * UV/Vis blank only after that.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Pegasus.Client.Core.Messaging;
using Pegasus.Common.Contracts.MeasureEngine;
using Pegasus.Stubs.Bus;
using Prism.Events;

namespace Pegasus.Examples
{
    /// <summary>
    /// Joins the clients to the stand-in bus and measurement server as the client application
    /// would, waits until the server and instrument are reported healthy, then runs a UV/Vis blank.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            var eventAggregator = new EventAggregator();
            var bus = new InMemoryBus();
            var connectionStateClient = new ConnectionStateClient(bus, eventAggregator);
            var measureEngineClient = new MeasureEngineClient(bus, eventAggregator);
            bus.Subscribe(connectionStateClient);
            bus.Subscribe(measureEngineClient);
            bus.Subscribe(new MeasureServerStub(bus));

            var healthy = new ManualResetEventSlim();
            // Handlers are attached before Run so that events raised while connecting are printed;
            // a Prism PubSubEvent does not replay earlier events to later subscribers.
            eventAggregator.GetEvent<PubSubEvent<IConnectionStateChanged>>().Subscribe(e => Console.WriteLine(
                $"Connection changed: server connected {e.NewState.IsMeasureServerConnected}, instrument connected {e.NewState.IsInstrumentConnected}"));
            eventAggregator.GetEvent<PubSubEvent<ISystemHealthyStateChanged>>().Subscribe(e =>
            {
                Console.WriteLine($"System healthy: {e.IsHealthy}");
                // An unhealthy report is printed but leaves the reset event unset, so Main keeps
                // waiting until a healthy one arrives or time runs out.
                if (e.IsHealthy)
                {
                    healthy.Set();
                }
            });
            eventAggregator.GetEvent<PubSubEvent<IBlankMeasurementProgressEvent>>().Subscribe(e => Console.WriteLine(
                $"Blank progress: {e.Progress.WorkflowName} {e.Progress.State}, beam path {e.Progress.InputArgs["beampath"]}, correlation id {e.CorrelationId}"));
            eventAggregator.GetEvent<PubSubEvent<IBlankMeasurementResultsEvent>>().Subscribe(e => Console.WriteLine(
                $"Blank result: correlation id {e.CorrelationId}"));

            new MeasureServerConnector(eventAggregator, connectionStateClient).Run();
            // Wait returns false after 15 seconds with no healthy report, and Main then exits with
            // 1 without starting the blank.
            if (!healthy.Wait(TimeSpan.FromSeconds(15)))
            {
                Console.WriteLine("The measurement server did not answer.");
                return 1;
            }

            measureEngineClient.StartUvVisBlankMeasurement("LongPath", 10, new List<double>());
            return 0;
        }
    }
}
