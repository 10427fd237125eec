/*
 * A flat row for a user list: role, permission, source type, display and login names, employee
 * code, and the obsolete and multi-role flags.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class UserDataList
    {
        /// <summary>
        /// SourceTypeCheckBoxList is one string, not a list.
        /// </summary>
        public string SourceTypeCheckBoxList { get; set; }
        public int RoleId { get; set; }
        public int PermissionId { get; set; }
        public string DisplayName { get; set; }
        public string UserName { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsMultiRole { get; set; }
        public int OrgId { get; set; }
        public int UserSourceTypeId { get; set; }
        public long Id { get; set; }
        public string EmployeeCode { get; set; }
        public string UserFullName { get; set; }
        public string DisplayTitle { get; set; }
        public string LoginTitle { get; set; }
        public string RoleName { get; set; }
        public string UserSourceTypeName { get; set; }
        public string UserPermission { get; set; }
        /// <summary>
        /// EncodedId is a string carried beside the numeric Id; nothing here computes it from Id.
        /// </summary>
        public string EncodedId { get; set; }
    }
}
