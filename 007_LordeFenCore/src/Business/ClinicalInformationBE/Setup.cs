/*
 * Holds one examination setup row as a flat data object. It covers organisation, type, department
 * and participant filters; date, age and grade ranges; round numbers; appointment and employee
 * details; criteria and target group names; due and last examination values; and company hierarchy
 * ids. The class stores values and checks none of them, so a range such as AgeFrom to AgeTo or
 * GradeFrom to GradeTo can be inverted unless callers check it. It also declares
 * OtherStockOPDSetup as a const, which is copied into calling code at compile time, so a changed
 * value reaches other assemblies only after they are rebuilt.
 */
using System;
namespace LordeFen.Core.Business.ClinicalInformationBE
{
	public class Setup
	{
		public int OrgId { get; set; }
		public int Year { get; set; }
		public long Id { get; set; }
		public int StoreLocationId { get; set; }
		public string Title { get; set; }
		public int SubTypeId { get; set; }
		public int MainTypeId { get; set; }
		public int OrganizationDepartmentId { get; set; }
		/// <summary>
		/// Both dates are non-nullable and read DateTime.MinValue when unset, and nothing here
		/// requires FromDate to be no later than ToDate.
		/// </summary>
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public int RoundNumber { get; set; }
		public int GenderId { get; set; }
		/// <summary>
		/// ParticipantTypeID and ParticipantTypeId further down are distinct properties that differ
		/// only in case; the same holds for Isclose and IsClosed.
		/// </summary>
		public int ParticipantTypeID { get; set; }
		public int SetupGroupId { get; set; }
		public string SetupGroupName { get; set; }
		public string Remark { get; set; }

		public bool IsObsolete { get; set; }
		public long CreatedUserId { get; set; }
		public long UpdatedUserId { get; set; }
		public DateTime CreatedDateTime { get; set; }

		public string MainTypeName { get; set; }
		public string SubTypeName { get; set; }
		public string ParticipantTypeName { get; set; }
		public string GenderTypeName { get; set; }
		public string DepartmantTypeName { get; set; }
		public int AgeFrom { get; set; }
		public int AgeTo { get; set; }
		public bool Isclose { get; set; }

		/// <summary>
		/// DueDate is a string, separate from the DateTime DueExamination below, and the class
		/// keeps no link between them.
		/// </summary>
		public string DueDate { get; set; }

		public bool Selected { get; set; }
		public string Code { get; set; }
        public bool IsTargetGroupRestrictInHR { get; set; }
        public int NextRoundNumber { get; set; }
		public int AppointmentId { get; set; }
		public string EmployeeCode { get; set; }
		public string EmployeeName { get; set; }
		public string AppointmentNumber { get; set; }
		public DateTime? AppointmentDate { get; set; }
		public string FromTime { get; set; }
		public string ToTime { get; set; }
		public long PatientSourceTypeId { get; set; }
		public int LocationId { get; set; }

		public long SetupDepartmentId { get; set; }
		public long SetupEmployeeId { get; set; }
		public int SetupId { get; set; }
		public long EmployeeId { get; set; }
		public long DoctorEmployeeId { get; set; }
		/// <summary>
		/// NoOfMail and NoOfPrint are nullable, so null stays distinct from a count of 0.
		/// </summary>
		public int? NoOfMail { get; set; }
		public int? NoOfPrint { get; set; }
		public int GradeFrom { get; set; }
		public int GradeTo { get; set; }
		public int? ProcessTypeId { get; set; }
		public int TargetGroupId { get; set; }
		public int CriteriaGroupId { get; set; }
		public string CriteriaGroupName { get; set; }
		public bool IsActive { get; set; }
		public string DepartmentName { get; set; }
		public bool IsDuplicate { get; set; }
		public string TargetGroupName { get; set; }

		public string Age { get; set; }
		public string LastExaminationDate { get; set; }
		public int Freqency { get; set; }
		public int DueInMonth { get; set; }
		public int Status { get; set; }
		public DateTime LastExamination { get; set; }
		public DateTime DueExamination { get; set; }
		public string SetupCode { get; set; }
		public string SetupName { get; set; }
        /// <summary>
        /// Nullable, unlike FromDate and ToDate, so a missing planned date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? PlannedExaminationDate { get; set; }
        public bool IsPublish { get; set; }
        public int SetupGroupTypeId { get; set; }
        public long Businessid { get; set; }
        public long Verticalid { get; set; }
        public long CompanyGroupid { get; set; }
        public long Companyid { get; set; }

        public bool IsProviderHealthCheckup { get; set; }
        // Result column names that ExaminationSetupDB maps onto the properties above.
        public string SetupGroup { get; set; }
        public bool IsPublishSetup { get; set; }
        public int ParticipantTypeId { get; set; }
        public string ParticipantName { get; set; }
        public bool IsClosed { get; set; }
        public int Uid { get; set; }
        /// <summary>
        /// Setup and main type of the OPD visit that an other-stock issue records (OPD is main type 8).
        /// </summary>
        public const int OtherStockOPDSetup = 8;
    }
}
