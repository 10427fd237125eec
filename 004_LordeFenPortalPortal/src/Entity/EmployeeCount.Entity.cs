/*
 * Request and response shapes for employee counts broken down five ways: sector, vertical,
 * location, function and state. EmployeeCountIn takes org, nullable string filters and a
 * FilterTypeId. Each breakdown is a list of the same row type, which carries a name, an optional
 * percentage and colours.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeCountIn
    {
        public int OrgId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public string? StateId { get; set; }
        public int FilterTypeId { get; set; }
    }
    public class EmployeeCountOut
    {
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a row may come with no percentage at all instead of zero.
        /// </summary>
        public decimal? Percentage { get; set; }
        public int Id { get; set; }
        public string ColorCode { get; set; }
        public string ForeColor { get; set; }

    }
    public class EmployeeCountList
    {
        /// <summary>
        /// All five breakdown lists start empty, so any breakdown not filled still appears as an
        /// empty list.
        /// </summary>
        public EmployeeCountList()
        {
            EmployeeCountSectorOut = new List<EmployeeCountOut>();
            EmployeeCountVerticalOut = new List<EmployeeCountOut>();
            EmployeeCountLocationOut = new List<EmployeeCountOut>();
            EmployeeCountFunctionOut = new List<EmployeeCountOut>();
            EmployeeCountStateOut = new List<EmployeeCountOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<EmployeeCountOut> EmployeeCountSectorOut { get; set; }
        public List<EmployeeCountOut> EmployeeCountVerticalOut { get; set; }
        public List<EmployeeCountOut> EmployeeCountLocationOut { get; set; }
        public List<EmployeeCountOut> EmployeeCountFunctionOut { get; set; }
        public List<EmployeeCountOut> EmployeeCountStateOut { get; set; }
    }
}
