/*
 * Holds one accounting year record with a code, a title, a FromDate to ToDate span, creation and
 * update audit fields and an org id. All of these are plain settable properties with no
 * validation.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AccountingYear
    {
        public Int32 AccountingYearId {get;set;}
        public string Code { get; set; }
        public string Title { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public Int32 OrgId { get; set; }
    }
}
