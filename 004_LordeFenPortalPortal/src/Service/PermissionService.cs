/*
 * Looks up a user's mobile permissions and the mobile permission configuration by calling one
 * stored procedure each through a clConn built from the injected connection strings. Both methods
 * log an exception and return StatusCode -1. Only the permission list can also report StatusCode 3
 * for an empty result.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Holds only the connection options, so its two methods are independent of each other.
    /// </summary>
    public class PermissionService
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public PermissionService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is created on every read, including each GetSqlParam call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns every permission row the procedure gives for the organisation and user.
        /// </summary>
        public async Task<PermissionList> UserPermission(PermissionIn PermissionInObj)
        {
            PermissionList PermissionListObj = new PermissionList();
            List<PermissionOut> permissionOuts = new List<PermissionOut>();

            PermissionOut permissionOut = new PermissionOut();

            string COMMAND_TEXT = "[sSecurity].[pMobilePermissionGet]";
            try
            {
                // OrgId and UserId are converted with Convert.ToString before being typed as Int
                // and BigInt parameters.
                var Result = await clConnObj.ExecuteSQLAsync<PermissionOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(PermissionInObj.OrgId)),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, Convert.ToString(PermissionInObj.UserId)));

                permissionOuts = Result.ToList();

                PermissionListObj.StatusCode = 1;
                PermissionListObj.StatusMessage = "Success";
                PermissionListObj.PermissionOut = permissionOuts;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                PermissionListObj.StatusCode = -1;
                PermissionListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return PermissionListObj;
            }
            // With zero rows StatusCode becomes 3, but the empty list stays attached to the
            // response.
            if (permissionOuts.Count == 0 || permissionOuts == null)
            {
                PermissionListObj.StatusCode = 3;
                PermissionListObj.StatusMessage = "No Record Found";
            }
            return PermissionListObj;
        }

        /// <summary>
        /// Reads a single configuration row for the organisation, user, OS type and application
        /// version.
        /// </summary>
        public async Task<PermissionConfigurationOut> UserPermissionConfiguration(PermissionConfigurationIn PermissionInObj)
        {
            PermissionConfiguration permissionConfiguration = new PermissionConfiguration();
            PermissionConfigurationOut PermissionConfigurationOutObj = new PermissionConfigurationOut();

            string COMMAND_TEXT = "[sSecurity].[pMobilePermissionConfigurationGet]";
            try
            {
                // ApplicationVersion is sent as an NVarChar, so the version string reaches the
                // procedure unchanged.
                var Result = await clConnObj.ExecuteSQLAsync<PermissionConfiguration>(COMMAND_TEXT, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(PermissionInObj.OrgId)),
                clConnObj.GetSqlParam("@rCurrentVersion", SqlDbType.NVarChar, Convert.ToString(PermissionInObj.ApplicationVersion)),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, Convert.ToString(PermissionInObj.UserId)),
                clConnObj.GetSqlParam("@rOSType", SqlDbType.Int, Convert.ToString(PermissionInObj.OSTypeId)));

                // Only the first row is used. With no rows, PermissionOut is null while StatusCode
                // stays 1, since this method has no StatusCode 3 branch.
                permissionConfiguration = Result.FirstOrDefault();

                PermissionConfigurationOutObj.StatusCode = 1;
                PermissionConfigurationOutObj.StatusMessage = "Success";
                PermissionConfigurationOutObj.PermissionOut = permissionConfiguration;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                PermissionConfigurationOutObj.StatusCode = -1;
                PermissionConfigurationOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return PermissionConfigurationOutObj;
            }
            return PermissionConfigurationOutObj;
        }
    }
}
