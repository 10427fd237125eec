/*
 * Sends an XML document of pantry data to the sHrm.pImportPantryDB stored procedure for one
 * organization and user. It returns the procedure's first result row as a StatusInfo, with the
 * Result and ResultDetail columns mapped onto StatusId and StatusText. Failures are logged and not
 * rethrown, so callers get a value rather than an exception and must read its fields to tell
 * success from failure.
 */
#pragma warning disable IDE0130 // Namespace does not match folder structure
namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    using LordeFen.Core;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.UtilityBE;
    using LordeFen.SessionHelper;
    using System.Data;
    using System.Data.Common;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Options;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Threading.Tasks;
    using Serilog;

    #region Utility Creation
    public class ImportPantryDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ImportPantryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every access, so each use of clConnObj in a method works through
        /// its own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        public async Task<StatusInfo> ImportPantry(int orgId, long UserId, string XmlString)
        {
            StatusInfo objstatusInfo = new();
            try
            {
                Dictionary<string, string> Columnmap = new()
                {
                    {"Result","StatusId"},
                    {"ResultDetail","StatusText"}
                };
                clConnObj.customMapper<StatusInfo>(Columnmap);
                var statusInfo = await clConnObj.ExecuteSQLAsync<StatusInfo>("sHrm.pImportPantryDB", System.Data.CommandType.StoredProcedure,
                   new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rXmldoc", SqlDbType.NVarChar, XmlString),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                    });
                // FirstOrDefault gives the default StatusInfo value when the procedure returns no
                // rows. The fresh object created above is kept only when an exception skips this
                // line.
                objstatusInfo = statusInfo.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objstatusInfo;
        }
    }
    #endregion
}
