/*
 * Holds one stock item issued as part of a group item at a store location, with its default
 * quantity and unit, a user id and the stock batch it draws from.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class GroupItemIssue
    {
        public long Id { get; set; }
        public int OrgId { get; set; }
        public int LocationId { get; set; }
        public int StoreLocationId { get; set; }
        public long GroupItemId { get; set; }
        public int StockItemId { get; set; }
        public decimal DefaultQty { get; set; }
        public string DefaultUOM { get; set; }
        public long UserId { get; set; }
        public int StockBatchId { get; set; }
    }
}
