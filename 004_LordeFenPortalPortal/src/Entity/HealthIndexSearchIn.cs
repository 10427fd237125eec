/*
 * Health index search input; the Required attribute rejects a null, empty or whitespace
 * EmployeeCode.
 */
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Portal.Portal.Entity
{
    public class HealthIndexSearchIn
    {
        /// <summary>
        /// On a short OrgId this check in effect accepts 1 through 32767.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "OrgId must be greater than 0")]
        public short OrgId { get; set; }
        [Required(ErrorMessage = "Employee Code is Required")]
        public string EmployeeCode { get; set; }
    }
}
