/*
 * Returns a stored AI suggestion in both raw and parsed forms. RequestJson and ResponseJson hold
 * the text, examinationAiSuggestionResponse holds the typed reply, and DynamicRequestData holds
 * the request as a JToken. The class only stores these values, so the caller must fill the parsed
 * forms from the text.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AIBE
{
    public class FetchExaminationAiSuggestionResponse
    {
        public int Id { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string RequestDate { get; set; }
        public long SourceId { get; set; }
        public string EmployeeCode { get; set; }
        public long SearchBySourceId { get; set; }
        public string EmployeeName { get; set; }
        public string SearchBySourceName { get; set; }
        public string RequestJson { get; set; }
        public string ResponseJson { get; set; }
        public ExaminationAiSuggestionResponse examinationAiSuggestionResponse { get; set; }
        public JToken? DynamicRequestData { get; set; }
    }
}
