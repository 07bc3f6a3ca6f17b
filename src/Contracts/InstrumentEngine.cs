/*
 * Declares the instrument-engine contracts: a configuration command that pairs one of three
 * actions with cuvette settings, and events for configuration replies, arm status changes and
 * workflow user interaction. Each message extends IMessage and so carries a correlation id.
 */
using Pegasus.Common.Contracts.BaseDefinitions;
using Pegasus.Common.Contracts.Instrument.TransferObjects;

namespace NanoDropQC.Common.Contracts.InstrumentEngine
{
    public enum InstrumentConfigAction
    {
        GetBenchConfig,
        GetCuvetteSettings,
        SetCuvetteSettings
    }

    /// <summary>
    /// The loading path and gain level that the user selects for the cuvette.
    /// </summary>
    public class CuvetteSettings
    {
        public string LoadingPath { get; set; }
        public int GainLevel { get; set; }
    }

    public interface IInstrumentConfigCommand : IMessage
    {
        InstrumentConfigAction Action { get; }
        /// <summary>
        /// Settings is a field separate from Action, so a command for any of the three actions may
        /// carry it; it is null unless set.
        /// </summary>
        CuvetteSettings Settings { get; }
    }

    public class InstrumentConfigCommand : Message, IInstrumentConfigCommand
    {
        public InstrumentConfigAction Action { get; set; }
        public CuvetteSettings Settings { get; set; }
    }

    public interface IInstrumentConfigEvent : IMessage
    {
    }

    public interface IInstrumentArmStatusChangedEvent : IMessage
    {
        string InstrumentArmStatus { get; }
    }

    public interface IWorkflowUserInteractionEvent : IMessage
    {
        WorkflowUserInteractionTO WorkflowUserInteraction { get; }
    }
}
