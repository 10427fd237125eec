/*
 * Records how many units of one item a point-of-sale drug line took from one batch at one store
 * location, with its goods receipt batch id.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PointOfSaleDrugBatchDetail
    {
        public int Id { get; set; }
        public int PointOfSaleDrugDetailId { get; set; }
        public int BatchId { get; set; }
        public int StoreLocationId { get; set; }
        public int GoodsReceiptNoteBatchId { get; set; }
        public int Quantity { get; set; }
        public int ItemId { get; set; }
    }
}
