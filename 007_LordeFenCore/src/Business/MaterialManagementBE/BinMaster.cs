/*
 * Holds one bin record: its organisation, id, code and title, an obsolete flag, creator and
 * updater stamps, the location and store location it belongs to, and a location code.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class BinMaster
    {

        public short OrgId { get; set; }

        public int Id { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public long CreatedUserId { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public long UpdatedUserId { get; set; }

        public DateTime UpdatedDateTime { get; set; }

        public int LocationId { get; set; }

        public int StoreLocationId { get; set; }

        public string LocationCode { get; set; }
    }
}
