/*
 * Holds one history entry for an accommodation: the action taken, the type and status as text, the
 * action and expiry dates, a remark, the responsible id and user name, and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class AccommodationLog
    {
        public AccommodationLog() { }
        public int Id { get; set; }
        public int AccommodationId { get; set; }
        public string AccommodationType { get; set; }
        public int ActionId { get; set; }
        public string AccommodationStatus { get; set; }
        public DateTime ActionDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// ResponsibleId is an int here but an Int64 in Accommodation, so copying a value across
        /// needs a cast that holds only values up to int.MaxValue.
        /// </summary>
        public int ResponsibleId { get; set; }
        public string UserName { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
