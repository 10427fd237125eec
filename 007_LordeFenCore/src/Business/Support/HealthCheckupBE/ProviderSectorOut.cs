/*
 * Result row of a sector/location query with names, codes and a total count. Its ids are ints and
 * EmployeeId is long, while ProviderSectorIn carries the same ids as strings.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderSectorOut
    {
        public string SectorName { get; set; }
        public string VerticalName { get; set; }
        public string LocationName { get; set; }
        public string EmployeeName { get; set; }
        public string Code { get; set; }
        public int TotalCount { get; set; }
        public long EmployeeId { get; set; }
        public int VerticalId { get; set; }
        public int LocationId { get; set; }
        public int StoreLocationId { get; set; }
        public string StoreLocationName { get; set; }
        public int SectorId { get; set; }
    }
}
