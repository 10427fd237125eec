/*
 * Backs a page where a user views and saves per-job safety permission flags for one event. On GET,
 * an encoded event id from the query string is decoded into EventId, and then the event dropdown
 * and the permission rows for that event are loaded. On save, the posted rows are turned into one
 * XML document and passed with the session's organisation and store to an update procedure. The
 * page then redirects to itself with the event id re-encoded, so the GET handler reloads fresh
 * data. EventId, EventList and SafetyList are the state shared by the handlers.
 */
using LordeFen.SessionHelper;
using global::LordeFen.Core.Common;
using global::LordeFen.Core.Framework;
using global::LordeFen.Infrastructure.Helper;
using global::LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using System.Text.Json;
using System.Text;
using System.Web;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Reflection.Metadata.Ecma335;
using static LordeFen.Core.Framework.BaseFrameworkBE.ComponentsScreenId;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SafetyAlertSetting
{
    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Assigned in the constructor from configuration, not from the injected options, and read
        /// by every clConnObj access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Both flags are computed once per request in the constructor and stay false if the
        /// constructor fails.
        /// </summary>
        public bool AllowEdit;
        public bool AllowCreate;
        public String ScreenName { get; set; }
        /// <summary>
        /// Bound on post so the save handler sees the selected event, and set on GET from the
        /// decoded query value; 0 means no event is selected.
        /// </summary>
        [BindProperty]
        public int EventId { get; set; }
        [BindProperty]
        public List<SelectListItem> EventList { get; set; }
        /// <summary>
        /// Posted back as indexed rows, and each row becomes one element of the XML sent on save.
        /// </summary>
        [BindProperty]
        public List<SafetyPermission> SafetyList { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection settings must be set first because SetScreenTitle on the next
                // line receives them.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ComponentsScreenId.Alert.SafetyAlertSetting, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the page still builds with a null ScreenName and with
                // edit and create denied.
                Log.Error(ex, ex.Message);
            }
        }
        private clConn clConnObj
        {
            // Each read builds a new clConn, so no connection object is kept between calls.
            get { return new clConn(strConnectionString); }
        }
        private void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.SafetyAlertSetting, PermissionType.Update);
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.SafetyAlertSetting, PermissionType.Create);
        }
        public async Task OnGet(string _event)
        {
            try
            {
                // Without a query value, EventId stays 0 and the permission query runs with event
                // 0.
                if (_event != null)
                {
                    _event = global::LordeFen.Core.Common.Common.Decode(_event);
                    // A decoded value that is not numeric throws here, and the catch then skips
                    // both loads, leaving EventList and SafetyList unset.
                    EventId = Convert.ToInt32(_event);
                }
                await GetEventList();
                await SafetyDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task GetEventList()
        {

            try
            {
                bool rIsObsolete = false;
                // Keeps mr.ausy.s as given, and @rIsObsolete is passed as the text "False" from
                // bool.ToString.
                string sqlStr = mr.ausy.s;
                EventList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr,
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Has no catch of its own, so a database error goes to the calling handler's catch and
        /// SafetyList keeps its earlier value.
        /// </summary>
        private async Task SafetyDataBind()
        {
            var rresult = new List<SafetyPermission>();
            var rresultSafety = await clConnObj.ExecuteSQLAsync<SafetyPermission>("[sAlert].[pSafetyPermissionGet]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt, EventId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()));
            rresult = rresultSafety.ToList();
            SafetyList = rresult;
        }
        /// <summary>
        /// Reloads the dropdown and the rows for the posted EventId and renders the page again
        /// without saving anything.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await GetEventList();
                await SafetyDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        public class SafetyPermission
        {
            public string JobTitle { get; set; }
            public int JobId { get; set; }
            public int OrgId { get; set; }
            public int StoreLocationId { get; set; }
            public int EventId { get; set; }
            public bool IsRead { get; set; }
            public bool IsCreate { get; set; }
            public bool IsDelete { get; set; }
            public bool IsUpdate { get; set; }
            public bool IsAlert { get; set; }
        }
        /// <summary>
        /// The dropdown is loaded first so it is filled on every path, although this handler always
        /// ends in a redirect.
        /// </summary>
        public async Task<ActionResult> OnPostSafetyPermission()
        {
            await GetEventList();
            try
            {
                if (EventId != 0)
                {
                    string xml = string.Empty;
                    var sb = new StringBuilder();
                    sb.Append("<Table>\r\n");
                    List<int> lst = new List<int>();
                    for (int i = 0; i < SafetyList.Count; i++)
                    {
                        var name1 = "SafetyPermission";
                        // Builds one self-closing element per row, where bool.ToString writes True
                        // or False; for example, a row with only IsRead set for JobId 5 gives
                        // IsRead = 'True' IsCreate = 'False' IsUpdate = 'False' IsDelete = 'False'
                        // IsAlert = 'False' JobId = '5'.
                        sb.Append("<" + name1 + " ");
                        {
                            sb.Append("IsRead = '" + SafetyList[i].IsRead + "' ");
                            sb.Append("IsCreate = '" + SafetyList[i].IsCreate + "' ");
                            sb.Append("IsUpdate = '" + SafetyList[i].IsUpdate + "' ");
                            sb.Append("IsDelete = '" + SafetyList[i].IsDelete + "' ");
                            sb.Append("IsAlert = '" + SafetyList[i].IsAlert + "' ");
                            sb.Append("JobId = '" + SafetyList[i].JobId + "' ");
                        }
                        sb.Append("/>\r\n");
                    }
                    sb.Append("</Table>");

                    xml = sb.ToString();
                    var result = await clConnObj.ExecuteSQLScalarAsync("[sAlert].[pSafetyPermissionUpdate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSafetyPermissionImpXml", SqlDbType.NVarChar, xml),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId)
                    );
                    // Only a scalar result of "1" counts as success, and any other value,
                    // including null, shows the error message.
                    switch (result)
                    {
                        case "1":
                            // The audit entry is written only after the update has reported
                            // success.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ComponentsScreenId.Alert.SafetyAlertSetting, "Save", 0, "", 3, 2023, false, false, null);
                            TempData["Message"] = "Save Successfully";
                            break;
                        default:
                            TempData["ErrorMessage"] = "Error in Saving Data";
                            break;
                    }

                }
                else
                {
                    TempData["ErrorMessage"] = "Please Select Event";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Runs after success, failure or a caught error, with TempData carrying the message
            // across the redirect, and the encoded id lets OnGet decode it and reselect the same
            // event.
            return RedirectToPage("./Index", new { _event = global::LordeFen.Core.Common.Common.Encode(EventId.ToString()) });
        }
    }

}
