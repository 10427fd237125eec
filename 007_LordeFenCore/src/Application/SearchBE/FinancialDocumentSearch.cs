/*
 * Holds the filters, paging values and result fields of a financial document search. These cover
 * the document number, id, date, type and amounts, the dependent document, currency, deposit type
 * and draft or decline flags. It also holds a date range as DateTime and string with an
 * IsSearchedByDate switch.
 */
using System;

namespace LordeFen.Core.Application.SearchBE
{
    public class FinancialDocumentSearch
    {
        public string DocumentId { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime DocumentDate { get; set; }
        public string CorporateName { get; set; }
        public string DependentDocumentNo { get; set; }
        public DateTime DependentDocumentDate { get; set; }
        public decimal DocumentAmount { get; set; }
        public decimal OutstandingAmount { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// DocumentType here is a string and FinancialDocumentType an int, while
        /// FinancialDocumentSearchCriteria uses the FinancialDocumentType type; convert between
        /// them when moving data.
        /// </summary>
        public string DocumentType { get; set; }
        public string DocumentFor { get; set; }
        public string CurrencyName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string FromDateString { get; set; }
        public string ToDateString { get; set; }
        public bool IsSearchedByDate { get; set; }
        public int FinancialDocumentType { get; set; }
        public string DepositType { get; set; }
        public bool IsDraft { get; set; }
        public bool IsDecline { get; set; }
        public bool IsAllDraft { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }
    }
}
