/*
 * Names a reimbursement type with an amount, and carries detail and claim ids so a type row can be
 * tied to one claim line.
 */
namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class ReimbursementTypeMaster
    {
        public int Id { get; set; }
        public int ReimbursementTypeId { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public int ReimbursementDetailId { get; set; }
        public int ReimbursementId { get; set; }
    }
}
