namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OpdImport
    /// </summary>
    public class OpdImport
    {
        /// <summary>
        /// Gets or sets UserId value
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// Gets or sets OrgId value
        /// </summary>
        public int OrgId { get; set; }
        /// <summary>
        /// Gets or sets LocationId
        /// </summary>
        public int LocationId { get; set; }
        /// <summary>
        /// Gets or sets StoreLocationId value
        /// </summary>
        public int StoreLocationId { get; set; }
    }
}
