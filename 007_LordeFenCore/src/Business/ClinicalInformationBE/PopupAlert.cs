namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/PopupAlert
    /// </summary>
    public class PopupAlert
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
        /// Getter, Setter for ParticipantSourceId 
        /// </summary>
        public long ParticipantSourceId { get; set; }

        /// <summary>
        /// Getter, Setter for ParticipantSourceTypeId 
        /// </summary>
        public int ParticipantSourceTypeId { get; set; }

        /// <summary>
        /// Getter, Setter for Remark 
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Getter, Setter for DrugAllergyRemark 
        /// </summary>
        public string DrugAllergyRemark { get; set; }

        /// <summary>
        /// Getter, Setter for DrugAllergy 
        /// </summary>
        public string DrugAllergy { get; set; }

        /// <summary>
        /// Getter, Setter for UpdateUserId 
        /// </summary>
        public long UpdateUserId { get; set; }
        /// <summary>
        /// Getter, Setter for DayRange 
        /// </summary>
        public int DayRange { get; set; }
    }
}
