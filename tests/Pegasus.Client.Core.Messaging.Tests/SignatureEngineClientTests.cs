/*
 * Checks that SignatureEngineClient sends sign, verify, import and export commands that carry the
 * record ids, signer, reason and signature data passed in. It also checks that the matching signed
 * or verified events are filtered by each command's correlation id. Each sign or verify call is
 * checked before the next one is made, so every filter check uses the id of the command just sent.
 * A final test shows that a newer request leaves replies to an older one reaching no handler.
 */
using System;
using System.Collections.Generic;
using Pegasus.Common.Contracts.BaseDefinitions;
using Pegasus.Common.Contracts.DataEngine;
using Xunit;

namespace Pegasus.Client.Core.Messaging.Tests
{
    public class SignatureEngineClientTests : BusTest
    {
        private readonly SignatureEngineClient _client;
        /// <summary>
        /// A new GUID for each test instance, because xUnit creates one instance per test; it is
        /// used as the record id for every sign and verify call in that test.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public SignatureEngineClientTests()
        {
            _client = Join(new SignatureEngineClient(Bus, Events));
        }

        [Fact]
        public void MethodsAreSignedAndVerified()
        {
            var custom = Sent<ICustomMethodSignCommand>(() => _client.SignCustomMethod(_id, "Ann", "QA"));
            Assert.Equal((_id, "Ann", "QA"), (custom.RecordId, custom.Signer, custom.Reason));
            AssertFiltered<ICustomMethodSignedEvent>(custom.CorrelationId);
            // Signing a custom method is the only case here where a second event type,
            // IAddOrUpdateCustomMethodEvent, must also match the sign command's correlation id.
            AssertFiltered<IAddOrUpdateCustomMethodEvent>(custom.CorrelationId);
            var customVerify = Sent<ICustomMethodVerifyCommand>(() => _client.VerifyCustomMethod(_id));
            Assert.Equal(_id, customVerify.RecordId);
            AssertFiltered<ICustomMethodVerifiedEvent>(customVerify.CorrelationId);

            var protein = Sent<IProteinMethodSignCommand>(() => _client.SignProteinMethod(_id, "Ann", "QA"));
            Assert.Equal((_id, "Ann", "QA"), (protein.RecordId, protein.Signer, protein.Reason));
            AssertFiltered<IProteinMethodSignedEvent>(protein.CorrelationId);
            var proteinVerify = Sent<IProteinMethodVerifyCommand>(() => _client.VerifyProteinMethod(_id));
            Assert.Equal(_id, proteinVerify.RecordId);
            AssertFiltered<IProteinMethodVerifiedEvent>(proteinVerify.CorrelationId);

            var dye = Sent<IDyeMethodSignCommand>(() => _client.SignDyeMethod(_id, "Ann", "QA"));
            Assert.Equal((_id, "Ann", "QA"), (dye.RecordId, dye.Signer, dye.Reason));
            AssertFiltered<IDyeMethodSignedEvent>(dye.CorrelationId);
            var dyeVerify = Sent<IDyeMethodVerifyCommand>(() => _client.VerifyDyeMethod(_id));
            Assert.Equal(_id, dyeVerify.RecordId);
            AssertFiltered<IDyeMethodVerifiedEvent>(dyeVerify.CorrelationId);
        }

        [Fact]
        public void ExperimentsAreSignedAndVerified()
        {
            var sign = Sent<IExperimentSignCommand>(() => _client.SignExperiment(_id, "Ann", "QA"));
            Assert.Equal((_id, "Ann", "QA"), (sign.RecordId, sign.Signer, sign.Reason));
            AssertFiltered<IExperimentSignedEvent>(sign.CorrelationId);
            var ids = new List<Guid> { _id };
            var batch = Sent<IExperimentsSignCommand>(() => _client.SignExperiments(ids, "Ann", "QA"));
            // Tuple equality compares RecordIds by reference, so the batch command must hold the
            // same list instance that was passed in.
            Assert.Equal((ids, "Ann", "QA"), (batch.RecordIds, batch.Signer, batch.Reason));
            AssertFiltered<IExperimentsSignedEvent>(batch.CorrelationId);
            var verify = Sent<IExperimentVerifyCommand>(() => _client.VerifyExperiment(_id));
            Assert.Equal(_id, verify.RecordId);
            AssertFiltered<IExperimentVerifiedEvent>(verify.CorrelationId);
        }

        [Fact]
        public void CustomMethodSignaturesTravelOnImportAndExport()
        {
            var method = new CustomMethodData();
            // Import starts by verifying the incoming method against its signature string; in this
            // test, only this verification's event is checked for filtering.
            var importing = Sent<IVerifyImportingCustomMethodCommand>(() => _client.VerifyImportingCustomMethod(method, "sig"));
            Assert.Equal((method, "sig"), (importing.CustomMethodData, importing.Signature));
            AssertFiltered<IImportingCustomMethodVerifiedEvent>(importing.CorrelationId);

            var signatures = new List<SignatureEntry>();
            // NeedNewSign is true on import and false on export below, which shows that each
            // command passes the flag through rather than fixing it.
            var import = Sent<ICustomMethodSignatureImportCommand>(() => _client.ImportCustomMethodSignature(_id, "Ann", "QA", true, signatures));
            Assert.Equal((_id, "Ann", "QA", true, signatures), (import.RecordId, import.Signer, import.Reason, import.NeedNewSign, import.Signatures));

            var exporting = Sent<IVerifyExportingCustomMethodCommand>(() => _client.VerifyExportingCustomMethod(method, "sig"));
            Assert.Equal((method, "sig"), (exporting.CustomMethodData, exporting.Signature));
            var export = Sent<ICustomMethodSignatureExportCommand>(() => _client.ExportCustomMethodSignature(_id, "Ann", "QA", false, signatures));
            Assert.Equal((_id, "Ann", "QA", false, signatures), (export.RecordId, export.Signer, export.Reason, export.NeedNewSign, export.Signatures));
        }

        [Fact]
        public void ReplyToSupersededRequestIsDropped()
        {
            var first = Sent<IExperimentSignCommand>(() => _client.SignExperiment(_id, "Ann", "QA"));
            _client.VerifyExperiment(_id);
            // The sign reply carries the first command's correlation id; once VerifyExperiment has
            // been sent, it must reach nothing.
            Assert.Empty(Reach(Reply<IExperimentSignedEvent>(first.CorrelationId)));
        }
    }
}
