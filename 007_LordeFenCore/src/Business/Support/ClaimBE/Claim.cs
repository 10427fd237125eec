/*
 * Two plain property bags with no behaviour. Claim carries one claim's ids, date range, amounts
 * and audit fields. PolicyMaster carries one policy's number, period, premiums and audit fields.
 * Nothing here validates or links them, so any tie between Claim.PolicyId and PolicyMaster.Id, or
 * between their PolicyNumber strings, is kept by the code that fills them.
 */
using System;

namespace LordeFen.Core.Business.Support.ClaimBE
{
    public class Claim
    {
        public int Id { get; set; }
        public string ClaimNumber { get; set; }
        public int PolicyId { get; set; }
        /// <summary>
        /// Int64 is the same type as long, so this id holds 64-bit values while most other ids in
        /// the class are int.
        /// </summary>
        public Int64 ParticipantSourceId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public int ClaimTypeId { get; set; }
        public int ClaimStatusId { get; set; }
        public int CareTypeId { get; set; }
        public int TreatmentTypeId { get; set; }
        public int HospitalId { get; set; }
        public int AilmentId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        /// <summary>
        /// The three amounts are decimal, so sums such as 1200.50 + 300.25 = 1500.75 stay exact; an
        /// amount never set reads 0.
        /// </summary>
        public decimal ClaimAmount { get; set; }
        public decimal ApprovedAmount { get; set; }
        public decimal PaidAmount { get; set; }
        public string Remark { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int OrgId { get; set; }
        public bool IsObsolete { get; set; }

        /// <summary>
        /// RecordDate, like every DateTime in these two classes, is non-nullable, so an unset value
        /// reads DateTime.MinValue (0001-01-01) rather than null.
        /// </summary>
        public DateTime RecordDate { get; set; }

        public string EmployeeCode { get; set; }
        public string DependentName { get; set; }
        public int StoreLocationId { get; set; }
        public string PolicyNumber { get; set; }
        public string ParticipantType { get; set; }
        public int EmployeeStoreLocationId { get; set; }
    }

    public class PolicyMaster
    {
        public int Id { get; set; }
        public string PolicyNumber { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string CompanyName { get; set; }
        public string InsuranceCompanyName { get; set; }
        public int PolicyTypeId { get; set; }
        public int NoOfLifeCovered { get; set; }
        /// <summary>
        /// Premiums are int, unlike the decimal claim amounts, so they hold whole numbers only.
        /// </summary>
        public int OriginalPremium { get; set; }
        public int AdditionPremium { get; set; }
        public int DeletionPremium { get; set; }
        public string Remark { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int OrgId { get; set; }
        public bool InActive { get; set; }
        public string PolicyType { get; set; }
        public int IsWildCardSearch { get; set; }
    }
}
