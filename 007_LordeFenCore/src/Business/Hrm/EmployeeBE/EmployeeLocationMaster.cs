/*
 * A settable employee location row linked to a state by StateId, with code, title, obsolete flag
 * and creating and updating users.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class EmployeeLocationMaster
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public int StateId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public int Id { get; set; }
        public long UpdatedUserId { get; set; }
    }
}
