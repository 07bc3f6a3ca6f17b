/*
 * Checks that MeasureEngineClient turns each start call into a command of the expected contract
 * type whose fields mirror the arguments. It also checks that progress, result and alert events
 * are filtered by the latest request's correlation id, and that arm status and workflow
 * interaction events are forwarded. Sent runs the given call and returns the command it produced,
 * and each assertion then inspects that command. The last test shows that a later request, even of
 * another kind, leaves replies to an earlier request reaching no handler.
 */
using System;
using System.Collections.Generic;
using DataStorage.SharedObjects;
using NanoDropQC.Common.Contracts.InstrumentEngine;
using Pegasus.Common.Contracts.AnalysisEngine;
using Pegasus.Common.Contracts.MeasureEngine;
using Xunit;

namespace Pegasus.Client.Core.Messaging.Tests
{
    public class MeasureEngineClientTests : BusTest
    {
        private readonly MeasureEngineClient _client;

        public MeasureEngineClientTests()
        {
            // Join attaches the client to the Bus and Events; xUnit builds a new instance for
            // every test, so no request state carries over between tests.
            _client = Join(new MeasureEngineClient(Bus, Events));
        }

        [Fact]
        public void InstrumentInitialisationProgressIsFiltered()
        {
            var init = Sent<IInstrumentInitCommand>(_client.StartInstrumentInitCommand);
            // The init command is the only request in this test, so its correlation id is the one
            // that progress events must match.
            AssertFiltered<IInstrumentInitProgressEvent>(init.CorrelationId);
        }

        [Fact]
        public void EveryAssayStartsItsMeasurementsAndFiltersTheirEvents()
        {
            // Tuple equality compares each element with its own Equals, and List<T> does not
            // override it, so the check on AbsList passes only if this same list instance reaches
            // the command.
            var abs = new List<double> { 0.5 };
            var uvBlank = Sent<IBlankMeasurementCommand>(() => _client.StartUvVisBlankMeasurement("L", 10, abs));
            Assert.Equal(("L", 10, abs), (uvBlank.BeamPath, uvBlank.CuvettePathLength, uvBlank.AbsList));
            var uv = new UvWavelengthSettings();
            var uvSample = Sent<ISampleMeasurementCommand>(() => _client.StartUvVisSampleMeasurement("S", uv));
            Assert.Equal(("S", uv), (uvSample.SampleName, uvSample.UvVisSettings));

            // Chemometric and custom method blanks take a wavelength range as two numbers, here
            // 200 to 300, which must land in StartWavelength and EndWavelength in that order.
            var chemBlank = Sent<IChemometricBlankMeasureCommand>(() => _client.StartChemometricBlankMeasurement("L", 2, 200, 300));
            Assert.Equal(("L", 2, 200, 300), (chemBlank.BeamPath, chemBlank.CuvettePathLength, chemBlank.StartWavelength, chemBlank.EndWavelength));
            var chem = new ChemometricMethodParametersInfo();
            var chemSample = Sent<IChemometricSampleMeasureCommand>(() => _client.StartChemometricSampleMeasurement("L", 2, "S", chem));
            Assert.Equal(("L", 2, "S", chem), (chemSample.BeamPath, chemSample.CuvettePathLength, chemSample.SampleName, chemSample.ChemometricMethod));

            var customBlank = Sent<ICustomMethodBlankMeasureCommand>(() => _client.StartCustomMethodBlankMeasurement("L", 2, 200, 300, true));
            Assert.Equal(("L", 2, 200, 300, true), (customBlank.BeamPath, customBlank.CuvettePathLength, customBlank.StartWavelength, customBlank.EndWavelength, customBlank.IsStandardMethod));
            var custom = new CustomMethodSettings();
            var customSample = Sent<ICustomMethodSampleMeasureCommand>(() => _client.StartCustomMethodSampleMeasurement(custom, "S"));
            Assert.Equal((custom, "S"), (customSample.CustomMethodSettings, customSample.SampleName));

            var pvBlank = Sent<IPVBlankMeasurementCommand>(() => _client.StartPVBlankMeasurement(1.1, 2.2));
            Assert.Equal((1.1, 2.2), (pvBlank.CalTargetAbs260WL, pvBlank.CalTargetAbs302WL));
            var pvSample = Sent<IPVSampleMeasurementCommand>(() => _client.StartPVSampleMeasurement("S", 1.1, 2.2));
            Assert.Equal(("S", 1.1, 2.2), (pvSample.SampleName, pvSample.CalTargetAbs260WL, pvSample.CalTargetAbs302WL));

            // From here on, each blank command is checked against values copied field by field
            // from the settings, while each sample command must hold the settings object itself,
            // because Assert.Same checks reference identity.
            var nucleic = new NucleicAcidSettings { BeamPath = "L", CuvettePathLength = 2, SearchableAppName = "dsDNA" };
            var nucleicBlank = Sent<INucleicAcidBlankMeasureCommand>(() => _client.StartNucleicAcidBlankMeasurement(nucleic));
            Assert.Equal(("L", 2, "dsDNA"), (nucleicBlank.BeamPath, nucleicBlank.CuvettePathLength, nucleicBlank.SearchableAppName));
            Assert.Same(nucleic, Sent<INucleicAcidSampleMeasureCommand>(() => _client.StartNucleicAcidSampleMeasurement("S", nucleic)).NucleicAcidSettings);

            var a280 = new ProteinA280Settings { BeamPath = "L", CuvettePathLength = 2, SearchableAppName = "A280", SampleType = "BSA" };
            var a280Blank = Sent<IProteinA280BlankMeasureCommand>(() => _client.StartProteinA280BlankMeasurement(a280));
            Assert.Equal(("L", 2, "A280", "BSA"), (a280Blank.BeamPath, a280Blank.CuvettePathLength, a280Blank.SearchableAppName, a280Blank.SampleType));
            Assert.Same(a280, Sent<IProteinA280SampleMeasureCommand>(() => _client.StartProteinA280SampleMeasurement("S", a280)).ProteinA280AcidSettings);

            var a205 = new ProteinA205Settings { BeamPath = "L", CuvettePathLength = 2, SearchableAppName = "A205", SampleType = "BSA" };
            var a205Blank = Sent<IProteinA205BlankMeasureCommand>(() => _client.StartProteinA205BlankMeasurement(a205));
            Assert.Equal(("L", 2, "A205", "BSA"), (a205Blank.BeamPath, a205Blank.CuvettePathLength, a205Blank.SearchableAppName, a205Blank.SampleType));
            Assert.Same(a205, Sent<IProteinA205SampleMeasureCommand>(() => _client.StartProteinA205SampleMeasurement("S", a205)).ProteinA205AcidSettings);

            var labels = new ProteinsAndLabelsSettings { BeamPath = "L", CuvettePathLength = 2, SearchableAppName = "PL", SampleType = "Cy3" };
            var labelsBlank = Sent<IProteinsAndLabelsBlankMeasureCommand>(() => _client.StartProteinsAndLabelsBlankMeasurement(labels));
            Assert.Equal(("L", 2, "PL", "Cy3"), (labelsBlank.BeamPath, labelsBlank.CuvettePathLength, labelsBlank.SearchableAppName, labelsBlank.SampleType));
            Assert.Same(labels, Sent<IProteinsAndLabelsSampleMeasureCommand>(() => _client.StartProteinsAndLabelsSampleMeasurement("S", labels)).ProteinsAndLabelsSettings);

            // Colorimetrics is the only settings type here whose blank command also carries an
            // ExperimentId, taken from the settings.
            var colorimetrics = new ColorimetricsSettings { BeamPath = "L", CuvettePathLength = 2, SearchableAppName = "BCA", SampleType = "Std", ExperimentId = Guid.NewGuid() };
            var colorBlank = Sent<IColorimetricBlankMeasureCommand>(() => _client.StartColorimetricsBlankMeasurement(colorimetrics));
            Assert.Equal(("L", 2, "BCA", "Std", colorimetrics.ExperimentId), (colorBlank.BeamPath, colorBlank.CuvettePathLength, colorBlank.SearchableAppName, colorBlank.SampleType, colorBlank.ExperimentId));
            Assert.Same(colorimetrics, Sent<IColorimetricsSampleMeasureCommand>(() => _client.StartColorimetricsSampleMeasurement("S", colorimetrics)).ColorimetricsSettings);

            var microarray = new MicroArraySettings { BeamPath = "L", CuvettePathLength = 2, SearchableAppName = "MA", SampleType = "Cy5" };
            var microarrayBlank = Sent<IMicroArrayBlankMeasureCommand>(() => _client.StartMicroArrayBlankMeasurement(microarray));
            Assert.Equal(("L", 2, "MA", "Cy5"), (microarrayBlank.BeamPath, microarrayBlank.CuvettePathLength, microarrayBlank.SearchableAppName, microarrayBlank.SampleType));
            // Unlike the other settings-based assays, the microarray sample command is checked by
            // tuple equality on sample name and settings rather than with Assert.Same.
            var microarraySample = Sent<IMicroArraySampleMeasureCommand>(() => _client.StartMicroArraySampleMeasurement("S", microarray));
            Assert.Equal(("S", microarray), (microarraySample.SampleName, microarraySample.MicroArraySettings));

            // The microarray sample is the last command sent, so every event type below is checked
            // against its correlation id and not against any earlier command's.
            var current = microarraySample.CorrelationId;
            AssertFiltered<IBlankMeasurementProgressEvent>(current);
            AssertFiltered<IBlankMeasurementResultsEvent>(current);
            AssertFiltered<ISampleMeasurementProgressEvent>(current);
            AssertFiltered<ISampleMeasurementResultsEvent>(current);
            AssertFiltered<IAnalysisAlertEvent>(current);
        }

