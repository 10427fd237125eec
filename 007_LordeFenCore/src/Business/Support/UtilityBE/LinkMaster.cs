/*
 * Holds a named link with its path, tag, organisation, obsolete flag and creating user.
 */
namespace LordeFen.Core.Business.Support.UtilityBE
{
    public class LinkMaster
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public long CreatedUserId { get; set; }
        public bool IsObsolete { get; set; }
        public string LinkTag { get; set; }
        public int OrgId { get; set; }
    }
}
