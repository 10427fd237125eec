/*
 * Carries an employee's login account: ids, department and location, login name and passwords,
 * contact fields, role, and a code search text.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class EmployeePassword
    {
        public long Id { get; set; }
        public long EmployeeId { get; set; }
        public long UserId { get; set; }
        public int TypeId { get; set; }
        public int DepartmentId { get; set; }
        /// <summary>
        /// LoginPassword and Password are independent strings; this class neither compares nor
        /// transforms them.
        /// </summary>
        public string LoginPassword { get; set; }
        public string Password { get; set; }
        public bool IsObsolete { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string MobileNo { get; set; }
        public string EmailId { get; set; }
        public string UserName { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public bool IsFullUpdate { get; set; }
        public int LocationId { get; set; }
        public string Codelike { get; set; }
        /// <summary>
        /// RoleId is a string here, unlike the numeric role ids in other classes.
        /// </summary>
        public string RoleId { get; set; }
    }
}
