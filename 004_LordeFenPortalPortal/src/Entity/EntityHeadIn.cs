/*
 * Request holding only the employee id, typed as long.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EntityHeadIn
    {
        public long EmployeeId { get; set; }
    }
}
