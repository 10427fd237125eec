/*
 * Records one status change on a privacy request. PrivacyRequestId links it to the request, and it
 * holds the new status, a remark, and the acting user and user type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class PrivacyRequestManagementLog
    {
        public int Id { get; set; }
        public int PrivacyRequestId { get; set; }
        public string? Remark { get; set; }
        public short RequestStatusId { get; set; }
        public short UserTypeId { get; set; }
        public long UserId { get; set; }
        public string EmployeeName { get; set; } = string.Empty;
        public string EmployeeCode { get; set; } = string.Empty;
    }
}
