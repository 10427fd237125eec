/*
 * Org, employee and configuration values used to request medical details.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeMedicalDetailsIn
    {
        public int OrgId { get; set; }        
        public int Configuration { get; set; }
        public long EmployeeId { get; set; }
    }
}
