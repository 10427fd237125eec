/*
 * Carries the organisation, employee code, sector, vertical and location values for a risk
 * category dashboard.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class  RiskCategoryDashboard 
    {
        public int OrgId { get; set; }
        public string EmployeeCode { get; set; }
        public int SectorId { get; set; }
        public int VerticalId { get; set; }
        public int LocationId { get; set; }
    }
}
