using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// Looks the user up by name, mobile and mail in the organisation and issues a one-time code:
        /// one row with Res (a refusal message, empty when valid), UserId, Email, MobileNo and Code.
        /// The web's procedure is not in this repository; it is named after the mobile one,
        /// [sSecurity].[pMobValidateUser].
        /// </summary>
        public async Task<DataSet> ValidateUser(string userName, string mobileNo, string email, string orgId)
        {
            return await clConnObj.getDataSetAsync("[sSecurity].[pValidateUser]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, userName),
                clConnObj.GetSqlParam("@rUserMobileNumber", SqlDbType.NVarChar, mobileNo),
                clConnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, email),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId));
        }
    }
}
