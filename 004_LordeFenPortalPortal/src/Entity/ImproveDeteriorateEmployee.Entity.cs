/*
 * Request and response shapes for per-employee values between two setups. The input names an
 * employee, two setup ids and filters. Each output row gives the employee with a value for each
 * setup id.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ImproveDeteriorateEmployeeIn
    {
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? StateId { get; set; }
        public long EmployeeId { get; set; }
        public int Setup1Id { get; set; }
        public int Setup2Id { get; set; }
        public int Flag { get; set; }
        public int IsCurrent { get; set; }
    }
    public class ImproveDeteriorateEmployeeOut
    {
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// Both are nullable decimals, so an employee may have a value for one setup and none for
        /// the other.
        /// </summary>
        public decimal? Setup1 { get; set; }
        public decimal? Setup2 { get; set; }
    }
    public class ImproveDeteriorateEmployeeList
    {
        public ImproveDeteriorateEmployeeList()
        {
            ImproveDeteriorateEmployeeOut = new List<ImproveDeteriorateEmployeeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ImproveDeteriorateEmployeeOut> ImproveDeteriorateEmployeeOut { get; set; }
    }
}
