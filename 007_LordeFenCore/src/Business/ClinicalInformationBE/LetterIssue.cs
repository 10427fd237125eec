/*
 * Holds the data for issuing a letter or certificate to an employee: the doctor, the issue and
 * validity dates, the letter setup, six numbered parameters and values, a reprint count, and alert
 * text with the user and time.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class LetterIssue
    {
        public long CreatedUserId { get; set; }
        public long DoctorEmployeeId { get; set; }
        public string DoctorName { get; set; }
        public string EmployeeCode { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public int Id { get; set; }
        public long IssueId { get; set; }
        /// <summary>
        /// These dates are not nullable, so any left unset hold DateTime.MinValue.
        /// </summary>
        public DateTime IssueDate { get; set; }
        public DateTime IssueFromDate { get; set; }
        public DateTime IssueToDate { get; set; }
        public string LetterName { get; set; }
        public string CertificateName { get; set; }
        public string ExaminationType { get; set; }
        public DateTime ResumeDutyFrom { get; set; }
        public int LetterSetupId { get; set; }
        public long SourceId { get; set; }
        /// <summary>
        /// C# names are case-sensitive, so orgId and OrgId, id and Id, and letterSetupId and
        /// LetterSetupId are separate properties, and setting one leaves its pair unchanged.
        /// </summary>
        public int orgId { get; set; }
        public int id { get; set; }
        public int OrgId { get; set; }
        public string Parameter1 { get; set; }
        public string Parameter2 { get; set; }
        public string Parameter3 { get; set; }
        public string Parameter4 { get; set; }
        public string Parameter5 { get; set; }
        public string Parameter6 { get; set; }
        public int ReprintNumber { get; set; }
        public int StoreLocationId { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int letterSetupId { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }
        public string Value4 { get; set; }
        public string Value5 { get; set; }
        public string Value6 { get; set; }
        public string Source { get; set; }
        public string EventName { get; set; }
        public string SourceEvent { get; set; }
        public string AlertSubject { get; set; }
        public string AlertMessage { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// CreatedDateTime is kept as a string, so its format is whatever the caller put in.
        /// </summary>
        public string CreatedDateTime { get; set; }

        /// <summary>
        /// This is a nested drop-down entry whose EmployeeId is a string, unlike the long
        /// EmployeeId of the outer class.
        /// </summary>
        public class DDlDocterDropDownList
        {
            public string EmployeeId { get; set; }
            public string Name { get; set; }
        }
    }
}
