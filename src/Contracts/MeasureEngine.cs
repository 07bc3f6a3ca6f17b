/*
 * Declares the measurement-engine contracts. ConnectionState and two change notices describe
 * server and instrument connectivity; these are not IMessage types, and Program receives them
 * through Prism events. The rest are bus messages: heartbeat and connection notices, instrument
 * initialisation, blank and sample commands for each application type, progress and result events,
 * and instrument checks. Every blank but the PV blank carries BeamPath and CuvettePathLength. Most
 * sample commands pair a SampleName with an application-specific settings object, and the three
 * progress events wrap a WorkflowProgressTO tied to its command by CorrelationId.
 */
using System;
using System.Collections.Generic;
using DataStorage.SharedObjects;
using Pegasus.Common.Contracts.BaseDefinitions;
using Pegasus.Common.Contracts.Instrument.TransferObjects;

namespace Pegasus.Common.Contracts.MeasureEngine
{
    /// <summary>
    /// The process-wide connection state of the measurement server and the instrument.
    /// </summary>
    public class ConnectionState
    {
        /// <summary>
        /// One shared instance held in a static get-only property. The property cannot be replaced,
        /// but both flags can be set, and every reader of Current sees the change.
        /// </summary>
        public static ConnectionState Current { get; } = new ConnectionState();

        /// <summary>
        /// Both flags are false until set, so a fresh ConnectionState reports the server and the
        /// instrument as disconnected.
        /// </summary>
        public bool IsMeasureServerConnected { get; set; }
        public bool IsInstrumentConnected { get; set; }
    }

    /// <summary>
    /// Neither this nor ISystemHealthyStateChanged extends IMessage, so they carry no correlation
    /// id; Program receives both as Prism PubSubEvent payloads rather than from the bus.
    /// </summary>
    public interface IConnectionStateChanged
    {
        /// <summary>
        /// NewState is a reference; if it points at ConnectionState.Current, a reader sees later
        /// changes to the flags rather than a snapshot.
        /// </summary>
        ConnectionState NewState { get; }
    }

    public class ConnectionStateChanged : IConnectionStateChanged
    {
        public ConnectionState NewState { get; set; }
    }

    public interface ISystemHealthyStateChanged
    {
        /// <summary>
        /// Program sets its wait handle only when this is true; a false value is printed and
        /// otherwise ignored.
        /// </summary>
        bool IsHealthy { get; }
    }

    public class SystemHealthyStateChanged : ISystemHealthyStateChanged
    {
        public bool IsHealthy { get; set; }
    }

    // Connection
    public interface IPcServiceHeartbeat : IMessage
    {
    }

    /// <summary>
    /// The heartbeat carries nothing beyond the CorrelationId from Message.
    /// </summary>
    public class PcServiceHeartbeat : Message, IPcServiceHeartbeat
    {
    }

    public interface IPcServiceHeartbeatAck : IMessage
    {
        /// <summary>
        /// The acknowledgement adds only whether the instrument is connected, which is one of the
        /// two flags ConnectionState holds.
        /// </summary>
        bool IsInstrumentConnected { get; }
    }

    public interface IInstrumentConnectionStateChanged : IMessage
    {
        bool IsConnected { get; }
    }

    public interface ILCStateChangedEvent : IMessage
    {
        /// <summary>
        /// Carries a single IsAtHomePage flag beside its CorrelationId.
        /// </summary>
        bool IsAtHomePage { get; }
    }

    // Instrument initialisation, progress and results
    public interface IInstrumentInitCommand : IMessage
    {
    }

    /// <summary>
    /// The init command carries only CorrelationId; per IMessage, its progress events are matched
    /// to it by that id.
    /// </summary>
    public class InstrumentInitCommand : Message, IInstrumentInitCommand
    {
    }

    public interface IInstrumentInitProgressEvent : IMessage
    {
        /// <summary>
        /// Init, blank and sample progress events all wrap the same WorkflowProgressTO; Program
        /// reads WorkflowName, State and the "beampath" entry of InputArgs from the blank one.
        /// </summary>
        WorkflowProgressTO Progress { get; }
    }

    public interface IBlankMeasurementProgressEvent : IMessage
    {
        WorkflowProgressTO Progress { get; }
    }

    /// <summary>
    /// Blank and sample result events carry only CorrelationId, so Program can print nothing else
    /// for a blank result.
    /// </summary>
    public interface IBlankMeasurementResultsEvent : IMessage
    {
    }

    public interface ISampleMeasurementProgressEvent : IMessage
    {
        WorkflowProgressTO Progress { get; }
    }

    public interface ISampleMeasurementResultsEvent : IMessage
    {
    }

    // Blank and sample measurements
    public interface IBlankMeasurementCommand : IMessage
    {
        /// <summary>
        /// AbsList is null unless set. Program's StartUvVisBlankMeasurement call passes "LongPath",
        /// 10 and an empty List&lt;double&gt;, the same three kinds of value this command holds.
        /// </summary>
        List<double> AbsList { get; }
        string BeamPath { get; }
        int CuvettePathLength { get; }
    }

