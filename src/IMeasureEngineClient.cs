using DataStorage.SharedObjects;
using Pegasus.Common.Contracts.MeasureEngine;
using System.Collections.Generic;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Each Start method returns void, so results are not handed back to the caller here; for the
    /// assay types, a blank method and a sample method take the same settings type and are called
    /// as a pair.
    /// </summary>
    public interface IMeasureEngineClient
    {
        /// <summary>
        ///     Initialization(connect the instrument firstly).
        /// </summary>
        void StartInstrumentInitCommand();

        /// <summary>
        ///     Start UV/Vis blank measurement.
        /// </summary>
        /// <param name="beamPath">Optical path length.</param>
        /// <param name="cuvettePathlength">Cuvette pool probe length.</param>
        /// <param name="absList">List of ref abs of sample analysis method.</param>
        void StartUvVisBlankMeasurement(string beamPath, int cuvettePathlength, List<double> absList);

        /// <summary>
        ///     Start UV/Vis sample. 
        /// </summary>
        /// <param name="sampleName">Sample name.</param>
        void StartUvVisSampleMeasurement(string sampleName, UvWavelengthSettings uvWavelengthSettings);

        /// <summary>
        ///     Start chemometric blank measurement.
        /// </summary>
        /// <param name="beamPath">Optical path length.</param>
        /// <param name="cuvettePathlength">Cuvette pool probe length.</param>
        /// <param name="startWavelength">The starting wavelength.</param>
        /// <param name="endWavelength">The stop wavelength.</param>
        void StartChemometricBlankMeasurement(string beamPath, int cuvettePathlength,
            int startWavelength, int endWavelength);

        /// <summary>
        ///     Start chemometric Sample measurement.
        /// </summary>
        /// <param name="sampleName">The name of sample.</param>
        /// <param name="beamPath">The light path used by the spectrometer, two options are available: long path (r) and short path (s).</param>
        /// <param name="cuvettePathlength">Optical path length. Two options are available: 1 mm and 0.2 mm.</param>
        /// <param name="chemometricMethod">The chemometric method used to measure sample.</param>
        void StartChemometricSampleMeasurement(string beamPath, int cuvettePathlength, string sampleName,
            ChemometricMethodParametersInfo chemometricMethod);

        /// <summary>
        ///     Start custom method blank measurement.
        /// </summary>
        /// <param name="beamPath">The light path used by the spectrometer.</param>
        /// <param name="cuvettePathlength">The optical path length, two options are available: 1 mm and 0.2 mm.</param>
        /// <param name="startWavelength">The starting wavelength.</param>
        /// <param name="endWavelength">The stop wavelength.</param>
        /// <param name="isStandardMethod">Is it a standard</param>
        void StartCustomMethodBlankMeasurement(string beamPath, int cuvettePathlength,
            int startWavelength, int endWavelength, bool isStandardMethod);

        /// <summary>
        ///     Start custom method sample measurement.
        /// </summary>
        /// <param name="customMethodSettings">Base UV experiment data and base computational parameters data.</param>
        /// <param name="sampleName">The name of sample.</param>
        void StartCustomMethodSampleMeasurement(CustomMethodSettings customMethodSettings, string sampleName);

        /// <summary>
        ///     Start PV blank measurement.
        /// </summary>
        /// <param name="target260">The specific wavelength absorbance of nucleics</param>
        /// <param name="target302">The specific wavelength absorbance of nucleics</param>
        void StartPVBlankMeasurement(double target260, double target302);

        /// <summary>
        ///     Start PV sample measurement.
        /// </summary>
        /// <param name="sampleName">The name of sample.</param>
        /// <param name="target260">The specific wavelength absorbance of nucleics</param>
        /// <param name="target302">The specific wavelength absorbance of nucleics</param>
        void StartPVSampleMeasurement(string sampleName, double target260, double target302);

        /// <summary>
        ///     Start intensity check measurement.
        /// </summary>
        /// <param name="experimentId">The Id of experiment.</param>
        /// <param name="beamPath">The optical path length.</param>
        void StartIntensityCheckMeasurement(System.Guid experimentId, string beamPath);

        /// <summary>
        ///     Start image check measurement.
        /// </summary>
        /// <param name="experimentId">The Id of experiment.</param>
        void StartImageCheckMeasurement(System.Guid experimentId);

        /// <summary>
        /// Unlike the image check, this recalibration takes no experiment Id, so there is nothing
        /// to tie the run to a particular experiment.
        /// </summary>
        void StartImageRecalibration();

        /// <summary>
        /// Start nucleic acid blank measurement.
        /// </summary>
        void StartNucleicAcidBlankMeasurement(NucleicAcidSettings nucleicAcidSettings);

        /// <summary>
        /// Start nucleic acid sample measurement.
        /// </summary>
        /// <param name="sampleName">Sample name</param>
        void StartNucleicAcidSampleMeasurement(string sampleName, NucleicAcidSettings nucleicAcidSettings);

        /// <summary>
        /// Start protein A280 blank measurement.
        /// </summary>
        void StartProteinA280BlankMeasurement(ProteinA280Settings proteinA280Settings);

        /// <summary>
        /// Start protein A280 sample measurement.
        /// </summary>
        void StartProteinA280SampleMeasurement(string sampleName, ProteinA280Settings proteinA280Settings);

        /// <summary>
        /// Start protein A205 blank measurement.
        /// </summary>
        void StartProteinA205BlankMeasurement(ProteinA205Settings Settings);

        /// <summary>
        /// Start protein A205 sample measurement.
        /// </summary>
        void StartProteinA205SampleMeasurement(string sampleName, ProteinA205Settings Settings);

        /// <summary>
        /// Start proteins and labels blank measurement.
        /// </summary>
        void StartProteinsAndLabelsBlankMeasurement(ProteinsAndLabelsSettings proteinsAndLabelsSettings);

        /// <summary>
        /// Start proteins and labels sample measurement.
        /// </summary>
        void StartProteinsAndLabelsSampleMeasurement(string sampleName, ProteinsAndLabelsSettings proteinsAndLabelsSettings);

        /// <summary>
        /// Start colorimetrics blank measurement.
        /// </summary>
        void StartColorimetricsBlankMeasurement(ColorimetricsSettings colorimetricsSettings);

        /// <summary>
        /// Start colorimetrics sample measurement.
        /// </summary>
        void StartColorimetricsSampleMeasurement(string sampleName, ColorimetricsSettings colorimetricsSettings);

        /// <summary>
        /// Start micro array blank measurement.
        /// </summary>
        void StartMicroArrayBlankMeasurement(MicroArraySettings Settings);

        /// <summary>
        /// Start micro array sample measurement.
        /// </summary>
        void StartMicroArraySampleMeasurement(string sampleName, MicroArraySettings Settings);
    }
}
