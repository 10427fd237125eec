/*
 * Writes user activity audit records by calling the sAudit.pActivityLogAdd stored procedure
 * through clConn, using Startup's connection string. Both methods first decide whether auditing is
 * on, by default from the Security.IsEnableAuditLog configuration value, and do nothing when it is
 * off. Any failure, including the configuration lookup, is logged with Serilog and replaced by a
 * new Exception with only a fixed message, so callers learn of the failure but do not get the
 * original exception as an inner one.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.Web;
using Serilog;

namespace LordeFen.Infrastructure.Helper
{
    public static partial class AuditHelper
    {
        /// <summary>
        /// Asynchronous variant that also sends OS type and screen detail; when isMobile is true,
        /// the caller's _IsEnable flag replaces the configuration lookup, so mobile callers decide
        /// themselves whether auditing happens.
        /// </summary>
        public static async Task CreateAuditActivityLog(int OrgId, long UserId, string SessionId, int ScreenId, string Activity, long RecordSourceId = 0, string RecordDetail = "", int OSType = 3, int SourceTypeId = 2023, Boolean _IsEnable = false, Boolean isMobile = false, string? ScreenDetails = null)
        {
            try
            {
                var pDBConnection = new clConn(Startup.strConnectionString);
                Boolean isEnable;
                if (isMobile) { isEnable = _IsEnable; }
                else
                {
                    isEnable = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue(("Security.IsEnableAuditLog")));
                }
                if (isEnable)
                {
                    // Numeric arguments travel as strings and are typed by the SqlDbType given to
                    // GetSqlParam. Blank or whitespace-only screen details are sent as null. A
                    // null Activity or RecordDetail throws on ToString inside the try and surfaces
                    // as the generic audit exception.
                    await pDBConnection.ExecuteDMLSQLAsync("sAudit.pActivityLogAdd", CommandType.StoredProcedure,
           new SqlParameter[]
           {
                        pDBConnection.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        pDBConnection.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                        pDBConnection.GetSqlParam("@rSessionId", SqlDbType.NVarChar, SessionId),
                        pDBConnection.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString()),
                        pDBConnection.GetSqlParam("@rActivity", SqlDbType.NVarChar, Activity.ToString()),
                        pDBConnection.GetSqlParam("@rRecordSourceId", SqlDbType.Int, RecordSourceId.ToString()),
                        pDBConnection.GetSqlParam("@rRecordDetail", SqlDbType.NVarChar, RecordDetail.ToString()),
                        pDBConnection.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()),
                        pDBConnection.GetSqlParam("@rOSType", SqlDbType.Int, OSType.ToString()),
                        pDBConnection.GetSqlParam("@rScreenDetail", SqlDbType.NVarChar,!string.IsNullOrWhiteSpace(ScreenDetails) ? ScreenDetails.ToString() : null)
           });
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw new Exception("Error creating Audit Log");
            }
        }
        public static void CreateAuditActivityLogsync(int OrgId, long UserId, string SessionId, int ScreenId, string Activity, long RecordSourceId, string RecordDetail, int SourceTypeId = 2023)
        {
            try
            {
                var pDBConnection = new clConn(Startup.strConnectionString);
                Boolean isEnable = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue(("Security.IsEnableAuditLog")));
                if (isEnable)
                {
                    // Unlike the async call, no CommandType is passed here, so how the procedure
                    // name is executed is left to clConn.ExecuteDMLSQLQuery.
                    pDBConnection.ExecuteDMLSQLQuery("sAudit.pActivityLogAdd",
                        new SqlParameter[]
                        {
                            pDBConnection.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                            pDBConnection.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                            pDBConnection.GetSqlParam("@rSessionId", SqlDbType.NVarChar, SessionId),
                            pDBConnection.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString()),
                            pDBConnection.GetSqlParam("@rActivity", SqlDbType.NVarChar, Activity.ToString()),
                            pDBConnection.GetSqlParam("@rRecordSourceId", SqlDbType.Int, RecordSourceId.ToString()),
                            pDBConnection.GetSqlParam("@rRecordDetail", SqlDbType.NVarChar, RecordDetail.ToString()),
                            pDBConnection.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString())
                        });
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw new Exception("Error creating Audit Log");
            }
        }
    }
}
