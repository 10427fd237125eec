/*
 * Holds one event with its source, title, date range and remark, flags for common-to-all, holiday
 * and enrollment, and its creator and creation time. IsEnable, IsEnrollmentList and IsMyEventList
 * are extra plain flags alongside the event data.
 */
using System;

namespace LordeFen.Core.Business.ActivityBE
{
    #region Namespaces
    #endregion

    public class Event
    {
        /// <summary>
        /// Id is a long here while EventScheduleId is an int; the two are separate values.
        /// </summary>
        public long Id { get; set; }
        public string Remark { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string SourceType { get; set; }
        public string SourceCode { get; set; }
        public string SourceName { get; set; }
        public string ClassDept { get; set; }
        public int EventScheduleId { get; set; }
        public string Title { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string EventRemark { get; set; }
        public bool IsCommonForAll { get; set; }
        public bool IsHoliday { get; set; }
        public bool IsEnrollment { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public bool IsEnable { get; set; }
        public bool IsEnrollmentList { get; set; }
        public bool IsMyEventList { get; set; }
    }
}
