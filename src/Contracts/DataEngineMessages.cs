/*
 * Declares the request and reply contracts that travel on the bus for the data engine: experiment
 * and measurement queries, renames, tags and deletes, the stored method kinds, colorimetrics
 * standards, experiment setup, system settings, export and import, and signing and verification.
 * Each contract is an interface that extends IMessage with get-only properties, often paired with
 * a class that derives from Message and adds setters. A sender fills the class with an object
 * initializer, while a handler typed against the interface can only read it; the CorrelationId
 * inherited from IMessage is the one field that every command and event here shares.
 */
using System;
using System.Collections.Generic;
using Pegasus.Backend.Core.DataObjects;
using Pegasus.Common.Contracts.BaseDefinitions;

namespace Pegasus.Common.Contracts.DataEngine
{
    // Experiments and measurements
    public interface IExperimentsQueryCommand : IMessage
    {
        /// <summary>
        /// GetCountOnly, PageSize and Offset travel together with three filters; the contract sets
        /// no range on PageSize or Offset, and both are 0 unless set.
        /// </summary>
        bool GetCountOnly { get; }
        int PageSize { get; }
        int Offset { get; }
        string TextFilterString { get; }
        string ApplicationFilter { get; }
        /// <summary>
        /// DateTime is a value type, so an unset DateFilter arrives as DateTime.MinValue, not null;
        /// the contract has no separate flag for an absent date filter.
        /// </summary>
        DateTime DateFilter { get; }
    }

    public class ExperimentsQueryCommand : Message, IExperimentsQueryCommand
    {
        public bool GetCountOnly { get; set; }
        public int PageSize { get; set; }
        public int Offset { get; set; }
        /// <summary>
        /// TextFilterString and ApplicationFilter are null unless the sender sets them.
        /// </summary>
        public string TextFilterString { get; set; }
        public string ApplicationFilter { get; set; }
        public DateTime DateFilter { get; set; }
    }

    public interface IExperimentsQueryEvent : IMessage
    {
        /// <summary>
        /// Items are typed as object, so a reader must cast each one to whatever type the sender
        /// put in the list.
        /// </summary>
        List<object> ExperimentList { get; }
    }

    public interface IMeasurementQueryCommand : IMessage
    {
        Guid ExperimentId { get; }
    }

    public class MeasurementQueryCommand : Message, IMeasurementQueryCommand
    {
        public Guid ExperimentId { get; set; }
    }

    public interface IMeasurementQueryEvent : IMessage
    {
        /// <summary>
        /// IsSucceeded lets a reader tell a failed query from an empty result list; ErrorInfo holds
        /// only an ErrorMessage.
        /// </summary>
        bool IsSucceeded { get; }
        List<object> MeasurementResults { get; }
        ErrorInfo ErrorInfo { get; }
    }

    public interface IQueryExpForExportCommand : IMessage
    {
        /// <summary>
        /// The experiment id is a string here, whereas MeasurementQueryCommand and the rename
        /// commands carry it as a Guid.
        /// </summary>
        string ExperimentID { get; }
    }

    public class QueryExpForExportCommand : Message, IQueryExpForExportCommand
    {
        public string ExperimentID { get; set; }
    }

    public interface IQueryExpForExportEvent : IMessage
    {
    }

    public interface IExperimentNameTagsUpdateCommand : IMessage
    {
        Guid ExperimentId { get; }
        string NewExperimentName { get; }
        /// <summary>
        /// Both times are DateTime values, so an unset one reads as DateTime.MinValue;
        /// MeasurementCount is 0 unless set.
        /// </summary>
        DateTime FirstMeasurementTime { get; }
        DateTime LastMeasurementTime { get; }
        int MeasurementCount { get; }
        /// <summary>
        /// Tags is null unless the sender sets it, so a reader has to tell a missing list from an
        /// empty one.
        /// </summary>
        List<string> Tags { get; }
    }

