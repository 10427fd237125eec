namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of Export Opd Examination
    /// </summary>
    public class ExportOpdExamination
    {
        /// <summary>
        /// Gets or sets the value of OrgId
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Gets or sets the value of FromDate
        /// </summary>
        public string FromDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ToDate
        /// </summary>
        public string ToDate { get; set; }
    }
}
