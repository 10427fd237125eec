/*
 * Razor page handlers that load, edit and delete one notification group record through sAlert
 * stored procedures and tables. The constructor resolves the screen title, builds the connection
 * string from configuration and captures update and delete rights, which the post handlers check
 * before touching data. OnGet fills the bound Id, Code and Title from the first row returned for
 * the requested Id, so the form posts them back to OnPost or OnPostDelete. Outcomes reach the user
 * through TempData messages and a redirect, while a separate JSON handler returns the same rows
 * for client-side requests.
 */
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Components.Alert.Health_Tracker;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Serilog;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.HealthTracker.NotificationgroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Database calls in this page use this value, built by getconnectionstring from
        /// configuration, while the screen title lookup in the constructor uses the injected
        /// options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration configuration;

        public string ScreenName { get; set; }
        public bool EditPermission { get; set; }
        public bool DeletePermission { get; set; }

        /// <summary>
        /// Bound only on POST; OnGet sets it once a row is found, and both post handlers use the
        /// posted value as the record key.
        /// </summary>
        [BindProperty]
        public int NotificationGroupId { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public List<NotificationGroupMasterEntities> NotificationEntities { get; set; }
        /// <summary>
        /// Filled only by the JSON handler, so when its query fails the caller receives an empty
        /// array.
        /// </summary>
        public List<NotificationGroupMasterEntities> NotificationEntitiesList = new List<NotificationGroupMasterEntities>();
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString,
                            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle((int)ComponentsScreenId.Alert.NotificationGroupMaster, _strConnectionString);
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            // Rights are read once per page instance, before any handler runs, so the post
            // handlers test these flags instead of querying again.
            GetPermission();
        }
        public clConn clConnobj
        {
            get
            {
                // Each access creates a new clConn, so the parameter and the query call below come
                // from separate instances.
                return new clConn(strConnectionString);
            }
        }
        public NotificationGroupMasterEntities NotificationObject
        {
            get { return new NotificationGroupMasterEntities(); }
        }
        public NotificationGroupMasterCommon _common
        {
            get
            {
                return new NotificationGroupMasterCommon(this.strConnectionString, this.configuration);
            }
        }
        public void GetPermission()
        {
            EditPermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Alert.NotificationGroupMaster, PermissionType.Update);
            DeletePermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Alert.NotificationGroupMaster, PermissionType.Delete);
        }
        public async Task<JsonResult> OnPostGetNotificationGroupDatas([FromBody] object obj)
        {
            try
            {
                // The body is parsed to a dynamic object; a missing Id property makes the ToString
                // call throw, and the catch logs it and the empty list is returned.
                dynamic searchdata = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
                NotificationEntitiesList = (List<NotificationGroupMasterEntities>)await clConnobj.ExecuteSQLAsync<NotificationGroupMasterEntities>("[sAlert].[pGetNotificationGroupDatas]", CommandType.StoredProcedure,

                                                                                                clConnobj.GetSqlParam("@rId", SqlDbType.Int, 4, searchdata.Id.ToString())

                                                                                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(NotificationEntitiesList);
        }
        public async Task<IActionResult> OnPostDelete()
        {
            if (!DeletePermission)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Update", "", new { Id = NotificationGroupId });
            }
            try
            {
                CommonUtilityDB _commonUtility_dboperation = new CommonUtilityDB(strConnectionString);
                int i = 0;

                // Deletes by the posted Id from sAlert.tNotificationGroupMaster, and the returned
                // code chooses the message below.
                i = await _commonUtility_dboperation.DeleteRecord(0, NotificationGroupId, "sAlert.tNotificationGroupMaster");

                // A code of 1 means deleted, -101 means other rows still refer to this one, 0
                // gives a load error, and any other code sets no message and falls through to the
                // Update redirect.
                switch (i)
                {
                    case 1:
                        {
                            // Only a successful delete is audited, keyed by the group Id and
                            // written with the delete operation name.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId
                                                                                 , SecuritySession.UserProfile.UserId
                                                                                 , SecuritySession.UserProfile.SessionId
                                                                                 , (int)ComponentsScreenId.Alert.NotificationGroupMaster
                                                                                 , DBOperations.Delete.ToString()
                                                                                 , Convert.ToInt64(NotificationGroupId)
                                                                                 , "Id-" + NotificationGroupId.ToString()
                                                                                 , 3, 2023);

                            TempData["Message"] = "Record Deleted Successfully";
                            // The record no longer exists, so the user goes to Create instead of
                            // back to Update.
                            return RedirectToPage("./Create");
                        }
                    case -101:
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached on every failed delete, including exceptions, returning the user to the same
            // record with its Id in the query.
            return RedirectToPage("./Update", "", new { Id = NotificationGroupId });
        }
        public async Task<IActionResult> OnPost()
        {
            // Every path through this handler, including this one, ends on the Create page, so a
            // failed save does not reopen the edit form.
            if (!EditPermission)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Create");
            }
            try
            {
                NotificationGroupMasterEntities NotificationGroupMasterEntities = new NotificationGroupMasterEntities();

                NotificationGroupMasterEntities.Id = NotificationGroupId;
                NotificationGroupMasterEntities.Code = Code;
                NotificationGroupMasterEntities.Title = Title;


                // The result is looked up by string key: Id "1" carries a success message and Id
                // "2" an error message, both under the TempData key.
                var result = await _common.CreateOrUpdatePage(NotificationGroupMasterEntities);
                // A null result or any other Id value leaves TempData unset and still redirects to
                // Create.
                if (result != null)
                {
                    if (result["Id"] == "1")
                    {
                        TempData["Message"] = result["TempData"];
                        return RedirectToPage("./Create");
                    }
                    else if (result["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Create");
        }
        public async Task OnGet(int Id)
        {
            try
            {
                // An Id of zero or less skips the lookup, leaving Code, Title and
                // NotificationGroupId at their defaults.
                if (Id > 0)
                {
                    // If the helper returns null after a database error, FirstOrDefault throws and
                    // the catch below logs it, so the page renders with empty fields.
                    NotificationEntities = await GetSelectedStateDetails(Id);

                    // Only the first row is used; for Id 7 with no matching row, the fields stay
                    // empty and NotificationGroupId stays 0.
                    var datalist = NotificationEntities.FirstOrDefault();
                    if (datalist != null)
                    {
                        // Set here so the form posts the key back to OnPost and OnPostDelete.
                        NotificationGroupId = Id;
                        Code = datalist.Code;
                        Title = datalist.Title;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Runs the same procedure as the JSON handler, returning an empty list when nothing
        /// matches and null when the call fails, so callers must tell the two apart.
        /// </summary>
        public async Task<List<NotificationGroupMasterEntities>> GetSelectedStateDetails(int Id)
        {
            var notificationList = new List<NotificationGroupMasterEntities>();
            try
            {
                notificationList = (await clConnobj.ExecuteSQLAsync<NotificationGroupMasterEntities>("[sAlert].[pGetNotificationGroupDatas]",
                                    CommandType.StoredProcedure,
                                     clConnobj.GetSqlParam("@rId", SqlDbType.Int, 4, Id.ToString())

                                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return notificationList;
        }
    }
}
