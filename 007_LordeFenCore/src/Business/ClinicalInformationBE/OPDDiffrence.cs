using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OPDDiffrence
    /// </summary>
    public class OPDDiffrence
    {
        /// <summary>
        /// Gets or sets Module value
        /// </summary>
        public string Module { get; set; }
        /// <summary>
        /// Gets or sets Index value
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Gets or sets FieldName value
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// Gets or sets Action value
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// Gets or sets OldValue value
        /// </summary>
        public string OldValue { get; set; }
        /// <summary>
        /// Gets or sets NewValue value
        /// </summary>
        public string NewValue { get; set; }
        /// <summary>
        /// Gets or sets ModifiedBy value
        /// </summary>
        public string ModifiedBy { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets ModifiedOn value
        /// </summary>
        public string ModifiedOn { get; set; } = string.Empty;
    }
}
