// Plain stand-in for the measurement server, which is not on this machine. On the bus it answers
// heartbeats with an acknowledgement from a connected instrument, and a blank measurement command
// with one progress event and its results, all under the command's correlation id.
using System.Threading.Tasks;
using Pegasus.Common.Contracts.BaseDefinitions;
using Pegasus.Common.Contracts.Instrument.TransferObjects;
using Pegasus.Common.Contracts.MeasureEngine;
using Pegasus.Common.MessagingInterfaces;

namespace Pegasus.Stubs.Bus
{
    public class MeasureServerStub : IHandle<IPcServiceHeartbeat>, IHandle<IBlankMeasurementCommand>
    {
        private readonly IPublishEndpoint _publishEndpoint;

        public MeasureServerStub(IPublishEndpoint publishEndpoint)
        {
            _publishEndpoint = publishEndpoint;
        }

        public Task Handle(IPcServiceHeartbeat message)
        {
            return _publishEndpoint.Publish<IPcServiceHeartbeatAck>(new PcServiceHeartbeatAck
            {
                CorrelationId = message.CorrelationId,
                IsInstrumentConnected = true
            });
        }

        public async Task Handle(IBlankMeasurementCommand message)
        {
            await _publishEndpoint.Publish<IBlankMeasurementProgressEvent>(new BlankMeasurementProgressEvent
            {
                CorrelationId = message.CorrelationId,
                Progress = new WorkflowProgressTO
                {
                    WorkflowName = "BlankMeasurement",
                    State = "Completed",
                    InputArgs =
                    {
                        ["beampath"] = message.BeamPath,
                        ["cuvettepathlength"] = message.CuvettePathLength.ToString()
                    }
                }
            });
            await _publishEndpoint.Publish<IBlankMeasurementResultsEvent>(new BlankMeasurementResultsEvent
            {
                CorrelationId = message.CorrelationId
            });
        }
    }

    public class PcServiceHeartbeatAck : Message, IPcServiceHeartbeatAck
    {
        public bool IsInstrumentConnected { get; set; }
    }

    public class BlankMeasurementProgressEvent : Message, IBlankMeasurementProgressEvent
    {
        public WorkflowProgressTO Progress { get; set; }
    }

    public class BlankMeasurementResultsEvent : Message, IBlankMeasurementResultsEvent
    {
    }
}
