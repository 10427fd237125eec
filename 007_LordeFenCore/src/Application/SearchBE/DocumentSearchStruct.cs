/*
 * Defines two small value types for document search: criteria that pick one document, and a result
 * entry that pairs field names with an untyped value.
 */
using System.Web;

namespace LordeFen.Core.Application.SearchBE
{
    public struct DocumentSearchCriteria
    {
        public DocumentType DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentId { get; set; }
    }

    public struct DocumentSearchResult
    {
        public string ResultFieldName { get; set; }
        public string FieldName { get; set; }
        public object Value { get; set; }
    }
}
