/*
 * Describes a health counselling session: its number, type, date, duration, faculty and doctor,
 * the employee or number of employees involved, a counselling date range, and creator and updater
 * ids.
 */
using System;

namespace  LordeFen.Core.Business.Support.OtherBE
{
	public class HealthCounselling
	{
		public long EmployeeId { get; set; }
		public long Id { get; set; }
		public long DoctorEmployeeId { get; set; }
		public long CreatedUserId { get; set; }
		public long UpdatedUserId { get; set; }
		public long HealthCounsellingEmployeeId { get; set; }
		public string EmployeeCode { get; set; } = null!;
		public string EmployeeName { get; set; } = null!;
		public string HealthCounsellingNumber { get; set; } = null!;
		public string? Remark { get; set; } = null!;
		public string Faculty { get; set; } = null!;
		public DateTime CounsellingDate { get; set; }
		public DateTime CounsellingFromDate { get; set; }
		public DateTime CounsellingToDate { get; set; }
		public int NoOfEmployee { get; set; }
		public int StoreLocationId { get; set; }
		public int HealthCounsellingTypeId { get; set; }
		public string HealthCounsellingType { get; set; } = null!;
		public int OrgId { get; set; }
		/// <summary>
		/// EmployeeTypeId is a string, not a number like the other Id fields, so its content is not
		/// checked here.
		/// </summary>
		public string EmployeeTypeId { get; set; } = null!;
		public bool IsDelete { get; set; }
		public decimal Duration { set; get; }
	}
}
