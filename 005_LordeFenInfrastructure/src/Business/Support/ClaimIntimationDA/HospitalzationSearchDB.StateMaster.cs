using System.Data;
using LordeFen.Core.Common;

namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    public partial class HospitalzationSearchDB
    {
        /// <summary>
        /// States of the organisation (StateId, State); a CountryId of 0 takes every country.
        /// </summary>
        public async Task<DataTable> GetStateMaster(int CountryId, int OrgId)
        {
            string query = "SELECT Id AS StateId, Title AS State FROM sCommon.tStateMaster WHERE IsObsolete = 0 AND OrgId = @rOrgId AND (@rCountryId = 0 OR CountryId = @rCountryId) ORDER BY Title";
            DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, CountryId));
            return ds.Tables[0];
        }

        /// <summary>
        /// Zonal doctors of the organisation by state (Id, DoctorEmployeeId, StateId), in assignment order.
        /// </summary>
        public async Task<DataTable> GetStateMasterNew(int OrgId)
        {
            string query = "SELECT Id, DoctorEmployeeId, StateId FROM sHospitalization.tClaimIntimationAssignedDoctor WHERE OrgId = @rOrgId AND IsObsolete = 0 AND AssignDesignationName = 'Zonal Doctor' ORDER BY AssignDoctorIndex";
            DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
            return ds.Tables[0];
        }
    }
}
