/*
 * Extends SurveyParameterMaster with an assignment id and two string payloads.
 */
namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class SurveyParameterDetailsXml : SurveyParameterMaster
    {
        public int AssignSurveyID { get; set; }
        public string StrXmlParameterMaster { get; set; }
        public string StrXmlParameterDetail { get; set; }
    }
}
