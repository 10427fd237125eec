namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Vital All
    /// </summary>
    public class ExaminationVitalAll
    {
        /// <summary>
        /// Gets or sets the value of hdnConfValueRelation
        /// </summary>
        public string hdnConfValueRelation { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfValue
        /// </summary>
        public string hdnConfValue { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfigurationValue
        /// </summary>
        public string hdnConfigurationValue { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnChestConfiguration
        /// </summary>
        public string hdnChestConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnDefaultValues
        /// </summary>
        public string hdnDefaultValues { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnIsDefualtAction
        /// </summary>
        public string hdnIsDefualtAction { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfValueHabitHygieneCollapse
        /// </summary>
        public string hdnConfValueHabitHygieneCollapse { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfValueExistingDiseaseCollapse
        /// </summary>
        public string hdnConfValueExistingDiseaseCollapse { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfValuePastHistoryCollapse
        /// </summary>
        public string hdnConfValuePastHistoryCollapse { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfValueTestAutoSaveinVital
        /// </summary>
        public string hdnConfValueTestAutoSaveinVital { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfValueStatusCompleteRestrict
        /// </summary>
        public string hdnConfValueStatusCompleteRestrict { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnConfValueExamintionDateEdit
        /// </summary>
        public string hdnConfValueExamintionDateEdit { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnUserId
        /// </summary>
        public string hdnUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnEmpCode
        /// </summary>
        public string hdnEmpCode { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnExaminationId
        /// </summary>
        public string hdnExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnPostSicknessExaminationId
        /// </summary>
        public string hdnPostSicknessExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnMainType
        /// </summary>
        public string hdnMainType { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnRequestId
        /// </summary>
        public string hdnRequestId { get; set; }

        /// <summary>
        /// Gets or sets the value of hdnFreezeSetupId
        /// </summary>
        public string hdnFreezeSetupId { get; set; }
    }
}