    public class ExperimentNameTagsUpdateCommand : Message, IExperimentNameTagsUpdateCommand
    {
        public Guid ExperimentId { get; set; }
        public string NewExperimentName { get; set; }
        public DateTime FirstMeasurementTime { get; set; }
        public DateTime LastMeasurementTime { get; set; }
        public int MeasurementCount { get; set; }
        public List<string> Tags { get; set; }
    }

    public interface IExperimentNameTagsUpdateEvent : IMessage
    {
    }

    public interface IExperimentNameUpdateCommand : IMessage
    {
        /// <summary>
        /// The experiment id is named Id here, not ExperimentId as in the tag update command.
        /// </summary>
        Guid Id { get; }
        string NewExperimentName { get; }
    }

    public class ExperimentNameUpdateCommand : Message, IExperimentNameUpdateCommand
    {
        public Guid Id { get; set; }
        public string NewExperimentName { get; set; }
    }

    public interface IExperimentNameUpdateEvent : IMessage
    {
    }

    public interface IDatabaseUpdateEvent : IMessage
    {
        /// <summary>
        /// EnumDatabaseUpdateCategory has one member and no explicit values, so that member is 0;
        /// an event whose category was never set therefore also reads as
        /// UpdateExperimentNameAndTag.
        /// </summary>
        EnumDatabaseUpdateCategory UpdateCategory { get; }
        bool IsSuccessful { get; }
    }

    public interface IExperimentNameAndTagsUpdatedEvent : IMessage
    {
        /// <summary>
        /// Succeed is false by default, so an event published without setting it reports failure.
        /// </summary>
        bool Succeed { get; }
    }

    public class ExperimentNameAndTagsUpdatedEvent : Message, IExperimentNameAndTagsUpdatedEvent
    {
        public bool Succeed { get; set; }
    }

    public interface IMeasurementBlobDataUpdateEvent : IMessage
    {
        Guid MeasurementId { get; }
        /// <summary>
        /// Values are typed as object, so the reader casts each entry by key; MeasurementId names
        /// the measurement that the blob data belongs to.
        /// </summary>
        Dictionary<string, object> BlobData { get; }
    }

    public class MeasurementBlobDataUpdateEvent : Message, IMeasurementBlobDataUpdateEvent
    {
        public Guid MeasurementId { get; set; }
        public Dictionary<string, object> BlobData { get; set; }
    }

    public interface IExperimentsDeleteCommand : IMessage
    {
        List<Guid> ExperimentIds { get; }
    }

    public class ExperimentsDeleteCommand : Message, IExperimentsDeleteCommand
    {
        /// <summary>
        /// ExperimentIds is null unless set; an empty list names no experiment.
        /// </summary>
        public List<Guid> ExperimentIds { get; set; }
    }

    public interface IExperimentsDeleteEvent : IMessage
    {
    }

    public interface IBlankDeleteCommand : IMessage
    {
        Guid ExperimentId { get; }
    }

    public interface ISamplesDeleteCommand : IMessage
    {
        /// <summary>
        /// SampleIds is null unless set; the ExperimentId beside it is Guid.Empty unless set.
        /// </summary>
        List<Guid> SampleIds { get; }
        Guid ExperimentId { get; }
    }

    /// <summary>
    /// One class serves two contracts. Its single ExperimentId property implements the ExperimentId
    /// of both ISamplesDeleteCommand and IBlankDeleteCommand, so the same object can be handed on
    /// as either interface.
    /// </summary>
    public class SamplesDeleteCommand : Message, ISamplesDeleteCommand, IBlankDeleteCommand
    {
        public List<Guid> SampleIds { get; set; }
        public Guid ExperimentId { get; set; }
    }

    public interface ISampleDeleteEvent : IMessage
    {
    }

    public interface IBlankDeleteEvent : IMessage
    {
    }

    public interface ISampleNameUpdateCommand : IMessage
    {
        Guid Id { get; }
        string SampleName { get; }
    }

