/*
 * Describes a tax group with its purchase, sales and accrual account ids and codes.
 */
namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class TaxGroup
    {
        public int OrgId { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int TaxType { get; set; }
        public string TaxTypeTitle { get; set; }
        public int PurchaseTaxAccountId { get; set; }
        public int SalesTaxAccountId { get; set; }
        public int TaxAccrualAccountId { get; set; }
        public string PurchaseTaxAccountCode { get; set; }
        public string SalesTaxAccountCode { get; set; }
        public string TaxAccrualAccountCode { get; set; }
        public bool InActivate { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// Read-only Y/N view of InActivate: true gives "Y", false gives "N"; having no setter, it
        /// changes only through InActivate.
        /// </summary>
        public string Obsolete { get { return InActivate == true ? "Y" : "N"; } }
    }
}
