/*
 * Turns requests from the client side into instrument and measurement commands published on a
 * message endpoint, and relays the engine's replies back to the client through Prism's event
 * aggregator. Each Start method first makes a new correlation id, stores it in the one shared
 * field, and then publishes its command stamped with that id. Most event handlers compare the
 * incoming event's correlation id with that field and republish only the events that match, so
 * starting any new command silences the replies to the one before it. Arm status and user
 * interaction events are forwarded without that check. A command's events can only pass the filter
 * once its Start method has run and until another Start method runs.
 */
using DataStorage.SharedObjects;
using Microsoft.Extensions.Logging;
using NanoDropQC.Common.Contracts.InstrumentEngine;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pegasus.Common.Contracts.AnalysisEngine;
using Pegasus.Common.Contracts.Instrument.TransferObjects;
using Pegasus.Common.Contracts.MeasureEngine;
using Pegasus.Common.MessagingInterfaces;
using Pegasus.Common.Utilities;
using InstrumentInitCommand = Pegasus.Common.Contracts.MeasureEngine.InstrumentInitCommand;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Acts both as the sender of commands and as the receiver of the matching engine events, which
    /// it republishes as PubSubEvent instances keyed by the same interface types, so client
    /// subscribers must ask the aggregator for exactly those event types.
    /// </summary>
    public class MeasureEngineClient : IMeasureEngineClient, IHandle<IBlankMeasurementResultsEvent>,
        IHandle<IBlankMeasurementProgressEvent>,
        IHandle<ISampleMeasurementResultsEvent>, IHandle<ISampleMeasurementProgressEvent>,
        IHandle<IInstrumentInitProgressEvent>, IHandle<IInstrumentArmStatusChangedEvent>,
        IHandle<IWorkflowUserInteractionEvent>,
        IHandle<IAnalysisAlertEvent>
    {
        #region Private Members

        /// <summary>
        /// Outgoing bus used by every Start method; commands are published by their interface type,
        /// such as IBlankMeasurementCommand, not by their concrete class.
        /// </summary>
        private readonly IPublishEndpoint _publishEndpoint;
        /// <summary>
        /// Prism aggregator that the Handle methods republish engine events into, so client code
        /// only ever subscribes there and never to the bus itself.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Id of the most recently started command, shared by all Start methods and all filtering
        /// handlers. Only one command is tracked at a time: after a blank starts and then a sample
        /// starts, late blank results carry the old id and are dropped. Before any Start call it
        /// holds the default Guid value.
        /// </summary>
        private Guid _currentCorrelationId;
        private readonly ILogger _logger;

        #endregion

        #region Public Methods
        public MeasureEngineClient(IPublishEndpoint publishEndpoint, IEventAggregator eventAggregator)
        {
            // The logger comes from the shared CommonLogger helper, not from the constructor, so
            // only the endpoint and aggregator need to be supplied by the caller.
            _logger = CommonLogger.GetCurrent<MeasureEngineClient>();
            this._publishEndpoint = publishEndpoint;
            this._eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Start to send the instrument init command.
        /// </summary>
        public void StartInstrumentInitCommand()
        {
            _logger.LogDebug("Start to send instrument init command.");
            // The id is stored before publishing so that a progress event that arrives quickly
            // already finds the matching value in the field.
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IInstrumentInitCommand>(new InstrumentInitCommand {CorrelationId = _currentCorrelationId});
        }

        /// <summary>
        /// Start to send the UvVis blank measure command.
        /// </summary>
        public void StartUvVisBlankMeasurement(string beamPath, int cuvettePathlength,List<double> absList)
        {
            // Only the beam path and path length are logged; the absorbance list travels in the
            // command but is not written to the log.
            _logger.LogDebug($"Start to send UvVis blank measure command. beamPath: {beamPath}, cuvettePathlength: {cuvettePathlength}.");
            _currentCorrelationId = Guid.NewGuid();
            // The concrete type is fully qualified here, while the other Start methods use the
            // short names that the using directives bring in.
            _publishEndpoint.Publish<IBlankMeasurementCommand>(
                new Pegasus.Common.Contracts.MeasureEngine.BlankMeasurementCommand {CorrelationId = _currentCorrelationId, AbsList = absList, BeamPath = beamPath,CuvettePathLength =cuvettePathlength});
        }

        /// <summary>
        /// Start to send the UvVis sample measure command.
        /// </summary>
        public void StartUvVisSampleMeasurement(string sampleName,
            UvWavelengthSettings uvWavelengthSettings)
        {
            // The wavelength settings are passed through whole in the command and are not logged,
            // so the debug log shows only the sample name for this measurement.
            _logger.LogDebug($"Start to send UvVis sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<ISampleMeasurementCommand>(
                new SampleMeasurementCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    UvVisSettings = uvWavelengthSettings
                });
        }

        /// <summary>
        /// Start to send the chemometric blank measure command.
        /// </summary>
        public void StartChemometricBlankMeasurement(string beamPath, int cuvettePathlength, int startWavelength, int endWavelength)
        {
            // Start and end wavelengths are placed in the command as given; nothing here checks
            // that the start lies below the end or that either one is positive.
            _logger.LogDebug($"Start to send chemometric blank measure command. beamPath: {beamPath}, cuvettePathlength: {cuvettePathlength}, startWavelength: {startWavelength}, endWavelength: {endWavelength}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IChemometricBlankMeasureCommand>(
                new ChemometricBlankMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    StartWavelength = startWavelength,
                    EndWavelength = endWavelength,
                    BeamPath = beamPath,
                    CuvettePathLength = cuvettePathlength
                });
        }

        /// <summary>
        /// Start to send the chemometric sample measure command.
        /// </summary>
        public void StartChemometricSampleMeasurement(string beamPath, int cuvettePathlength, string sampleName, 
            ChemometricMethodParametersInfo chemometricMethod)
        {
            // The log reads the wavelength range from the method parameters, so a null
            // chemometricMethod throws here, before the correlation id is replaced and before
            // anything is published.
            _logger.LogDebug($"Start to send chemometric sample measure command. sampleName: {sampleName}, beamPath: {beamPath}, cuvettePathlength: {cuvettePathlength}, " +
                             $"startWavelength: {chemometricMethod.MeasurementStartWavelength}, endWavelength: {chemometricMethod.MeasurementEndWavelength}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IChemometricSampleMeasureCommand>(new ChemometricSampleMeasureCommand
            {
                CorrelationId = _currentCorrelationId,
                SampleName = sampleName,
                ChemometricMethod = chemometricMethod,
                BeamPath = beamPath,
                CuvettePathLength = cuvettePathlength
            });
        }

        /// <summary>
        /// Same shape as the chemometric blank command, with the added flag that is also the only
        /// value this method writes to the log.
        /// </summary>
        public void StartCustomMethodBlankMeasurement(string beamPath, int cuvettePathlength, int startWavelength, int endWavelength, bool isStandardMethod)
        {
            _logger.LogDebug($"Start to send custom method blank measure command. isStandardMethod: {isStandardMethod}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<ICustomMethodBlankMeasureCommand>(
                new CustomMethodBlankMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    StartWavelength = startWavelength,
                    EndWavelength = endWavelength,
                    BeamPath = beamPath,
                    CuvettePathLength = cuvettePathlength,
                    IsStandardMethod = isStandardMethod
                });
        }

        /// <summary>
        /// The custom settings object goes into the command as one unit, unlike the blank call,
        /// which takes its values as separate arguments.
        /// </summary>
        public void StartCustomMethodSampleMeasurement(CustomMethodSettings customMethodSettings, string sampleName)
        {
            _logger.LogDebug($"Start to send custom method sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<ICustomMethodSampleMeasureCommand>(
                new CustomMethodSampleMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    CustomMethodSettings = customMethodSettings,
                    SampleName = sampleName
                });
        }

        /// <summary>
        /// Start to send the PV blank measure command.
        /// </summary>
        public void StartPVBlankMeasurement(double target260, double target302)
        {
            // Performance verification carries two absorbance targets instead of beam path or path
            // length; target260 and target302 fill the 260 and 302 wavelength fields of the
            // command.
            _logger.LogDebug($"Start to send performance verification blank measure command. target260: {target260}, target302: {target302}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IPVBlankMeasurementCommand>(
                new PVBlankMeasurementCommand
                {
                    CorrelationId = _currentCorrelationId,
                    CalTargetAbs260WL = target260,
                    CalTargetAbs302WL = target302
                });
        }

        /// <summary>
        /// Start to send the PV sample measure command.
        /// </summary>
        public void StartPVSampleMeasurement(string sampleName, double target260, double target302)
        {
            // The sample command repeats the same two targets as the blank, so callers are
            // expected to pass the same values to both calls of one run.
            _logger.LogDebug($"Start to send performance verification sample measure command. sampleName: {sampleName}, target260: {target260}, target302: {target302}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IPVSampleMeasurementCommand>(
                new PVSampleMeasurementCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    CalTargetAbs260WL = target260,
                    CalTargetAbs302WL = target302
                });
        }

        /// <summary>
        /// Unlike most other Start methods, this one takes an experiment id from the caller
        /// alongside the new correlation id, so replies can be tied to an experiment as well as to
        /// the command.
        /// </summary>
        public void StartIntensityCheckMeasurement(Guid experimentId, string beamPath)
        {
            _logger.LogDebug($"Start to send intensity check measure command. experimentId: {experimentId}, beamPath: {beamPath}."); 
            _publishEndpoint.Publish<IIntensityCheckMeasureCommand>(
                new IntensityCheckMeasureCommand
                {
                    CorrelationId = _currentCorrelationId = Guid.NewGuid(),
                    ExperimentId = experimentId,
                    BeamPath = beamPath
                });
        }

        /// <summary>
        /// Takes only an experiment id; no beam path or settings object is sent with this command.
        /// </summary>
        public void StartImageCheckMeasurement(Guid experimentId)
        {
            _logger.LogDebug($"Start to send image check measure command. experimentId: {experimentId}."); 
            _publishEndpoint.Publish<IImageCheckMeasureCommand>(
                new ImageCheckMeasureCommand
                {
                    CorrelationId = _currentCorrelationId = Guid.NewGuid(),
                    ExperimentId = experimentId
                });
        }

        /// <summary>
        /// Sends a command that holds nothing but the new correlation id, so any parameters it
        /// needs are not supplied from this client.
        /// </summary>
        public void StartImageRecalibration()
        {
            _logger.LogDebug("Start to send image recalibration command.");
            _publishEndpoint.Publish<IImageRecalibrationCommand>(
                new ImageRecalibrationCommand
                {
                    CorrelationId = _currentCorrelationId = Guid.NewGuid(),
                });
        }

        public void StartNucleicAcidBlankMeasurement(NucleicAcidSettings nucleicAcidSettings)
        {
            // Reads from the settings object before the id changes, so a null nucleicAcidSettings
            // throws here and leaves the previous correlation id in place.
            _logger.LogDebug($"Start to send NucleicAcid blank measure command. beamPath: {nucleicAcidSettings.BeamPath}, cuvettePathlength: {nucleicAcidSettings.CuvettePathLength}.");
            _currentCorrelationId = Guid.NewGuid();
            // The blank command copies three settings fields one by one, while the sample command
            // below sends the whole settings object.
            _publishEndpoint.Publish<INucleicAcidBlankMeasureCommand>(
                new NucleicAcidBlankMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    BeamPath = nucleicAcidSettings.BeamPath,
                    CuvettePathLength = nucleicAcidSettings.CuvettePathLength,
                    SearchableAppName = nucleicAcidSettings.SearchableAppName,
                });
        }

        public void StartNucleicAcidSampleMeasurement(string sampleName, NucleicAcidSettings nucleicAcidSettings)
        {
            _logger.LogDebug($"Start to send NucleicAcid sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            // The full settings object is attached under NucleicAcidSettings, so any field the
            // blank copy left out is still available to the sample step.
            _publishEndpoint.Publish<INucleicAcidSampleMeasureCommand>(
                new NucleicAcidSampleMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    NucleicAcidSettings = nucleicAcidSettings
                });
        }

        public void StartProteinA280BlankMeasurement(ProteinA280Settings proteinA280Settings)
        {
            _logger.LogDebug($"Start to send protein A280 blank measure command. beamPath: {proteinA280Settings.BeamPath}, cuvettePathlength: {proteinA280Settings.CuvettePathLength}.");
            _currentCorrelationId = Guid.NewGuid();
            // Besides the beam path, path length and searchable app name, the protein blank also
            // carries the sample type taken from the settings.
            _publishEndpoint.Publish<IProteinA280BlankMeasureCommand>(
                new ProteinA280BlankMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    BeamPath = proteinA280Settings.BeamPath,
                    CuvettePathLength = proteinA280Settings.CuvettePathLength,
                    SearchableAppName = proteinA280Settings.SearchableAppName,
                    SampleType = proteinA280Settings.SampleType
                });
        }

        public void StartProteinA280SampleMeasurement(string sampleName, ProteinA280Settings proteinA280Settings)
        {
            _logger.LogDebug($"Start to send protein A280 sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            // The settings go into a property named ProteinA280AcidSettings; the property name on
            // the command must be used as it stands when reading it elsewhere.
            _publishEndpoint.Publish<IProteinA280SampleMeasureCommand>(
                new ProteinA280SampleMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    ProteinA280AcidSettings = proteinA280Settings
                });
        }

        public void StartProteinA205BlankMeasurement(ProteinA205Settings proteinA205Settings)
        {
            _logger.LogDebug($"Start to send protein A205 blank measure command. beamPath: {proteinA205Settings.BeamPath}, cuvettePathlength: {proteinA205Settings.CuvettePathLength}.");
            _currentCorrelationId = Guid.NewGuid();
            // Mirrors the A280 blank field for field, differing only in the settings and command
            // types.
            _publishEndpoint.Publish<IProteinA205BlankMeasureCommand>(
                new ProteinA205BlankMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    BeamPath = proteinA205Settings.BeamPath,
                    CuvettePathLength = proteinA205Settings.CuvettePathLength,
                    SearchableAppName = proteinA205Settings.SearchableAppName,
                    SampleType = proteinA205Settings.SampleType
                });
        }

        public void StartProteinA205SampleMeasurement(string sampleName, ProteinA205Settings proteinA205Settings)
        {
            _logger.LogDebug($"Start to send protein A205 sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            // The settings go into ProteinA205AcidSettings, following the same naming as the A280
            // sample command.
            _publishEndpoint.Publish<IProteinA205SampleMeasureCommand>(
                new ProteinA205SampleMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    ProteinA205AcidSettings = proteinA205Settings
                });
        }

        public void StartMicroArrayBlankMeasurement(MicroArraySettings microarraySettings)
        {
            // A verbatim interpolated string is used here; the text holds no backslashes or
            // quotes, so it prints just like the regular interpolated strings elsewhere.
            _logger.LogDebug($@"Start to send microarray blank measure command. beamPath: {microarraySettings.BeamPath}, cuvettePathlength: {microarraySettings.CuvettePathLength}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IMicroArrayBlankMeasureCommand>(
                new MicroArrayBlankMeasureCommand()
                {
                    CorrelationId = _currentCorrelationId,
                    BeamPath = microarraySettings.BeamPath,
                    CuvettePathLength = microarraySettings.CuvettePathLength,
                    SearchableAppName = microarraySettings.SearchableAppName,
                    SampleType = microarraySettings.SampleType
                });
        }

        public void StartMicroArraySampleMeasurement(string sampleName, MicroArraySettings microarraySettings)
        {
            _logger.LogDebug($"Start to send microarray sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            // The settings parameter is named microarraySettings but is assigned to the
            // MicroArraySettings property of the command.
            _publishEndpoint.Publish<IMicroArraySampleMeasureCommand>(
                new MicroArraySampleMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    MicroArraySettings = microarraySettings
                });
        }

        public void StartProteinsAndLabelsBlankMeasurement(
           ProteinsAndLabelsSettings proteinsAndLabelsSettings)
        {
            _logger.LogDebug($"Start to send Proteins&Labels blank measure command. beamPath: {proteinsAndLabelsSettings.BeamPath}," +
                             $" cuvettePathlength: {proteinsAndLabelsSettings.CuvettePathLength}.");
            _currentCorrelationId = Guid.NewGuid();
            // Copies four values from the settings, following the same pattern as the protein and
            // microarray blank commands.
            _publishEndpoint.Publish<IProteinsAndLabelsBlankMeasureCommand>(
                new ProteinsAndLabelsBlankMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    BeamPath = proteinsAndLabelsSettings.BeamPath,
                    CuvettePathLength = proteinsAndLabelsSettings.CuvettePathLength,
                    SearchableAppName = proteinsAndLabelsSettings.SearchableAppName,
                    SampleType = proteinsAndLabelsSettings.SampleType
                });
        }

        public void StartProteinsAndLabelsSampleMeasurement(
           string sampleName, ProteinsAndLabelsSettings proteinsAndLabelsSettings)
        {
            _logger.LogDebug($"Start to send Proteins&Labels sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            _publishEndpoint.Publish<IProteinsAndLabelsSampleMeasureCommand>(
                new ProteinsAndLabelsSampleMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    ProteinsAndLabelsSettings = proteinsAndLabelsSettings
                });
        }

        public void StartColorimetricsBlankMeasurement(ColorimetricsSettings colorimetricsSettings)
        {
            _logger.LogDebug($"Start to send Colorimetrics blank measure command. beamPath: {colorimetricsSettings.BeamPath}," +
                             $" cuvettePathlength: {colorimetricsSettings.CuvettePathLength}.");
            _currentCorrelationId = Guid.NewGuid();
            // The colorimetrics blank is the only settings-based blank that also copies an
            // ExperimentId, taken from the settings object rather than from a separate argument.
            _publishEndpoint.Publish<IColorimetricBlankMeasureCommand>(
                new ColorimetricsBlankMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    BeamPath = colorimetricsSettings.BeamPath,
                    CuvettePathLength = colorimetricsSettings.CuvettePathLength,
                    SearchableAppName = colorimetricsSettings.SearchableAppName,
                    SampleType = colorimetricsSettings.SampleType,
                    ExperimentId = colorimetricsSettings.ExperimentId
                });
        }

        public void StartColorimetricsSampleMeasurement(
            string sampleName, ColorimetricsSettings colorimetricsSettings)
        {
            _logger.LogDebug($"Start to send Colorimetrics sample measure command. sampleName: {sampleName}.");
            _currentCorrelationId = Guid.NewGuid();
            // Publishes the whole settings object, which also carries the experiment id used by
            // the blank above.
            _publishEndpoint.Publish<IColorimetricsSampleMeasureCommand>(
                new ColorimetricsSampleMeasureCommand
                {
                    CorrelationId = _currentCorrelationId,
                    SampleName = sampleName,
                    ColorimetricsSettings = colorimetricsSettings
                });
        }

        #endregion

        #region Implementation Message Interface

        /// <summary>
        /// Process Instrument Init message.
        /// </summary>
        public Task Handle(IInstrumentInitProgressEvent message)
        {
            // The state is logged before the correlation check, so init progress from an earlier
            // or unknown command still appears in the debug log even when it is not forwarded.
            _logger.LogDebug($"Receive InstrumentInitProgressEvent message, workflow state: {message.Progress.State}.");
            // Only replies to the latest init command pass; if a measurement command was started
            // after init, later init progress no longer matches and is dropped.
            if (message.CorrelationId == _currentCorrelationId)
            {
                // GetEvent creates the PubSubEvent on first request and returns the same instance
                // afterwards, so this reaches every subscriber registered for the init progress
                // type.
                _eventAggregator.GetEvent<PubSubEvent<IInstrumentInitProgressEvent>>().Publish(message);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Process instrument arm status message
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public Task Handle(IInstrumentArmStatusChangedEvent message)
        {
            // Arm status is treated as instrument-wide state: there is no correlation filter, so
            // every change is forwarded whichever command is current.
            _logger.LogDebug($"Receive IInstrumentArmStatusChangedEvent message, InstrumentArmStatus: {message.InstrumentArmStatus}.");
            _eventAggregator.GetEvent<PubSubEvent<IInstrumentArmStatusChangedEvent>>().Publish(message);
            return Task.CompletedTask;
        }
        /// <summary>
        /// Process workflow user interaction message.
        /// </summary>
        public Task Handle(IWorkflowUserInteractionEvent message)
        {
            _logger.LogDebug($"Receive IWorkflowUserInteractionEvent message, InteractionType: {message.WorkflowUserInteraction.InteractionType}.");
            // The generic argument is written with its full namespace, and subscribers must ask
            // for this same PubSubEvent type to receive the message. Like arm status, it is
            // forwarded without a correlation check.
            _eventAggregator.GetEvent<PubSubEvent<NanoDropQC.Common.Contracts.InstrumentEngine.IWorkflowUserInteractionEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Log the workflow progress.
        /// </summary>
        /// <param name="progressTO"></param>
        private void LogWorkflowProgressEvent(WorkflowProgressTO progressTO)
        {
            // The workflow name and state are logged in one line, and the chosen input arguments
            // follow in a second log call.
            _logger.LogDebug($"Receive WorkflowProgressTO from instrument, WorkflowName: {progressTO.WorkflowName}." +
                             $" Workflow State: {progressTO.State}. ");

            var logMessage = "";
            // Keys are looked up in lowercase exactly as written; whether other casings also match
            // depends on the comparer of the InputArgs dictionary.
            if (progressTO.InputArgs.ContainsKey("searchableappname"))
            {
                logMessage = $"The SearchableAppName of WorkflowProgressTO is: {progressTO.InputArgs["searchableappname"]}. ";
            }

            if (progressTO.InputArgs.ContainsKey("samplename"))
            {
                // Appended with +=, so with both keys present the line reads like "The
                // SearchableAppName of WorkflowProgressTO is: A. SampleName: B", and with only the
                // sample name it starts at "SampleName:".
                logMessage += $"SampleName: {progressTO.InputArgs["samplename"]}";
            }

            // The second log call runs even when neither key is present.
            _logger.LogDebug(logMessage);
        }

        /// <summary>
        /// Process blank measurement progress message.
        /// </summary>
        public Task Handle(IBlankMeasurementProgressEvent message)
        {
            // Logging happens before the filter, so progress from a stale blank still leaves a
            // trace in the log while it is withheld from subscribers.
            LogWorkflowProgressEvent(message.Progress);
            if (message.CorrelationId == _currentCorrelationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<IBlankMeasurementProgressEvent>>().Publish(message);
            }

            return Task.CompletedTask;
        }
        /// <summary>
        /// Process blank measurement results message.
        /// </summary>
        public Task Handle(IBlankMeasurementResultsEvent message)
        {
            // Results are not logged here, only filtered; a result whose id is not the current one
            // is dropped without any record.
            if (message.CorrelationId == _currentCorrelationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<IBlankMeasurementResultsEvent>>().Publish(message);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Process sample measurement progress message.
        /// </summary>
        public Task Handle(ISampleMeasurementProgressEvent message)
        {
            // Uses the same shared logging helper as blank progress, so both kinds of workflow
            // progress log in the same format.
            LogWorkflowProgressEvent(message.Progress);
            if (message.CorrelationId == _currentCorrelationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<ISampleMeasurementProgressEvent>>().Publish(message);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Process sample measurement results message.
        /// </summary>
        public Task Handle(ISampleMeasurementResultsEvent message)
        {
            // A sample result from a superseded command is dropped here, so a new Start call
            // during a running measurement hides that measurement's result.
            if (message.CorrelationId == _currentCorrelationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<ISampleMeasurementResultsEvent>>().Publish(message);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Analysis alerts go through the same correlation filter as results, so an alert for an
        /// earlier command never reaches subscribers.
        /// </summary>
        public Task Handle(IAnalysisAlertEvent message)
        {
            if (message.CorrelationId == _currentCorrelationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<IAnalysisAlertEvent>>().Publish(message);
            }
            // All handlers do their work synchronously and return a completed task, so forwarding
            // to the aggregator has already run when the bus sees the task.
            return Task.CompletedTask;
        }

        #endregion
    }
}
