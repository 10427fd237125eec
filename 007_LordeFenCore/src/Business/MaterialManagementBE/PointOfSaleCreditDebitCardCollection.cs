/*
 * Records a card payment on one point-of-sale bill: card type, bank, card number, authorization
 * number, expiry month and year, amount and bank charges.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PointOfSaleCreditDebitCardCollection
    {
        public int Id { get; set; }
        public int PointOfSaleId { get; set; }
        public int CardTypeId { get; set; }
        public int BankId { get; set; }
        public string BankCode { get; set; }
        /// <summary>
        /// CardNumber is a long, so a number with leading zeros loses them.
        /// </summary>
        public long CardNumber { get; set; }
        public int AuthorizationNumber { get; set; }
        public int ValidUpToMonth { get; set; }
        public int ValidUpToYear { get; set; }
        public decimal Amount { get; set; }
        public decimal BankCharges { get; set; }
    }
}
