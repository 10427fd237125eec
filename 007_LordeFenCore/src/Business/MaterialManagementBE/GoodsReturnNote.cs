/*
 * Heads a goods return. It holds the number, date, remarks and creator, the GoodsReceiptNote it is
 * made against, and the store location. Return lines and batch details each appear twice, as typed
 * lists and as XML strings. Nothing in the class keeps the two forms in step.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class GoodsReturnNote
    {
        public int GoodsReturnNoteId { get; set; }
        public string GoodsReturnNoteNumber { get; set; }
        public DateTime ReturnDate { get; set; }
        public string Remarks { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public GoodsReceiptNote GoodsReceiptNoteData { get; set; }
        public List<GoodsReturnNoteDetails> GoodsReturnNoteDetailsDataList { get; set; }
        public List<GoodsReceiptDetails> GoodsReceiptNoteDetailsDataList { get; set; }
        public string GoodsReturnNoteDetailsXml { get; set; }
        public List<BatchUpdationDetails> BatchDetailsDataList { get; set; }
        public string BatchDetailsXml { get; set; }
        public int FPSReturnValue { get; set; }

        public int StoreLocationId { get; set; }
    }
}
