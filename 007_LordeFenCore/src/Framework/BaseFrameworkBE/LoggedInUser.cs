/*
 * A session snapshot of the signed-in user: organisation, role, location and store, screen and
 * menu position, profile and employment details, branding images, and permission text. Two
 * read-only properties derive from other fields: LoginUser is UserId as text, and UserGroupID
 * mirrors RoleId, so both follow later changes to those fields. The store sub-location list starts
 * empty.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class LoggedInUser
    {
		public int AffiliationId { get; set; }
		public string BackPageUrl { get; set; }
		public int BatchId { get; set; }
		public int CurrentScreenId { get; set; }
		public string DisplayTitle { get; set; }
		public int EmployeeJobTitleId { get; set; }
		public string HomePageUrl { get; set; }
		public bool IsEmployeePortal { get; set; }
		public int LocationId { get; set; }
		public string LocationName { get; set; }
		public string LoginTitle { get; set; }
		public int MenuId { get; set; }
		public int OrgId { get; set; }
		public string PageName { get; set; }
		public int RoleId { get; set; }
		public int ScreenID { get; set; }
		public string SessionId { get; set; }
		public int StoreLocationId { get; set; }
		public string StoreLocationName { get; set; }
		public string UserFullName { get; set; }
		public long UserId { get; set; }
		/// <summary>
		/// The photo as raw bytes; null when none is set.
		/// </summary>
		public byte[] UserPhoto { get; set; }
		public long UserSourceId { get; set; }
		public int UserSourceTypeId { get; set; }

		public string MobileNumber { get; set; }
		public string PersonalEmail { get; set; }
		public string EmergencyContactNo { get; set; }
		/// <summary>
		/// GenderId is a string, while the other ids here are int or long.
		/// </summary>
		public string GenderId { get; set; }
		public string Gender { get; set; }
		/// <summary>
		/// Unset dates stay at DateTime.MinValue rather than null.
		/// </summary>
		public DateTime DateOfBirth { get; set; }
		public int BloodGroupId { get; set; }
		public string BloodGroup { get; set; }
		public int MaritalStatusId { get; set; }
		public string MaritalStatus { get; set; }
		public long DesignationId { get; set; }
		public string Designation { get; set; }
		public long DepartmentId { get; set; }
		public string DepartmentName { get; set; }
		public DateTime DateOfJoining { get; set; }
		public int LanguagePreferenceId { get; set; }
		public string LanguagePreference { get; set; }
		public int AccessTypeId { get; set; }

		public string CompanyEmail { get; set; }
		public string BgColor { get; set; }
		public string EmployeeCode { get; set; }

		public string CompanyLogo { get; set; }
		public string CompanyBackgroundImg { get; set; }
		
		/// <summary>
		/// Permissions travel as one string; this class does not parse it.
		/// </summary>
		public string UserPermission { get; set; }
		public string Role { get; set; }
		public bool IsCentralSafety { get; set; }
		public bool IsCoachPortal { get; set; }
		/// <summary>
		/// Computed on every read, so UserId 42 gives "42"; it has no setter and no storage of its
		/// own.
		/// </summary>
		public string LoginUser => UserId.ToString();
		/// <summary>
		/// An alias of RoleId with no setter; after RoleId is set to 3, this reads 3.
		/// </summary>
		public int UserGroupID => RoleId;
		public int EmployeeId { get; set; }
		/// <summary>
		/// The user's line-of-business code ("VAC" switches the pulmonary criteria to test categories); empty when none is set.
		/// </summary>
		public string ApplicationCodeLob { get; set; } = string.Empty;
		/// <summary>
		/// The business (sector) chosen for the session, the health-location task and the store
		/// sub-locations that the health tracker reports filter by; empty until sign-in sets them.
		/// </summary>
		public int? SelectedBusinessId { get; set; }
		public int HealthLocationTaskId { get; set; }
		/// <summary>
		/// Starts empty, so it can be enumerated or added to without a null check unless a caller
		/// assigns null.
		/// </summary>
		public List<int> StoreSubLocationObj { get; set; } = new List<int>();
	}
}
