
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/Other
    /// </summary>
    public class Other
    {
        /// <summary>
        /// Getter, Setter for OrgId 
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Getter, Setter for Id 
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Getter, Setter for SourceId 
        /// </summary>
        public long SourceId { get; set; }

        /// <summary>
        /// Getter, Setter for Remark 
        /// </summary>
        public string Remark { get; set; }
    }
}
