/*
 * Holds an item tag record: organisation, id, display order, code and name, an obsolete flag,
 * creator and updater stamps, and store location and location ids.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class ItemTag
    {
        public short OrgId { get; set; }
        public int Id { get; set; }
        public int OrderIndex { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public long UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int StoreLocationId { get; set; }
        public int LocationId { get; set; }
    }
}
