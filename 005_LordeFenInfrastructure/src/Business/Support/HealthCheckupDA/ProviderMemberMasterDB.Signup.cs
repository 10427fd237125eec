using System.Data;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public partial class ProviderMemberMasterDB
    {
        /// <summary>
        /// Confirms the setup groups of a provider whose member has signed up in the organisation.
        /// </summary>
        public async Task<int> ConfirmProviderSetupGroupWise(int providerId, int orgId)
        {
            string value = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pConfirmProviderSetupGroupWise]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, providerId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId.ToString()));
            return int.TryParse(value, out int result) ? result : 0;
        }
    }
}
