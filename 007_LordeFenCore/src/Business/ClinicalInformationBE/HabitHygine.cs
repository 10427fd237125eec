/*
 * Holds one habit and hygiene entry with its header and detail ids, the habit and its duration,
 * display text, and flags for selection, editing and deletion.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class HabitHygine
    {
        public int OrgId { get; set; }
        public int SourceTypeId { get; set; }
        public int HabitId { get; set; }
        /// <summary>
        /// Duration and DurationId are nullable, so a habit with no stated duration keeps null in
        /// both rather than 0.
        /// </summary>
        public int? Duration { get; set; }
        public int? DurationId { get; set; }
        public Int64 SourceId { get; set; }
        public Int64 HabitHygineId { get; set; }
        public Int64 HabitHygineDetailId { get; set; }
        public Int64 ParticipantSourceId { get; set; }
        public Int64 ParticipantSourceTypeId { get; set; }
        public string Remark { get; set; }
        public string DurationName { get; set; }
        public string HabitRemark { get; set; }
        public string Unit { get; set; }
        public string HabitType { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsDelete { get; set; }
        public bool IsEdit { get; set; }
        public bool IsLastHabitDetailAuto { get; set; }
        public bool IsSelected { get; set; }
    }
}
