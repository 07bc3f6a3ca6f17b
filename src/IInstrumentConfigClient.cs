using NanoDropQC.Common.Contracts.InstrumentEngine;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Every member starts a command and returns nothing, so the requested settings cannot come
    /// back through this call and must reach the client by some other route.
    /// </summary>
    public interface IInstrumentConfigClient
    {
        /// <summary>
        ///     Returns InstrumentConfig from DataStorage service to the client.
        /// </summary>
        void StartGetInstrumentConfigCommand();

        /// <summary>
        ///     Returns CuvetteSettings from DataStorage service to the client.
        /// </summary>
        void StartGetCuvetteSettingsCommand();

        /// <summary>
        ///     Pass CuvetteSettings(loading path and gain level) which selected by user to Measure Engine and start reloading
        ///     calibration lib.
        /// </summary>
        void StartSetCuvetteSettingsCommand(CuvetteSettings settings);
    }
}
