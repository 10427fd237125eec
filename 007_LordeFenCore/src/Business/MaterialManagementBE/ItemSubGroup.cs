/*
 * Holds an item sub-group record: order index, code and name, the parent main group id and name,
 * an obsolete flag, creator and updater stamps, and a store location.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class ItemSubGroup
    {
        public short OrgId { get; set; }
        public int Id { get; set; }
        public int OrderIndex { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int ItemMainGroupId { get; set; }
        /// <summary>
        /// Id and ItemSubGroupId are separate properties, and nothing here ties one to the other.
        /// </summary>
        public int ItemSubGroupId { get; set; }
        public string ItemMainGroupName { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public long UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int StoreLocationId { get; set; }
    }
}
