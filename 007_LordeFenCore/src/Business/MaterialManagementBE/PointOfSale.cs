/*
 * Represents one point-of-sale bill. It holds bill and receipt numbers, the patient and privilege,
 * the drug lines, currency, and totals with bill discount, rounding and foreign-currency amounts.
 * It also holds a cash collection and a card collection, the collected totals, a reprint count and
 * audit stamps. Every amount is stored as given: NetPayAmount is not computed from PayableAmount
 * and the discount, and TotalReceivedAmount is not computed from the cash and card totals.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PointOfSale
    {
        public int Id { get; set; }
        public string POSBillNumber { get; set; }
        public string POSReceiptNumber { get; set; }
        public int RegistrationId { get; set; }
        public int PatientRowId { get; set; }
        public string PatientId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Age is a string, so it is carried as text, not as a number.
        /// </summary>
        public string Age { get; set; }
        public string Gender { get; set; }
        public int PrivilegeId { get; set; }
        public string Privilege { get; set; }
        /// <summary>
        /// The drug line list and the two collection objects have no initializer, so they are null
        /// until assigned.
        /// </summary>
        public List<PointOfSaleDrugDetail> PointOfSaleDrugDetailDataList { get; set; }
        public int CurrencyId { get; set; }
        public decimal PayableAmount { get; set; }
        public decimal DiscountOnBillPercentage { get; set; }
        public decimal DiscountOnBillAmount { get; set; }
        public decimal NetPayAmount { get; set; }
        public decimal RoundedOffValueAmount { get; set; }
        public decimal ForeignCurrencyAmount { get; set; }
        public decimal RoundedOffForeignCurrencyAmount { get; set; }
        public int ForeignCurrencyRateId { get; set; }
        public decimal ConversionFactor { get; set; }
        public PointOfSaleCashCollection PointOfSaleCashCollectionData { get; set; }
        public PointOfSaleCreditDebitCardCollection PointOfSaleCreditDebitCardCollectionData { get; set; }
        public decimal TotalCashAmountCollected { get; set; }
        public decimal TotalCreditDebitCardAmountCollected { get; set; }
        public decimal TotalReceivedAmount { get; set; }
        public int ReprintNumber { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
