/*
 * Holds one history entry for a sick leave request, linked by SickLeaveReqId, with the action, the
 * status text, the from/to range, a remark, the employee and user name, and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class SickLeaveRequestLog
    {
        public SickLeaveRequestLog() { }
        public int Id { get; set; }
        public int SickLeaveReqId { get; set; }
        public int ActionId { get; set; }
        /// <summary>
        /// SourceType is an int here but a short in SickLeaveRequest.
        /// </summary>
        public int SourceType { get; set; }
        public string? StatusAction { get; set; }
        public DateTime ActionDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string? Remark { get; set; }
        public Int64 EmployeeId { get; set; }
        public string? UserName { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
