/*
 * Reads and writes report definitions and the lookup lists that the report master pages show. Each
 * public method builds a fresh clConn or CommonUtilityDB from the stored connection options and
 * runs one query or stored procedure. Any exception is logged with Serilog, and the method returns
 * null, 0 or a status instead of throwing. The lookup methods map the Value and Text columns into
 * SelectListItem lists. GetReportMasterList and GetReportMasterData share pReportMasterGet with
 * different parameters. CreateAndUpdateReportMaster turns the save procedure's numeric result into
 * the status dictionary the pages read.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ReportMaster
{
    public class CommonReportMaster
    {
        /// <summary>
        /// Connection options passed in by the page model, kept only to build the data helpers
        /// below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonReportMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn is built on every access, so each call below uses its own instance and none
        /// is shared between methods.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }
        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        public async Task<List<SelectListItem>> GetModuleMasterList()
        {
            try
            {
                // Columns are aliased to Value and Text so each row maps straight onto a
                // SelectListItem for a dropdown.
                string sql = @"SELECT Id as Value, Title as Text FROM sCommon.tModuleMaster WITH (NOLOCK) ORDER BY Id";
                return (await clConn.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        public async Task<List<SelectListItem>> GetTaskList(int moduleId)
        {
            try
            {
                // Text joins module and task titles as "ModuleTitle - TaskTitle", so the task
                // dropdown shows which module each task belongs to; rows are limited to the given
                // moduleId.
                string sql = @"SELECT T.Id as Value , CONCAT(M.Title,' - ', T.Title) as Text 
                              FROM sCommon.tTask T WITH (NOLOCK) 
                              INNER JOIN sCommon.tModuleMaster M WITH (NOLOCK) on T.ModuleId = M.Id
                              WHERE M.Id=" + moduleId + " ORDER BY M.Title, T.Title";
                return (await clConn.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        public async Task<List<SelectListItem>> GetReportGroupMasterList()
        {
            try
            {
                string sql = @"SELECT Id as Value, Title as Text FROM [sCommon].[tReportGroupMaster]  WITH (NOLOCK)ORDER BY Id";
                return (await clConn.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        public async Task<List<SelectListItem>> GetReportFormatGroupMasterList()
        {
            try
            {
                string sql = @"Select Id as Value, Title as Text FROM [sCommon].[tReportFormatGroupMaster] ORDER BY Id";
                return (await clConn.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Runs the filtered search behind the Index page; each filter is passed as a string to
        /// GetSqlParam with its SQL type, and isObsoleteId arrives already mapped by the page.
        /// </summary>
        public async Task<List<ReportMasterModel>?> GetReportMasterList(int moduleId, int taskId, string title, int isObsoleteId)
        {
            try
            {
                // A null title becomes an empty string so that title.ToString() below does not
                // throw on a missing search box value.
                title = title ?? "";
                return (await this.clConn.ExecuteSQLAsync<ReportMasterModel>("[sCommon].[pReportMasterGet]", CommandType.StoredProcedure,
                     this.clConn.GetSqlParam("@rModuleId", SqlDbType.Int, moduleId.ToString()),
                     this.clConn.GetSqlParam("@rTaskId", SqlDbType.Int, taskId.ToString()),
                     this.clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, title.ToString()),
                     this.clConn.GetSqlParam("@rIsObsolete", SqlDbType.Int, isObsoleteId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        public async Task<ReportMasterModel?> GetReportMasterData(int reportId)
        {
            try
            {
                return (await this.clConn.ExecuteSQLAsync<ReportMasterModel>("[sCommon].[pReportMasterGet]", CommandType.StoredProcedure,
                     this.clConn.GetSqlParam("@rId", SqlDbType.Int, reportId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Proposes the next report id as the current highest Id plus one, for example a highest Id
        /// of 41 gives 42; logs and returns 0 if the query fails.
        /// </summary>
        public async Task<int> GetNextNewReportId()
        {
            try
            {
                var newMasterKey = await clConn.ExecuteSQLScalarAsync("SELECT MAX(Id) As ReportId FROM sCommon.tReport", CommandType.Text);
                return (Convert.ToInt32(newMasterKey) + 1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return 0;
        }
        /// <summary>
        /// One stored procedure both inserts and updates; Create supplies a fresh id from
        /// GetNextNewReportId and Update keeps the bound ReportId.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateAndUpdateReportMaster(ReportMasterModel reportMaster)
        {
            var result ="";
            try
            {
                // Null text fields are replaced with empty strings because each is passed through
                // ToString() below, which would throw on null.
                reportMaster.ReportTitle = reportMaster.ReportTitle ?? string.Empty;
                reportMaster.ReportName = reportMaster.ReportName ?? string.Empty;
                reportMaster.ReportPath = reportMaster.ReportPath ?? string.Empty;
                // The scalar result is the procedure's status code, which ErrorAndAuditLogs
                // interprets; InActive.ToString() sends "True" or "False" for the bit parameter.
                result = await this.clConn.ExecuteSQLScalarAsync("[sCommon].[pReportMasterAdd]", CommandType.StoredProcedure,
                     this.clConn.GetSqlParam("@rId", SqlDbType.Int, reportMaster.ReportId.ToString()),
                     this.clConn.GetSqlParam("@rTaskId", SqlDbType.Int, reportMaster.TaskId.ToString()),
                     this.clConn.GetSqlParam("@rReportGroupId", SqlDbType.Int, reportMaster.ReportGroup.ToString()),
                     this.clConn.GetSqlParam("@rReportFormatGroup", SqlDbType.Int, reportMaster.ReportFormatGroup.ToString()),
                     this.clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, reportMaster.ReportTitle.ToString()),
                     this.clConn.GetSqlParam("@rReportName", SqlDbType.NVarChar, reportMaster.ReportName.ToString()),
                     this.clConn.GetSqlParam("@rReportPath", SqlDbType.NVarChar, reportMaster.ReportPath.ToString()),
                     this.clConn.GetSqlParam("@rOrderIndex", SqlDbType.Int, reportMaster.OrderIndex.ToString()),
                     this.clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, reportMaster.InActive.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The conversion and mapping run outside the try, so the page always receives a
            // dictionary built from whatever result holds.
            return ErrorAndAuditLogs(Convert.ToInt32(result));
        }
        /// <summary>
        /// Maps save status codes to page outcomes: 1 (added) and 2 (updated) both give Id "1" with
        /// a success message, -103 gives Id "2" with a duplicate-title message, and anything else
        /// gives Id "-1".
        /// </summary>
        private static Dictionary<string, string> ErrorAndAuditLogs(int result)
        {
            if (result == 2) //updated
            {
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (result == 1)//added
            {
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (result == -103)
            { // dup
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Title Already Exists" } };
            }
            else
            {
                // This dictionary has no "TempData" key, so callers must check Id before reading
                // the message.
                return new Dictionary<string, string>() { { "Id", "-1" } };
            }
        }

        /// <summary>
        /// Returns the delete helper's code unchanged; the Update page treats 1 as deleted, 0 as
        /// failure and -101 as a record still referenced elsewhere, and 0 is also returned when an
        /// exception is logged.
        /// </summary>
        public async Task<int> DeleteReportMaster(int reportId)
        {
            int returnCode = 0;
            try
            {
                // The delete is scoped by the signed-in user's OrgId from the session, converted
                // to int, together with the record id and the target table name.
                returnCode = await this.commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), reportId, "[sCommon].[tReport]");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return returnCode;
        }
    }
}
