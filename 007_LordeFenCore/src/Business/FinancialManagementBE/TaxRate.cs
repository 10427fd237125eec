/*
 * Holds one tax rate for a tax group from an effective moment, plus a two-field input naming the
 * organisation and group to look rates up by.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class TaxRate
    {
        public int OrgId { get; set; }
        public int Id { get; set; }
        public int TaxGroupId { get; set; }
        public string TaxGroupCode { get; set; }
        public string TaxGroupTitle { get; set; }
        public string TaxType { get; set; }
        public DateTime EffectiveFromDateTime { get; set; }
        public decimal Rate { get; set; }
        public long UserId { get; set; }
        public bool InActivate { get; set; }
        /// <summary>
        /// Same mapping as in tax groups: InActivate true yields "Y", false "N". IsHistory and
        /// Active are separate flags not derived from it.
        /// </summary>
        public string Obsolete { get { return InActivate == true ? "Y" : "N"; } }
        public bool IsHistory { get; set; }
        public bool Active { get; set; }
    }

    public class TaxRateInput
    {
        public int OrgId { get; set; }
        public int TaxGroupId { get; set; }
    }
}
