/*
 * A row shape for listing wellness consultations and the filter used to search them. The filter
 * extends DataTableSearchModel and also nests a DataTableAjaxPostModel. Two of its date properties
 * are renamed for System.Text.Json.
 */
using System;
using System.Text.Json.Serialization;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class ViewWellnessConsultation
    {
        public long Id { get; set; }
        /// <summary>
        /// null! sets these non-nullable strings to null while hiding compiler warnings, so they
        /// still read null until assigned.
        /// </summary>
        public string ConsultationNumber { get; set; } = null!;
        public DateTime ConsultationDate { get; set; }
        public string ConsultationDateStr { get; set; } = null!;
        public string ProgramName { get; set; }
        public int CauseId { get; set; }
        public string? CauseName { get; set; }
        public string RoundNumber { get; set; }
        public string Setup { get; set; }
        public string ParticipantCode { get; set; }
        public string ParticipantName { get; set; }
        public string Status { get; set; } = null!;
        public string StoreLocation { get; set; } = null!;
        public string CreatedUserName { get; set; }
        public string DoctorName { get; set; } = null!;
        public string Department { get; set; } = null!;
        /// <summary>
        /// Relation and EmployeeTypeName are nullable yet also given null!, which has the same
        /// effect as leaving them null.
        /// </summary>
        public string? Relation { get; set; } = null!;
        public string? EmployeeTypeName { get; set; } = null!;
        public long RecordCount { get; set; }
    }

    public class WellnessConsultationSearch : DataTableSearchModel
    {
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public string ParticipantCode { get; set; }
        public string ParticipantName { get; set; }
        public string DoctorName { get; set; }
        public long DoctorId { get; set; }
        public int StatusId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// System.Text.Json reads and writes these as FromDate1 and ToDate1, while Newtonsoft.Json
        /// ignores this attribute and keeps FromDate and ToDate.
        /// </summary>
        [JsonPropertyName("FromDate1")]
        public DateTime FromDate { get; set; }
        [JsonPropertyName("ToDate1")]
        public DateTime ToDate { get; set; }
        /// <summary>
        /// CauseId is nullable, so an absent cause filter stays null rather than 0.
        /// </summary>
        public int? CauseId { get; set; }
        public int EmployeeTypeId { get; set; }
        public string ConsultationNumber { get; set; }
        public long EmployeeId { get; set; }
        public int ProgramId { get; set; }
        public DataTableAjaxPostModel AjaxPostModel { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public string? EmailAddress { get; set; }
        public string? MobileNumber { get; set; }
    }

}
