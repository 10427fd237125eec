namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of OPD Table
    /// </summary>
    public class OPDReportlist
    {
        /// <summary>
        /// Gets or sets the value of ReportName
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the value of OPDCustomColumnsBlankID
        /// </summary>
        public int OPDCustomColumnsBlankID { get; set; }

        /// <summary>
        /// Gets or sets the value of ColumnName
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsObsolete
        /// </summary>
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Gets or sets the value of ColumnIds
        /// </summary>
        public string ColumnIds { get; set; }

        /// <summary>
        /// Gets or sets the value of AdditionalFieldColumnIds
        /// </summary>
        public string AdditionalFieldColumnIds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDelete
        /// </summary>
        public bool IsDelete { get; set; }
    }
}