    /// <summary>
    /// The interface exposes getters only; the class adds setters so a sender can build the command
    /// in one object initializer while a handler reads it through the interface.
    /// </summary>
    public class BlankMeasurementCommand : Message, IBlankMeasurementCommand
    {
        public List<double> AbsList { get; set; }
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
    }

    public interface ISampleMeasurementCommand : IMessage
    {
        string SampleName { get; }
        /// <summary>
        /// UvVisSettings is the only settings object of this sample command, which has no BeamPath
        /// or CuvettePathLength of its own.
        /// </summary>
        UvWavelengthSettings UvVisSettings { get; }
    }

    public class SampleMeasurementCommand : Message, ISampleMeasurementCommand
    {
        public string SampleName { get; set; }
        public UvWavelengthSettings UvVisSettings { get; set; }
    }

    public interface IChemometricBlankMeasureCommand : IMessage
    {
        /// <summary>
        /// The wavelengths are ints, so the range can be sent only in whole units.
        /// </summary>
        int StartWavelength { get; }
        int EndWavelength { get; }
        string BeamPath { get; }
        int CuvettePathLength { get; }
    }

    public class ChemometricBlankMeasureCommand : Message, IChemometricBlankMeasureCommand
    {
        public int StartWavelength { get; set; }
        public int EndWavelength { get; set; }
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
    }

    public interface IChemometricSampleMeasureCommand : IMessage
    {
        string SampleName { get; }
        /// <summary>
        /// Unlike the other sample commands here, this one carries BeamPath and CuvettePathLength
        /// beside its method parameters.
        /// </summary>
        ChemometricMethodParametersInfo ChemometricMethod { get; }
        string BeamPath { get; }
        int CuvettePathLength { get; }
    }

    public class ChemometricSampleMeasureCommand : Message, IChemometricSampleMeasureCommand
    {
        public string SampleName { get; set; }
        public ChemometricMethodParametersInfo ChemometricMethod { get; set; }
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
    }

    public interface ICustomMethodBlankMeasureCommand : IMessage
    {
        int StartWavelength { get; }
        int EndWavelength { get; }
        string BeamPath { get; }
        int CuvettePathLength { get; }
        /// <summary>
        /// IsStandardMethod is the one field this blank adds to the chemometric blank's four, and
        /// it is false unless set.
        /// </summary>
        bool IsStandardMethod { get; }
    }

    public class CustomMethodBlankMeasureCommand : Message, ICustomMethodBlankMeasureCommand
    {
        public int StartWavelength { get; set; }
        public int EndWavelength { get; set; }
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public bool IsStandardMethod { get; set; }
    }

    public interface ICustomMethodSampleMeasureCommand : IMessage
    {
        CustomMethodSettings CustomMethodSettings { get; }
        string SampleName { get; }
    }

    public class CustomMethodSampleMeasureCommand : Message, ICustomMethodSampleMeasureCommand
    {
        public CustomMethodSettings CustomMethodSettings { get; set; }
        public string SampleName { get; set; }
    }

    public interface IPVBlankMeasurementCommand : IMessage
    {
        /// <summary>
        /// The PV blank is the one blank without BeamPath or CuvettePathLength; it sends two double
        /// calibration targets instead.
        /// </summary>
        double CalTargetAbs260WL { get; }
        double CalTargetAbs302WL { get; }
    }

    public class PVBlankMeasurementCommand : Message, IPVBlankMeasurementCommand
    {
        public double CalTargetAbs260WL { get; set; }
        public double CalTargetAbs302WL { get; set; }
    }

    public interface IPVSampleMeasurementCommand : IMessage
    {
        /// <summary>
        /// The sample command repeats both targets rather than referring to the blank, so each
        /// command carries its own pair.
        /// </summary>
        string SampleName { get; }
        double CalTargetAbs260WL { get; }
        double CalTargetAbs302WL { get; }
    }

    public class PVSampleMeasurementCommand : Message, IPVSampleMeasurementCommand
    {
        public string SampleName { get; set; }
        public double CalTargetAbs260WL { get; set; }
        public double CalTargetAbs302WL { get; set; }
    }

    public interface INucleicAcidBlankMeasureCommand : IMessage
    {
        string BeamPath { get; }
        int CuvettePathLength { get; }
        /// <summary>
        /// SearchableAppName is a plain string, and the contract does not restrict its values.
        /// </summary>
        string SearchableAppName { get; }
    }

