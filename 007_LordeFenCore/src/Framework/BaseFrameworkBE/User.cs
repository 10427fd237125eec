/*
 * Holds one application user across screens: identity and login, role and organisation,
 * password-change and lock-out values, favourite screen, store and sub-location, session IP and
 * times, and contact details. The older members are private fields behind pass-through properties,
 * and the newer ones are auto-properties. No member validates or derives anything, so every rule
 * about these values lives with the callers.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class User
    {
        /// <summary>
        /// Backing fields; each holds the default for its type (0, false, null or
        /// DateTime.MinValue) until its property is set.
        /// </summary>
        private int accessTypeId;
        private DateTime changedOn;
        private long createdUserId;
        private string displayTitle;
        private byte[] electronicSignature;
        private string employeeCode;
        private string employeeFullName;
        /// <summary>
        /// existingPassword and newPassword are separate from loginPassword, so a password change
        /// can carry the old and new values together.
        /// </summary>
        private string existingPassword;
        private int favouraiteScreenId;
        private long id;
        private bool isDelete;
        private bool isObsolete;
        /// <summary>
        /// The lock-out date is DateTime.MinValue when no value has been assigned.
        /// </summary>
        private DateTime lastLockOutDate;
        private string loginPassword;
        private string loginTitle;
        private int roleId;
        private string newPassword;
        /// <summary>
        /// The logon-attempt count is 0 until set; nothing here increments or resets it.
        /// </summary>
        private int numberOfLogonAttempt;
        private string obsoleteDisplay;
        private int orgId;
        private int orderIndex;
        private string pagePath;
        private int resourceTypeId;
        private int menuId;
        /// <summary>
        /// IsMultiRole and RoleName sit beside the single int RoleId below; this class does not tie
        /// them together.
        /// </summary>
        public bool IsMultiRole { get; set; }
        public bool IsUserListScreen { get; set; }
        public string RoleName { get; set; }
        public bool Selected { get; set; }
        public string ModulePermissionTypeId { get; set; }
        /// <summary>
        /// Each of these properties reads and writes only its matching field, with no checks.
        /// </summary>
        public long CreatedUserId
        {
            get { return createdUserId; }
            set { createdUserId = value; }
        }
        public string DisplayTitle
        {
            get { return displayTitle; }
            set { displayTitle = value; }
        }
        public byte[] ElectronicSignature
        {
            get { return electronicSignature; }
            set { electronicSignature = value; }
        }
        public string EmployeeCode
        {
            get { return employeeCode; }
            set { employeeCode = value; }
        }
        public string EmployeeFullName
        {
            get { return employeeFullName; }
            set { employeeFullName = value; }
        }
        public string ExistingPassword
        {
            get { return existingPassword; }
            set { existingPassword = value; }
        }
        public int FavoraiteScreenId
        {
            get { return favouraiteScreenId; }
            set { favouraiteScreenId = value; }
        }
        public long Id
        {
            get { return id; }
            set { id = value; }
        }
        public bool IsDelete
        {
            get { return isDelete; }
            set { isDelete = value; }
        }
        public bool IsObsolete
        {
            get { return isObsolete; }
            set { isObsolete = value; }
        }
        public DateTime LastLockOutDate
        {
            get { return lastLockOutDate; }
            set { lastLockOutDate = value; }
        }
        public string LoginPassword
        {
            get { return loginPassword; }
            set { loginPassword = value; }
        }
        public string LoginTitle
        {
            get { return loginTitle; }
            set { loginTitle = value; }
        }
        public int MenuId
        {
            get { return menuId; }
            set { menuId = value; }
        }
        public string NewPassword
        {
            get { return newPassword; }
            set { newPassword = value; }
        }
        public int NumberOfLogonAttempt
        {
            get { return numberOfLogonAttempt; }
            set { numberOfLogonAttempt = value; }
        }
        public string ObsoleteDisplay
        {
            get { return obsoleteDisplay; }
            set { obsoleteDisplay = value; }
        }
        public int OrgId
        {
            get { return orgId; }
            set { orgId = value; }
        }
        public int OrderIndex
        {
            get { return orderIndex; }
            set { orderIndex = value; }
        }
        public string PagePath
        {
            get { return pagePath; }
            set { pagePath = value; }
        }
        public int ResourceTypeId
        {
            get { return resourceTypeId; }
            set { resourceTypeId = value; }
        }
        public int RoleId
        {
            get { return roleId; }
            set { roleId = value; }
        }
        /// <summary>
        /// StoreLocationId is long here, while SubLocationId is int.
        /// </summary>
        public long StoreLocationId { get; set; }
        public string SubLocation { get; set; }
        public int SubLocationId { get; set; }

        /// <summary>
        /// Non-nullable dates default to DateTime.MinValue when unset.
        /// </summary>
        public DateTime UpdatedDateTime { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public long UpdatedUserId { get; set; }
        public string UserFavoraiteScreen { get; set; }
        public string UserFullName { get; set; }


        /// <summary>
        /// Session details; the log-in and log-out times are nullable, so null means not recorded,
        /// unlike the dates above.
        /// </summary>
        public string LoggedInIp { get; set; }
        public DateTime? LoggedInDateTime { get; set; }
        public DateTime? LoggedOutDateTime { get; set; }
        /// <summary>
        /// UserId is an auto-property separate from Id; setting one leaves the other unchanged.
        /// </summary>
        public long UserId { get; set; }
        public long UserSourceId { get; set; }
        public int UserSourceTypeId { get; set; }
        public string UserSourceTypeName { get; set; }
        public string UserPermission { get; set; }
        /// <summary>
        /// LiveIP and LocalIP are plain strings; no address format is checked.
        /// </summary>
        public string LiveIP { get; set; }
        public string LocalIP { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// LogType is a plain int; its values are not defined in this class.
        /// </summary>
        public int LogType { get; set; }
        public bool IsConsentForm { get; set; }
    }
}
