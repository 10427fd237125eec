/*
 * Lists document-number fields for journal, payment, deposit, receipt, purchase and fixed-asset
 * documents, with no explicit values, so members number from zero.
 */
namespace LordeFen.Core.Application.SearchBE;

public enum FinancialDocumentType
{
    /// <summary>
    /// Its 26 members run from 0 to 25 in declaration order, and inserting or reordering members
    /// changes every number after that point.
    /// </summary>
    JVDraftJournalNo,
    JVPostedJournalNo,
    PVDraftPaymentVoucherNo,
    PVPostedPaymentVoucherNo,
    DepositDocumentNo,
    AccountReceiptDocumentNo,
    ItemPurchaseInvoiceInvoiceNo,
    ServicePurchaseInvoiceInvoiceNo,
    ServicePurchaseDebitNotePurchaseDNNo,
    ServicePurchaseDebitNotePostedInvoiceNo,
    ItemPurchaseCreditNotePurchaseCNNo,
    ItemPurchaseCreditNotePostedInvoiceNo,
    ServicePurchaseCreditNotePurchaseCNNo,
    ServicePurchaseCreditNotePostedInvoiceNo,
    FAPurchaseInvoiceInvoiceNo,
    FAPurchaseInvoiceFANo,
    FAPurchaseDebitNotePurchaseDNNo,
    FAPurchaseDebitNoteFANo,
    FAPurchaseDebitNotePostedInvoiceNo,
    FAPurchaseCreditNotePurchaseCNNo,
    FAPurchaseCreditNoteFANo,
    FAPurchaseCreditNotePostedInvoiceNo,
    FAPurchaseWriteOffDocumentNo,
    FAPurchaseWriteOffFANo,
    FAPurchaseTransferNo,
    CorporateInvoiceNo
}
