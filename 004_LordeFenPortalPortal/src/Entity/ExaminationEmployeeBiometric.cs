/*
 * Request and response shapes for employee biometric data. They cover loading dropdowns and
 * rounds, reading an employee's signature and thumb impression flags, adding captured data and
 * deleting it. Each In class carries a filter or payload keyed by OrgId. Each Out class returns a
 * StatusCode and StatusMessage with any data. The class named after the file has no members.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class ExaminationEmployeeBiometric
    {
    }

	public class GetDropdownListIn
	{
		public string UserId { get; set; }
		public int OrgId { get; set; }
	}
	/// <summary>
	/// No constructor creates these lists, so both stay null until they are set.
	/// </summary>
	public class GetDropdownListOut
	{
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }
		public List<StoreLocationOut> StoreLocationList { get; set; }
		public List<DropdownList> MainTypeList { get; set; }
	}
	public class DropdownList
	{
		public int Id { get; set; }
		public string Title { get; set; }
	}

	public class GetRoundListIn
	{
		public int OrgId { get; set; }
		public int MainTypeId { get; set; }
		/// <summary>
		/// StoreLocationId is a long here, unlike the int ids in most other shapes.
		/// </summary>
		public long StoreLocationId { get; set; }
	}

	public class GetRoundListOut
	{
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }
		public List<DropdownList> RoundList { get; set; }
	}

	public class GetEmployeeBiometricDetailsIn
	{
		public int OrgId { get; set; }
		public int MainTypeId { get; set; }
		public long StoreLocationId { get; set; }
		public long SetupId { get; set; }
		public string EmployeeCode { get; set; } 
	}

	public class GetEmployeeBiometricDetailsOut
	{
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }
		public GetEmployeeBiometricDetails EmployeeBiometricDetails { get; set; }
	}

	public class GetEmployeeBiometricDetails
	{
		public int Id { get; set; }
		public int OrgId { get; set; }
		public long ExaminationId { get; set; }
		public int SourceTypeId { get; set; }
		public long SourceId { get; set; }
		/// <summary>
		/// These are flags only; this shape carries no signature or thumb impression data.
		/// </summary>
		public bool IsSignature { get; set; }
		public bool IsThumbImpression { get; set; }
		public string EmployeeCode { get; set; }
		public string EmployeeName { get; set; }
		/// <summary>
		/// Nullable, so a missing examination date stays null rather than DateTime.MinValue.
		/// </summary>
		public DateTime? ExaminationDate { get; set; }
	}

	public class AddEmployeeBiometricDetailsIn
	{
		public int Id { get; set; }
		public int OrgId { get; set; }
		public long ExaminationId { get; set; }
		public int SourceTypeId { get; set; }
		public long SourceId { get; set; }
		/// <summary>
		/// The signature and thumb impression travel as strings, each with a matching boolean flag.
		/// </summary>
		public string EmpSignature { get; set; }
		public string EmpThumbImpression { get; set; }
		public bool IsEmpSignature { get; set; }
		public bool IsEmpThumbImpression { get; set; }
	}

	public class AddEmployeeBiometricDetailsOut
	{
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }
	}

	public class DeleteEmployeeBiometricDetailsIn
	{
		/// <summary>
		/// Delete input names the record by Id, OrgId and ExaminationId.
		/// </summary>
		public int Id { get; set; }
		public int OrgId { get; set; }
		public long ExaminationId { get; set; }
	}
	public class DeleteEmployeeBiometricDetailsOut
	{
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }
	}
}
