/*
 * Holds one store location record: its ids, org and location, title, code, flags, audit times and
 * a from and to time.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StoreLocation
    {
        public long UserId { get; set; }
        public long CreatedUserId { get; set; }
        public  int OrgId { get; set ; }
        /// <summary>
        /// StoreLocationId and LocationId are separate ids, and OrgName and LocationName are stored
        /// beside them, not looked up.
        /// </summary>
        public int StoreLocationId { get; set; }
        public int LocationId { get; set; }
        public string Title { get; set; }
        public string OrgName { get; set; }
        public string LocationName { get; set; }
        public string Code { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsActiveHealth { get; set; }
        public bool IsOPDSetup { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// FromTime and ToTime are full DateTime values; this class does not check that FromTime
        /// comes before ToTime.
        /// </summary>
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
    }
}
