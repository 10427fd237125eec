/*
 * The front office dashboard's filter: date range, sub-location, participant, case cause, visit
 * type, employee type and age range, each carried as a string, not a typed value.
 */
namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class FrontOfficeDashboardRequest
    {
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string SubLocation { get; set; }
        public string PaticipantType { get; set; }
        public string CaseCause { get; set; }
        public string VisitTypeId { get; set; }
        public string Employeetype { get; set; }
        public string AgeFrom { get; set; }
        public string AgeTo { get; set; }
    }
}
