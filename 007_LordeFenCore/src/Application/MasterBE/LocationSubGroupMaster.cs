/*
 * A settable location sub-group record, tied to its main group by LocationMainGroupId, with code,
 * title and obsolete flag.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class LocationSubGroupMaster
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public int LocationMainGroupId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
    }
}
