/*
 * Plain data carriers for sign-in, session, password change and log-off exchanges, holding only
 * properties with no logic or validation. Most types come in In/Out pairs: an In shape carries
 * what the caller supplies, often a UserId and a Token string, and an Out shape carries the result
 * together with StatusCode and StatusMessage describing the outcome. No type here references
 * another, so each is filled and read on its own. Unset value properties keep their defaults, for
 * example 0 for ids and DateTime.MinValue for dates.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
    /// <summary>
    /// Profile and session context for a signed-in user. UserPhoto is raw bytes and is null until
    /// assigned, while DateOfBirth and DateOfJoining are non-nullable, so an unknown date reads as
    /// DateTime.MinValue rather than null.
    /// </summary>
    public class LoggedInUserOut
    {
        public int LocationId { get; set; }
        public string LocationName { get; set; }
        public Int64 UserSourceId { get; set; }
        public int UserSourceTypeId { get; set; }
        public int OrgId { get; set; }
        public Int64 UserId { get; set; }
        public int RoleId { get; set; }
        public int MenuId { get; set; }
        public int ScreenID { get; set; }
        public string UserFullName { get; set; }
        public string DisplayTitle { get; set; }
        public string EmployeeCode { get; set; }
        public string LoginTitle { get; set; }
        public byte[] UserPhoto { get; set; }


        public int StoreLocationId { get; set; }
        public string StoreLocationName { get; set; }
        public int EmployeeJobTitleId { get; set; }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public string MobileNumber { get; set; }
        public string PersonalEmail { get; set; }
        public string EmergencyContactNo { get; set; }
        /// <summary>
        /// GenderId is a string while the other *Id properties here are numeric, so code that
        /// compares or sorts it must treat it as text.
        /// </summary>
        public string GenderId { get; set; }
        public string Gender { get; set; }
        public DateTime DateOfBirth { get; set; }
        public int BloodGroupId { get; set; }
        public string BloodGroup { get; set; }
        public int MaritalStatusId { get; set; }
        public string MaritalStatus { get; set; }
        public Int64 DesignationId { get; set; }
        public string Designation { get; set; }
        public Int64 DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public DateTime DateOfJoining { get; set; }
        public int AccessTypeId { get; set; }
        public string CompanyEmail { get; set; }

        public int LanguagePreferenceId { get; set; }
        public string LanguagePreference { get; set; }
    }
    /// <summary>
    /// Session context sent in with a request, overlapping LoggedInUserOut on many fields and
    /// adding page navigation values plus SessionId and Token. The two types share no base class,
    /// so values move between them one property at a time.
    /// </summary>
    public class LoggedInUserIn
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
        public Int64 UserId { get; set; }
        public Int64 UserSourceId { get; set; }
        public int UserSourceTypeId { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// Holds old, new and confirmation values side by side; this type only stores them, so any
    /// comparison of NewPassword with ConfirmPassword happens in whatever code reads it.
    /// </summary>
    public class ChangePasswordIn
    {
       public string OldPassword { get; set; }
       public string NewPassword { get; set; }
       public string ConfirmPassword { get; set; }
       public Int64 UserId { get; set; }
       public string Token { get; set; }
    }

        public class PasswordChangeInfo
    {
        /// <summary>
        /// Int16 limits this code to -32768..32767, narrower than the int StatusCode on the other
        /// result types, so a value such as 40000 does not fit here.
        /// </summary>
        public Int16 StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class LoginUser
    {
        /// <summary>
        /// Backing fields for the explicit properties below; each getter and setter reads or writes
        /// its field directly, so these behave the same as the auto-properties DeviceToken and
        /// OSTypeId.
        /// </summary>
        private Int64 _CreatedUserId;
        private int _OrgId;
        private string _EmployeeCode;
        private string _Password;
        private string _Token;
        private string _UniqueId;

        public Int64 CreatedUserId { get { return _CreatedUserId; } set { _CreatedUserId = value; } }
        public int OrgId { get { return _OrgId; } set { _OrgId = value; } }
        public string EmployeeCode { get { return _EmployeeCode; } set { _EmployeeCode = value; } }
        public string Password { get { return _Password; } set { _Password = value; } }
        public string Token { get { return _Token; } set { _Token = value; } }
        public string UniqueId { get { return _UniqueId; } set { _UniqueId = value; } }
        public string DeviceToken { get; set; }
        public Int16 OSTypeId { get; set; }
    }
    public class LoginUserOut
    {
        private Int64 _SourceId;
        private string _UniqueId;

        public Int64 SourceId { get { return _SourceId; } set { _SourceId = value; } }
        public string UniqueId { get { return _UniqueId; } set { _UniqueId = value; } }
        public Int64 UserId { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public int StoreLocationId { get; set; }
    }
    /// <summary>
    /// Differs from LoginUserOut by carrying a Token and no UniqueId; both report the outcome
    /// through StatusCode and StatusMessage.
    /// </summary>
    public class LoginUserSsoOut
    {
        private Int64 _SourceId;

        public Int64 SourceId { get { return _SourceId; } set { _SourceId = value; } }
        public Int64 UserId { get; set; }
        public int StatusCode { get; set; }
        public string Token { get; set; }
        public string StatusMessage { get; set; }
        public int StoreLocationId { get; set; }
    }
    /// <summary>
    /// A smaller password-change shape than ChangePasswordIn, with no confirmation value and no
    /// Token.
    /// </summary>
    public class LoginChangePasswordIn
    {
        public Int64 UserId { get; set; }
        public string ExistingPassword { get; set; }
        public string NewPassword { get; set; }
    }
    public class LoginChangePasswordOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    public class LoginSourceIdIn
    {
        public Int64 SourceId { get; set; }
    }
    public class LoginUserIdOut
    {
        public Int64 UserId { get; set; }
    }
    public class LogOffUserOut
    {
        public bool Logoff { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

    }
    public class LogOffUserIn
    {
        /// <summary>
        /// Lower-case property names; ostype here is a string, whereas LoginUser holds its OS type
        /// as the Int16 OSTypeId, so moving a value between them needs a conversion.
        /// </summary>
        public string hostAddress { get; set; }
        public string ostype { get; set; }
        public string Token { get; set; }
        public Int64 UserId { get; set; }
    }



}