    public class SampleNameUpdateCommand : Message, ISampleNameUpdateCommand
    {
        public Guid Id { get; set; }
        public string SampleName { get; set; }
    }

    public interface ISampleNameUpdateEvent : IMessage
    {
    }

    // Chemometric, custom, protein and kinetics methods, microarrays and dyes
    public interface IChemometricMethodQueryCommand : IMessage
    {
        /// <summary>
        /// The query names one chemometric method by MethodId.
        /// </summary>
        Guid MethodId { get; }
    }

    public class ChemometricMethodQueryCommand : Message, IChemometricMethodQueryCommand
    {
        public Guid MethodId { get; set; }
    }

    public interface IChemometricMethodQueryEvent : IMessage
    {
        /// <summary>
        /// Methods is a list even though the query names one MethodId, so a reply may hold zero,
        /// one or more entries.
        /// </summary>
        List<ChemometricMethodData> Methods { get; }
    }

    public interface IAddOrUpdateChemometricMethodCommand : IMessage
    {
        /// <summary>
        /// Unlike the custom and kinetics commands, this one has no separate MethodId; the only id
        /// travels inside Method.Method.MethodGroupDataId.
        /// </summary>
        ChemometricMethodData Method { get; }
    }

    public class AddOrUpdateChemometricMethodCommand : Message, IAddOrUpdateChemometricMethodCommand
    {
        public ChemometricMethodData Method { get; set; }
    }

    public interface IDeleteChemometricMethodCommand : IMessage
    {
        Guid MethodId { get; }
    }

    public class DeleteChemometricMethodCommand : Message, IDeleteChemometricMethodCommand
    {
        public Guid MethodId { get; set; }
    }

    public interface ICustomMethodQueryCommand : IMessage
    {
        Guid MethodId { get; }
    }

    public class CustomMethodQueryCommand : Message, ICustomMethodQueryCommand
    {
        public Guid MethodId { get; set; }
    }

    public interface ICustomMethodQueryEvent : IMessage
    {
        List<CustomMethodData> Methods { get; }
    }

    public interface IAddOrUpdateCustomMethodCommand : IMessage
    {
        /// <summary>
        /// The id is sent twice, once here and once as Method.Method.MethodGroupDataId, and nothing
        /// in this contract keeps the two equal.
        /// </summary>
        Guid MethodId { get; }
        CustomMethodData Method { get; }
    }

    public class AddOrUpdateCustomMethodCommand : Message, IAddOrUpdateCustomMethodCommand
    {
        public Guid MethodId { get; set; }
        public CustomMethodData Method { get; set; }
    }

    public interface IAddOrUpdateCustomMethodEvent : IMessage
    {
    }

    public interface IDeleteCustomMethodCommand : IMessage
    {
        Guid MethodId { get; }
    }

    public class DeleteCustomMethodCommand : Message, IDeleteCustomMethodCommand
    {
        public Guid MethodId { get; set; }
    }

    public interface IProteinMethodQueryCommand : IMessage
    {
        Guid MethodId { get; }
    }

    public class ProteinMethodQueryCommand : Message, IProteinMethodQueryCommand
    {
        public Guid MethodId { get; set; }
    }

    /// <summary>
    /// Protein and dye replies are named ResponseEvent, while chemometric, custom and kinetics
    /// replies are named QueryEvent.
    /// </summary>
    public interface IProteinMethodQueryResponseEvent : IMessage
    {
        List<ProteinMethodData> Methods { get; }
    }

    public interface IAddOrUpdateProteinMethodCommand : IMessage
    {
        ProteinMethodData Method { get; }
    }

    public class AddOrUpdateProteinMethodCommand : Message, IAddOrUpdateProteinMethodCommand
    {
        public ProteinMethodData Method { get; set; }
    }

    public interface IAddOrUpdateProteinMethodEvent : IMessage
    {
    }

    public interface IDeleteProteinMethodCommand : IMessage
    {
        Guid MethodId { get; }
    }

