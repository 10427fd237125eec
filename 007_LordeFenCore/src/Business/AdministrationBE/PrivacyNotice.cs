/*
 * Defines privacy-related records: a privacy notice with version and effective date, a request
 * update, a user's consent and its log form, and a report format group master. All are plain
 * holders. UserPrivacyConsentLog adds nothing to UserPrivacyConsent, so every log entry is also
 * usable as a consent.
 */
using System;
namespace LordeFen.Core.Business.AdministrationBE
{
    #region Namespaces

    #endregion

    public class PrivacyNotice
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        public string? Title { get; set; }
        public string? Detail { get; set; }
        public decimal? Version { get; set; }
        /// <summary>
        /// EffectiveDate is nullable, but it is set to DateTime.Now (local time) when the object is
        /// built, so a new notice carries a date unless it is cleared to null.
        /// </summary>
        public DateTime? EffectiveDate { get; set; } = DateTime.Now;
        public long UserId { get; set; }
        /// <summary>
        /// The formatted and user-name strings start as empty rather than null, so they can be read
        /// without a null check.
        /// </summary>
        public string EffectiveDateFormatted { get; set; } = string.Empty;

        public string CreatedBy { get; set; } = string.Empty;
        public string CreatedDateFormatted { get; set; } = string.Empty;
        public string UpdatedBy { get; set; } = string.Empty;
    }

    public class UpdatePrivacyRequest
    {
        public int Id { get; set; }
        public short RequestTypeId { get; set; }
        public string? ResponseRemark { get; set; }
        public short RequestStatusId { get; set; }
        public long UserId { get; set; }
        public short UserTypeId { get; set; }
    }

    public class UserPrivacyConsent
    {
        public decimal ConsentVersion { get; set; }
        public string ConsentDetail { get; set; }
        public int PrivacyConsentId { get; set; }
        public bool IsActive { get; set; }
        public int OrgId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public long UserId { get; set; }
        public string ConfirmationDateTimeString { get; set; }

        /// <summary>
        /// ConsentName starts empty, while ConsentDetail and ConfirmationDateTimeString start null.
        /// </summary>
        public string ConsentName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Adds no members; it is a separate type with the same shape as UserPrivacyConsent.
    /// </summary>
    public class UserPrivacyConsentLog : UserPrivacyConsent
    {
    }

    public class ReportFormatGroupMaster
    {
        public string Organization { get; set; }

        public short ReportFormatGroupId { get; set; }

        public short ReportId { get; set; }
        public string? ReportName { get; set; }

        public int OrgId { get; set; }
        public bool IsObsolete { get; set; }

        public string? StrXmlDoc { get; set; }
        public long SourceId { get; set; }

        public int SourceTypeId { get; set; }

        public int LocationId { get; set; }
        public string? Location { get; set; }

        public int StoreLocationId { get; set; }
        public string? StoreLocation { get; set; }
    }
}
