/*
 * Defines value types for a financial document search: criteria that pick a document by type,
 * number and id, and a result entry pairing field names with an untyped value.
 */
using System.Web;

namespace LordeFen.Core.Application.SearchBE
{
    public struct FinancialDocumentSearchCriteria
    {
        public FinancialDocumentType DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentId { get; set; }
    }

    public struct FinancialDocumentSearchResult
    {
        public string ResultFieldName { get; set; }
        public string FieldName { get; set; }
        public object Value { get; set; }
    }
}