    public class DeleteProteinMethodCommand : Message, IDeleteProteinMethodCommand
    {
        public Guid MethodId { get; set; }
    }

    public interface IKineticsMethodQueryCommand : IMessage
    {
        Guid MethodId { get; }
    }

    public class KineticsMethodQueryCommand : Message, IKineticsMethodQueryCommand
    {
        public Guid MethodId { get; set; }
    }

    public interface IKineticsMethodQueryEvent : IMessage
    {
        List<KineticsMethodData> Methods { get; }
    }

    public interface IAddOrUpdateKineticsMethodCommand : IMessage
    {
        /// <summary>
        /// As with the custom method command, MethodId sits beside the id inside Method.Method.
        /// </summary>
        Guid MethodId { get; }
        KineticsMethodData Method { get; }
    }

    public class AddOrUpdateKineticsMethodCommand : Message, IAddOrUpdateKineticsMethodCommand
    {
        public Guid MethodId { get; set; }
        public KineticsMethodData Method { get; set; }
    }

    public interface IAddOrUpdateKineticsMethodEvent : IMessage
    {
    }

    public interface IDeleteKineticsMethodCommand : IMessage
    {
        Guid MethodId { get; }
    }

    public class DeleteKineticsMethodCommand : Message, IDeleteKineticsMethodCommand
    {
        public Guid MethodId { get; set; }
    }

    /// <summary>
    /// Carries only CorrelationId, so the query cannot name a single microarray.
    /// </summary>
    public interface IMicroArrayQueryCommand : IMessage
    {
    }

    public class MicroArrayQueryCommand : Message, IMicroArrayQueryCommand
    {
    }

    public interface IAddOrUpdateMicroArrayCommand : IMessage
    {
        MicroArrayData MicroArrayData { get; }
    }

    public class AddOrUpdateMicroArrayCommand : Message, IAddOrUpdateMicroArrayCommand
    {
        public MicroArrayData MicroArrayData { get; set; }
    }

    public interface IDeleteMicroArrayCommand : IMessage
    {
        /// <summary>
        /// A microarray is deleted through a field named MethodId, and a dye further down through
        /// one named Id.
        /// </summary>
        Guid MethodId { get; }
    }

    public class DeleteMicroArrayCommand : Message, IDeleteMicroArrayCommand
    {
        public Guid MethodId { get; set; }
    }

    /// <summary>
    /// Like the microarray query, the dye query carries no filter beyond CorrelationId.
    /// </summary>
    public interface IDyeQueryCommand : IMessage
    {
    }

    public class DyeQueryCommand : Message, IDyeQueryCommand
    {
    }

    public interface IDyeQueryResponseEvent : IMessage
    {
        List<DyeData> Dyes { get; }
    }

    public interface IAddOrUpdateDyeCommand : IMessage
    {
        DyeData Dye { get; }
    }

    public class AddOrUpdateDyeCommand : Message, IAddOrUpdateDyeCommand
    {
        public DyeData Dye { get; set; }
    }

    public interface IAddOrUpdateDyeEvent : IMessage
    {
    }

    public interface IDeleteDyeCommand : IMessage
    {
        Guid Id { get; }
    }

    public class DeleteDyeCommand : Message, IDeleteDyeCommand
    {
        public Guid Id { get; set; }
    }

    // Colorimetrics standards
    public interface IColorimetricsStandardDataQueryCommand : IMessage
    {
        /// <summary>
        /// The query names one standard by StandardDataId, and the reply returns a list of
        /// standards.
        /// </summary>
        Guid StandardDataId { get; }
    }

    public class ColorimetricsStandardDataQueryCommand : Message, IColorimetricsStandardDataQueryCommand
    {
        public Guid StandardDataId { get; set; }
    }

    public interface IColorimetricsStandardDataQueryEvent : IMessage
    {
        /// <summary>
        /// The list holds ColorimetricsStandardData from the DataObjects namespace brought in by
        /// the using directive at the top of this file.
        /// </summary>
        List<ColorimetricsStandardData> StandardDatas { get; }
    }

