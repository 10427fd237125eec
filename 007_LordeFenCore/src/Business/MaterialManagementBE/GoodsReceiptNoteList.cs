/*
 * Holds two small records: the invoiced and draft-invoiced quantities for one goods receipt detail
 * line, and the time a stock item's LPP was last updated.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class GRNInvoiceQuantity
    {
        public int GRNDetailId { get; set; }
        public Decimal InvoiceQuantity { get; set; }

        public Decimal DraftInvoiceQuantity { get; set; }

        public Boolean IsSumDraftInvoiceQuantity { get; set; }

    }

    public class GRNItemLPPDetail
    {
        public int StockItemId { get; set; }

        public DateTime LPPUpdatedDateTime { get; set; }

    }
}
