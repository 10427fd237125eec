/*
 * Captures alcohol, tobacco, chewing and smoking habits for one examination, linked by
 * ExaminationId rather than SourceId, with ids for each habit's type and item, durations, and
 * display names.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Habit
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 ExaminationId { get; set; }
        public bool IsAlcolhol { get; set; }
        public int AlcoholTypeId { get; set; }
        public bool IsTobaco { get; set; }
        public bool IsChewer { get; set; }
        public int ChewingHabitId { get; set; }
        public int ChewingThingId { get; set; }
        /// <summary>
        /// The chewing duration is stated in years, while SmokingDuration has no unit in its name;
        /// both are decimals, so fractions of a unit fit.
        /// </summary>
        public decimal ChewingDurationInYears { get; set; }
        public bool IsSmoker { get; set; }
        public int SmokingHabitId { get; set; }
        public int SmokingThingId { get; set; }
        public decimal SmokingDuration { get; set; }
        public string Alcolhol { get; set; }
        public string Smoker { get; set; }
        public string Chewer { get; set; }
        public string AlcolholName { get; set; }
        public string SmokerName { get; set; }
        public string ChewerName { get; set; }
        /// <summary>
        /// ExaminationDate is not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime ExaminationDate { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
