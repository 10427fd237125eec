/*
 * A settable reason record filed under a CategoryId, with a name, remark, obsolete flag and the
 * creating and updating user ids.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class Reason
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public string Remark { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedBy { get; set; }
        public long UpdatedBy { get; set; }
    }
}
