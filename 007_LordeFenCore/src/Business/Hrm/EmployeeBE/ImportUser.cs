/*
 * Holds one imported user row with its names, EmployeeCode, Role and SubLocationName as text. The
 * numeric LocationId, RolId and LocationMainId are not derived from that text here.
 */
using System.Net.Mail;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    /// <summary>   User. </summary>
    public class ImportUser
    {
        public int OrgId { get; set; }

        public long CreatedUserId { get; set; }

        public string UserType { get; set; }

        public string EmployeeCode { get; set; }

        public string UserName { get; set; }

        public string DisplayName { get; set; }

        public string Password { get; set; }

        public string Role { get; set; }

        public int LocationId { get; set; }

        /// <summary>
        /// Validate is a string, so any text fits in it.
        /// </summary>
        public string Validate { get; set; }
        public string SubLocationName { get; set; }
        public long RolId { get; set; }
        public long LocationMainId { get; set; }
    }
}
