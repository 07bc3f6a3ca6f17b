/*
 * Holds the data objects that the data-engine messages carry. The chemometric, custom and kinetics
 * method data each wrap a Method derived from MethodGroupData, so each exposes a
 * MethodGroupDataId. Only the chemometric one is typed as ChemometricMethod, which adds a quant
 * file path.
 */
using System;

namespace Pegasus.Common.Contracts.DataEngine
{
    /// <summary>
    /// The stored method that a method data object wraps; MethodGroupDataId names it.
    /// </summary>
    public class MethodGroupData
    {
        public Guid MethodGroupDataId { get; set; }
    }

    public class ChemometricMethod : MethodGroupData
    {
        public string QuantFileFullPath { get; set; }
    }

    public class ChemometricMethodData
    {
        public ChemometricMethod Method { get; set; }
    }

    public class CustomMethodData
    {
        /// <summary>
        /// Typed as the base class, so it can hold a ChemometricMethod or any other
        /// MethodGroupData.
        /// </summary>
        public MethodGroupData Method { get; set; }
    }

    public class KineticsMethodData
    {
        public MethodGroupData Method { get; set; }
    }

    public class ProteinMethodData
    {
    }

    public class MicroArrayData
    {
    }

    public class DyeData
    {
    }

    public class ExperimentSetupData
    {
        public string AppType { get; set; }
    }

    public class SystemSettingData
    {
        public string Key { get; set; }
    }

    public class ExportDataParameter
    {
        public Guid CorrelationId { get; set; }
    }

    public enum EnumDatabaseUpdateCategory
    {
        UpdateExperimentNameAndTag
    }
}
