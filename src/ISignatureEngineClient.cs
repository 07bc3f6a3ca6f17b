using Pegasus.Common.Contracts.BaseDefinitions;
using System;
using System.Collections.Generic;
using Pegasus.Common.Contracts.DataEngine;

namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Every method here returns void, so no signature or verification outcome comes back through
    /// these calls. Signing takes a signer username and a reason alongside the Id, while verifying
    /// takes only the Id, or the method data and signature when importing or exporting.
    /// </summary>
    public interface ISignatureEngineClient
    {
        /// <summary>
        /// Sign custom method content.
        /// </summary>
        /// <param name="methodId">The Id of custom method.</param>
        /// <param name="signer">The username of user who trigger the signature action.</param>
        /// <param name="reason">The reason to sign custom method.</param>
        void SignCustomMethod(Guid methodId, string signer, string reason);

        /// <summary>
        /// Verify custom method integrity.
        /// </summary>
        /// <param name="MethodId">The Id of custom method.</param>
        void VerifyCustomMethod(Guid MethodId);

        /// <summary>
        /// Sign experiment.
        /// </summary>
        /// <param name="experimentId">The Id of experiment.</param>
        /// <param name="signer">The username of user who trigger the signature action.</param>
        /// <param name="reason">The reason to sign experiment.</param>
        void SignExperiment(Guid experimentId, string signer, string reason);

        /// <summary>
        /// Sign experiments in batch.
        /// </summary>
        /// <param name="experimentIds">The list of experiments Id want to be signed.</param>
        /// <param name="signer">The username of user who trigger the signature action.</param>
        /// <param name="reason">The reason to sign experiments.</param>
        void SignExperiments(List<Guid> experimentIds, string signer, string reason);

        /// <summary>
        /// Verify experiment integrity.
        /// </summary>
        /// <param name="experimentId">The Id of experiment.</param>
        void VerifyExperiment(Guid experimentId);

        /// <summary>
        /// Sign protein method content.
        /// </summary>
        /// <param name="methodId">The Id of protein method.</param>
        /// <param name="signer">The username of user who trigger the signature action.</param>
        /// <param name="reason">The reason to sign protein method.</param>             
        void SignProteinMethod(Guid methodId, string signer, string reason);

        /// <summary>
        /// Verify protein method integrity.
        /// </summary>
        /// <param name="MethodId">The Id of protein method.</param>
        void VerifyProteinMethod(Guid MethodId);      

        /// <summary>
        /// Sign dye method content.
        /// </summary>
        /// <param name="methodId">The Id of dye method.</param>
        /// <param name="signer">The username of user who trigger the signature action.</param>
        /// <param name="reason">The reason to sign dye method.</param>             
        void SignDyeMethod(Guid methodId, string signer, string reason);

        /// <summary>
        /// Verify dye method integrity.
        /// </summary>
        /// <param name="MethodId">The Id of dye method.</param>
        void VerifyDyeMethod(Guid MethodId);

        /// <summary>
        /// Verity customMethod when import customMethod
        /// </summary>
        /// <param name="customMethodData">The data of customMethod.</param>
        /// <param name="signature">The customMethodData signature.</param>
        void VerifyImportingCustomMethod(CustomMethodData customMethodData, string signature);

        /// <summary>
        /// Sign the imported customMethod using active user
        /// </summary>
        /// <param name="methodId">The Id of method.</param>
        /// <param name="signer">The username of user who trigger the signature action.</param>
        /// <param name="reason">The reason to sign custom method.</param>
        /// <param name="needNewSign" >Indicate whether a new signature is required.</param>
        /// <param name="externalSignatures">The signature Collection of external data source. NULL if the method originates internally.</param>
        void ImportCustomMethodSignature(Guid methodId, string signer, string reason, bool needNewSign,
            List<SignatureEntry> externalSignatures);

        /// <summary>
        /// Verity customMethod when export customMethod
        /// </summary>
        /// <param name="customMethodData">The data of customMethod.</param>
        /// <param name="signature">The customMethodData signature.</param>
        void VerifyExportingCustomMethod(CustomMethodData customMethodData, string signature);

        /// <summary>
        /// sign the exported customMethod using active user
        /// </summary>
        /// <param name="methodId">The Id of method.</param>
        /// <param name="signer">The username of user who trigger the signature action.</param>
        /// <param name="reason">The reason to sign custom method.</param>
        /// <param name="needNewSign" >Indicate whether a new signature is required.</param>
        /// <param name="externalSignatures">The signature Collection of external data source. NULL if the method originates internally.</param>
        void ExportCustomMethodSignature(Guid methodId, string signer, string reason, bool needNewSign,
            List<SignatureEntry> externalSignatures);
    }
}
