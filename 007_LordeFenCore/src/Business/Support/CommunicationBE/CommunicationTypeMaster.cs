/*
 * A settable communication type row with code, title, short OrgId, obsolete flag, creating user
 * and an OrderNumber.
 */
namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class CommunicationTypeMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public short OrgId { get; set; }
        public bool IsObsolete { get; set; }
        public int OrderNumber { get; set; }
        public long CreatedUserId { get; set; }
    }
}
