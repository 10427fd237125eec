/*
 * Records a hearing examination for the side given by SideId, storing the outcome of each hearing
 * test as an int id, plus IsHearingAssesmentRequire and the shared area and intensity enums. Any
 * test id that is left unset reads 0.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class HearingExamination
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public int SideId { get; set; }
        public int FingerTestId { get; set; }
        public int WatchTestId { get; set; }
        public int SpeechTestId { get; set; }
        public int RineTestId { get; set; }
        public int WeberTestId { get; set; }
        public int LaterlisedToId { get; set; }
        public int ABCTestId { get; set; }
        public int SchwabachTestId { get; set; }
        public bool IsHearingAssesmentRequire { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
