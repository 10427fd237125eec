/*
 * Tracks a bulk processing run for an examination type, setup group, setup and location. It holds
 * the run's date, a Byte status, several per-stage Int32 values and an InProgress flag.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE.ExaminationBE
{
    public class BulkOperationProcessDetail
    {
        public Int32 Id { get; set; }
        public Int32 ExaminationTypeId { get; set; }
        public Int32 SetupGroupId { get; set; }
        public Int32 SetupId { get; set; }
        public Int32 StoreLocationId { get; set; }
        public DateTime ProcessedDate { get; set; }
        /// <summary>
        /// A Byte, so the status code ranges from 0 to 255.
        /// </summary>
        public Byte ProcessedStatus { get; set; }
        /// <summary>
        /// Set to false explicitly, matching the bool default.
        /// </summary>
        public Boolean IsObsolete { get; set; } = false;
        public Int32 OrgId { get; set; }
        public Int32 GenerateAll { get; set; }
        public Int32 HistoryUpdate { get; set; }
        public Int32 TrackerUpdate { get; set; }
        public Int32 HealthIndexUpdate { get; set; }
        public Int32 Completed { get; set; }
        public Int32 Published { get; set; }
        public Int32 LocationId { get; set; }
        public bool InProgress { get; set; }
    }
}
