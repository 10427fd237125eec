/*
 * Checks a user name and password against the database, records a log-off, reads the
 * organisation's licence configuration and lists a user's reports, each through one stored
 * procedure. The connection options arrive through the constructor. Every use of clOnnObj builds a
 * new clConn from them, so nothing but those options is shared between calls. Failures in the
 * sign-in check, log-off and report list are logged and become false or an empty list.
 */
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    /// <summary>
    /// Sign-in, sign-out, the organisation's system (licence) configuration and the report lists
    /// of a user.
    /// </summary>
    public partial class SecurityDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SecurityDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// This is a property, not a field: each read creates a fresh clConn, including each read
        /// inside one method's parameter list.
        /// </summary>
        private clConn clOnnObj => new clConn(strConnectionString);

        /// <summary>
        /// True when the procedure finds the user name and password (any non-empty scalar).
        /// </summary>
        public async Task<bool> IsUserAlreadyLoggedIn(int orgid, string userName, string userPwd)
        {
            try
            {
                // The user name parameter is given size 20 and the password size 100.
                var userIsOnline = await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pUserExistsByUserNameGet]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                    clOnnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, 20, userName),
                    clOnnObj.GetSqlParam("@rUserPassword", SqlDbType.NVarChar, 100, userPwd));
                // Any non-empty scalar means found; null or empty text means not found.
                return !string.IsNullOrEmpty(userIsOnline);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An exception gives the same false as an unknown user or password.
                return false;
            }
        }

        public async Task<bool> LogOffUser(long UserId, string hostAddress, int osTypeId)
        {
            try
            {
                // The OS type number is sent as text in an NVarChar parameter of size 15.
                await clOnnObj.ExecuteDMLSQLAsync("sSecurity.pUserLogOff", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                    clOnnObj.GetSqlParam("@rHostAddress", SqlDbType.NVarChar, hostAddress),
                    clOnnObj.GetSqlParam("@osTypeId", SqlDbType.NVarChar, 15, osTypeId.ToString()));
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// One row of the organisation's licence settings (LicensedUsername and the licenced counts).
        /// </summary>
        public async Task<DataSet> GetSystemConfiguration(int orgId)
        {
            // No check is made here; the data set is returned as the procedure gives it.
            return await clOnnObj.getDataSetAsync("[sSecurity].[pSystemConfigurationGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
        }

        public List<ReportDetail> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<ReportDetail> items = new List<ReportDetail>();
            try
            {
                clOnnObj.customMapper<ReportDetail>(new Dictionary<string, string> { { "ReportId", "Id" }, { "ReportTitle", "Name" } });
                // .Result waits for the query on the calling thread, which keeps this method
                // synchronous. An exception from the query is caught below.
                items = clOnnObj.ExecuteSQLAsync<ReportDetail>("[sSecurity].[pReportGet]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                    clOnnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString())).Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On failure the list is empty, the same as when the user has no reports.
            return items;
        }
    }
}
