/*
 * Holds one fitness certificate: employee, doctor and source identifiers, injury and illness
 * details, and the dates and fit flag that go with them, with no behaviour.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class FitnessCertificate
    {
        public long AccidentLogId { get; set; }
        public string Activity { get; set; }
        public long CreatedUserId { get; set; }
        public long DoctorEmployeeId { get; set; }
        public string DoctorName { get; set; }
        public string EmployeeCode { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public string FatherName { get; set; }
        /// <summary>
        /// Every date here is a non-nullable DateTime, so a date left unset reads as
        /// DateTime.MinValue, not null. IsFit likewise defaults to false.
        /// </summary>
        public DateTime FromDate { get; set; }
        public long Id { get; set; }
        public string IllnessDetail { get; set; }
        public DateTime InjuryDate { get; set; }
        public string InjuryDetail { get; set; }
        public bool IsFit { get; set; }
        public DateTime IssueDate { get; set; }
        public int OrgId { get; set; }
        public string Remark { get; set; }
        public DateTime ResumeDutyFrom { get; set; }
        public DateTime ResumeLightDutyFrom { get; set; }
        public long SourceId { get; set; }
        /// <summary>
        /// SourceTypeId is an int, while SourceId is a long.
        /// </summary>
        public int SourceTypeId { get; set; }
        public int StoreLocationId { get; set; }
        public DateTime SufferingDate { get; set; }
        public DateTime ToDate { get; set; }
        public long UpdatedUserId { get; set; }
        public bool IsFirstTime { get; set; } 
        public bool IsSendMail { get; set; }  
    }
}
