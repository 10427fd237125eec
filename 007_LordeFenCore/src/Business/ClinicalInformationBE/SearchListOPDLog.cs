namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/SearchListOPDLog
    /// </summary>
    public class SearchListOPDLog
    {
        /// <summary>
        /// Getter, Setter for ExaminationId value
        /// </summary>
        public long ExaminationId { get; set; }
        /// <summary>
        /// Getter, Setter for OrgId value
        /// </summary>
        public short OrgId { get; set; }
    }
}
