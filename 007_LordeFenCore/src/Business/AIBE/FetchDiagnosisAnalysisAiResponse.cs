/*
 * Carries one stored diagnosis-analysis result for display: the requesting employee, the raw
 * request and response text, the HTML source, and five id and name pairs for the examination
 * context. Each id starts at zero and each name starts empty, so rows without that context still
 * bind without nulls. RequestDate is a string, so its format depends on whoever fills it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AIBE
{
    public class FetchDiagnosisAnalysisAiResponse
    {
        public int Id { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Request { get; set; }
        public string RequestDate { get; set; }
        public string Response { get; set; }
        public string HtmlSource { get; set; }
        public int ExaminationTypeId { get; set; } = 0;
        public string ExaminationType { get; set; } = string.Empty;
        public int RoundGroupId { get; set; } = 0;
        public string RoundGroup { get; set; } = string.Empty;
        public int SubLocId { get; set; } = 0;
        public string SubLocation { get; set; } = string.Empty;
        public int RoundId { get; set; } = 0;
        public string Round { get; set; } = string.Empty;
        public int TypeId { get; set; } = 0;
        public string Type { get; set; } = string.Empty;

    }
}
