/*
 * Dashboard filters: organisation, tab, employee type and period, with the dates, year and month
 * held as strings.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class SecurityDashboard
    {
        public int OrgId { get; set; }
        public int TabId { get; set; }
        public string? FromDate { get; set; }
        public string? ToDate { get; set; }
        public string Year { get; set; }
        public string Month { get; set; }
        public int EmployeeTypeId { get; set; }
    }
}
