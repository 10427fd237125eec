/*
 * Flat shape for one provider appointment as shown or sent onward, with appointment, employee,
 * package, location, file and status data together.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderAppointmentDTO
    {
        public Int64 ProviderAppointmentId { get; set; }
        public string AppointmentNumber { get; set; }
        public DateTime AppointmentDate { get; set; }
        public string PreferredTime { get; set; }
        public Int32 StatusId { get; set; }
        public Int64 UpdatedUserId { get; set; }
        /// <summary>
        /// ProviderId and SetupId are Int32 here, while ProviderAppointment uses Int64 for
        /// ProviderId, so copying a value larger than Int32.MaxValue would need a narrowing
        /// conversion.
        /// </summary>
        public Int32 ProviderId { get; set; }
        public string HospitalName { get; set; }
        public Int32 SetupId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string CompanyEmail { get; set; }
        public string MobileNumber { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// Age is a string here but an Int32 in ManageAppointmentProvider.
        /// </summary>
        public string Age { get; set; }
        public string Gender { get; set; }
        public string HealthPackageTitle { get; set; }
        public string HealthPackageDesc { get; set; }
        public string Location { get; set; }
        public string HrLocation { get; set; }
        public string SubLocation { get; set; }
        public string BusinessName { get; set; }
        public string Company { get; set; }
        /// <summary>
        /// Type, AssignStatusId and PageLimit are plain ints with no range checks and default to
        /// zero.
        /// </summary>
        public Int32 Type { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public Int64 EmployeeId { get; set; }
        public string RejectReason { get; set; }
        public string DocumentReuploadRemark { get; set; }
        public Int32 AssignStatusId { get; set; }
        public Int32 PageLimit { get; set; }
		public string ExaminationType { get; set; }
	}
}
