/*
 * Two types: a wellness activity with a date span and duration, and a row giving how many
 * beneficiaries of one type an activity had.
 */
using System;

namespace LordeFen.Core.Business.Support.OtherBE
{
    public class WellnessActivity
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ActivityDescription { get; set; }
        public string InitiativeBy { get; set; }
        public string TragetGroup { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime Todate { get; set; }
        public Int64 CreatedUserId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// Duration is a decimal, so fractional values are kept.
        /// </summary>
        public decimal Duration { get; set; }
        public short OrgId { get; set; }
    }

    /// <summary>
    /// Link row joining an activity id and a beneficiary type id with a count.
    /// </summary>
    public class WellnessActivityBenificiary
    {
        public int WellnessActivityId { get; set; }
        public int WellnessBeneficiaryTypeId { get; set; }
        /// <summary>
        /// NoOfBeneficiary is Int16, so the count cannot go above 32767.
        /// </summary>
        public Int16 NoOfBeneficiary { get; set; }
    }
}
