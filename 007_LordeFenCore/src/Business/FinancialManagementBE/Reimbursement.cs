/*
 * Flattens a reimbursement claim, its approval and one detail line into one object: TotalAmount
 * and ApprovalAmount belong to the claim, while ReimbursementDetailId, ReimbursementTypeId and
 * Amount describe one line. Both Id and ReimbursementId appear, as do StoreLocationId and
 * EmployeeStoreLocationId; nothing here ties TotalAmount to the sum of line amounts.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class Reimbursement
    {
        public int Id { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int StoreLocationId { get; set; }
        public string EmployeeCode { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal ApprovalAmount { get; set; }
        public string Remark { get; set; }
        public string ApprovalRemark { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public string DoctorName { get; set; }
        public string DoctorAddress { get; set; }
        public int ReimbursementId { get; set; }
        public int ReimbursementTypeId { get; set; }
        public decimal Amount { get; set; }
        public string Code { get; set; }
        public string EmployeeName { get; set; }
        public long EmployeeId { get; set; }
        public int ReimbursementDetailId { get; set; }
        public int OrgId { get; set; }
        public int EmployeeStoreLocationId { get; set; }
    }
}
