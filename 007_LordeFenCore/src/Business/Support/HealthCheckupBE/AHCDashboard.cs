/*
 * Filter input for a dashboard query. Every id is a string that defaults to null, while OrgId and
 * IsFlag are ints that default to zero.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AHCDashboard
    {
        public string ExaminationTypeId { get; set; }
        public string RoundId { get; set; }
        public string RoundGroupId { get; set; }
        public string BusinessId { get; set; }
        public string SubLocationId { get; set; }
        public string UserId { get; set; }
        public string ProviderId { get; set; }
        public int OrgId { get; set; }
        public int IsFlag { get; set; }
    }
}
