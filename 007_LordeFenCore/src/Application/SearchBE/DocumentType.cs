/*
 * Enumerates billing, note, collection, voucher, invoice and fixed-asset document kinds as a
 * zero-based enum in declaration order.
 */
namespace LordeFen.Core.Application.SearchBE;

public enum DocumentType
{
    /// <summary>
    /// No member has an explicit value, so inserting or reordering members renumbers every later
    /// one and changes any integer already stored or passed around.
    /// </summary>
    Billing,            // 0
    DebitNote,          // 1
    CreditNote,         // 2
    Collection,         // 3
    Refund,             // 4
    POS,                // 5
    SHK,                // 6
    JournalVoucherDraft, // 7
    JournalVoucherPosted, // 8
    PaymentVoucherDraft, // 9
    PaymentVoucherPosted, // 10
    Deposit,            // 11
    ReceiptVoucher,     // 12
    ItemInvoice,        // 13
    ServiceInvoice,     // 14
    DebitNoteService,   // 15
    DebitNoteItem,      // 16
    CreditNoteItem,     // 17
    GoodsReceiptNote,   // 18
    CreditNoteService,  // 19
    FixedAssetInvoice,  // 20
    FixedAssetDebitNote, // 21
    FixedAssetStock,    // 22
    FixedAsseCreditNote, // 23
    FixedAssetServices, // 24
    FixedAssetWriteOff, // 25
    FixedAssetTransfer, // 26
    CorporateInvoice    // 27
}
