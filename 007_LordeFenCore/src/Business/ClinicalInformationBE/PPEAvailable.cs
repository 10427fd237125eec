
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/PPEAvailable
    /// </summary>
    public class PPEAvailable
    {
        /// <summary> Gets or sets OrgId
        /// 
        /// </summary>
        public int OrgId { get; set; }
        /// <summary> Gets or sets Id
        /// 
        /// </summary>
        public long Id { get; set; }
        /// <summary> Gets or sets SourceId
        /// 
        /// </summary>
        public long SourceId { get; set; }
        /// <summary> Gets or sets PPEId
        /// 
        /// </summary>
        public int PPEId { get; set; }
        /// <summary> Gets or sets ParticipantArea
        /// 
        /// </summary>
        public ParticipantAreaEnum ParticipantArea { get; set; }
        /// <summary> Gets or sets AbnormalIntensity
        /// 
        /// </summary>
        public AbnormalLevelEnum AbnormalIntensity { get; set; }

        /// <summary> Gets or sets Tital
        /// 
        /// </summary>
        public string Tital { get; set; }

        /// <summary>
        /// Gets or sets IsObsolate value
        /// </summary>
        public bool IsObsolate { get; set; }

        /// <summary>
        /// Gets or sets Selected value
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Gets or sets IsExist value
        /// </summary>
        public bool IsExist { get; set; }

        /// <summary>
        ///  Gets or sets IsSelected value
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        ///  Gets or sets IsExposureDetailAutoSave value
        /// </summary>
        public bool IsExposureDetailAutoSave { get; set; }
        /// <summary>
        /// Getter, Setter for ParticipantSourceId 
        /// </summary>
        public long ParticipantSourceId { get; set; }
        /// <summary>
        /// Getter, Setter for ParticipantSourceTypeId 
        /// </summary>
        public long ParticipantSourceTypeId { get; set; }
    }
}
