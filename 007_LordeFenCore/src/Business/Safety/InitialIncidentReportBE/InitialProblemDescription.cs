/*
 * Problem description for an incident (what, when, where, who and cause) with a file name, a type
 * id and the uploaded documents. The string fields are marked nullable.
 */
using Microsoft.AspNetCore.Http;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class InitialProblemDescription
    {
        public long ProblemDescriptionId { get; set; }
        public int TypeId { get; set; }
        public string? FileName { get; set; }
        public long Id { get; set; }
        public int IncidentId { get; set; }
        public string? ProblemDescription { get; set; }
        public string? IncidentTime { get; set; }
        public string? IncidentLocation { get; set; }
        public string? Who { get; set; }
        public string? ProblemCause { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Typed dynamic, so its shape is set only at run time and member access is not checked by
        /// the compiler.
        /// </summary>
        public dynamic? ListOfUploadedDocuments { get; set; }
    }
}
