/*
 * Record of one feedback rating given against a provider. It also has display fields for names and
 * titles, and a FromDate/ToDate pair for querying by date range.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class EmployeeFeedback
    {
        public int Id { get; set; }
        public Int64 ProviderId { get; set; }
        public int FeedbackId { get; set; }
        public Int16 PatientSourceTypeId { get; set; }
        public Int64 PatientSourceId { get; set; }
        public Int16 Rating { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int OrgId { get; set; }

        /// <summary>
        /// The name and title strings and the date range are extra to the stored rating fields.
        /// FromDate and ToDate are non-nullable, so an unset range reads as DateTime.MinValue.
        /// </summary>
        public string EmployeeName { get; set; }
        public string ProviderName { get; set; }
        public string FeedbackTitle { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
