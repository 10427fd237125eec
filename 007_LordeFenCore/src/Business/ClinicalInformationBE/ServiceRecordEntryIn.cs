namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of Service Record Entry In
    /// </summary>
    public class ServiceRecordEntryIn
    {
        /// <summary>
        /// Gets or sets the value of ExaminationType
        /// </summary>
        public string ExaminationType { get; set; }

        /// <summary>
        /// Gets or sets the value of FromDate
        /// </summary>
        public string FromDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ToDate
        /// </summary>
        public string ToDate { get; set; }

        /// <summary>
        /// Gets or sets the value of Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the value of OrgId
        /// </summary>
        public int OrgId { get; set; }
    }
}
