/*
 * Sends sign, verify, import and export commands for custom methods, protein methods, experiments
 * and dye methods, and relays the replies to the client's Prism event aggregator. Every command
 * method stamps its message with a new correlation id and stores it in one shared field. Each
 * Handle overload republishes a reply only when the reply's CorrelationId equals that stored id.
 * So only replies to the most recent command sent from this instance reach subscribers. Callers
 * therefore have to wait for one reply before sending the next command if they need both answers.
 */
using System.Threading.Tasks;
using System;
using Microsoft.Extensions.Logging;
using Pegasus.Common.MessagingInterfaces;
using Prism.Events;
using DataEngineContracts = Pegasus.Common.Contracts.DataEngine;
using Pegasus.Common.Utilities;
using Pegasus.Common.Contracts.BaseDefinitions;
using System.Collections.Generic;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// There is one IHandle implementation per reply event type. Each Handle overload only filters
    /// and forwards the event, and none of them changes the stored id, so the same id keeps passing
    /// replies until the next command replaces it.
    /// </summary>
    public class SignatureEngineClient
        : ISignatureEngineClient
            , IHandle<DataEngineContracts.ICustomMethodSignedEvent>
            , IHandle<DataEngineContracts.ICustomMethodVerifiedEvent>
            , IHandle<DataEngineContracts.IImportingCustomMethodVerifiedEvent>
            , IHandle<DataEngineContracts.IExperimentSignedEvent>
            , IHandle<DataEngineContracts.IExperimentsSignedEvent>
            , IHandle<DataEngineContracts.IExperimentVerifiedEvent>
            , IHandle<DataEngineContracts.IProteinMethodSignedEvent>
            , IHandle<DataEngineContracts.IProteinMethodVerifiedEvent>
            , IHandle<DataEngineContracts.IDyeMethodSignedEvent>
            , IHandle<DataEngineContracts.IDyeMethodVerifiedEvent>
            , IHandle<DataEngineContracts.IAddOrUpdateCustomMethodEvent>
    {
        private readonly ILogger _logger;

        /// <summary>
        /// This is the one id shared by every command type. Example: SignExperiment stores A, then
        /// VerifyExperiment stores B. An IExperimentSignedEvent carrying A that arrives afterwards
        /// fails the check in its handler and is dropped.
        /// </summary>
        private Guid _correlationId;
        private readonly IPublishEndpoint _publishEndpoint;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The constructor subscribes to nothing on the aggregator. Replies come in only through
        /// the IHandle overloads, and the aggregator is used only to publish outward.
        /// </summary>
        public SignatureEngineClient(IPublishEndpoint publishEndpoint, IEventAggregator eventAggregator)
        {
            // The logger is taken from the CommonLogger category for DataEngineClient, so this
            // class's debug lines appear under that type.
            _logger = CommonLogger.GetCurrent<DataEngineClient>();
            _publishEndpoint = publishEndpoint;
            _eventAggregator = eventAggregator;
        }

        #region Custom Method Signature
        public void SignCustomMethod(Guid MethodId, string Signer, string Reason)
        {
            _logger.LogDebug(string.Format("Send message command to sign custom mehtod by customMethodId {0}.", MethodId));
            // Assigning a fresh id here overwrites the previous one. Any reply still pending for
            // an earlier command from this instance will then no longer match and is discarded.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.ICustomMethodSignCommand>(new DataEngineContracts.CustomMethodSignCommand
            {
                CorrelationId = _correlationId,
                RecordId = MethodId,
                Signer = Signer,
                Reason = Reason
            });
        }
        public void VerifyCustomMethod(Guid MethodId)
        {
            _logger.LogDebug(string.Format("Send message command to verify custom mehtod by customMethodId {0}.", MethodId));
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.ICustomMethodVerifyCommand>(new DataEngineContracts.CustomMethodVerifyCommand
            {
                CorrelationId = _correlationId,
                RecordId = MethodId
            });
        }

        public Task Handle(DataEngineContracts.ICustomMethodSignedEvent message)
        {
            // The comparison is the only gate, so a reply to a different command type that happens
            // to carry the current id would also pass its own handler.
            if (message.CorrelationId == _correlationId)
            {
                // The message object received from the bus is republished as is; the aggregator's
                // subscribers get the same instance.
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.ICustomMethodSignedEvent>>().Publish(message);
            }
            // The returned task is already complete, so publishing to the aggregator happens
            // inline on the calling thread before Handle returns.
            return Task.CompletedTask;
        }

        public Task Handle(DataEngineContracts.ICustomMethodVerifiedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.ICustomMethodVerifiedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// This handler sees the reply to VerifyImportingCustomMethod. It passes only if no other
        /// command from this instance has been sent since then.
        /// </summary>
        public Task Handle(DataEngineContracts.IImportingCustomMethodVerifiedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IImportingCustomMethodVerifiedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// No method in this class sends an add-or-update command. This event is therefore
        /// forwarded only when its CorrelationId equals the id of the last command sent from here.
        /// </summary>
        public Task Handle(DataEngineContracts.IAddOrUpdateCustomMethodEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IAddOrUpdateCustomMethodEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }
        #endregion

        #region Protein Method Signature
        public void SignProteinMethod(Guid MethodId, string Signer, string Reason)
        {
            _logger.LogDebug(string.Format("Send message command to sign protein mehtod by proteinMethodId {0}.", MethodId));
            // Protein commands share the same id field as custom method commands. Signing a
            // protein method discards any pending custom method reply.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IProteinMethodSignCommand>(new DataEngineContracts.ProteinMethodSignCommand
            {
                CorrelationId = _correlationId,
                RecordId = MethodId,
                Signer = Signer,
                Reason = Reason
            });
        }
        public void VerifyProteinMethod(Guid MethodId)
        {
            _logger.LogDebug(string.Format("Send message command to verify ptrotein mehtod by proteinMethodId {0}.", MethodId));
            // The verify command carries only the record id and the correlation id, unlike the
            // sign command, which also carries signer and reason.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IProteinMethodVerifyCommand>(new DataEngineContracts.ProteinMethodVerifyCommand
            {
                CorrelationId = _correlationId,
                RecordId = MethodId
            });
        }

        public Task Handle(DataEngineContracts.IProteinMethodSignedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IProteinMethodSignedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }

        public Task Handle(DataEngineContracts.IProteinMethodVerifiedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IProteinMethodVerifiedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }

        #endregion

        /// <summary>
        /// Send message command to import custom method signature. refer to the design story account-default-3480
        /// </summary>
        /// <param name="customMethodData"></param>
        /// <param name="signature"></param>
        public void VerifyImportingCustomMethod(DataEngineContracts.CustomMethodData customMethodData, string signature)
        {
            // The whole method data and the signature string go into the command unchanged. No log
            // line is written before this send, unlike the other command methods.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IVerifyImportingCustomMethodCommand>(new DataEngineContracts.VerifyImportingCustomMethodCommand
            {
                CorrelationId = _correlationId,
                CustomMethodData = customMethodData,
                Signature = signature
            });
        }


        /// <summary>
        /// The list reference is placed into the command as given, so changing the list after this
        /// call and before the publish completes could affect what is sent. The needNewSign flag is
        /// passed through without being checked here.
        /// </summary>
        public void ImportCustomMethodSignature(Guid methodId, string signer, string reason, bool needNewSign, List<SignatureEntry> externalSignatures)
        {
            _logger.LogDebug(string.Format("Send message command to import custom mehtod signature by custom method Id {0}.", methodId));
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.ICustomMethodSignatureImportCommand>(new DataEngineContracts.CustomMethodSignatureImportCommand
            {
                CorrelationId = _correlationId,
                RecordId = methodId,
                Signer = signer,
                Reason = reason,
                NeedNewSign = needNewSign,
                Signatures = externalSignatures
            });
        }

        /// <summary>
        /// Send message command to export custom method signature. refer to the design story account-default-3476
        /// </summary>
        /// <param name="customMethodData"></param>
        /// <param name="signature"></param>
        public void VerifyExportingCustomMethod(DataEngineContracts.CustomMethodData customMethodData, string signature)
        {
            // The new id set here still replaces the stored one, so it also silences pending
            // replies for every other command type handled below.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IVerifyExportingCustomMethodCommand>(new DataEngineContracts.VerifyExportingCustomMethodCommand
            {
                CorrelationId = _correlationId,
                CustomMethodData = customMethodData,
                Signature = signature
            });
        }


        /// <summary>
        /// This method has the same shape as ImportCustomMethodSignature but publishes the export
        /// command type.
        /// </summary>
        public void ExportCustomMethodSignature(Guid methodId, string signer, string reason, bool needNewSign, List<SignatureEntry> externalSignatures)
        {
            _logger.LogDebug(string.Format("Send message command to export custom mehtod signature with custom method Id is {0}.", methodId));
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.ICustomMethodSignatureExportCommand>(new DataEngineContracts.CustomMethodSignatureExportCommand
            {
                CorrelationId = _correlationId,
                RecordId = methodId,
                Signer = signer,
                Reason = reason,
                NeedNewSign = needNewSign,
                Signatures = externalSignatures
            });
        }

        #region Experiment Signature
        public void SignExperiment(Guid experimentId, string signer, string reason)
        {
            _logger.LogDebug(string.Format("Send message command to sign experiment by experimentId {0}.", experimentId));
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IExperimentSignCommand>(new DataEngineContracts.ExperimentSignCommand
            {
                CorrelationId = _correlationId,
                RecordId = experimentId,
                Signer = signer,
                Reason = reason
            });
        }

        public void SignExperiments(List<Guid> experimentIds, string signer, string reason)
        {
            // String.Join formats each Guid in its default hyphenated form, for example two ids
            // give "…experimentIds a,b.". A null list makes String.Join throw here, before any id
            // is generated or anything is published.
            _logger.LogDebug("Send message command to sign experiment by experimentIds " + String.Join(",", experimentIds) + ".");
            // One correlation id covers the whole batch. Every IExperimentsSignedEvent carrying it
            // passes the check in its handler, however many arrive.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IExperimentsSignCommand>(new DataEngineContracts.ExperimentsSignCommand
            {
                CorrelationId = _correlationId,
                RecordIds = experimentIds,
                Signer = signer,
                Reason = reason
            });
        }
        public void VerifyExperiment(Guid experimentId)
        {
            _logger.LogDebug(string.Format("Send message command to verify experiment by experimentId {0}.", experimentId));
            // Verifying an experiment replaces the id from an earlier SignExperiment. The signed
            // reply for that earlier command is then dropped if it comes later.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IExperimentVerifyCommand>(new DataEngineContracts.ExperimentVerifyCommand
            {
                CorrelationId = _correlationId,
                RecordId = experimentId
            });
        }

        public Task Handle(DataEngineContracts.IExperimentSignedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IExperimentSignedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// This handles the batch reply from SignExperiments, which is separate from the
        /// single-experiment IExperimentSignedEvent above. Each reply type is published on its own
        /// PubSubEvent channel.
        /// </summary>
        public Task Handle(DataEngineContracts.IExperimentsSignedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IExperimentsSignedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }
        public Task Handle(DataEngineContracts.IExperimentVerifiedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IExperimentVerifiedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }
        #endregion

        #region Dye Method Signature
        public void VerifyDyeMethod(Guid MethodId)
        {
            _logger.LogDebug(string.Format("Send message command to verify dye mehtod by dyeMethodId {0}.", MethodId));
            // Dye commands follow the same pattern: a new id, then publishing the matching
            // contract type with the record id.
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IDyeMethodVerifyCommand>(new DataEngineContracts.DyeMethodVerifyCommand
            {
                CorrelationId = _correlationId,
                RecordId = MethodId
            });
        }

        public void SignDyeMethod(Guid MethodId, string Signer, string Reason)
        {
            _logger.LogDebug(string.Format("Send message command to sign dye mehtod by dyeMethodId {0}.", MethodId));
            _correlationId = Guid.NewGuid();
            _publishEndpoint.Publish<DataEngineContracts.IDyeMethodSignCommand>(new DataEngineContracts.DyeMethodSignCommand
            {
                CorrelationId = _correlationId,
                RecordId = MethodId,
                Signer = Signer,
                Reason = Reason
            });
        }
        /// <summary>
        /// The dye signed reply is forwarded on its own channel. Subscribers to custom, protein or
        /// experiment channels never see it.
        /// </summary>
        public Task Handle(DataEngineContracts.IDyeMethodSignedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IDyeMethodSignedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// As with every handler here, a reply whose id does not match is ignored silently, with no
        /// log entry and no exception.
        /// </summary>
        public Task Handle(DataEngineContracts.IDyeMethodVerifiedEvent message)
        {
            if (message.CorrelationId == _correlationId)
            {
                _eventAggregator.GetEvent<PubSubEvent<DataEngineContracts.IDyeMethodVerifiedEvent>>().Publish(message);
            }
            return Task.CompletedTask;
        }
        #endregion

    }
}
