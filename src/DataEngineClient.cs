/*
 * Connects the view layer to the data engine over two channels. Outgoing requests become command
 * objects published through the publish endpoint. Incoming engine events arrive through the
 * IHandle Handle methods and are re-published on the Prism event aggregator for view-side
 * subscribers. Most send methods stamp a new GUID into the shared _correlationId field before
 * publishing, and several Handle methods drop any reply whose CorrelationId differs from it, so
 * those forward only the reply to the most recently sent tracked request. The remaining handlers
 * forward every message unchanged, and a few build a fresh event object or translate one event
 * type into another before re-publishing. The chemometric method operations also keep a copy of
 * each quant file in a folder under the common application folder, named by the method group ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pegasus.Backend.Core.DataObjects;
using Pegasus.Client.Core.ViewObjects;
using Pegasus.Common.Constants;
using Pegasus.Common.Contracts.BaseDefinitions;
using Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.MessagingInterfaces;
using Pegasus.Common.Utilities;
using Microsoft.Extensions.Logging;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// This is client implementation of data engine requests and the associated response events.
    /// </summary>
    public class DataEngineClient : IDataEngineClient,
        IHandle<IExperimentsQueryEvent>,
        IHandle<IMeasurementQueryEvent>,
        IHandle<IChemometricMethodQueryEvent>,
        IHandle<ICustomMethodQueryEvent>,
        IHandle<IExportedEvent>,
        IHandle<IExperimentSetupQueryReturnEvent>,
        IHandle<IExperimentExistsEvent>,
        IHandle<IExperimentImportEvent>,
        IHandle<IMeasurementImportEvent>,
        IHandle<ISignatureImportEvent>,
        IHandle<IExportSingleNEDFileCommand>,
        IHandle<IExportSingleNEDFileEvent>,
        IHandle<IQueryExpForExportEvent>,
        IHandle<IDatabaseUpdateEvent>,
        IHandle<ISystemSettingQueryReturnEvent>,
        IHandle<IExperimentsDeleteEvent>,
        IHandle<IProteinMethodQueryResponseEvent>,
        IHandle<IAddOrUpdateCustomMethodEvent>,
        IHandle<ISampleDeleteEvent>,
        IHandle<IExperimentNameUpdateEvent>,
        IHandle<ISampleNameUpdateEvent>,
        IHandle<IBlankDeleteEvent>,
        IHandle<IExperimentNameTagsUpdateEvent>,
        IHandle<IAddOrUpdateProteinMethodEvent>,
        IHandle<IDyeQueryResponseEvent>,
        IHandle<IAddOrUpdateDyeEvent>,
        IHandle<IKineticsMethodQueryEvent>,
        IHandle<IAddOrUpdateKineticsMethodEvent>,
        IHandle<IColorimetricsStandardDataQueryEvent>,
        IHandle<IAddOrUpdateColorimetricsStandardDataEvent>,
        IHandle<IAddOrUpdateColorimetricsStandardMeasurementsEvent>,
        IHandle<IColorimetricsStandardExperimentSetupResultEvent>
    {
        private readonly ILogger _logger;

        // Holds only the correlation ID of the latest tracked request; each send method that
        // assigns it overwrites the previous value, and no history is kept. For example,
        // QueryCustomMethods sets A and then AddOrUpdateCustomMethod sets B before A's reply
        // arrives: Handle(ICustomMethodQueryEvent) compares A with B and drops the query reply.
        // Any send method that assigns this field therefore affects every filtered handler, not
        // just its own reply.
        private Guid _correlationId;
        // Outgoing channel: every command built in this class is sent through this endpoint.
        private readonly IPublishEndpoint _publishEndpoint;
        // In-process channel: each forwarded event goes out on a PubSubEvent typed by the event
        // interface, so subscribers listen on, for example, PubSubEvent<IDyeQueryResponseEvent>.
        private readonly IEventAggregator _eventAggregator;

        public DataEngineClient(IPublishEndpoint publishEndpoint, IEventAggregator eventAggregator)
        {
            // The logger comes from CommonLogger rather than from the constructor, so only the
            // endpoint and the aggregator are supplied by the caller.
            _logger = CommonLogger.GetCurrent<DataEngineClient>();

            _publishEndpoint = publishEndpoint;
            _eventAggregator = eventAggregator;
        }

        // The import and export result handlers forward each message straight to the aggregator
        // without comparing correlation IDs, so subscribers see results for requests made by any
        // sender.
        public Task Handle(IExperimentExistsEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IExperimentExistsEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IExperimentImportEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IExperimentImportEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IMeasurementImportEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IMeasurementImportEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(ISignatureImportEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<ISignatureImportEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IExportSingleNEDFileEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IExportSingleNEDFileEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        // Although this is a command type, it is treated like the events and passed unchanged to
        // the aggregator.
        public Task Handle(IExportSingleNEDFileCommand message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IExportSingleNEDFileCommand>>().Publish(message);
            return Task.CompletedTask;
        }

        // The reply is accepted by Handle(IMeasurementQueryEvent) only while _correlationId still
        // holds the value set here.
        public void QueryMeasurement(string experimentId)
        {
            _logger.LogDebug($"Send message command to query measurement data by ExperimentId [{experimentId}].");

            _correlationId = Guid.NewGuid();
            // The string is parsed by new Guid while the command is built. A null or malformed
            // string throws at this point, after _correlationId has already been replaced, so
            // nothing is sent but replies to the previous tracked request no longer match.
            _publishEndpoint.Publish<IMeasurementQueryCommand>(new MeasurementQueryCommand
            {
                CorrelationId = _correlationId,
                ExperimentId = new Guid(experimentId)
            });
        }

        // The ID is passed through as a string without parsing. The reply handler for
        // IQueryExpForExportEvent does not compare correlation IDs, so the new value matters only
        // because it displaces the one used by the filtered handlers.
        public void QueryExperiment(string experimentId)
        {
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IQueryExpForExportCommand>(new QueryExpForExportCommand()
            {
                CorrelationId = _correlationId,
                ExperimentID = experimentId
            });
        }

        // Requests one page of the experiment list: offset, pageSize and the three filters are
        // copied unchanged, and GetCountOnly is always false here. Handle(IExperimentsQueryEvent)
        // forwards the reply only if no other tracked request has been sent in between.
        public void QueryExperimentList(string textFilterString, string applicationFilter, DateTime dateFilter, int offset, int pageSize)
        {
            _logger.LogDebug("Send message command to query all experiments list.");

            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IExperimentsQueryCommand>(new ExperimentsQueryCommand
            {
                CorrelationId = _correlationId,
                GetCountOnly = false,
                PageSize = pageSize,
                Offset = offset,
                TextFilterString = textFilterString,
                ApplicationFilter = applicationFilter,
                DateFilter = dateFilter
            });
        }

        public void UpdateExperimentNameAndTags(Experiment experiment)
        {
            _logger.LogDebug("Send message command to update experiment name and tags.");
            // A null experiment is still logged as a send, then the call returns without
            // publishing and without touching _correlationId.
            if (experiment == null)
            {
                return;
            }
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IExperimentNameTagsUpdateCommand>(new ExperimentNameTagsUpdateCommand
            {
                CorrelationId = _correlationId,
                ExperimentId = experiment.Id,
                NewExperimentName = experiment.Name,
                FirstMeasurementTime = experiment.FirstMeasurementTime,
                LastMeasurementTime = experiment.LastMeasurementTime,
                MeasurementCount = experiment.MeasurementCount,
                Tags = experiment.Tags.ToList(),
            });
        }

        public void UpdateMeasurementBlobData(Guid measurementId, Dictionary<string, object> blobData)
        {
            _logger.LogDebug("Send message command to update experiment name and tags.");
            // Guid.Empty is treated as no measurement: the call returns before publishing and
            // leaves _correlationId unchanged. blobData is not checked and is placed on the event
            // as given.
            if (measurementId == Guid.Empty)
            {
                return;
            }
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IMeasurementBlobDataUpdateEvent>(new MeasurementBlobDataUpdateEvent()
            {
                CorrelationId = _correlationId,
                MeasurementId = measurementId,
                BlobData = blobData,
            });
        }

        // These four pass-throughs publish the caller's command as it is. They neither create nor
        // record a correlation ID, so _correlationId keeps its previous value.
        public void ImportExperiment(IExperimentImportCommand command)
        {
            _publishEndpoint.Publish(command);
        }

        public void ImportMeasurement(IMeasurementImportCommand command)
        {
            _publishEndpoint.Publish(command);
        }

        public void ImportDigitalSignature(ISignatureImportCommand command)
        {
            _publishEndpoint.Publish(command);
        }

        public void UpdateExperimentNameTags(IExperimentNameTagsUpdateCommand command)
        {
            _publishEndpoint.Publish(command);
        }

        public void UpdateExperimentName(Guid experimentId, string experimentName)
        {
            _logger.LogDebug($"Send message command to update experiment by experimentId {experimentId}.");

            // The reply, IExperimentNameUpdateEvent, is forwarded without a correlation check.
            // This assignment only replaces the ID that the filtered handlers match against.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IExperimentNameUpdateCommand>(new ExperimentNameUpdateCommand
            {
                CorrelationId = _correlationId,
                Id = experimentId,
                NewExperimentName = experimentName
            });
        }

        public void QueryExperimentSetup(ExperimentSetupData setupData)
        {
            _logger.LogDebug("Messaging.DataEngineClient start QueryExperimentSetup");
            // A null setup, or one with an empty AppType, ends the call silently; the caller gets
            // no sign that nothing was sent.
            if (null == setupData || string.IsNullOrEmpty(setupData.AppType))
            {
                return;
            }
            ExperimentSetupQueryCommand req = new ExperimentSetupQueryCommand()
            {
                CorrelationId = Guid.NewGuid(),
                SetupData = setupData
            };
            _publishEndpoint.Publish<IExperimentSetupQueryCommand>(req);
            _logger.LogDebug("Messaging.DataEngineClient publish IExperimentSetupQueryCommand");
        }

        public void SaveExperimentSetup(ExperimentSetupData setupData)
        {
            // Same guard as QueryExperimentSetup: a null setup or empty AppType publishes nothing,
            // and the save uses its own local correlation ID.
            if (null == setupData || string.IsNullOrEmpty(setupData.AppType))
            {
                return;
            }
            ExperimentSetupSaveCommand command = new ExperimentSetupSaveCommand()
            {
                CorrelationId = Guid.NewGuid(),
                SetupData = setupData
            };
            _publishEndpoint.Publish<IExperimentSetupSaveCommand>(command);
        }

        public Task Handle(IExperimentsQueryEvent message)
        {
            // Drops replies to any request other than the latest tracked one. For example, a reply
            // to an earlier QueryExperimentList is discarded if a newer list query, or any other
            // tracked send, has replaced _correlationId since.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _logger.LogDebug($"Receive ExperimentsQueryEvent message. The count of experiment list is: {message.ExperimentList.Count}.");
            _eventAggregator.GetEvent<PubSubEvent<IExperimentsQueryEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        // No correlation check: every export-query reply is forwarded.
        public Task Handle(IQueryExpForExportEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IQueryExpForExportEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IMeasurementQueryEvent message)
        {
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            // Subscribers get the message whether the query succeeded or failed. IsSucceeded only
            // chooses the log text, so subscribers have to check it themselves.
            _eventAggregator.GetEvent<PubSubEvent<IMeasurementQueryEvent>>().Publish(message);

            if (message.IsSucceeded)
            {
                _logger.LogDebug($"Receive MeasurementQueryEvent message. The count of measurement list is: {message.MeasurementResults.Count}.");
            }
            else
            {
                // The failure branch reads ErrorInfo.ErrorMessage; the success branch reads
                // MeasurementResults.Count.
                _logger.LogDebug("Receive MeasurementQueryEvent message Failed,Error Message:. " + message.ErrorInfo.ErrorMessage);
            }

            return Task.CompletedTask;
        }

        public Task Handle(IChemometricMethodQueryEvent message)
        {
            // Forwarded only when the reply matches the ID set by the latest tracked send,
            // normally QueryChemometricMethods.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _logger.LogDebug($"Receive ChemometricMethodQueryEvent message. The count of chemometric method list is: {message.Methods.Count}.");
            _eventAggregator.GetEvent<PubSubEvent<IChemometricMethodQueryEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(ICustomMethodQueryEvent message)
        {
            // Forwarded only when the reply matches the ID set by the latest tracked send,
            // normally QueryCustomMethods.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _logger.LogDebug($"Receive CustomMethodQueryEvent message. The count of custom method list is: {message.Methods.Count}.");
            _eventAggregator.GetEvent<PubSubEvent<ICustomMethodQueryEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public void QueryChemometricMethods()
        {
            _logger.LogDebug("Send message command to query chemometric methods.");

            // Sends Guid.Empty as MethodId instead of a specific method ID. The reply passes
            // Handle(IChemometricMethodQueryEvent) only while this ID stays current.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IChemometricMethodQueryCommand>(new ChemometricMethodQueryCommand
            {
                CorrelationId = _correlationId,
                MethodId = Guid.Empty
            });
        }

        // Stores the quant file first and publishes the command only if storing succeeds. The
        // stored path is CommonAppFolder\quantmethods\{MethodGroupDataId}.qnt, so a group ID g
        // gives quantmethods\g.qnt. With fileBytes, the bytes are written there. Without them, the
        // file named by QuantFileFullPath is copied there, overwriting any earlier copy.
        public void AddOrUpdateChemometricMethod(ChemometricMethodData method, byte[] fileBytes = null)
        {
            var folderPath = Path.Combine(SystemConstants.CommonAppFolder, "quantmethods");
            var targetFilePath = Path.Combine(folderPath, $"{method.Method.MethodGroupDataId}.qnt");
            // Directory creation sits outside the try, so a failure here propagates without the
            // error log below.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            try
            {
                if (fileBytes == null)
                {
                    var originalFilePath = method.Method.QuantFileFullPath;
                    // Exact string comparison. A method whose path already equals the stored path
                    // is not copied onto itself; only an identical string skips the copy.
                    if (!originalFilePath.Equals(targetFilePath))
                    {
                        File.Copy(originalFilePath, targetFilePath, true);
                    }
                }
                else
                {
                    File.WriteAllBytes(targetFilePath, fileBytes);
                }

                // The method object itself is updated, so both the published command and the
                // caller's reference carry the stored path instead of the original one.
                method.Method.QuantFileFullPath = targetFilePath;
            }
            catch (Exception ex)
            {
                // Any copy, write or null-path failure is logged and rethrown. No command is
                // published and _correlationId keeps its previous value.
                _logger.LogError("Failed to save original quant file to backup location. Error: " + ex.Message);
                throw;
            }

            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IAddOrUpdateChemometricMethodCommand>(new AddOrUpdateChemometricMethodCommand
            {
                CorrelationId = _correlationId,
                Method = method
            });

            _logger.LogDebug("Send message command to add or update chemometric method.");
        }

        public void DeleteChemometricMethod(ChemometricMethodData method)
        {
            var folderPath = Path.Combine(SystemConstants.CommonAppFolder, "quantmethods");
            var targetFilePath = Path.Combine(folderPath, $"{method.Method.MethodGroupDataId}.qnt");

            // Removing the stored file is best effort. A missing file is skipped, a failed delete
            // is only logged as a warning, and the delete command below is published either way.
            try
            {
                if (File.Exists(targetFilePath))
                {
                    File.Delete(targetFilePath);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Failed to delete original quant file from backup location. Error: " + ex.Message);
            }

            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IDeleteChemometricMethodCommand>(new DeleteChemometricMethodCommand
            {
                CorrelationId = _correlationId,
                MethodId = method.Method.MethodGroupDataId
            });

            _logger.LogDebug("Send message command to delete chemometric method.");
        }

        // Only builds the stored path, using the same layout as AddOrUpdateChemometricMethod. It
        // does not check that the file exists and never touches the disk.
        public string GetChemometricFile(ChemometricMethodData method)
        {
            var folderPath = Path.Combine(SystemConstants.CommonAppFolder, "quantmethods");
            var targetFilePath = Path.Combine(folderPath, $"{method.Method.MethodGroupDataId}.qnt");

            return targetFilePath;
        }

        public void QueryCustomMethods()
        {
            _logger.LogDebug("Send message command to query custom method.");

            // Guid.Empty is sent as MethodId. The reply is accepted by
            // Handle(ICustomMethodQueryEvent) only while this ID remains current.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<ICustomMethodQueryCommand>(new CustomMethodQueryCommand
            {
                CorrelationId = _correlationId,
                MethodId = Guid.Empty
            });
        }

        public void AddOrUpdateCustomMethod(CustomMethodData method)
        {
            _logger.LogDebug("Send message command to add or update custom method.");

            // MethodGroupDataId is sent both as MethodId and inside Method. A null Method throws
            // when the command is built, after _correlationId has already been replaced.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IAddOrUpdateCustomMethodCommand>(new AddOrUpdateCustomMethodCommand
            {
                CorrelationId = _correlationId,
                MethodId = method.Method.MethodGroupDataId,
                Method = method
            });
        }

        public void DeleteCustomMethod(CustomMethodData method)
        {
            _logger.LogDebug($"Send message command to delete custom method. MethodGroupDataId: {method.Method.MethodGroupDataId}.");

            // The ID is read from method.Method, so a null Method throws in the log line above,
            // before _correlationId changes.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IDeleteCustomMethodCommand>(new DeleteCustomMethodCommand
            {
                CorrelationId = _correlationId,
                MethodId = method.Method.MethodGroupDataId
            });
        }

        public void DeleteExperiments(List<Guid> experimentIds)
        {
            _logger.LogDebug($"Send message command to delete experiments by experimentId {experimentIds}.");

            // The reply, IExperimentsDeleteEvent, is forwarded without a correlation check. The
            // new ID only displaces the one held for filtered replies.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IExperimentsDeleteCommand>(new ExperimentsDeleteCommand
            {
                CorrelationId = _correlationId,
                ExperimentIds = experimentIds
            });
        }

        public void DeleteSamples(List<Guid> sampleIds, Guid experimentId)
        {
            _logger.LogDebug($"Send message command to delete sample by sampleIds {sampleIds}.");

            // The experiment ID travels alongside the sample IDs. The reply handler for
            // ISampleDeleteEvent does not compare IDs.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<ISamplesDeleteCommand>(new SamplesDeleteCommand
            {
                CorrelationId = _correlationId,
                SampleIds = sampleIds,
                ExperimentId = experimentId
            });
        }

        public void UpdateSampleName(Guid sampleId, string sampleName)
        {
            _logger.LogDebug($"Send message command to delete sample by sampleId {sampleId}.");

            // The reply, ISampleNameUpdateEvent, is forwarded without a correlation check.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<ISampleNameUpdateCommand>(new SampleNameUpdateCommand
            {
                CorrelationId = _correlationId,
                Id = sampleId,
                SampleName = sampleName
            });
        }

        public void DeleteBlank(Guid experimentId)
        {
            _logger.LogDebug("Send message command to delete blank");

            _correlationId = Guid.NewGuid();
            // Only the correlation ID and experiment ID are set on the command object. The reply
            // handler for IBlankDeleteEvent forwards it unfiltered.
            _publishEndpoint.Publish<IBlankDeleteCommand>(new SamplesDeleteCommand()
            {
                CorrelationId = _correlationId,
                ExperimentId = experimentId
            });
        }

        /// <summary>
        /// The caller supplies the correlation ID, and it also becomes the current ID for filtered
        /// replies. An exception while publishing is logged and rethrown to the caller.
        /// </summary>
        public void Export(ExportDataParameter exportDataParameter)
        {
            try
            {
                // Assigned inside the try, so if Publish throws, _correlationId already holds the
                // export's ID when the exception reaches the caller.
                _correlationId = exportDataParameter.CorrelationId;
                _publishEndpoint.Publish<IExportCommand>(new ExportCommand()
                {
                    CorrelationId = _correlationId,
                    ExportDataParameter = exportDataParameter
                });
                _logger.LogDebug($"[ExportMeasurement] ExportCommand with correlation ID {exportDataParameter.CorrelationId} was sent.");
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to send export command. Error: " + ex.Message);
                throw;
            }
        }

        public Task Handle(IExportedEvent message)
        {
            // No correlation check: completion of any export reaches subscribers, which can match
            // it against the ID they placed on ExportDataParameter.
            _logger.LogDebug($"[ExportMeasurement] ExportedEvent with correlation ID {message.CorrelationId} was received.");
            _eventAggregator.GetEvent<PubSubEvent<IExportedEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IExperimentSetupQueryReturnEvent message)
        {
            _logger.LogDebug("Messaging.DataEngineClient handle IExperimentSetupQueryReturnEvent");
            PubSubEvent<IExperimentSetupQueryReturnEvent> republish = _eventAggregator.GetEvent<PubSubEvent<IExperimentSetupQueryReturnEvent>>();
            // A new ExperimentSetupQueryReturnEvent is built from only CorrelationId and
            // SetupData. Other members of the incoming message are not carried over, and no
            // correlation filter is applied.
            ExperimentSetupQueryReturnEvent pub = new ExperimentSetupQueryReturnEvent()
            {
                CorrelationId = message.CorrelationId,
                SetupData = message.SetupData,
            };
            republish.Publish(pub);
            _logger.LogDebug("Messaging.DataEngineClient re-publish IExperimentSetupQueryReturnEvent");
            return Task.CompletedTask;
        }

        public Task Handle(IDatabaseUpdateEvent message)
        {
            _logger.LogDebug("Messaging.DataEngineClient handle IDatabaseUpdateEvent");
            // Only the experiment name-and-tag category is translated into an
            // IExperimentNameAndTagsUpdatedEvent carrying the correlation ID and success flag.
            // Every other update category is dropped here and reaches no subscriber.
            if (message.UpdateCategory == EnumDatabaseUpdateCategory.UpdateExperimentNameAndTag)
            {
                PubSubEvent<IExperimentNameAndTagsUpdatedEvent> republish = _eventAggregator.GetEvent<PubSubEvent<IExperimentNameAndTagsUpdatedEvent>>();
                ExperimentNameAndTagsUpdatedEvent pub = new ExperimentNameAndTagsUpdatedEvent()
                {
                    CorrelationId = message.CorrelationId,
                    Succeed = message.IsSuccessful,
                };
                republish.Publish(pub);
            }
            return Task.CompletedTask;
        }

        public void SaveSystemSetting(SystemSettingData settingData)
        {
            // A null setting or empty Key ends the call without publishing. A fresh local ID is
            // used, so _correlationId is untouched.
            if (null == settingData || string.IsNullOrEmpty(settingData.Key))
            {
                return;
            }
            SystemSetingSaveCommand command = new SystemSetingSaveCommand()
            {
                CorrelationId = Guid.NewGuid(),
                SettingData = settingData
            };
            _publishEndpoint.Publish<ISystemSettingSaveCommand>(command);
        }

        public void QuerySystemSetting()
        {
            _logger.LogDebug("Messaging.DataEngineClient start QuerySystemSetting");
            // Carries nothing but a new local correlation ID. The list comes back through
            // Handle(ISystemSettingQueryReturnEvent), which forwards it regardless of that ID.
            SystemSettingQueryCommand req = new SystemSettingQueryCommand()
            {
                CorrelationId = Guid.NewGuid()
            };
            _publishEndpoint.Publish<ISystemSettingQueryCommand>(req);
            _logger.LogDebug("Messaging.DataEngineClient publish ISystemSettingQueryCommand");
        }

        public Task Handle(ISystemSettingQueryReturnEvent message)
        {
            _logger.LogDebug("Messaging.DataEngineClient handle ISystemSettingQueryReturnEvent");
            PubSubEvent<ISystemSettingQueryReturnEvent> republish = _eventAggregator.GetEvent<PubSubEvent<ISystemSettingQueryReturnEvent>>();
            // Republishes a newly built event holding only CorrelationId and SettingDataList from
            // the incoming message.
            SystemSetingQueryReturnEvent pub = new SystemSetingQueryReturnEvent()
            {
                CorrelationId = message.CorrelationId,
                SettingDataList = message.SettingDataList
            };
            republish.Publish(pub);
            _logger.LogDebug("Messaging.DataEngineClient re-publish ISystemSettingQueryReturnEvent");
            return Task.CompletedTask;
        }

        public Task Handle(IExperimentsDeleteEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IExperimentsDeleteEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public void QueryProteinMethods()
        {
            _logger.LogDebug("Send message command to query protein method.");
            // The reply handler for IProteinMethodQueryResponseEvent does not compare IDs. Setting
            // _correlationId here still replaces the ID other filtered replies are matched
            // against.
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IProteinMethodQueryCommand>(new ProteinMethodQueryCommand
            {
                CorrelationId = _correlationId,
                MethodId = Guid.Empty
            });
        }

        public void AddOrUpdateProteinMethod(ProteinMethodData method)
        {
            _logger.LogDebug("Send message command to add or update protein method.");
            // The result is forwarded by Handle(IAddOrUpdateProteinMethodEvent) only while this ID
            // is still the latest tracked one.
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IAddOrUpdateProteinMethodCommand>(new AddOrUpdateProteinMethodCommand
            {
                CorrelationId = _correlationId,
                Method = method
            });
        }

        public void DeleteProteinMethod(Guid methodId)
        {
            _logger.LogDebug("Send message command to delete protein method. MethodId: {method.MethodId}.");
            // The given ID is sent unchecked; Guid.Empty is not rejected.
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IDeleteProteinMethodCommand>(new DeleteProteinMethodCommand
            {
                CorrelationId = _correlationId,
                MethodId = methodId
            });
        }

        public void QueryMicroarraies()
        {
            _logger.LogDebug("Send message command to query protein method.");
            // The command carries nothing but the new correlation ID.
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IMicroArrayQueryCommand>(new MicroArrayQueryCommand
            {
                CorrelationId = _correlationId,
            });
        }

        public void AddOrUpdateMicroArray(MicroArrayData microarrayData)
        {
            _logger.LogDebug("Send message command to add or update protein method.");
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IAddOrUpdateMicroArrayCommand>(new AddOrUpdateMicroArrayCommand
            {
                CorrelationId = _correlationId,
                MicroArrayData = microarrayData
            });
        }

        public void DeleteMicroArray(Guid methodId)
        {
            _logger.LogDebug("Send message command to delete microarray. MicroArray: {microarrayId}.");
            // The microarray ID is sent in the command's MethodId member.
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IDeleteMicroArrayCommand>(new DeleteMicroArrayCommand
            {
                CorrelationId = _correlationId,
                MethodId = methodId
            });
        }

        public void QueryDyes()
        {
            _logger.LogDebug("Send message command to query dye.");
            // The reply handler for IDyeQueryResponseEvent forwards every reply, whatever its
            // correlation ID.
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IDyeQueryCommand>(new DyeQueryCommand
            {
                CorrelationId = _correlationId
            });
        }

        public void AddOrUpdateDye(DyeData dye)
        {
            _logger.LogDebug("Send message command to add or update dye.");
            // Handle(IAddOrUpdateDyeEvent) forwards the result only if no other tracked send has
            // replaced this ID in the meantime.
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IAddOrUpdateDyeCommand>(new AddOrUpdateDyeCommand
            {
                CorrelationId = _correlationId,
                Dye = dye
            });
        }

        public void DeleteDye(Guid id)
        {
            _logger.LogDebug("Send message command to delete protein method. MethodId: {method.MethodId}.");
            _correlationId = Guid.NewGuid();

            _publishEndpoint.Publish<IDeleteDyeCommand>(new DeleteDyeCommand
            {
                CorrelationId = _correlationId,
                Id = id
            });
        }

        public void SignExperiment(Guid experimentId, string signer, string reason)
        {
            _logger.LogDebug($"Send message command to sign experiment. ExperimentId: {experimentId}.");
            _correlationId = Guid.NewGuid();

            // The experiment ID is sent as RecordId, and signer and reason are passed as given
            // without checks.
            _publishEndpoint.Publish<IExperimentSignCommand>(new ExperimentSignCommand
            {
                CorrelationId = _correlationId,
                RecordId = experimentId,
                Signer = signer,
                Reason = reason
            });
        }

        public void VerifyExperiment(Guid experimentId)
        {
            _logger.LogDebug($"Send message command to verify experiment. ExperimentId: {experimentId}.");
            _correlationId = Guid.NewGuid();

            // The experiment ID is sent as RecordId, as in SignExperiment.
            _publishEndpoint.Publish<IExperimentVerifyCommand>(new ExperimentVerifyCommand
            {
                CorrelationId = _correlationId,
                RecordId = experimentId
            });
        }

        public Task Handle(IProteinMethodQueryResponseEvent message)
        {
            // No correlation check. The reply is forwarded even when it answers another sender's
            // query.
            _logger.LogDebug($"Receive ProteinMethodQueryEvent message. The count of protein method list is: {message.Methods.Count}.");
            _eventAggregator.GetEvent<PubSubEvent<IProteinMethodQueryResponseEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IAddOrUpdateCustomMethodEvent message)
        {
            // Filtered: forwarded only for the latest tracked request, normally
            // AddOrUpdateCustomMethod.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _eventAggregator.GetEvent<PubSubEvent<IAddOrUpdateCustomMethodEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(ISampleDeleteEvent message)
        {
            // These delete and rename result handlers forward every message unchanged, with no
            // correlation check.
            _eventAggregator.GetEvent<PubSubEvent<ISampleDeleteEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IExperimentNameUpdateEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IExperimentNameUpdateEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(ISampleNameUpdateEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<ISampleNameUpdateEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IBlankDeleteEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IBlankDeleteEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IExperimentNameTagsUpdateEvent message)
        {
            _eventAggregator.GetEvent<PubSubEvent<IExperimentNameTagsUpdateEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IAddOrUpdateProteinMethodEvent message)
        {
            // Filtered: forwarded only for the latest tracked request, normally
            // AddOrUpdateProteinMethod.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _eventAggregator.GetEvent<PubSubEvent<IAddOrUpdateProteinMethodEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IDyeQueryResponseEvent message)
        {
            _logger.LogDebug($"Receive DyeQueryResponseEvent message. The count of dye list is: {message.Dyes.Count}.");
            _eventAggregator.GetEvent<PubSubEvent<IDyeQueryResponseEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IAddOrUpdateDyeEvent message)
        {
            // Filtered: forwarded only for the latest tracked request, normally AddOrUpdateDye.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _eventAggregator.GetEvent<PubSubEvent<IAddOrUpdateDyeEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IKineticsMethodQueryEvent message)
        {
            // Filtered: a kinetics query reply is forwarded only if QueryKineticsMethods was the
            // last tracked send before it arrived.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _logger.LogDebug($"Receive KineticsMethodQueryEvent message. The count of kinetics method list is: {message.Methods.Count}.");
            _eventAggregator.GetEvent<PubSubEvent<IKineticsMethodQueryEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IAddOrUpdateKineticsMethodEvent message)
        {
            // Filtered: forwarded only for the latest tracked request, normally
            // AddOrUpdateKineticsMethod.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _eventAggregator.GetEvent<PubSubEvent<IAddOrUpdateKineticsMethodEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public void QueryKineticsMethods()
        {
            _logger.LogDebug("Send message command to query Kinetics method.");

            _correlationId = Guid.NewGuid();
            // Guid.Empty is sent as MethodId, as in the other method queries.
            _publishEndpoint.Publish<IKineticsMethodQueryCommand>(new KineticsMethodQueryCommand
            {
                CorrelationId = _correlationId,
                MethodId = Guid.Empty
            });
        }

        public void AddOrUpdateKineticsMethod(KineticsMethodData method)
        {
            _logger.LogDebug("Send message command to add or update kinetics method.");

            _correlationId = Guid.NewGuid();
            // MethodGroupDataId is sent both as MethodId and inside Method, as in
            // AddOrUpdateCustomMethod.
            _publishEndpoint.Publish<IAddOrUpdateKineticsMethodCommand>(new AddOrUpdateKineticsMethodCommand
            {
                CorrelationId = _correlationId,
                MethodId = method.Method.MethodGroupDataId,
                Method = method
            });
        }

        public void DeleteKineticsMethod(KineticsMethodData method)
        {
            _logger.LogDebug($"Send message command to delete kinetics method. MethodGroupDataId: {method.Method.MethodGroupDataId}.");

            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IDeleteKineticsMethodCommand>(new DeleteKineticsMethodCommand
            {
                CorrelationId = _correlationId,
                MethodId = method.Method.MethodGroupDataId
            });
        }

        public Task Handle(IColorimetricsStandardDataQueryEvent message)
        {
            // Filtered: forwarded only when QueryColorimetricsStandardData, or whichever tracked
            // send came last, set the matching ID.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _logger.LogDebug($"Receive ColorimetricsStandardDataQueryEvent message." +
                $" The count of ColorimetricsStandardData list is: {message.StandardDatas.Count}.");
            _eventAggregator.GetEvent<PubSubEvent<IColorimetricsStandardDataQueryEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        public Task Handle(IAddOrUpdateColorimetricsStandardDataEvent message)
        {
            // Filtered: forwarded only for the latest tracked request, normally
            // AddorUpdateColorimetricsStandardData.
            if (message.CorrelationId != _correlationId)
            {
                return Task.CompletedTask;
            }

            _logger.LogDebug($"Receive AddOrUpdateColorimetricsStandardDataEvent message. ");
            _eventAggregator.GetEvent<PubSubEvent<IAddOrUpdateColorimetricsStandardDataEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Query colorimetrics standard measurement data
        /// </summary>
        public void QueryColorimetricsStandardData()
        {
            _logger.LogDebug($"Send message command to query ColorimetricsStandardData.");

            _correlationId = Guid.NewGuid();
            // Guid.Empty is sent as StandardDataId. The reply passes
            // Handle(IColorimetricsStandardDataQueryEvent) only while this ID is current.
            _publishEndpoint.Publish<IColorimetricsStandardDataQueryCommand>(new ColorimetricsStandardDataQueryCommand
            {
                CorrelationId = _correlationId,
                StandardDataId = Guid.Empty
            });
        }

        public void AddorUpdateColorimetricsStandardData(ColorimetricsStandardData standardData)
        {
            _logger.LogDebug($"Send message command to add or update ColorimetricsStandardData.");

            _correlationId = Guid.NewGuid();
            // The ID is sent both on its own and inside StandardData. A null standardData throws
            // while the command is built, after _correlationId has been replaced.
            _publishEndpoint.Publish<IAddOrUpdateColorimetricsStandardDataCommand>(new AddOrUpdateColorimetricsStandardDataCommand
            {
                CorrelationId = _correlationId,
                StandardDataId = standardData.StandardDataId,
                StandardData = standardData
            });
        }

        public void DeleteColorimetricsStandardData(ColorimetricsStandardData standardData)
        {
            _logger.LogDebug($"Send message command to delete ColorimetricsStandardData." +
                $" StandardDataId: {standardData.StandardDataId}.");

            _correlationId = Guid.NewGuid();
            // Only the ID is sent, not the standard data itself.
            _publishEndpoint.Publish<IDeleteColorimetricsStandardDataCommand>(new DeleteColorimetricsStandardDataCommand
            {
                CorrelationId = _correlationId,
                StandardDataId = standardData.StandardDataId
            });
        }

        public Task Handle(IAddOrUpdateColorimetricsStandardMeasurementsEvent message)
        {
            // No correlation check: every result is forwarded.
            _logger.LogDebug($"Receive AddOrUpdateColorimetricsStandardMeasurementsEvent message. ");
            _eventAggregator.GetEvent<PubSubEvent<IAddOrUpdateColorimetricsStandardMeasurementsEvent>>().Publish(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Create new experiment, and setup new experiment for colorimetrics standards by standard experiment ID
        /// </summary>
        /// <param name="newExpId">new experiment's ID</param>
        /// <param name="standardExpId">standard experiment's ID</param>
        public void PrepareColorimetricsStandardExperiment(Guid newExpId, Guid standardExpId,
            Dictionary<string, string> inputSettings)
        {
            _logger.LogDebug($"Send message command to create new experiment when load standards from preview experiment.");

            // The setup result arrives through
            // Handle(IColorimetricsStandardExperimentSetupResultEvent), which does not compare
            // this ID. inputSettings is sent unchanged as AdditionalInfo.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<IColorimetricsStandardExperimentSetupCommand>(new ColorimetricsStandardExperimentSetupCommand
            {
                CorrelationId = _correlationId,
                ExperimentId = newExpId,
                StandardExperimentId = standardExpId,
                AdditionalInfo = inputSettings
            });
        }

        public Task Handle(IColorimetricsStandardExperimentSetupResultEvent message)
        {
            _logger.LogDebug($"Receive AddOrUpdateColorimetricsStandardMeasurementsEvent message. ");
            // No correlation check: every setup result is forwarded to subscribers.
            _eventAggregator.GetEvent<PubSubEvent<IColorimetricsStandardExperimentSetupResultEvent>>().Publish(message);
            return Task.CompletedTask;
        }
    }
}
