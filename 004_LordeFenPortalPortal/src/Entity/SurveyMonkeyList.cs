/*
 * Shapes a request for one assigned survey and the detail reply for it.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
    public class AssignSurveyDetailIn
    {
        public int AssignSurveyId { get; set; }
        /// <summary>
        /// OrgId is Int16 here, so it can only hold values from -32768 to 32767, unlike the int
        /// OrgId used elsewhere.
        /// </summary>
        public Int16 OrgId { get; set; }
        public Int64 EmployeeId { get; set; }

    }

    public class AssignSurveyDetailOut
    {
        public int AssignSurveyId { get; set; }
        public string Title { get; set; }
        public string Status { get; set; }
        public int RemainingDays { get; set; }
        public string Questions { get; set; }  
        public Boolean IsOpen { get; set; }
        public int SurveyResponseId { get; set; }
    }


}
