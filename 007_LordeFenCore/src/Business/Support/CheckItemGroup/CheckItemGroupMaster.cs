/*
 * Holds one check item group record as a plain settable property bag: code, title, OrderIndex,
 * obsolete flag, and the org, user, location and date-range values stored with it.
 */
using System;

namespace LordeFen.Core.Business.Support.CheckItemGroup
{
    public class CheckItemGroupMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int OrderIndex { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public long UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int LocationId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
