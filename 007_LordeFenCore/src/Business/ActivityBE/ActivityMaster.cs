/*
 * Holds one activity record and its audit-log view in a single object. It covers the source the
 * activity belongs to, the activity title, type and date range, and organisation, user, screen and
 * record details for logs. It inherits from DataTableSearchModel, so it can be passed wherever
 * that type is expected.
 */
using System;
namespace LordeFen.Core.Business.ActivityBE
{
    public class ActivityMaster : DataTableSearchModel
    {
        /// <summary>
        /// SourceTypeId is a short and SourceId a long; keep those widths when copying from Event
        /// or EventSchedule, which use the same types.
        /// </summary>
        public short SourceTypeId { get; set; }
        public string? SourceType { get; set; }
        public long SourceId { get; set; }
        public string? SourceCode { get; set; }
        public string? SourceName { get; set; }
        public string? DivDept { get; set; }
        public int ActivityId { get; set; }
        public string? Title { get; set; }
        public int ActivityTypeId { get; set; }
        public string? ActivityType { get; set; }
        /// <summary>
        /// FromDate, ToDate and AuditDate are non-nullable and are DateTime.MinValue when unset.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string? Remark { get; set; }
        public bool IsGroup { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public bool IsDeleted { get; set; }
        public int Index { get; set; }
        public string? OrganizationName { get; set; }
        public string? UserName { get; set; }
        public string? ScreenName { get; set; }
        public DateTime AuditDate { get; set; }
        public string? Activity { get; set; }
        public string? RecordDetail { get; set; }
        public int SubLocationId { get; set; }
        public bool ViewLogs { get; set; }
        public string? OSType { get; set; }
        public string? ScreenDetail { get; set; }

        public string? ScreenDetailhistory { get; set; }
        public string? SubLocationTitle { get; set; }
        public long UserId { get; set; }
    }
}