    public interface IAddOrUpdateColorimetricsStandardDataCommand : IMessage
    {
        /// <summary>
        /// StandardDataId appears both here and inside StandardData, and nothing in this contract
        /// keeps the two equal.
        /// </summary>
        Guid StandardDataId { get; }
        ColorimetricsStandardData StandardData { get; }
    }

    public class AddOrUpdateColorimetricsStandardDataCommand : Message, IAddOrUpdateColorimetricsStandardDataCommand
    {
        public Guid StandardDataId { get; set; }
        public ColorimetricsStandardData StandardData { get; set; }
    }

    public interface IAddOrUpdateColorimetricsStandardDataEvent : IMessage
    {
    }

    public interface IDeleteColorimetricsStandardDataCommand : IMessage
    {
        Guid StandardDataId { get; }
    }

    public class DeleteColorimetricsStandardDataCommand : Message, IDeleteColorimetricsStandardDataCommand
    {
        public Guid StandardDataId { get; set; }
    }

    public interface IAddOrUpdateColorimetricsStandardMeasurementsEvent : IMessage
    {
    }

    public interface IColorimetricsStandardExperimentSetupCommand : IMessage
    {
        /// <summary>
        /// ExperimentId and StandardExperimentId are separate Guids, both Guid.Empty unless set;
        /// AdditionalInfo below is null unless set.
        /// </summary>
        Guid ExperimentId { get; }
        Guid StandardExperimentId { get; }
        Dictionary<string, string> AdditionalInfo { get; }
    }

    public class ColorimetricsStandardExperimentSetupCommand : Message, IColorimetricsStandardExperimentSetupCommand
    {
        public Guid ExperimentId { get; set; }
        public Guid StandardExperimentId { get; set; }
        public Dictionary<string, string> AdditionalInfo { get; set; }
    }

    public interface IColorimetricsStandardExperimentSetupResultEvent : IMessage
    {
    }

    // Experiment setup and system settings
    public interface IExperimentSetupQueryCommand : IMessage
    {
        /// <summary>
        /// The query, the save command and the return event all carry a whole ExperimentSetupData,
        /// whose one field is AppType.
        /// </summary>
        ExperimentSetupData SetupData { get; }
    }

    public class ExperimentSetupQueryCommand : Message, IExperimentSetupQueryCommand
    {
        public ExperimentSetupData SetupData { get; set; }
    }

    public interface IExperimentSetupSaveCommand : IMessage
    {
        ExperimentSetupData SetupData { get; }
    }

    public class ExperimentSetupSaveCommand : Message, IExperimentSetupSaveCommand
    {
        public ExperimentSetupData SetupData { get; set; }
    }

    public interface IExperimentSetupQueryReturnEvent : IMessage
    {
        ExperimentSetupData SetupData { get; }
    }

    public class ExperimentSetupQueryReturnEvent : Message, IExperimentSetupQueryReturnEvent
    {
        public ExperimentSetupData SetupData { get; set; }
    }

    public interface ISystemSettingQueryCommand : IMessage
    {
    }

    public class SystemSettingQueryCommand : Message, ISystemSettingQueryCommand
    {
    }

    public interface ISystemSettingSaveCommand : IMessage
    {
        /// <summary>
        /// The save command carries a single SystemSettingData, whose only field is Key.
        /// </summary>
        SystemSettingData SettingData { get; }
    }

    public class SystemSetingSaveCommand : Message, ISystemSettingSaveCommand
    {
        public SystemSettingData SettingData { get; set; }
    }

    public interface ISystemSettingQueryReturnEvent : IMessage
    {
        /// <summary>
        /// The reply returns a list of SystemSettingData, so one query can yield many keyed
        /// settings.
        /// </summary>
        List<SystemSettingData> SettingDataList { get; }
    }

