/*
 * Section of survey questions for participation. It extends DataTableSearchModel and adds text
 * fields plus mode and report-setup keys.
 */
namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class ParticipateQuestionSection : DataTableSearchModel
    {
        public int TemplateId {  get; set; }
        public string SectionTitle { get; set; }
        public string SectionDescription { get; set; }
        public string EmployerDescription { get; set; }
        public string ReadAboutIt { get; set; }
        public string Probability { get; set; }
        public string WhattoEat { get; set; }

        /// <summary>
        /// strParameterMasterIdList is one string, not a collection, so splitting it is left to the
        /// code that reads it.
        /// </summary>
        public string strParameterMasterIdList { get; set; }
        public int Mode { get; set; }
        /// <summary>
        /// ReportSetupID (long) and ReportSetupUID (string) are separate values that are both set
        /// independently.
        /// </summary>
        public long ReportSetupID { get; set; }
        public string ReportSetupUID { get; set; }
    }
}
