/*
 * Queries and saves notification groups for the signed-in user's organisation through the [sAlert]
 * stored procedures, passing the OrgId from SecuritySession.UserProfile to each of them.
 * SearchData and LoadData run pGetNotificationGroupData and store the typed rows in the two shared
 * list fields. FatchNotificationGroupData runs the same procedure but returns a raw DataSet.
 * CreateOrUpdatePage calls pSaveNotificationGroup, turns its scalar status into a two-entry result
 * dictionary and writes an audit entry on success. Database failures are logged and swallowed, so
 * callers see empty or unchanged results or a failure status rather than an exception.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Component.Alert;
using static LordeFen.Core.Framework.BaseFrameworkBE.UtilityBE;



namespace LordeFen.Web.Pages.Pages.Components.Alert.Health_Tracker
{
    /// <summary>
    /// Its only state is the two result lists and the injected connection options; every database
    /// call works through a clConn built from those options.
    /// </summary>
    public class NotificationGroupMasterCommon
    {
        public readonly IConfiguration configuration;
        public int Id { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// SearchData and LoadData fill this list and then point NotificationResult at the same
        /// list instance, so both fields hold the same rows.
        /// </summary>
        public List<NotificationGroupMasterEntities> Notificationentity = new List<NotificationGroupMasterEntities>();
        public List<NotificationGroupMasterEntities> NotificationResult = new List<NotificationGroupMasterEntities>();

        public NotificationGroupMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is created on every access, so one method may use several separate clConn
        /// objects for its parameter and execute calls.
        /// </summary>
        public clConn clConnObjj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private const string _InsertNotificationGroupMasterData = "[sAlert].[pSaveNotificationGroup]";
        private const string _UpdateNotificationGroupMasterData = "[sAlert].[pSaveNotificationGroup]";

        [BindProperty]
        public int NotificationGroupId { get; set; }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public NotificationGroupMasterCommon(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns the organisation id as a JSON string, or "0" when the session has no user
        /// profile, so the caller never receives null.
        /// </summary>
        public JsonResult OnGetOrgId()
        {
            string OrgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                OrgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(OrgId);
        }

        /// <summary>
        /// Code and Title are passed through as given, unlike FatchNotificationGroupData, which
        /// sends an empty string for null.
        /// </summary>
        public async Task SearchData(NotificationGroupMasterEntities notificationGroupMasterEntities)
        {
            try
            {
                var result_Notificationentity = await clConnObjj.ExecuteSQLAsync<NotificationGroupMasterEntities>("[sAlert].[pGetNotificationGroupData]"
                                   , CommandType.StoredProcedure
                                   , new SqlParameter[] {
                            clConnObjj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObjj.GetSqlParam("@rCode",SqlDbType.VarChar, notificationGroupMasterEntities.Code),
                            clConnObjj.GetSqlParam("@rTitle",SqlDbType.VarChar,notificationGroupMasterEntities.Title)
                                   });
                Notificationentity = result_Notificationentity.ToList();
                NotificationResult = Notificationentity;
            }
            catch (Exception ex)
            {
                // On any failure, including a missing user profile, both lists keep their previous
                // contents.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Runs the same lookup but returns a DataSet; if anything fails, the caller still gets the
        /// empty DataSet created below and never null.
        /// </summary>
        public async Task<System.Data.DataSet> FatchNotificationGroupData(string Code, string Title)
        {

            System.Data.DataSet ds = new System.Data.DataSet();

            try
            {
                var OrgCode = SecuritySession.UserProfile.OrgId.ToString();

                ds = await clConnObj.getDataSetAsync("[sAlert].[pGetNotificationGroupData]", System.Data.CommandType.StoredProcedure,
                               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, OrgCode),
                               clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, 300, Code == null ? "" : Code),
                               clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, 300, Title == null ? "" : Title)
                               );


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Saves a group and maps the procedure's status to a result: "Id" is "1" on success and
        /// "2" on failure, and "TempData" holds the message to show.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdatePage(NotificationGroupMasterEntities NotificationObject)
        {
            // Stays 0 if the call throws or its result cannot be converted, because the catch
            // leaves it unset; it then falls through to the error branches.
            int status = 0;
            try
            {
                string result = clConnObj.ExecuteSQLScalar("[sAlert].[pSaveNotificationGroup]",
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
                         , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, NotificationObject.Code)
                         , clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, NotificationObject.Title)
                         , clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, 8, SecuritySession.UserProfile.UserId.ToString())
                         , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 4, NotificationObject.Id.ToString())
                         );
                status = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Example: Id 5 with status 1 logs an Update audit entry and returns "Updated
            // Successfully". Id 5 with status -102 skips this branch and returns "Code Already
            // Exists".
            if (NotificationObject.Id > 0 && status == 1)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.AlertTemplate, Operation.Update.ToString(), Convert.ToInt64(NotificationObject.Id), "Title-" + NotificationObject.Title, ModuleCategory.Alert, (int)ScreenId.HealthTracker, false, false, null);
                }
                return new Dictionary<string, string>() {
                        { "Id","1"},
                        { "TempData","Updated Successfully"} };
            }
            else if (NotificationObject.NotificationGroupId == 0 && status == 1)
            {
                // The create branch checks NotificationGroupId, not Id, and audits with record id
                // 0, because the status is the only value read back from the procedure.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.AlertTemplate, Operation.Create.ToString(), 0, " Title-" + NotificationObject.Title, ModuleCategory.Alert, (int)ScreenId.HealthTracker, false, false, null);
                }
                return new Dictionary<string, string>() {
                        { "Id","1"},
                        { "TempData","Created Successfully"} };
            }
            else if (status == -102)
            {
                // -102 for already exists
                return new Dictionary<string, string>() {
                        { "Id","2"},
                        { "TempData","Code Already Exists"} };
            }
            else if (status == -103)
            {
                // -103 for already exists
                return new Dictionary<string, string>() {
                        { "Id","2"},
                        { "TempData","Name Already Exists"} };
            }
            else if (NotificationObject.Id == 0)
            {
                // Reached when Id is 0 and no earlier branch matched. For example, Id 0,
                // NotificationGroupId 3 and status 1 end here with a create error.
                return new Dictionary<string, string>() {
                        { "Id","2"},
                        { "TempData","Error in Creating Data"} };
            }
            else
            {
                return new Dictionary<string, string>() {
                        { "Id","2"},
                        { "TempData","Error in Updating Data"} };
            }
        }
        /// <summary>
        /// Runs the same query and list update as SearchData, with the parameters passed as
        /// separate arguments instead of an array.
        /// </summary>
        public async Task LoadData(NotificationGroupMasterEntities NotificationObject)
        {
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<NotificationGroupMasterEntities>("[sAlert].[pGetNotificationGroupData]",
                    System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, NotificationObject.Code),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, NotificationObject.Title)
                    );
                Notificationentity = result.ToList();
                NotificationResult = Notificationentity;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }

    /// <summary>
    /// This is the row shape for pGetNotificationGroupData results and the input to
    /// CreateOrUpdatePage, which reads Id, NotificationGroupId, Code and Title.
    /// </summary>
    public class NotificationGroupMasterEntities
    {
        public string Code { get; set; }
        public int UpdatedUserId { get; set; }
        public string Title { get; set; }
        public bool CreatePermission { get; set; }
        public int Id { get; set; }
        public int UserId { get; set; }
        public int NotificationGroupId { get; set; }
    }

}
