/*
 * Row for the medical team's review of a provider appointment. Its status, employee, provider,
 * file and audit fields have the same names and types as those in AHCCounsellingMaster. Values
 * default to zero, null, false or DateTime.MinValue, and nothing here validates them.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class MedicalTeamReview
    {
        public Int64 Id { get; set; }
        /// <summary>
        /// Int64 key of the appointment under review; it is a separate field from the record's own
        /// Id.
        /// </summary>
        public Int64 ProviderAppointmentId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public Int32 StatusTypeId { get; set; }
        public Int32 StatusId { get; set; }
        public string Status { get; set; }
        public string RejectReason { get; set; }
        public string FileName { get; set; }
        public string MobileNumber { get; set; }
        public string Department { get; set; }
        public string CompanyEmail { get; set; }
        public Int64 RoundGroupId { get; set; }
        public Int16 OrgId { get; set; }
        public bool IsChecked { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsExcelUploaded { get; set; }
        public string strXML { get; set; }
        public Int64 ProviderId { get; set; }
        public string ProviderName { get; set; }
        public Int32 configId { get; set; }
        public string AppointmentNumber { get; set; }
        public DateTime AppointmentDate { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDate { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
		/// <summary>
		/// The organisational ids, including StoreLocationId, are strings, so they may hold text
		/// that does not parse as a number.
		/// </summary>
		public string SectorId { get; set; }
		public string VerticalId { get; set; }
		public string CompanyGroupId { get; set; }
		public string CompanyId { get; set; }
		public string GradeId { get; set; }
		public string FunctionId { get; set; }
		public string StoreLocationId { get; set; }

    }
}
