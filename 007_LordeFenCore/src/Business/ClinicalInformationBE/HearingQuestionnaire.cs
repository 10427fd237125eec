/*
 * Stores the answers to a twelve-item hearing questionnaire as Answer1Id to Answer12Id, plus
 * IsHearingAssesmentRequire and the shared area and intensity enums. Each answer is a plain int,
 * so an unanswered item reads 0, and the flag is not derived from the answers here.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class HearingQuestionnaire
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public int Answer1Id { get; set; }
        public int Answer2Id { get; set; }
        public int Answer3Id { get; set; }
        public int Answer4Id { get; set; }
        public int Answer5Id { get; set; }
        public int Answer6Id { get; set; }
        public int Answer7Id { get; set; }
        public int Answer8Id { get; set; }
        public int Answer9Id { get; set; }
        public int Answer10Id { get; set; }
        public int Answer11Id { get; set; }
        public int Answer12Id { get; set; }
        public bool IsHearingAssesmentRequire { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
