/*
 * Carries one disease entry for an organisation, linked to a source and to a participant source,
 * each with its own type id. Alongside these it holds the relation, surgery details, remarks,
 * duration, audit user ids, and flags for state and display, plus participant area and abnormal
 * intensity tags.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Disease
    {
        public long DetailId { get; set; }
        public long Id { get; set; }
        public int OrgId { get; set; }
        public int DiseaseId { get; set; }
        public int RelationId { get; set; }
        public long SourceId { get; set; }
        public int SourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public long ParticipantSourceTypeId { get; set; }
        public bool IsSurgerydone { get; set; }      
        public string SurgeryRemark { get; set; }
        public string Remark { get; set; }
        public string DurationName { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsDelete { get; set; }
        public string DieseaseRemark { get; set; }        
        public bool IsEdit { get; set; }
        /// <summary>
        /// Duration and DurationId are nullable, so null means not given, while the other int
        /// fields fall back to 0.
        /// </summary>
        public int? Duration { get; set; }
        public int? DurationId { get; set; }
        public string RelationalName { get; set; }
        public int ExaminDiseaseId { get; set; }
        public bool IsLastHabitDetailAuto { get; set; }

        public string Unit { get; set; }
        public string DiseaseType { get; set; }

        public bool IsSelected { get; set; }
        public bool IsGetForPersonalDetail { get; set; }
        public bool IsRelationDisplay { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
