/*
 * Plain data holders for stored settings and method parameters, with only auto-properties and no
 * logic. Most application settings repeat a beam path, a cuvette path length and a searchable app
 * name. The protein, proteins-and-labels, microarray and colorimetric settings add a sample type,
 * and the colorimetric one also adds an experiment id. Two classes declare no members.
 */
using System;

namespace DataStorage.SharedObjects
{
    public class UvWavelengthSettings
    {
    }

    public class ChemometricMethodParametersInfo
    {
        /// <summary>
        /// The start and end wavelengths are whole numbers, and nothing here keeps the start below
        /// the end.
        /// </summary>
        public int MeasurementStartWavelength { get; set; }
        public int MeasurementEndWavelength { get; set; }
    }

    public class CustomMethodSettings
    {
    }

    public class NucleicAcidSettings
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
    }

    public class ProteinA280Settings
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public class ProteinA205Settings
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public class ProteinsAndLabelsSettings
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public class MicroArraySettings
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
    }

    public class ColorimetricsSettings
    {
        public string BeamPath { get; set; }
        public int CuvettePathLength { get; set; }
        public string SearchableAppName { get; set; }
        public string SampleType { get; set; }
        /// <summary>
        /// This is the only member in the file that needs the System namespace; it stays Guid.Empty
        /// until set.
        /// </summary>
        public Guid ExperimentId { get; set; }
    }
}
