namespace LordeFen.Core.Business.MaterialManagementBE
{
    /// <summary>
    /// A stock status row offered on a stock issue request.
    /// </summary>
    public class StockStatusForStockIssueRequest : StockStatus
    {
    }

    /// <summary>
    /// The store location, item groups and requesting location whose stock is listed.
    /// </summary>
    public class StockStatusForStockIssueRequestSearch
    {
        public int LocationId { get; set; }
        public int StorelocationId { get; set; }
        public int MainGroupId { get; set; }
        public int SubGroupId { get; set; }
        public short OtherLocationSourceTypeId { get; set; }
        public int OtherLocationSourceId { get; set; }
        public long UserId { get; set; }
        public int OrgId { get; set; }
    }
}
