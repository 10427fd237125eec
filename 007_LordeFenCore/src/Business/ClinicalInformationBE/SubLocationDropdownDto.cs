namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/SubLocationDropdownDto
    /// </summary>
    public class SubLocationDropdownDto
    {
        /// <summary>
        /// Gets or sets Id value
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets Title value
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///  Gets or sets LocationId value
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets true / false if default
        /// </summary>
        public bool IsDefault { get; set; }
    }
}