    public class SystemSetingQueryReturnEvent : Message, ISystemSettingQueryReturnEvent
    {
        public List<SystemSettingData> SettingDataList { get; set; }
    }

    // Export and import
    public interface IExportCommand : IMessage
    {
        /// <summary>
        /// ExportDataParameter has its own CorrelationId, separate from the one this command
        /// inherits from Message; nothing here copies one into the other.
        /// </summary>
        ExportDataParameter ExportDataParameter { get; }
    }

    public class ExportCommand : Message, IExportCommand
    {
        public ExportDataParameter ExportDataParameter { get; set; }
    }

    public interface IExportedEvent : IMessage
    {
    }

    /// <summary>
    /// Every export-file and import contract from here to the signature section carries only the
    /// CorrelationId from IMessage.
    /// </summary>
    public interface IExportSingleNEDFileCommand : IMessage
    {
    }

    public interface IExportSingleNEDFileEvent : IMessage
    {
    }

    public interface IExperimentImportCommand : IMessage
    {
    }

    public interface IExperimentExistsEvent : IMessage
    {
    }

    public interface IExperimentImportEvent : IMessage
    {
    }

    public interface IMeasurementImportCommand : IMessage
    {
    }

    public interface IMeasurementImportEvent : IMessage
    {
    }

    public interface ISignatureImportCommand : IMessage
    {
    }

    public interface ISignatureImportEvent : IMessage
    {
    }

    // Signatures
    public interface IExperimentSignCommand : IMessage
    {
        /// <summary>
        /// RecordId, Signer and Reason make up a signing request; the experiment, custom method,
        /// protein method and dye method sign commands all share these three fields.
        /// </summary>
        Guid RecordId { get; }
        string Signer { get; }
        string Reason { get; }
    }

    public class ExperimentSignCommand : Message, IExperimentSignCommand
    {
        public Guid RecordId { get; set; }
        public string Signer { get; set; }
        public string Reason { get; set; }
    }

    public interface IExperimentSignedEvent : IMessage
    {
    }

    public interface IExperimentsSignCommand : IMessage
    {
        /// <summary>
        /// Signs several records in one command, with a single Signer and Reason for every id in
        /// RecordIds.
        /// </summary>
        List<Guid> RecordIds { get; }
        string Signer { get; }
        string Reason { get; }
    }

    public class ExperimentsSignCommand : Message, IExperimentsSignCommand
    {
        public List<Guid> RecordIds { get; set; }
        public string Signer { get; set; }
        public string Reason { get; set; }
    }

    public interface IExperimentsSignedEvent : IMessage
    {
    }

    public interface IExperimentVerifyCommand : IMessage
    {
        /// <summary>
        /// Verify commands carry only the record id, with no signer or reason.
        /// </summary>
        Guid RecordId { get; }
    }

    public class ExperimentVerifyCommand : Message, IExperimentVerifyCommand
    {
        public Guid RecordId { get; set; }
    }

    public interface IExperimentVerifiedEvent : IMessage
    {
    }

    public interface ICustomMethodSignCommand : IMessage
    {
        Guid RecordId { get; }
        string Signer { get; }
        string Reason { get; }
    }

    public class CustomMethodSignCommand : Message, ICustomMethodSignCommand
    {
        public Guid RecordId { get; set; }
        public string Signer { get; set; }
        public string Reason { get; set; }
    }

    public interface ICustomMethodSignedEvent : IMessage
    {
    }

    public interface ICustomMethodVerifyCommand : IMessage
    {
        Guid RecordId { get; }
    }

    public class CustomMethodVerifyCommand : Message, ICustomMethodVerifyCommand
    {
        public Guid RecordId { get; set; }
    }

    public interface ICustomMethodVerifiedEvent : IMessage
    {
    }

    public interface IProteinMethodSignCommand : IMessage
    {
        Guid RecordId { get; }
        string Signer { get; }
        string Reason { get; }
    }

