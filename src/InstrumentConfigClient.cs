/*
 * Sends instrument configuration commands and passes back to in-process subscribers only the
 * replies to the latest command. Each Start method tags a new command with a fresh correlation id,
 * stores that id and publishes the command on the messaging endpoint. When a configuration event
 * arrives, Handle compares its id with the stored one and republishes matching events through the
 * Prism event aggregator.
 */
using Pegasus.Common.MessagingInterfaces;
using Pegasus.Common.Utilities;
using NanoDropQC.Common.Contracts.InstrumentEngine;
using System;
using System.Threading.Tasks;
using Prism.Events;
using Microsoft.Extensions.Logging;

namespace Pegasus.Client.Core.Messaging
{
    public class InstrumentConfigClient : IInstrumentConfigClient
        , IHandle<IInstrumentConfigEvent>
    {
        //Publish commands
        private readonly IPublishEndpoint _publishEndpoint;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Id of the most recently published command; every Start method overwrites it, so replies
        /// to earlier commands stop matching.
        /// </summary>
        private Guid _currentCorrelationId;
        private readonly ILogger _logger;

        public InstrumentConfigClient(
            IPublishEndpoint publishEndpoint,
            IEventAggregator eventAggregator)
        {
            _logger = CommonLogger.GetCurrent<InstrumentConfigClient>();

            _publishEndpoint = publishEndpoint;
            _eventAggregator = eventAggregator;
        }

        public void StartGetInstrumentConfigCommand()
        {
            _logger.LogDebug($"Send getting instrument config command. Action: GetBenchConfig.");

            // The id is stored before Publish so that a reply arriving during or right after
            // publishing already matches.
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IInstrumentConfigCommand>(
                new InstrumentConfigCommand
                {
                    CorrelationId = _currentCorrelationId,
                    Action = InstrumentConfigAction.GetBenchConfig,
                });
        }

        public void StartGetCuvetteSettingsCommand()
        {
            _logger.LogDebug($"Send getting cuvette settings command. Action: GetCuvetteSettings.");

            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IInstrumentConfigCommand>(
                new InstrumentConfigCommand
                {
                    CorrelationId = _currentCorrelationId,
                    Action = InstrumentConfigAction.GetCuvetteSettings 
                });
        }

        /// <summary>
        /// The settings object goes into the command unchanged; the two Get commands leave Settings
        /// unset.
        /// </summary>
        public void StartSetCuvetteSettingsCommand(CuvetteSettings settings)
        {
            _logger.LogDebug($"Send setting cuvette settings command. Action: SetCuvetteSettings.");

            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IInstrumentConfigCommand>(
                new InstrumentConfigCommand
                {
                    CorrelationId = _currentCorrelationId,
                    Action = InstrumentConfigAction.SetCuvetteSettings,
                    Settings = settings
                });
        }

        public Task Handle(IInstrumentConfigEvent message)
        {
            _logger.LogDebug($"Messaging handle IInstrumentConfigEvent CorrelationId {message.CorrelationId}");
            // Example: StartGetInstrumentConfigCommand sends id A, then
            // StartGetCuvetteSettingsCommand sends id B; a late reply carrying A fails this check
            // and is dropped, while the reply carrying B is forwarded.
            if (message.CorrelationId == _currentCorrelationId)
            {
                // Subscribers receive the same message instance that arrived here.
                _eventAggregator.GetEvent<PubSubEvent<IInstrumentConfigEvent>>().Publish(message);
            }
            _logger.LogDebug($"Messaging re-publish IInstrumentConfigEvent CorrelationId {message.CorrelationId} to Front-end.");
            // All work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
