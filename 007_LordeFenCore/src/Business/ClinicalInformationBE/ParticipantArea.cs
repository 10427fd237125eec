
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/ParticipantArea
    /// </summary>
    public class ParticipantArea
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
        /// Getter, Setter for ExaminationId 
        /// </summary>
        public long ExaminationId { get; set; }

        /// <summary>
        /// Getter, Setter for AreaId 
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// Getter, Setter for Selected 
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Getter, Setter for AreaTypeId 
        /// </summary>
        public int AreaTypeId { get; set; }

        /// <summary>
        /// Getter, Setter for CreatedUserId 
        /// </summary>
        public long CreatedUserId { get; set; }

        /// <summary>
        /// Getter, Setter for DoctorEmployeeId 
        /// </summary>
        public long DoctorEmployeeId { get; set; }

        /// <summary>
        /// Getter, Setter for Remark 
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Getter, Setter for IsReferred 
        /// </summary>
        public bool IsReferred { get; set; }

        /// <summary>
        /// Getter, Setter for ClinicalId 
        /// </summary>
        public int ClinicalId { get; set; }

        /// <summary>
        /// Getter, Setter for SetupId 
        /// </summary>
        public int SetupId { get; set; }

        /// <summary>
        /// Getter, Setter for IsDone 
        /// </summary>
        public bool IsDone { get; set; }

        /// <summary>
        /// Gets or sets criteriagroupid
        /// </summary>
        public int CriteriaGroupId { get; set; }

        /// <summary>
        /// Gets or sets Area name
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// Gets or sets  PagePath
        /// </summary>
        public string PagePath { get; set; }

        /// <summary>
        /// Gets or sets ImagePath
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets  AreaGroupid
        /// </summary>
        public int AreaGroupid { get; set; }

        /// <summary>
        /// Gets or sets IsEnableDisable
        /// </summary>
        public bool IsEnableDisable { get; set; }

        /// <summary>
        /// Gets or sets ParameterId
        /// </summary>
		public int ParameterId { get; set; }

    }
}
