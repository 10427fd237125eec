/*
 * A settable consent form record for an organisation, with a title, description, remark, obsolete
 * flag and creating user.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class ConsentForm
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Remark { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
    }
}
