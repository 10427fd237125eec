/*
 * Defines value types for patient search: criteria that select by patient type and PId, and a
 * result entry pairing field names with an untyped value.
 */
using System.Web;

namespace LordeFen.Core.Application.SearchBE
{
    public struct PatientSearchCriteria
    {
        public PatientType PatientType { get; set; }
        public string PId { get; set; }
    }

    public struct PatientSearchResult
    {       
        public string ResultFieldName { get; set; }        
        public string FieldName { get; set; }
        public object Value { get; set; }
    }
}
