using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;

namespace LordeFen.Web.Infrastructure.DataService.AppModule.RCommon
{
    /// <summary>
    /// The organisation's sectors, read through SectorMasterDB with the connection the running
    /// program configured.
    /// </summary>
    public sealed class DeptSectorDataService
    {
        public static DeptSectorDataService Instance { get; } = new DeptSectorDataService();

        public Task<List<SectorMaster>> SelectAllSector(int orgId, long employeeId)
        {
            return new SectorMasterDB(Startup.strConnectionString).GetSectorMasterMasterDetails(orgId, 0, "", "");
        }
    }
}
