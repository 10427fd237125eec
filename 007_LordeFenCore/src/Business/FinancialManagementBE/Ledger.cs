/*
 * Holds a ledger together with its group, main group and type, each as an id beside its title,
 * plus the accounting year, opening balance and audit fields.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class Ledger
    {
        public int LedgerGroupId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public int LedgerMainGroupId { get; set; }
        public int AccountingYearId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int OrgId { get; set; }
        public string LedgerMainGroupTitle { get; set; }
        public int LedgerId { get; set; }
        /// <summary>
        /// Decimal keeps values such as 1250.75 exact, without binary floating-point rounding.
        /// </summary>
        public decimal OpeningBalance { get; set; }
        public int LedgerTypeId { get; set; }
        public string LedgerGroupTitle { get; set; }
        public string LedgerTypeTitle { get; set; }
    }
}