    public class ProteinMethodSignCommand : Message, IProteinMethodSignCommand
    {
        public Guid RecordId { get; set; }
        public string Signer { get; set; }
        public string Reason { get; set; }
    }

    public interface IProteinMethodSignedEvent : IMessage
    {
    }

    public interface IProteinMethodVerifyCommand : IMessage
    {
        Guid RecordId { get; }
    }

    public class ProteinMethodVerifyCommand : Message, IProteinMethodVerifyCommand
    {
        public Guid RecordId { get; set; }
    }

    public interface IProteinMethodVerifiedEvent : IMessage
    {
    }

    public interface IDyeMethodSignCommand : IMessage
    {
        Guid RecordId { get; }
        string Signer { get; }
        string Reason { get; }
    }

    public class DyeMethodSignCommand : Message, IDyeMethodSignCommand
    {
        public Guid RecordId { get; set; }
        public string Signer { get; set; }
        public string Reason { get; set; }
    }

    public interface IDyeMethodSignedEvent : IMessage
    {
    }

    public interface IDyeMethodVerifyCommand : IMessage
    {
        Guid RecordId { get; }
    }

    public class DyeMethodVerifyCommand : Message, IDyeMethodVerifyCommand
    {
        public Guid RecordId { get; set; }
    }

    public interface IDyeMethodVerifiedEvent : IMessage
    {
    }

    public interface IVerifyImportingCustomMethodCommand : IMessage
    {
        /// <summary>
        /// Carries the method data itself plus a Signature string, rather than the RecordId that
        /// the sign and verify commands use.
        /// </summary>
        CustomMethodData CustomMethodData { get; }
        string Signature { get; }
    }

    public class VerifyImportingCustomMethodCommand : Message, IVerifyImportingCustomMethodCommand
    {
        public CustomMethodData CustomMethodData { get; set; }
        public string Signature { get; set; }
    }

    public interface IImportingCustomMethodVerifiedEvent : IMessage
    {
    }

    /// <summary>
    /// The exporting check carries the same two fields as the importing one above.
    /// </summary>
    public interface IVerifyExportingCustomMethodCommand : IMessage
    {
        CustomMethodData CustomMethodData { get; }
        string Signature { get; }
    }

    public class VerifyExportingCustomMethodCommand : Message, IVerifyExportingCustomMethodCommand
    {
        public CustomMethodData CustomMethodData { get; set; }
        public string Signature { get; set; }
    }

    public interface ICustomMethodSignatureImportCommand : IMessage
    {
        /// <summary>
        /// RecordId names the custom method whose Signatures list is carried.
        /// </summary>
        Guid RecordId { get; }
        string Signer { get; }
        string Reason { get; }
        /// <summary>
        /// NeedNewSign sits beside Signer, Reason and the list of existing Signatures, and it is
        /// false unless set.
        /// </summary>
        bool NeedNewSign { get; }
        List<SignatureEntry> Signatures { get; }
    }

    public class CustomMethodSignatureImportCommand : Message, ICustomMethodSignatureImportCommand
    {
        public Guid RecordId { get; set; }
        public string Signer { get; set; }
        public string Reason { get; set; }
        public bool NeedNewSign { get; set; }
        public List<SignatureEntry> Signatures { get; set; }
    }

    /// <summary>
    /// The export command has the same five fields as the import command above.
    /// </summary>
    public interface ICustomMethodSignatureExportCommand : IMessage
    {
        Guid RecordId { get; }
        string Signer { get; }
        string Reason { get; }
        bool NeedNewSign { get; }
        List<SignatureEntry> Signatures { get; }
    }

    public class CustomMethodSignatureExportCommand : Message, ICustomMethodSignatureExportCommand
    {
        public Guid RecordId { get; set; }
        public string Signer { get; set; }
        public string Reason { get; set; }
        public bool NeedNewSign { get; set; }
        public List<SignatureEntry> Signatures { get; set; }
    }
}
