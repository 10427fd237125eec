/*
 * Carries one stock issue-return row with its issue, batch, item and person fields. It can hold
 * further rows of the same type in stockissuereturnlist, so one instance may act as a header over
 * child rows. StockIssueReturnList only wraps such a list and has no status fields.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class stockissuereturn
    {
        public string ReturnedByName { get; set; }
        public string  Remark { get; set; }
        public string Number { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string StringDepartmentXml { get; set; }
        public string IssueReturnNo { get; set; }
        public long Dependent { get; set; }
        public string IssueNo { get; set; }
        public long EmployeeId { get; set; }
        public string Relation { get; set; }
        public int FirstAidId { get; set; }
        public string ViewModeName { get; set; }
        public long StockItemId { get; set; }
        /// <summary>
        /// FirstAidDetailDropDownList, BatchList and stockissuereturnlist have no initialiser and
        /// stay null until assigned.
        /// </summary>
        public List<DDlRoundDropDownList> FirstAidDetailDropDownList { get; set; }
        public List<DDlRoundDropDownList> BatchList { get; set; }
        public int BatchListId { get; set; }
        public int ddlissueType { get; set; }
        public int Reason { get; set; }
        public int ReasonId { get; set; }
        public long StockBatchId { get; set; }
        public long Id { get; set; }
        public long StockIssueId { get; set; }
        public long StockIssueBatchId { get; set; }
        public string  BatchListText { get; set; }
        public List<stockissuereturn> stockissuereturnlist { get; set; }
        public string StockItemName { get; set; }
        public string StockItemTitle { get; set; }
        /// <summary>
        /// Quantity, ReturnQuantity and ReturnedQuantity are strings while IssueQuantity is
        /// decimal, so comparing a return with the issued amount needs parsing first, for example
        /// "3" to 3m.
        /// </summary>
        public string Quantity { get; set; }
        public bool IsSelected { get; set; }
        public string  StockItemCode { get; set; }
        public string Name { get; set; }
        public string IssuedByName { get; set; }
        public string  ReturnQuantity { get; set; }
        public string ReturnedQuantity { get; set; }



        public decimal IssueQuantity { get; set; }
        public bool IsEnableBatch { get; set; }
    }
    public class StockIssueReturnList
    {
       
        public List<stockissuereturn> stockissuereturnlist { get; set; }
    }
}