    public class NucleicAcidBlankMeasureCommand : Message, INucleicAcidBlankMeasureCommand
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
    }

    public interface INucleicAcidSampleMeasureCommand : IMessage
    {
        string SampleName { get; }
        NucleicAcidSettings NucleicAcidSettings { get; }
    }

    public class NucleicAcidSampleMeasureCommand : Message, INucleicAcidSampleMeasureCommand
    {
        public string SampleName { get; set; }
        public NucleicAcidSettings NucleicAcidSettings { get; set; }
    }

    public interface IProteinA280BlankMeasureCommand : IMessage
    {
        string BeamPath { get; }
        int CuvettePathLength { get; }
        string SearchableAppName { get; }
        /// <summary>
        /// The protein, proteins-and-labels, colorimetric and microarray blanks add SampleType to
        /// the three fields of the nucleic acid blank.
        /// </summary>
        string SampleType { get; }
    }

    public class ProteinA280BlankMeasureCommand : Message, IProteinA280BlankMeasureCommand
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public interface IProteinA280SampleMeasureCommand : IMessage
    {
        string SampleName { get; }
        ProteinA280Settings ProteinA280AcidSettings { get; }
    }

    public class ProteinA280SampleMeasureCommand : Message, IProteinA280SampleMeasureCommand
    {
        public string SampleName { get; set; }
        public ProteinA280Settings ProteinA280AcidSettings { get; set; }
    }

    public interface IProteinA205BlankMeasureCommand : IMessage
    {
        string BeamPath { get; }
        int CuvettePathLength { get; }
        string SearchableAppName { get; }
        string SampleType { get; }
    }

    public class ProteinA205BlankMeasureCommand : Message, IProteinA205BlankMeasureCommand
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public interface IProteinA205SampleMeasureCommand : IMessage
    {
        string SampleName { get; }
        ProteinA205Settings ProteinA205AcidSettings { get; }
    }

    public class ProteinA205SampleMeasureCommand : Message, IProteinA205SampleMeasureCommand
    {
        public string SampleName { get; set; }
        public ProteinA205Settings ProteinA205AcidSettings { get; set; }
    }

    public interface IProteinsAndLabelsBlankMeasureCommand : IMessage
    {
        string BeamPath { get; }
        int CuvettePathLength { get; }
        string SearchableAppName { get; }
        string SampleType { get; }
    }

    public class ProteinsAndLabelsBlankMeasureCommand : Message, IProteinsAndLabelsBlankMeasureCommand
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public interface IProteinsAndLabelsSampleMeasureCommand : IMessage
    {
        string SampleName { get; }
        ProteinsAndLabelsSettings ProteinsAndLabelsSettings { get; }
    }

    public class ProteinsAndLabelsSampleMeasureCommand : Message, IProteinsAndLabelsSampleMeasureCommand
    {
        public string SampleName { get; set; }
        public ProteinsAndLabelsSettings ProteinsAndLabelsSettings { get; set; }
    }

    public interface IColorimetricBlankMeasureCommand : IMessage
    {
        string BeamPath { get; }
        int CuvettePathLength { get; }
        string SearchableAppName { get; }
        string SampleType { get; }
        /// <summary>
        /// ExperimentId sets the colorimetric blank apart from the other application blanks, and it
        /// is Guid.Empty unless set.
        /// </summary>
        Guid ExperimentId { get; }
    }

    public class ColorimetricsBlankMeasureCommand : Message, IColorimetricBlankMeasureCommand
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
        public Guid ExperimentId { get; set; }
    }

    public interface IColorimetricsSampleMeasureCommand : IMessage
    {
        string SampleName { get; }
        ColorimetricsSettings ColorimetricsSettings { get; }
    }

    public class ColorimetricsSampleMeasureCommand : Message, IColorimetricsSampleMeasureCommand
    {
        public string SampleName { get; set; }
        public ColorimetricsSettings ColorimetricsSettings { get; set; }
    }

    public interface IMicroArrayBlankMeasureCommand : IMessage
    {
        string BeamPath { get; }
        int CuvettePathLength { get; }
        string SearchableAppName { get; }
        string SampleType { get; }
    }

    public class MicroArrayBlankMeasureCommand : Message, IMicroArrayBlankMeasureCommand
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public interface IMicroArraySampleMeasureCommand : IMessage
    {
        string SampleName { get; }
        MicroArraySettings MicroArraySettings { get; }
    }

    public class MicroArraySampleMeasureCommand : Message, IMicroArraySampleMeasureCommand
    {
        public string SampleName { get; set; }
        public MicroArraySettings MicroArraySettings { get; set; }
    }

    // Instrument checks
    public interface IIntensityCheckMeasureCommand : IMessage
    {
        /// <summary>
        /// The intensity check names an experiment and a beam path, while the image check below
        /// names only the experiment.
        /// </summary>
        Guid ExperimentId { get; }
        string BeamPath { get; }
    }

    public class IntensityCheckMeasureCommand : Message, IIntensityCheckMeasureCommand
    {
        public Guid ExperimentId { get; set; }
        public string BeamPath { get; set; }
    }

    public interface IImageCheckMeasureCommand : IMessage
    {
        Guid ExperimentId { get; }
    }

    public class ImageCheckMeasureCommand : Message, IImageCheckMeasureCommand
    {
        public Guid ExperimentId { get; set; }
    }

    public interface IImageRecalibrationCommand : IMessage
    {
    }

    /// <summary>
    /// Image recalibration carries nothing beyond CorrelationId.
    /// </summary>
    public class ImageRecalibrationCommand : Message, IImageRecalibrationCommand
    {
    }
}
