using DataBaseContracts = Pegasus.Backend.Core.DataObjects;
using DataEngineContracts = Pegasus.Common.Contracts.DataEngine;
using ViewModels = Pegasus.Client.Core.ViewObjects;
using System.Collections.Generic;
using System;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// SendHeartBeatCommand is called on every timer tick, so it must not block. It runs on a
    /// thread-pool thread.
    /// </summary>
    public interface IConnectionStateClient
    {
        void SendHeartBeatCommand();
    }

    /// <summary>
    /// These are data engine requests sent as messages. Most return void, and their results come
    /// back later as events.
    /// </summary>
    public interface IDataEngineClient
    {
        void UpdateMeasurementBlobData(Guid measurementId, Dictionary<string, object> blobData);
        void QueryMeasurement(string experimentId);
        void QueryExperiment(string experimentId);
        void QueryExperimentList(string textFilterString, string applicationFilter, DateTime dateFilter, int offset, int pageSize);
        void UpdateExperimentNameAndTags(ViewModels.Experiment experiment);
        void QueryChemometricMethods();
        /// <summary>
        /// fileBytes is optional. When it is null, only the method data is sent.
        /// </summary>
        void AddOrUpdateChemometricMethod(DataEngineContracts.ChemometricMethodData method, Byte[] fileBytes = null);
        void DeleteChemometricMethod(DataEngineContracts.ChemometricMethodData method);
        /// <summary>
        /// This is the only member here that returns a value directly instead of answering later
        /// through an event.
        /// </summary>
        string GetChemometricFile(DataEngineContracts.ChemometricMethodData method);

        void QueryCustomMethods();
        void AddOrUpdateCustomMethod(DataEngineContracts.CustomMethodData method);
        void DeleteCustomMethod(DataEngineContracts.CustomMethodData method);
        /// <summary>
        /// Several experiments can be deleted with one call.
        /// </summary>
        void DeleteExperiments(List<Guid> experimentIds);
        /// <summary>
        /// experimentId names the experiment that owns the samples being deleted.
        /// </summary>
        void DeleteSamples(List<Guid> sampleIds, Guid experimentId);
        void UpdateSampleName(Guid sampleId, string sampleName);
        void DeleteBlank(Guid experimentId);

        /// <summary>
        /// export experiment data to .par file, refer to the design story  account-default-3478. 
        ///  </summary>
        /// <param name="exportDataParameter">export parameters</param>
        void Export(DataEngineContracts.ExportDataParameter exportDataParameter);

        /// <summary>
        /// Send the ExperimentImportCommand event, According to the Version Consistency verification rules, the software will not import higher versions of experimental data.  
        /// refer to the design story  account-default-3477
        ///  </summary>
        /// <param name="command">the content of the ExperimentImportCommand.</param>
        void ImportExperiment(DataEngineContracts.IExperimentImportCommand command);

        /// <summary>
        /// Send the MeasurementImportCommand event, According to the Version Consistency verification rules, the software will not import higher versions of measurement data.  
        /// refer to the design story  account-default-3481
        ///  </summary>
        /// <param name="command">the content of the MeasurementImportCommand.</param>
        void ImportMeasurement(DataEngineContracts.IMeasurementImportCommand command);

        /// <summary>
        /// Send the SignatureImportCommand event to import digital signature( idp file). the common signature related event. 
        /// refer to the design story  account-default-3483
        ///  </summary>
        /// <param name="command">the content of the SignatureImportCommand.</param>

        void ImportDigitalSignature(DataEngineContracts.ISignatureImportCommand command);

        /// <summary>
        /// This command-based overload stands alongside UpdateExperimentNameAndTags, which takes a
        /// view model.
        /// </summary>
        void UpdateExperimentNameTags(DataEngineContracts.IExperimentNameTagsUpdateCommand command);

        void UpdateExperimentName(Guid experimentId, string experimentName);

        /// <summary>
        /// The setup data serves as the query input for this request.
        /// </summary>
        void QueryExperimentSetup(DataEngineContracts.ExperimentSetupData setupData);
        void SaveExperimentSetup(DataEngineContracts.ExperimentSetupData setupData);
        void SaveSystemSetting(DataEngineContracts.SystemSettingData settingData);
        void QuerySystemSetting();

        void QueryProteinMethods();
        void AddOrUpdateProteinMethod(DataEngineContracts.ProteinMethodData method);
        void DeleteProteinMethod(Guid methodId);

        void QueryMicroarraies();
        void AddOrUpdateMicroArray(DataEngineContracts.MicroArrayData microarrayData);
        void DeleteMicroArray(Guid methodId);
        void QueryDyes();
        void AddOrUpdateDye(DataEngineContracts.DyeData dye);
        void DeleteDye(Guid id);
        /// <summary>
        /// This duplicates the experiment signing on ISignatureEngineClient. An implementation may
        /// handle the correlation of replies differently.
        /// </summary>
        void SignExperiment(Guid experimentId, string signer, string reason);
        void VerifyExperiment(Guid experimentId);

        void QueryKineticsMethods();
        void AddOrUpdateKineticsMethod(DataEngineContracts.KineticsMethodData method);
        void DeleteKineticsMethod(DataEngineContracts.KineticsMethodData method);

        void QueryColorimetricsStandardData();
        void AddorUpdateColorimetricsStandardData(DataBaseContracts.ColorimetricsStandardData standardData);
        void DeleteColorimetricsStandardData(DataBaseContracts.ColorimetricsStandardData standardData);
        /// <summary>
        /// newExpId is the experiment that gets created or filled in. standardExpId is the standard
        /// it takes its values from. inputSettings maps setting names to values.
        /// </summary>
        void PrepareColorimetricsStandardExperiment(Guid newExpId, Guid standardExpId, Dictionary<string, string> inputSettings);
    }
}