        [Fact]
        public void InstrumentChecksCarryTheirArguments()
        {
            // One experiment id feeds both the intensity check and the image check, so each
            // command is compared against a single known value.
            var experimentId = Guid.NewGuid();
            var intensity = Sent<IIntensityCheckMeasureCommand>(() => _client.StartIntensityCheckMeasurement(experimentId, "L"));
            Assert.Equal((experimentId, "L"), (intensity.ExperimentId, intensity.BeamPath));
            Assert.Equal(experimentId, Sent<IImageCheckMeasureCommand>(() => _client.StartImageCheckMeasurement(experimentId)).ExperimentId);
            // StartImageRecalibration takes no arguments, so the test only asserts that a command
            // of the expected type was produced.
            Assert.NotNull(Sent<IImageRecalibrationCommand>(_client.StartImageRecalibration));
        }

        [Fact]
        public void InstrumentNoticesAreForwarded()
        {
            // These events are checked without a correlation id, unlike the measurement events, so
            // they must pass through whatever request is current.
            AssertForwarded<IInstrumentArmStatusChangedEvent>();
            AssertForwarded<IWorkflowUserInteractionEvent>();
        }

        [Fact]
        public void ReplyToSupersededRequestIsDropped()
        {
            var first = Sent<IInstrumentInitCommand>(_client.StartInstrumentInitCommand);
            // The second request is an image recalibration, not another init, so superseding does
            // not depend on the command type.
            _client.StartImageRecalibration();
            // The reply carries the first command's correlation id; after the later request it
            // must reach nothing.
            Assert.Empty(Reach(Reply<IInstrumentInitProgressEvent>(first.CorrelationId)));
        }
    }
}
