/*
 * Defines shapes for assign types and for assigning a health survey template. Surveys travel as a
 * single HealthSurveyCSV string alongside the template, assign type, organisation and user ids.
 * The result's code property is named StatuCode.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class AssignTypeList
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public string Code { get; set; } = "";
        public string Title { get; set; } = "";
    }
    public class AssignHealthSurveyTemplate
    {
        public int Id { get; set; }
        public string TempleteName { get; set; } = "";
        public int  HealthSurveyId { get; set; }
        public int AssignTypeId { get; set; }    
        public string HealthSurveyCSV { get; set; } = "";
        public  int   OrgId { get; set; }
        public long UserId { get; set; }
    }
    public class AssignHealthSurveyTemplateOut
    {
        public int StatuCode { get; set; }
        public string StatusMessage { get; set; }

    }
}
