/*
 * Input for a sector/location query. The organisational ids are strings, while OrgId, SetupGroupId
 * and the flags are ints.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderSectorIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string CompanyId { get; set; }
        public string GradeId { get; set; }
        public string FunctionId { get; set; }
        public string StoreLocationId { get; set; }
        /// <summary>
        /// Flag, EmployeeTypeGroupId and IsCurrent are plain ints with no range checks.
        /// </summary>
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }

    }
}
