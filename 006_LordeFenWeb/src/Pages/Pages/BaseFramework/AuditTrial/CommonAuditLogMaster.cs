/*
 * Reads audit activity records, their archived copies, sub-location choices and archived
 * audit-history document entries from SQL Server for the audit-log pages, and deletes such
 * document entries. Every method gets its data access through the clConnObj property, which builds
 * a clConn from the injected connection strings. Filter values are passed as typed parameters,
 * each given as a string, and result rows are mapped into ActivityMaster or SelectListItem
 * objects. The two list methods log and rethrow failures, while the rest log and return an empty
 * list, null or -1, so callers must check results differently.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ActivityBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.AuditTrial
{
    public class CommonAuditLogMaster
    {
        /// <summary>
        /// Connection settings from configuration, supplied by the constructor and used by every
        /// clConn that clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString = null;

        public CommonAuditLogMaster(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        #region [Sql Server Connection Object]

        /// <summary>
        /// Sql Server Connection Object
        /// </summary>
        private clConn clConnObj
        {
            // Every read constructs a new clConn from the same options, so one method call creates
            // one instance for the query and one more for each GetSqlParam call.
            get
            {
                return new clConn(_strConnectionString);
            }
        }
        #endregion

        /// <summary>
        /// Returns one page of live audit activity rows matching the filter, as produced by the
        /// stored procedure.
        /// </summary>
        public async Task<List<ActivityMaster>> GetAuditLogList(ActivityMaster activityMasterFilter)
        {
            List<ActivityMaster> activityMasters = new List<ActivityMaster>();
            try
            {

                // All filter fields go to sAudit.pActivityLogGet as named parameters. Dates pass
                // through ConvertDateToString first, a blank or null ScreenDetail becomes an empty
                // string, and IsAscendingOrder becomes "1" or "0". PageNumber and PageSize are
                // only forwarded, so the page returned is whatever the procedure selects.
                var activityDetails = await clConnObj.ExecuteSQLAsync<ActivityMaster>("sAudit.pActivityLogGet", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, activityMasterFilter.UserName),
                            clConnObj.GetSqlParam("@rScreenName", SqlDbType.NVarChar, activityMasterFilter.ScreenName),
                            clConnObj.GetSqlParam("@rActivity", SqlDbType.NVarChar, activityMasterFilter.Activity),
                            clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(activityMasterFilter.FromDate)),
                             clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(activityMasterFilter.ToDate)),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, activityMasterFilter.SubLocationId.ToString()),
                            clConnObj.GetSqlParam("@ViewLog", SqlDbType.Bit, activityMasterFilter.ViewLogs.ToString()),
                            clConnObj.GetSqlParam("@rOSType", SqlDbType.Int, activityMasterFilter.OSType.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, activityMasterFilter.UserId.ToString()),
                            clConnObj.GetSqlParam("@rScreenDetails", SqlDbType.NVarChar, (!String.IsNullOrWhiteSpace(activityMasterFilter.ScreenDetail)) ? activityMasterFilter.ScreenDetail.ToString() : ""),
                             clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, activityMasterFilter.SortColumnName),
                                                        clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, activityMasterFilter.IsAscendingOrder ? "1" : "0"),
                                                        clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, activityMasterFilter.PageNumber.ToString()),
                                                        clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, activityMasterFilter.PageSize.ToString()),
                                                         clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, activityMasterFilter.GlobalSearch)


                            );

                activityMasters = activityDetails.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrowing after logging means callers get the original exception, and the empty
                // list created above is never returned on failure.
                throw;
            }
            return activityMasters;
        }

        public async Task<List<ActivityMaster>> GetAuditLogListArchive(ActivityMaster activityMasterFilter)
        {
            List<ActivityMaster> activityMasters = new List<ActivityMaster>();
            try
            {

                // Same call as GetAuditLogList except for the archive procedure name and taking
                // @rScreenDetails from ScreenDetailhistory. The @rUserId and @rOSType parameters
                // are in a different order, which does not matter for a stored procedure call
                // because parameters are matched by name.
                var activityDetails = await clConnObj.ExecuteSQLAsync<ActivityMaster>("sAudit.pActivityLogGetArchive", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, activityMasterFilter.UserName),
                            clConnObj.GetSqlParam("@rScreenName", SqlDbType.NVarChar, activityMasterFilter.ScreenName),
                            clConnObj.GetSqlParam("@rActivity", SqlDbType.NVarChar, activityMasterFilter.Activity),
                            clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(activityMasterFilter.FromDate)),
                             clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(activityMasterFilter.ToDate)),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, activityMasterFilter.SubLocationId.ToString()),
                            clConnObj.GetSqlParam("@ViewLog", SqlDbType.Bit, activityMasterFilter.ViewLogs.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, activityMasterFilter.UserId.ToString()),
                            clConnObj.GetSqlParam("@rOSType", SqlDbType.Int, activityMasterFilter.OSType.ToString()),
                            clConnObj.GetSqlParam("@rScreenDetails", SqlDbType.NVarChar, (!String.IsNullOrWhiteSpace(activityMasterFilter.ScreenDetailhistory)) ? activityMasterFilter.ScreenDetailhistory.ToString() : ""),
                                              clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, activityMasterFilter.SortColumnName),
                                                        clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, activityMasterFilter.IsAscendingOrder ? "1" : "0"),
                                                        clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, activityMasterFilter.PageNumber.ToString()),
                                                        clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, activityMasterFilter.PageSize.ToString()),
                                                         clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, activityMasterFilter.GlobalSearch)


                            );

                activityMasters = activityDetails.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return activityMasters;
        }

        /// <summary>
        /// Builds the sub-location choices for the signed-in user and organisation taken from
        /// SecuritySession.
        /// </summary>
        public async Task<List<SelectListItem>> GetSubLocationList()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();

            try
            {
                 // Runs the command text held in mr.aurm.s as plain text, with its rows mapped
                 // straight into SelectListItem objects.
                 var results = await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.aurm.s, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                selectListItems = results.ToList();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failure shows up as an empty list rather
                // than an exception.
                Log.Error(ex, ex.Message);
            }

            return selectListItems;
        }
        public async Task<string> GetAuditLogHistoryArchiveDocuments(int? cOrgId)
        {
            try
            {
                // The cOrgId argument is used only when no user profile is in the session. When
                // someone is signed in, their own OrgId wins even if a different cOrgId is passed.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                var Configuration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                bool deletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Audit.AuditLog, PermissionType.Delete);
                string strconf;
                // Maps the upload configuration to the code the procedure expects. An exact "Local
                // Drive" gives 1 and "Different Drive" gives 2. Any other text, including a
                // different letter case, gives 3.
                if (Configuration == "Local Drive")
                {
                    strconf = "1";
                }
                else if (Configuration == "Different Drive")
                {
                    strconf = "2";

                }
                else
                {
                    strconf = "3";
                }

                // The user's delete permission on the audit log is sent as a bit, along with the
                // org and storage code. The single scalar value the procedure returns becomes the
                // method's string result.
                var dtDocs = await clConnObj.ExecuteSQLScalarAsync("sAudit.pArchiveAuditLogHistoryDocumentListGet", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit, deletePermission.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                            clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, strconf.ToString())
                            );
                return dtDocs;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Null here means the lookup failed, and the exception has already been logged.
                return null;
            }
        }

        public async Task<ActivityMaster> GetAuidtLogHistoryDocument(int Id, int confId)
        {
            try
            {
                // FileName is aliased to Title so it lands in ActivityMaster.Title. A row is
                // returned only when both the document id and the configuration type match.
                string sql = "select FileName as Title, OrgId from [sAudit].[tArchiveAuditLogHistoryDocuments]  where id = @rId and ConfigurationTypeId = @rConfId";

                var dtls = await clConnObj.ExecuteSQLAsync<ActivityMaster>(sql, CommandType.Text,
                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                       clConnObj.GetSqlParam("@rConfId", SqlDbType.Int, confId.ToString()));


                // Gives null when no row matches, which is the same value returned on error, so
                // callers cannot tell the two apart.
                return dtls.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<int> DeleteAuditLogHistoryDocument(int docId, short type)
        {
            try
            {
                // The trailing "select 1" makes the scalar result 1 after the delete runs, even
                // when no row had that Id. A result of 1 therefore confirms only that the
                // statement ran.
                string strSQL = "delete from  [sAudit].[tArchiveAuditLogHistoryDocuments] where Id = @rId select 1";

                var reduData = await clConnObj.ExecuteSQLScalarAsync(strSQL, CommandType.Text,
                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, docId.ToString()));
                
                // Converts the scalar 1 into the int result. Callers get 1 on completion and -1
                // from the catch below on failure.
                return Convert.ToInt32(reduData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return -1;
            }
        }

    }
}
