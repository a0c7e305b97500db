/*
 * Contract for an asynchronous client of a remote content service. It downloads CAD content,
 * content versions, filter details and ETIM structures, and queries metadata, product values,
 * standards and service information. It also publishes and releases content, stores BIM-ready
 * flags, and manages validation requests together with their blobs and uploaded files. Calls that
 * depend on language default their language code to "nl" when the caller passes none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using IXDELIO.Models;

namespace IXDELIO.SDK
{
    public interface IUOLClient
    {
        #region Methods

        /// <summary>
        /// Returns a string from the service for the added request.
        /// </summary>
        Task<string> AddValidationRequestAsync(CADValidationRequest cadValidationRequest);

        Task<bool> DeleteValidationRequestAsync(string projectId, string ticketNumber);

        /// <summary>
        /// This variant identifies the project by both id and name.
        /// GetValidationRequestsByIdAndNameAsync follows the same pattern.
        /// </summary>
        Task<bool> DeleteValidationRequestByIdAndNameAsync(string projectId, string projectName, string ticketNumber);

        /// <summary>
        /// When the caller omits them, majorVersion is passed as -1 and minorVersion as 0.
        /// </summary>
        Task<CADContent> DownloadCadContentAsync(CADApplication application, ETIM etim, string type, string languageCode = "nl", int majorVersion = -1, int minorVersion = 0);

        Task<CADFilterResult> DownloadFilterDetailsAsync(string filterId, string type, ICollection<string> disableFields);

        Task<CADContentVersions> GetCadContentVersionsAsync(CADApplication application, ETIM etim, string type, string languageCode = "nl");

        Task<CADProduct> GetEtimStructureAsync(string etimClassCode, string etimModelClassCode, string languageCode = "nl");

        Task<IEnumerable<CADMetadata>> GetMetadataAsync(IEnumerable<CADMetadataCriteria> metadataCriteria);

        Task<IEnumerable<CADMetadata>> GetMetadataByDateAsync(CADApplication application, bool includeMinorVersion = false, string afterChangeDate = null, string languageCode = "nl");

        Task<IEnumerable<CADMetadata>> GetMetadataCurrentAsync(IEnumerable<CADMetadataCriteria> metadataCriteria);

        Task<IList<CADProduct>> GetProductValuesAsync(ProductIdFilter productIdFilter);

        Task<Dictionary<Guid, string>> GetStandardsAsync();

        Task<Dictionary<string, string>> GetIXDELIOInfoAsync();

        /// <summary>
        /// The same blob can be fetched as raw text with GetValidationBlobAsStringAsync or
        /// deserialized into any type T here.
        /// </summary>
        Task<T> GetValidationBlobAsObjectAsync<T>(string blobId);

        Task<string> GetValidationBlobAsStringAsync(string blobId);

        /// <summary>
        /// ticketNumber is optional and passed as null when omitted.
        /// </summary>
        Task<IEnumerable<CADValidationRequest>> GetValidationRequestsAsync(string projectId, string ticketNumber = null);

        Task<IEnumerable<CADValidationRequest>> GetValidationRequestsByIdAndNameAsync(string projectId, string projectName, string ticketNumber = null);

        /// <summary>
        /// Initialize and IsContentManagementAuthorized are the only synchronous members of this
        /// contract.
        /// </summary>
        void Initialize();

        bool IsContentManagementAuthorized();

        /// <summary>
        /// Takes the content as a stream together with its metadata and returns a Guid.
        /// </summary>
        Task<Guid> PublishContentAsync(Stream stream, IEnumerable<CADMetadata> fileMetadata);

        Task ReleaseContentAsync(CADApplication application, ETIM etim, string comments, string type, string languageCode = "nl");

        Task SetBIMReadyInformationAsync(Dictionary<string, bool> bimReadyInformation);

        Task StartValidationAsync(string projectId, string ticketNumber);

        Task<string> UploadCADFilterResultAsync(CADFilterResult cadFilterResult);

        Task<Guid> UploadValidationFileAsync(string jsonContent);

        #endregion
    }
}
