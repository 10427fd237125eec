/*
 * Reads, saves and deletes change-log entries through stored procedures in the sSecurity schema.
 * It also turns save results into the Id/TempData dictionaries that the Create, Index and Update
 * pages read. The search and save calls take the organisation from SecuritySession.UserProfile,
 * and the save also takes the session and user ids from there, so they depend on a signed-in
 * session. Every call is wrapped so that exceptions are logged and never reach the page. A failure
 * shows up as a null result, -1, or an Id "2" dictionary.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ChangesLogs
{
    public class CommonChangesLogsMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonChangesLogsMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn from the stored options, and nothing is cached. A method
        /// that touches it several times, as SaveLogDetails does once per parameter and once for
        /// the call, works with separate instances.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Runs the paged search with the page number, the session's organisation id and the code
        /// and name filters, and returns only the first row. That row's Grid and Paging are display
        /// strings. Code and title must not be null, since ToString is called on them. A throw
        /// inside the try is logged, and the method then returns null, as it also does when no row
        /// comes back.
        /// </summary>
        public async Task<ChangesLogsList> GetSearchChangeLogs(string code,string title,int pageIndex)
        {
            List<ChangesLogsList> changesLogs = new();
            try
            {
                changesLogs = (await clConn.ExecuteSQLAsync<ChangesLogsList>
               ("[sSecurity].[pGetAllChangesLogs]",
               CommandType.StoredProcedure, new[]
                {
                clConn.GetSqlParam("@rPageIndex", SqlDbType.Int,pageIndex.ToString()),
                clConn.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rCode",SqlDbType.NVarChar,code.ToString()),
                clConn.GetSqlParam("@rName",SqlDbType.NVarChar,title.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return changesLogs.FirstOrDefault();
        }

        /// <summary>
        /// Loads one record by id. It returns null when no row comes back or the call throws, so
        /// callers reading its fields must expect null.
        /// </summary>
        public async Task<ChangeLog> GetLogDetails(int mainId)
        {
            List<ChangeLog> changeLogs = new();
            try
            {
                changeLogs = (await clConn.ExecuteSQLAsync<ChangeLog>
                ("[sSecurity].[pChangesLogsRemarkName]",
                CommandType.StoredProcedure,new[]
                {
                    clConn.GetSqlParam("@rMainId",SqlDbType.Int,mainId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return changeLogs.FirstOrDefault();
        }

        /// <summary>
        /// Returns 1 whenever the procedure call finishes without throwing, whatever it changed,
        /// and -1 after logging a failure.
        /// </summary>
        public int DeleteLogDetails(int mainId)
        {
            try
            {
                clConn.ExecuteNonQuerySQL("[sSecurity].[pDeleteChangesLogsById]", new[] {
                    clConn.GetSqlParam("@rMainId",SqlDbType.Int,mainId.ToString())});
                return 1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Sends the record together with the session's organisation, session and user ids, then
        /// reads the scalar result as an int. A positive result also writes an audit entry. For
        /// example, MainId 0 with result 7 gives an audit entry and Id "1" "Created Successfully",
        /// while result -101 gives Id "2" "Code Already Exists".
        /// </summary>
        public async Task<Dictionary<string, string>> SaveLogDetails(ChangeLog changeLog)
        {
            int resultNumber = 0;
            try
            {
                var result = await clConn.ExecuteSQLScalarAsync("[sSecurity].[pAddChangesLogs]",
                    CommandType.StoredProcedure,
                    new[]
                    {
                        clConn.GetSqlParam("@rMainId", SqlDbType.Int,changeLog.MainId.ToString()),
                        clConn.GetSqlParam("@rCode", SqlDbType.VarChar,300, changeLog.Code),
                        clConn.GetSqlParam("@rName",SqlDbType.VarChar,300, changeLog.Title),
                        clConn.GetSqlParam("@rIsObsolete",SqlDbType.Int,1, changeLog.IsObsolete.ToString()),
                        clConn.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rSessionId",SqlDbType.VarChar,100, SecuritySession.UserProfile.SessionId),
                        clConn.GetSqlParam("@rEmailTemplate",SqlDbType.VarChar,5000,changeLog.res),
                        clConn.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                    });
                // A null scalar converts to 0 here, and GetResultMessage then reports it as
                // success.
                resultNumber = Convert.ToInt32(result);

                if (resultNumber > 0)
                    await AuditHelper.CreateAuditActivityLog(OrgId: SecuritySession.UserProfile.OrgId, UserId: SecuritySession.UserProfile.UserId, SessionId: SecuritySession.UserProfile.SessionId,
                           ScreenId: (int)Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Security.ChangesLogs,
                           Activity: "Save", RecordSourceId: Convert.ToInt64(0), RecordDetail: "",
                           SourceTypeId: 2023);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Only a throw that happens before resultNumber is set returns "Save Failed". A
                // throw from the audit call after a positive result still falls through to the
                // success message.
                if (resultNumber == 0)
                    return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Save Failed" } };
            }
            return GetResultMessage(changeLog.MainId, resultNumber);
        }

        /// <summary>
        /// Id "1" marks success and "2" marks failure. The duplicate codes are checked before
        /// mainId, so a rejected update is never reported as updated.
        /// </summary>
        private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
        {
            if (resultNumber == -101)
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            if (resultNumber == -102)
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            if (mainId != 0)
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
        }

        public class ChangesLogsList
        {
            public string Grid { get; set; }
            public string Paging { get; set; }
        }

        public class ChangeLog
        {
            public int MainId { get; set; }
            public string Code { get; set; }
            public string Title { get; set; }
            public string res { get; set; }
            /// <summary>
            /// Stored as an int flag, and the Update page converts it to and from a bool.
            /// </summary>
            public int IsObsolete { get; set; }
        }
    }
}
