/*
 * Time-slot setup, and a list wrapper that returns slots together with a status code, message and
 * result value.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class TimeSlot
    {
        public long Id { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public int MainTypeId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public Int64 CreatedUserId { get; set; }

        public Int64 UpdatedUserId { get; set; }

        public int Interval { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public string TimeSlotDate { get; set; }
        public string TimeSlotSetup { get; set; }

        /// <summary>
        /// IsObsolete is a string here, unlike the bool flags on other types, so its values are
        /// whatever text callers use.
        /// </summary>
        public string IsObsolete { get; set; }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public bool IsNotAvailable { get; set; }
        public long ShiftRoasterId { get; set; }
    }

    public class TimeSlotList
    {
        /// <summary>
        /// Starts TimeSlotOut as an empty list so slots can be added at once. It is null only if it
        /// is later set to null.
        /// </summary>
        public TimeSlotList()
        {
            TimeSlotOut = new List<TimeSlot>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public long StatusResult { get; set; }
        public List<TimeSlot> TimeSlotOut { get; set; }
    }
}
