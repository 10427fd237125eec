/*
 * Holds one scheduled event: its source, title, date range and remark, flags for common-to-all,
 * holiday and enrollment, its creator, an obsolete flag and an image path.
 */
using System;

namespace LordeFen.Core.Business.ActivityBE
{
    #region Namespaces
    #endregion

    public class EventSchedule
    {
        /// <summary>
        /// Id and EventScheduleId are both int and independent; nothing here keeps them equal.
        /// </summary>
        public int Id { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string DivDept { get; set; }
        public int EventScheduleId { get; set; }
        public string Title { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string Remark { get; set; }
        public bool IsCommonForAll { get; set; }
        public bool IsHoliday { get; set; }
        public bool IsEnrollment { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public bool IsObsolete { get; set; }
        public string ImagePath { get; set; }
    }
}
