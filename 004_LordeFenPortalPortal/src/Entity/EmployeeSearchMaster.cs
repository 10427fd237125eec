/*
 * Employee search input holding only the organisation id.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeSearchMaster
    {

        public int OrgId { get; set; }
    }
}
