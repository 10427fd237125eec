/*
 * Records the cash tendered on one point-of-sale bill: bank, cash received, change given and net
 * received, none of them derived here.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PointOfSaleCashCollection
    {
        public int Id { get; set; }
        public int PointOfSaleId { get; set; }
        public int BankId { get; set; }
        public string BankCode { get; set; }
        public decimal CashReceived { get; set; }
        public decimal Change { get; set; }
        public decimal NetReceived { get; set; }
    }
}
