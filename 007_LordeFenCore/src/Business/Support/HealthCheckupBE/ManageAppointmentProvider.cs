/*
 * Row describing an employee for appointment-provider management. It combines numeric keys
 * (employee, setup, store location) with string organisational ids.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ManageAppointmentProvider
    {
        public Int64 RoundGroup { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public Int32 Age { get; set; }
        public string Department { get; set; }
        public string TargetGroup { get; set; }
        public string Email { get; set; }

        public Int64 EmployeeId { get; set; }
        public Int64 SetupId { get; set; }
        public Int64 StoreLocationId { get; set; }
		/// <summary>
		/// The organisational ids are strings, unlike the Int64 keys just above.
		/// </summary>
		public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string CompanyId { get; set; }
        public string GradeId { get; set; }
        public string FunctionId { get; set; }
        /// <summary>
        /// StoreLocationIds is a separate string from the Int64 StoreLocationId, so the two can
        /// hold different values at once.
        /// </summary>
        public string StoreLocationIds { get; set; }
		public string Code { get; set; }
	}
}
