/*
 * Backs a page that lists and saves health card parameters for order entry, with every handler
 * answering a POST with JSON. The client fetches the session organization, the permission flags,
 * dropdown data, rounds and a parameter grid, then posts the edited parameters back as one XML
 * string. Organization and store location always come from SecuritySession.UserProfile rather than
 * from the request. Database calls go through clConn and ExaminationDB, both built from the
 * connection string resolved in the constructor.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using System.Text.Json;
using System.Data;
using System.Text.Json.Nodes;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;
using System.Net.NetworkInformation;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Serilog;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ImportHealthCardParameters
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {

            // The field takes the connection string from getconnectionstring(configuration), not
            // the injected options; the injected options only reach the base constructor. Every
            // later data call and the screen title use this value.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(RevenueCycleManagementScreenId.OrderEntry.OrderEntry, strConnectionString);
            appSetting = _appSetting;
        }

        /// <summary>
        /// Expression-bodied, so each access builds a new clConn; one handler that uses clConnObj
        /// twice works with two separate instances.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);
        ExaminationDB ExaminationService => new ExaminationDB(strConnectionString, appSetting);
        [BindProperty()]
        public int SubLocation { get; set; }
        [BindProperty()]
        public List<SelectListItem> _SubLocation { get; set; }
        #region "Page Methods"
        /// <summary>
        /// Returns the organization id as a string, or "0" when no user profile is in the session,
        /// giving the client one sentinel value to test for.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }
        #endregion

        #region "Load Permissions"
        /// <summary>
        /// Builds a one-row table whose four bool columns default to false. Each column is then set
        /// from a permission check and serialized with DataTableToJSON, so the client gets a single
        /// row of flags.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            DataTable dt = new DataTable();
            DataColumn CreatePermission = new DataColumn("CreatePermission", typeof(bool));
            CreatePermission.DefaultValue = false;
            DataColumn EditPermission = new DataColumn("EditPermission", typeof(bool));
            EditPermission.DefaultValue = false;
            DataColumn DeletePermission = new DataColumn("DeletePermission", typeof(bool));
            DeletePermission.DefaultValue = false;
            DataColumn PrintPermission = new DataColumn("PrintPermission", typeof(bool));
            PrintPermission.DefaultValue = false;
            dt.Columns.Add(CreatePermission);
            dt.Columns.Add(EditPermission);
            dt.Columns.Add(DeletePermission);
            dt.Columns.Add(PrintPermission);
            DataRow row = dt.NewRow();
            // All four checks use the order entry task id, so this screen inherits its create,
            // edit, delete and print rights from order entry. The print check fills
            // PrintPermission.
            bool blCreateAccess = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Create);
            bool blUpdateAccess = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Update);
            bool blDeleteAccess = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Delete);
            bool blExportAccess = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Print);

            row["CreatePermission"] = blCreateAccess;
            row["EditPermission"] = blUpdateAccess;
            row["DeletePermission"] = blDeleteAccess;
            row["PrintPermission"] = blExportAccess;
            dt.Rows.Add(row);
            return new JsonResult(clConnObj.DataTableToJSON(dt));
        }
        #endregion
        #region "Bind DropDown"
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            DataSet ds = new DataSet();

            try
            {
                // Both ids go in as strings for Int parameters of size 4. Only the first result
                // table reaches the client.
                ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pGetDropDowns]", CommandType.StoredProcedure, new SqlParameter[]{
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                    });
            }
            catch (Exception ex)
            {

                // The error is logged and not rethrown, so execution continues to the return
                // below.
                Log.Error(ex.ToString());
            }

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        #endregion
        #region "BindRoundsN"
        public async Task<JsonResult> OnPostBindRoundsN([FromBody] object str)
        {
            // The body must carry a maintype value that int.Parse accepts; anything else throws
            // here, since this handler has no try block.
            dynamic jsnobj = JObject.Parse(str.ToString());
            DataSet ds = await ExaminationService.BindRounds(int.Parse(jsnobj.maintype.Value.ToString()), SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, 0);

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        #endregion      

        #region "Bind Grid"
        public async Task<JsonResult> OnPostBindGrid([FromBody] object str)
        {
            DataSet ds = new DataSet();
            try
            {
                // Expects a body such as {"TestType":1,"SetupId":2,"TargetGroupId":3}; each
                // value's text becomes an Int parameter, alongside the session's organization id.
                dynamic jsnobj = JObject.Parse(str.ToString());
                ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pGetParameterListALL]",
                   CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rTestType", SqlDbType.Int, 4, jsnobj.TestType.Value.ToString()),
                   clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, jsnobj.SetupId.Value.ToString()),
                   clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, 4, jsnobj.TargetGroupId.Value.ToString()));
            }
            catch (Exception ex)
            {

                Log.Error(ex.ToString());
            }

            // Unlike the dropdown handler, this one serializes the table as a JSON array.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        #endregion
        #region "Save HealthCard Parameters"
        public async Task<JsonResult> OnPostSaveHealthCardParameters([FromBody] object str)
        {

            try
            {
                // The body's str field holds the whole parameter set as XML and is passed
                // unchanged as one NVarChar parameter to the save procedure.
                dynamic jsnobj = JObject.Parse(str.ToString());
                await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveHealthCardParameters]",
                     CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rStrXML", SqlDbType.NVarChar, jsnobj.str.Value.ToString())
                 );

                // The audit entry is written only after the save succeeds and only when the
                // profile has a session id; a failed save never reaches this step.
                if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(RevenueCycleManagementScreenId.OrderEntry.OrderEntry), "Save", 0, "");
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex.ToString());
                // Rethrowing sends the failure to the client as an error response, whereas the
                // empty string below signals success.
                throw;
            }
            return new JsonResult("");
        }
        #endregion
    }
}
