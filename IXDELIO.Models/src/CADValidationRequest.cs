/*
 * Records a validation request: the products to check, project and requester details, blob ids for
 * the selection and the results, the kind of result wanted, a float score and progress through
 * ValidationStatus. ToString lists every property except AccessToken, so the token never appears
 * in that output.
 */
using System;
using System.Collections.Generic;
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class CADValidationRequest
    {
        public string AccessToken { get; set; }

        public IEnumerable<CADProduct> CADProducts { get; set; }

        public string Description { get; set; }

        public string LanguageCode { get; set; }

        public string ProjectId { get; set; }

        public string ProjectName { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset RequestDate reads as DateTime.MinValue.
        /// </summary>
        public DateTime RequestDate { get; set; }

        public string RequestedBy { get; set; }

        public string ResultBlobId { get; set; }

        public ValidationResultType ResultInCAD { get; set; }

        public string SelectionBlobId { get; set; }

        /// <summary>
        /// Defaults to Requested, whose value is 0, until set.
        /// </summary>
        public ValidationStatus Status { get; set; }

        public string TicketNumber { get; set; }

        public string UserFriendlyResultBlobId { get; set; }

        public float ValidationResult { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(CADProducts), CADProducts)
                .AppendProperty(nameof(Description), Description)
                .AppendProperty(nameof(LanguageCode), LanguageCode)
                .AppendProperty(nameof(ProjectId), ProjectId)
                .AppendProperty(nameof(ProjectName), ProjectName)
                .AppendProperty(nameof(RequestDate), RequestDate)
                .AppendProperty(nameof(RequestedBy), RequestedBy)
                .AppendProperty(nameof(ResultBlobId), ResultBlobId)
                .AppendProperty(nameof(ResultInCAD), ResultInCAD)
                .AppendProperty(nameof(SelectionBlobId), SelectionBlobId)
                .AppendProperty(nameof(Status), Status)
                .AppendProperty(nameof(TicketNumber), TicketNumber)
                .AppendProperty(nameof(UserFriendlyResultBlobId), UserFriendlyResultBlobId)
                .AppendProperty(nameof(ValidationResult), ValidationResult)
                .ToString();
        }
    }

    /// <summary>
    /// Implicit values run from None = 0 to VALIDATION = 3, so a new request's ResultInCAD is None.
    /// </summary>
    public enum ValidationResultType
    {
        None,
        Full,
        OnlyDifferences,
        VALIDATION
    }

    /// <summary>
    /// Explicit numbers pin each status to a fixed integer, which is what Json.NET writes for enums
    /// by default unless a string converter is used.
    /// </summary>
    public enum ValidationStatus
    {
        Requested = 0,
        InProgress = 1,
        Succeeded = 2,
        Failed = 3
    }
}
