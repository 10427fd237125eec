/*
 * Describes an other stock location: code, title, department and store location, an OPD
 * integration flag, and the stock items attached to it. Item members appear both on the location
 * itself and in OtherDetailDataList. Each list entry carries its own item, deleted flag and owning
 * location id. The list is null until assigned.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class OtherStockLocation
    {
        /// <summary>
        /// OrgId is long here, unlike the short used by BinMaster, ItemSubGroup and ItemTag.
        /// </summary>
        public long OrgId { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public int OrganizationDepartmentId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsIntegrateOPD { get; set; }
        public string Department { get; set; }
        public string StoreLocation { get; set; }
        public string StockItemCode { get; set; }
        public int StockItemId { get; set; }
        public string StockItemName { get; set; }
        public bool IsDeleted { get; set; }
        public long OtherStockLocationId { get; set; }
        public long OtherStockId { get; set; }

        public List<OtherDetailDataList> OtherDetailDataList { get; set; }
    }

    public class OtherDetailDataList
    {
        public int Id { get; set; }
        public string StockItemCode { get; set; }
        public int StockItemId { get; set; }
        public string StockItemName { get; set; }
        public bool IsDeleted { get; set; }
        public long OtherStockLocationId { get; set; }
    }
}
