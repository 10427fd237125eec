/*
 * Describes a stock item as offered for prescribing: code, title, dosage, instruction id and text,
 * remark, store and location ids, subgroup and category, and medicine type. It also holds the user
 * id and flags for direct issue, store presence, selection, prescription and group items.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DrugStockItem
    {
        public string Code { get; set; }
        public decimal Dosage { get; set; }
        public int DruginstructionId { get; set; }
        public string Drugistruction { get; set; }
        public string DrugRemark { get; set; }
        public int id { get; set; }
        public bool IsAllowDirectIssue { get; set; }
        public bool IsNotInStore { get; set; }
        public bool IsNotSelected { get; set; }
        public bool IsPrescription { get; set; }
         public bool IsGroupItem { get; set; }
        public int OrgId { get; set; }
        public int SubgroupId { get; set; }
        public int StockItemCategoryId { get; set; }
        public string Title { get; set; }
        public string Alphabet { get; set; }
        /// <summary>
        /// StoreLocationId and LocationId are strings here, while OrgId and SubgroupId are ints.
        /// </summary>
        public string StoreLocationId { get; set; }
        public string SubgroupCode { get; set; }
        public string LocationId { get; set; }
        public int MedicineType { get; set; }
        public string StockItemTitle { get; set; }
        public long UserId { get; set; }
    }
}
