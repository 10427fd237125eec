using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Settings for the freeze notice mail: subject, message, how often to repeat, and recipients.
    /// FrequencyDays is a string, so it must be parsed before use.
    /// </summary>
    public class PeriodicFreeze
    {
        /// <summary>
        /// Gets or sets subject value
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// Gets or sets message value
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Gets or sets frequencyday value
        /// </summary>
        public string FrequencyDays { get; set; }

        /// <summary>
        /// Gets or sets sourcetype value
        /// </summary>
        public int SourceType { get; set; }
        /// <summary>
        /// Gets or sets mailto radio button selected
        /// </summary>
        public int MailToRadioButtonValue { get; set; }
        /// <summary>
        /// Gets or sets alert via
        /// </summary>
        public int AlertModeId { get; set; }
        /// <summary>
        /// Gets or sets periodic frezee employee list
        /// </summary>
        public List<Examination> PeriodicFreezeList { get; set; }
    }

    /// <summary>
    /// Request to freeze periodic examinations for a round and target group. EmployeeCodes packs
    /// several codes into one string.
    /// </summary>
    public class AgeWisePeriodicFreeze
    {
        /// <summary>
        /// Gets or sets Orgid value
        /// </summary>
        public int OrgId { get; set; }
        /// <summary>
        /// Gets or sets EmployeeCodes value
        /// </summary>
        public string EmployeeCodes { get; set; }
        /// <summary>
        /// Gets or sets Roundid value
        /// </summary>
        public int RoundId { get; set; }
        /// <summary>
        /// Gets or sets TargetGroupId value
        /// </summary>
        public int TargetGroupId { get; set; }
        /// <summary>
        /// Gets or sets PlannedExaminationDate value
        /// </summary>
        public System.DateTime? PlannedExaminationDate { get; set; }
    }
}
