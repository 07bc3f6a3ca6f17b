/*
 * These tests cover DataEngineClient, which turns calls from the user interface into commands on
 * the bus and passes replies from the bus on to the event aggregator. Each test runs a client call
 * inside Sent to capture the published command and check its fields. AssertFiltered then shows
 * that a reply reaches the interface only when it carries the latest request's correlation id, and
 * AssertForwarded shows that a reply passes whatever its id. Chemometric methods also write and
 * delete .qnt files under SystemConstants.CommonAppFolder. The guard tests show which inputs
 * publish nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Moq;
using Pegasus.Backend.Core.DataObjects;
using Pegasus.Client.Core.ViewObjects;
using Pegasus.Common.Constants;
using Pegasus.Common.Contracts.DataEngine;
using Xunit;

namespace Pegasus.Client.Core.Messaging.Tests
{
    public class DataEngineClientTests : BusTest
    {
        private readonly DataEngineClient _client;
        /// <summary>
        /// One id serves as the experiment, method, measurement and record id across a test; xUnit
        /// builds a new class instance per test, so each test gets a fresh one.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public DataEngineClientTests()
        {
            _client = Join(new DataEngineClient(Bus, Events));
        }

        [Fact]
        public void ExperimentsAreBrowsed()
        {
            var date = DateTime.Today;
            // Offset 20 and page size 10 are the fourth and fifth arguments, and the tuple also
            // shows that this call leaves GetCountOnly false.
            var query = Sent<IExperimentsQueryCommand>(() => _client.QueryExperimentList("text", "app", date, 20, 10));
            Assert.Equal(("text", "app", date, 20, 10, false),
                (query.TextFilterString, query.ApplicationFilter, query.DateFilter, query.Offset, query.PageSize, query.GetCountOnly));
            AssertFiltered<IExperimentsQueryEvent>(query.CorrelationId);
        }

        [Fact]
        public void MeasurementsOfAnExperimentAreQueried()
        {
            // The string form of _id is parsed back into a Guid, so the command's ExperimentId
            // equals _id.
            var query = Sent<IMeasurementQueryCommand>(() => _client.QueryMeasurement(_id.ToString()));
            Assert.Equal(_id, query.ExperimentId);
            AssertFiltered<IMeasurementQueryEvent>(query.CorrelationId);
            // A second matching reply, this time with IsSucceeded true, must also reach the
            // interface; DefaultValue.Mock keeps its other members from being null.
            var succeeded = new Mock<IMeasurementQueryEvent> { DefaultValue = DefaultValue.Mock };
            succeeded.SetupGet(e => e.CorrelationId).Returns(query.CorrelationId);
            succeeded.SetupGet(e => e.IsSucceeded).Returns(true);
            Assert.Single(Reach(succeeded.Object));
        }

        [Fact]
        public void ExperimentIsQueriedForExport()
        {
            // The export query passes the experiment id string through unchanged, and its reply is
            // forwarded with no correlation check.
            Assert.Equal("exp", Sent<IQueryExpForExportCommand>(() => _client.QueryExperiment("exp")).ExperimentID);
            AssertForwarded<IQueryExpForExportEvent>();
        }

        [Fact]
        public void ExperimentIsRenamedAndTagged()
        {
            // Every field is set so that the tuple below can show each one copied into the update
            // command.
            var experiment = new Experiment
            {
                Id = _id,
                Name = "Run",
                FirstMeasurementTime = DateTime.Today,
                LastMeasurementTime = DateTime.Now,
                MeasurementCount = 3,
                Tags = new List<string> { "dna" }
            };
            var update = Sent<IExperimentNameTagsUpdateCommand>(() => _client.UpdateExperimentNameAndTags(experiment));
            Assert.Equal((_id, "Run", experiment.FirstMeasurementTime, experiment.LastMeasurementTime, 3),
                (update.ExperimentId, update.NewExperimentName, update.FirstMeasurementTime, update.LastMeasurementTime, update.MeasurementCount));
            // Tags are compared by content, so this passes whether the command holds the caller's
            // list or a copy.
            Assert.Equal(experiment.Tags, update.Tags);
            var command = new ExperimentNameTagsUpdateCommand();
            // The other overload, UpdateExperimentNameTags, publishes the caller's command object
            // itself; Assert.Same proves that no new command is built.
            Assert.Same(command, Sent<IExperimentNameTagsUpdateCommand>(() => _client.UpdateExperimentNameTags(command)));
            var rename = Sent<IExperimentNameUpdateCommand>(() => _client.UpdateExperimentName(_id, "New"));
            Assert.Equal((_id, "New"), (rename.Id, rename.NewExperimentName));
            AssertForwarded<IExperimentNameTagsUpdateEvent>();
            AssertForwarded<IExperimentNameUpdateEvent>();

            var raised = Seen<IExperimentNameAndTagsUpdatedEvent>();
            // A successful database update in the name-and-tag category, whose correlation id is
            // _id, is turned into a separate name-and-tags-updated event that carries the same id
            // and Succeed true.
            Bus.Publish(Mock.Of<IDatabaseUpdateEvent>(e => e.CorrelationId == _id && e.IsSuccessful
                && e.UpdateCategory == EnumDatabaseUpdateCategory.UpdateExperimentNameAndTag));
            var updated = Assert.Single(raised);
            Assert.Equal((_id, true), (updated.CorrelationId, updated.Succeed));
        }

        [Fact]
        public void MeasurementBlobDataIsUpdated()
        {
            var blob = new Dictionary<string, object>();
            // Blob data goes out as an update event rather than a command, carrying the
            // measurement id and the caller's dictionary.
            var update = Sent<IMeasurementBlobDataUpdateEvent>(() => _client.UpdateMeasurementBlobData(_id, blob));
            Assert.Equal((_id, blob), (update.MeasurementId, update.BlobData));
        }

        [Fact]
        public void ExperimentsSamplesAndBlankAreDeletedAndSamplesRenamed()
        {
            var ids = new List<Guid> { _id };
            // Assert.Same shows that the delete command keeps the caller's id list rather than
            // copying it.
            Assert.Same(ids, Sent<IExperimentsDeleteCommand>(() => _client.DeleteExperiments(ids)).ExperimentIds);
            var samples = Sent<ISamplesDeleteCommand>(() => _client.DeleteSamples(ids, _id));
            Assert.Equal((ids, _id), (samples.SampleIds, samples.ExperimentId));
            // Blank deletion is keyed by the experiment id alone.
            Assert.Equal(_id, Sent<IBlankDeleteCommand>(() => _client.DeleteBlank(_id)).ExperimentId);
            var rename = Sent<ISampleNameUpdateCommand>(() => _client.UpdateSampleName(_id, "S1"));
            Assert.Equal((_id, "S1"), (rename.Id, rename.SampleName));
            // All four delete and rename replies reach the interface whatever their correlation
            // id.
            AssertForwarded<IExperimentsDeleteEvent>();
            AssertForwarded<ISampleDeleteEvent>();
            AssertForwarded<IBlankDeleteEvent>();
            AssertForwarded<ISampleNameUpdateEvent>();
        }

        [Fact]
        public void ChemometricMethodsAreQueriedStoredAndDeleted()
        {
            // The method group QueryChemometricMethods is passed as the action, and the query
            // reply is filtered by that command's correlation id.
            AssertFiltered<IChemometricMethodQueryEvent>(Sent<IChemometricMethodQueryCommand>(_client.QueryChemometricMethods).CorrelationId);
            var method = Chemometric(null);
            // The expected store path is CommonAppFolder, then quantmethods, then the method id
            // with .qnt added; for an id g this gives CommonAppFolder\quantmethods\g.qnt.
            var stored = Path.Combine(SystemConstants.CommonAppFolder, "quantmethods", $"{_id}.qnt");
            // GetChemometricFile derives the path from the method id alone; QuantFileFullPath is
            // still null at this point.
            Assert.Equal(stored, _client.GetChemometricFile(method));

            // The byte overload writes { 1, 2 } to the store path, points the method at that file
            // and then publishes the method object itself.
            var add = Sent<IAddOrUpdateChemometricMethodCommand>(() => _client.AddOrUpdateChemometricMethod(method, new byte[] { 1, 2 }));
            Assert.Same(method, add.Method);
            Assert.Equal(stored, method.Method.QuantFileFullPath);
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(stored));

            // Deleting publishes the method id and also removes the stored .qnt file from disk.
            Assert.Equal(_id, Sent<IDeleteChemometricMethodCommand>(() => _client.DeleteChemometricMethod(method)).MethodId);
            Assert.False(File.Exists(stored));
        }

        [Fact]
        public void QuantFileIsCopiedOrKeptAndItsFailuresHandled()
        {
            // A temporary file holding the single byte 7 plays a quant file picked from outside
            // the store.
            var source = Path.GetTempFileName();
            File.WriteAllBytes(source, new byte[] { 7 });
            var method = Chemometric(source);
            try
            {
                // The first add copies the source into the store and repoints QuantFileFullPath,
                // so the path no longer equals the source.
                _client.AddOrUpdateChemometricMethod(method);
                Assert.NotEqual(source, method.Method.QuantFileFullPath);
                // A second add, with the path already inside the store, still publishes a command,
                // and the stored bytes still read { 7 }.
                Assert.NotNull(Sent<IAddOrUpdateChemometricMethodCommand>(() => _client.AddOrUpdateChemometricMethod(method)));
                Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(method.Method.QuantFileFullPath));

                // For a missing source file, FileNotFoundException reaches the caller before
                // anything is published, so Sent returns null.
                Assert.Null(Sent<IAddOrUpdateChemometricMethodCommand>(() => Assert.Throws<FileNotFoundException>(
                    () => _client.AddOrUpdateChemometricMethod(Chemometric(source + ".missing")))));
            }
            finally
            {
                // The finally block removes both the temporary source and the stored copy even
                // when an assertion above fails.
                File.Delete(source);
                _client.DeleteChemometricMethod(method);
            }
            // Deleting again, with the file already gone, still publishes a delete command rather
            // than throwing.
            Assert.NotNull(Sent<IDeleteChemometricMethodCommand>(() => _client.DeleteChemometricMethod(method)));
        }

        [Fact]
        public void CustomMethodsAreQueriedStoredAndDeleted()
        {
            AssertFiltered<ICustomMethodQueryEvent>(Sent<ICustomMethodQueryCommand>(_client.QueryCustomMethods).CorrelationId);
            var method = new CustomMethodData { Method = new MethodGroupData { MethodGroupDataId = _id } };
            var add = Sent<IAddOrUpdateCustomMethodCommand>(() => _client.AddOrUpdateCustomMethod(method));
            // The command's MethodId is copied from Method.MethodGroupDataId, and the method
            // object is passed as is.
            Assert.Equal((_id, method), (add.MethodId, add.Method));
            // The reply to the add is filtered by the add command's own correlation id.
            AssertFiltered<IAddOrUpdateCustomMethodEvent>(add.CorrelationId);
            Assert.Equal(_id, Sent<IDeleteCustomMethodCommand>(() => _client.DeleteCustomMethod(method)).MethodId);
        }

        [Fact]
        public void ProteinMethodsAreQueriedStoredAndDeleted()
        {
            Assert.NotNull(Sent<IProteinMethodQueryCommand>(_client.QueryProteinMethods));
            // The query reply for protein methods is forwarded unchecked, unlike the reply to an
            // add below, which is filtered.
            AssertForwarded<IProteinMethodQueryResponseEvent>();
            var method = new ProteinMethodData();
            var add = Sent<IAddOrUpdateProteinMethodCommand>(() => _client.AddOrUpdateProteinMethod(method));
            Assert.Same(method, add.Method);
            AssertFiltered<IAddOrUpdateProteinMethodEvent>(add.CorrelationId);
            // Protein deletion takes a bare id rather than the method object.
            Assert.Equal(_id, Sent<IDeleteProteinMethodCommand>(() => _client.DeleteProteinMethod(_id)).MethodId);
        }

        [Fact]
        public void MicroarraysAreQueriedStoredAndDeleted()
        {
            // For microarrays the test checks only what is published; no reply is asserted.
            Assert.NotNull(Sent<IMicroArrayQueryCommand>(_client.QueryMicroarraies));
            var microarray = new MicroArrayData();
            Assert.Same(microarray, Sent<IAddOrUpdateMicroArrayCommand>(() => _client.AddOrUpdateMicroArray(microarray)).MicroArrayData);
            Assert.Equal(_id, Sent<IDeleteMicroArrayCommand>(() => _client.DeleteMicroArray(_id)).MethodId);
        }

        [Fact]
        public void DyesAreQueriedStoredAndDeleted()
        {
            Assert.NotNull(Sent<IDyeQueryCommand>(_client.QueryDyes));
            // As with proteins, the dye query reply is forwarded, while the reply to an add is
            // filtered by correlation id.
            AssertForwarded<IDyeQueryResponseEvent>();
            var dye = new DyeData();
            var add = Sent<IAddOrUpdateDyeCommand>(() => _client.AddOrUpdateDye(dye));
            Assert.Same(dye, add.Dye);
            AssertFiltered<IAddOrUpdateDyeEvent>(add.CorrelationId);
            Assert.Equal(_id, Sent<IDeleteDyeCommand>(() => _client.DeleteDye(_id)).Id);
        }

        [Fact]
        public void KineticsMethodsAreQueriedStoredAndDeleted()
        {
            // Kinetics methods follow the custom-method pattern: the id is taken from
            // Method.MethodGroupDataId and both replies are filtered.
            AssertFiltered<IKineticsMethodQueryEvent>(Sent<IKineticsMethodQueryCommand>(_client.QueryKineticsMethods).CorrelationId);
            var method = new KineticsMethodData { Method = new MethodGroupData { MethodGroupDataId = _id } };
            var add = Sent<IAddOrUpdateKineticsMethodCommand>(() => _client.AddOrUpdateKineticsMethod(method));
            Assert.Equal((_id, method), (add.MethodId, add.Method));
            AssertFiltered<IAddOrUpdateKineticsMethodEvent>(add.CorrelationId);
            Assert.Equal(_id, Sent<IDeleteKineticsMethodCommand>(() => _client.DeleteKineticsMethod(method)).MethodId);
        }

        [Fact]
        public void ColorimetricsStandardsAreQueriedStoredDeletedAndPrepared()
        {
            AssertFiltered<IColorimetricsStandardDataQueryEvent>(
                Sent<IColorimetricsStandardDataQueryCommand>(_client.QueryColorimetricsStandardData).CorrelationId);
            var data = new ColorimetricsStandardData { StandardDataId = _id };
            // The command copies StandardDataId from the data and carries the data object itself.
            var add = Sent<IAddOrUpdateColorimetricsStandardDataCommand>(() => _client.AddorUpdateColorimetricsStandardData(data));
            Assert.Equal((_id, data), (add.StandardDataId, add.StandardData));
            AssertFiltered<IAddOrUpdateColorimetricsStandardDataEvent>(add.CorrelationId);
            Assert.Equal(_id, Sent<IDeleteColorimetricsStandardDataCommand>(() => _client.DeleteColorimetricsStandardData(data)).StandardDataId);

            var standardId = Guid.NewGuid();
            var settings = new Dictionary<string, string>();
            // Preparing a standard experiment passes both ids and the caller's settings
            // dictionary, as the tuple checks.
            var prepare = Sent<IColorimetricsStandardExperimentSetupCommand>(
                () => _client.PrepareColorimetricsStandardExperiment(_id, standardId, settings));
            Assert.Equal((_id, standardId, settings), (prepare.ExperimentId, prepare.StandardExperimentId, prepare.AdditionalInfo));
            AssertForwarded<IColorimetricsStandardExperimentSetupResultEvent>();
            AssertForwarded<IAddOrUpdateColorimetricsStandardMeasurementsEvent>();
        }

        [Fact]
        public void ExperimentSetupIsQueriedAndSaved()
        {
            // AppType is set because a setup left at its defaults publishes nothing, as
            // GuardsPublishNothing shows.
            var setup = new ExperimentSetupData { AppType = "UvVis" };
            Assert.Same(setup, Sent<IExperimentSetupQueryCommand>(() => _client.QueryExperimentSetup(setup)).SetupData);
            Assert.Same(setup, Sent<IExperimentSetupSaveCommand>(() => _client.SaveExperimentSetup(setup)).SetupData);
            var reply = Mock.Of<IExperimentSetupQueryReturnEvent>(e => e.CorrelationId == _id && e.SetupData == setup);
            var copy = Assert.Single(Reach(reply));
            // The interface receives a new event object rather than the bus message, carrying the
            // same correlation id and setup.
            Assert.NotSame(reply, copy);
            Assert.Equal((_id, setup), (copy.CorrelationId, copy.SetupData));
        }

        [Fact]
        public void SystemSettingsAreQueriedAndSaved()
        {
            Assert.NotNull(Sent<ISystemSettingQueryCommand>(_client.QuerySystemSetting));
            // The Key is set because a setting left at its defaults is not saved, as
            // GuardsPublishNothing shows.
            var setting = new SystemSettingData { Key = "Units" };
            Assert.Same(setting, Sent<ISystemSettingSaveCommand>(() => _client.SaveSystemSetting(setting)).SettingData);
            var list = new List<SystemSettingData> { setting };
            var reply = Mock.Of<ISystemSettingQueryReturnEvent>(e => e.CorrelationId == _id && e.SettingDataList == list);
            var copy = Assert.Single(Reach(reply));
            // As with the setup query, the reply is rebuilt as a new object that carries the same
            // id and list.
            Assert.NotSame(reply, copy);
            Assert.Equal((_id, list), (copy.CorrelationId, copy.SettingDataList));
        }

        [Fact]
        public void ExportCarriesTheCallersCorrelationId()
        {
            var parameter = new ExportDataParameter { CorrelationId = _id };
            var export = Sent<IExportCommand>(() => _client.Export(parameter));
            // The command's CorrelationId is taken from the parameter, _id here, instead of a new
            // id.
            Assert.Equal((_id, parameter), (export.CorrelationId, export.ExportDataParameter));
            AssertForwarded<IExportedEvent>();
            // The single-file export command is itself forwarded to the interface, like the events
            // around it.
            AssertForwarded<IExportSingleNEDFileCommand>();
            AssertForwarded<IExportSingleNEDFileEvent>();
        }

        [Fact]
        public void ImportsPassTheCallersCommandOn()
        {
            // Each import call publishes the caller's own command object, as Assert.Same checks.
            var experiment = Mock.Of<IExperimentImportCommand>();
            Assert.Same(experiment, Sent<IExperimentImportCommand>(() => _client.ImportExperiment(experiment)));
            var measurement = Mock.Of<IMeasurementImportCommand>();
            Assert.Same(measurement, Sent<IMeasurementImportCommand>(() => _client.ImportMeasurement(measurement)));
            var signature = Mock.Of<ISignatureImportCommand>();
            Assert.Same(signature, Sent<ISignatureImportCommand>(() => _client.ImportDigitalSignature(signature)));
            AssertForwarded<IExperimentExistsEvent>();
            AssertForwarded<IExperimentImportEvent>();
            AssertForwarded<IMeasurementImportEvent>();
            AssertForwarded<ISignatureImportEvent>();
        }

        [Fact]
        public void ExperimentIsSignedAndVerifiedFromTheDataSide()
        {
            // The signer and reason arguments land in Signer and Reason in that order, and the id
            // becomes RecordId.
            var sign = Sent<IExperimentSignCommand>(() => _client.SignExperiment(_id, "Ann", "QA"));
            Assert.Equal((_id, "Ann", "QA"), (sign.RecordId, sign.Signer, sign.Reason));
            Assert.Equal(_id, Sent<IExperimentVerifyCommand>(() => _client.VerifyExperiment(_id)).RecordId);
        }

        [Fact]
        public void ReplyToSupersededRequestIsDropped()
        {
            // Two requests in a row replace the current correlation id, so a reply to the first
            // query, even one of its own type, is dropped.
            var first = Sent<IChemometricMethodQueryCommand>(_client.QueryChemometricMethods);
            _client.QueryCustomMethods();
            Assert.Empty(Reach(Reply<IChemometricMethodQueryEvent>(first.CorrelationId)));
        }

        [Fact]
        public void MeasurementQueryWithAStringThatIsNotAGuidThrowsAndPublishesNothing()
        {
            // Parsing the id fails before anything is published, so FormatException reaches the
            // caller and Sent returns null.
            Assert.Null(Sent<IMeasurementQueryCommand>(() => Assert.Throws<FormatException>(() => _client.QueryMeasurement("not a guid"))));
        }

        [Fact]
        public void GuardsPublishNothing()
        {
            // A null experiment is rejected without publishing.
            Assert.Null(Sent<IExperimentNameTagsUpdateCommand>(() => _client.UpdateExperimentNameAndTags(null)));
            // An empty measurement id with null data is rejected without publishing.
            Assert.Null(Sent<IMeasurementBlobDataUpdateEvent>(() => _client.UpdateMeasurementBlobData(Guid.Empty, null)));
            // The setup and setting objects below are left at their defaults, and none of them is
            // published.
            Assert.Null(Sent<IExperimentSetupQueryCommand>(() => _client.QueryExperimentSetup(new ExperimentSetupData())));
            Assert.Null(Sent<IExperimentSetupSaveCommand>(() => _client.SaveExperimentSetup(new ExperimentSetupData())));
            Assert.Null(Sent<ISystemSettingSaveCommand>(() => _client.SaveSystemSetting(new SystemSettingData())));
        }

        [Fact]
        public void DatabaseUpdateOfAnotherCategoryRaisesNothing()
        {
            var raised = Seen<IExperimentNameAndTagsUpdatedEvent>();
            // Only UpdateCategory is set; Moq leaves the other members at their defaults, so
            // IsSuccessful is false and CorrelationId is Guid.Empty.
            Bus.Publish(Mock.Of<IDatabaseUpdateEvent>(e => e.UpdateCategory == (EnumDatabaseUpdateCategory)1));
            Assert.Empty(raised);
        }

        /// <summary>
        /// Builds a method with id _id and the given quant file path; passing null leaves the path
        /// unset, as the store test needs.
        /// </summary>
        private ChemometricMethodData Chemometric(string quantFile)
        {
            return new ChemometricMethodData
            {
                Method = new ChemometricMethod { MethodGroupDataId = _id, QuantFileFullPath = quantFile }
            };
        }
    }
}
