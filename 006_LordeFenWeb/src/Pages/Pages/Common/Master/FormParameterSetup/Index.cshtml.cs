/*
 * Page model for the form parameter setup screen. The constructor resolves a connection string,
 * the screen title and two permission flags. Each POST handler returns JSON: the session's org id,
 * a one-row permission table, the form category list, a grid from a stored procedure filtered by
 * org, test type and form category, and a save that passes one string to a stored procedure and
 * then writes an audit entry. Every read of clConnObj builds a new clConn, so calls within a
 * handler do not share an instance.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration; 

namespace LordeFen.Web.Pages.Pages.Common.Master.FormParameterSetup
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Filled from getconnectionstring(configuration), not from the injected options that the
        /// constructor hands to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowUpdate { get; set; }
        public bool AllowRead { get; set; }
		private clConn clConnObj
        {

            // A new clConn is built on each access. OnPostBindFormCategory, for example, uses two
            // separate instances: one to query and one to serialize.
            get { return new clConn(strConnectionString); }
        }
        [BindProperty]
        public int TypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlType { get; set; }
        [BindProperty]
        public int CategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCategory { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which reads this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommonScreenId.Master.FormParameterSetup, strConnectionString);
            // Sets AllowRead and AllowUpdate once per page model instance, when it is constructed.
            GetPermission();
        }
        private void GetPermission()
        {
            AllowRead = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.FormParameterSetup, PermissionType.READ);
            // AllowUpdate maps to the EXECUTE permission, not to a separate update permission.
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.FormParameterSetup, PermissionType.EXECUTE);
        }
        public void OnGet()
        {
        }
        public JsonResult OnPostGetSession()
        {
            // Both branches return a string. With no profile the client receives "0"; otherwise it
            // receives the org id as text.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }
        public JsonResult OnPostLoadPermissions()
        {
            //Create the data table
            DataTable dt = new DataTable();
            // Both columns default to false. The row built below overwrites both values, so the
            // table always holds exactly one row with the two current flags.
            DataColumn ReadPermission = new DataColumn("ReadPermission", typeof(bool));
            ReadPermission.DefaultValue = false;
            DataColumn ExecutePermission = new DataColumn("ExecutePermission", typeof(bool));
            ExecutePermission.DefaultValue = false;
            dt.Columns.Add(ReadPermission);
            dt.Columns.Add(ExecutePermission);
            DataRow dr = dt.NewRow();
            bool readPermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.FormParameterSetup, PermissionType.READ);
            bool writePermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.FormParameterSetup, PermissionType.EXECUTE);
            dr["ReadPermission"] = readPermission;
            dr["ExecutePermission"] = writePermission;
            dt.Rows.Add(dr);
            // Unlike the list handlers, this uses DataTableToJSON rather than
            // DataTableToJSONArray.
            return new JsonResult(clConnObj.DataTableToJSON(dt));
        }
        public async Task<JsonResult> OnPostBindFormCategory()
        {
            DataSet ds = new DataSet();
            try
            {
                // Aliases Id and Title as Value and Text, the field names of a select-list item.
                string strsql = "select Id as Value,Title as Text from sCommon.tFormCategoryMaster";
                ds = await clConnObj.getDataSetAsync(strsql, CommandType.Text);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown.
                Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        public async Task<JsonResult> OnPostBindGrid([FromBody] Object str)
        {
            // The body must carry TestType and FormCategory as values that int.Parse accepts. For
            // example, {"TestType":"3","FormCategory":"1"} yields 3 and 1. This parsing sits
            // outside the try block, so malformed input throws out of the handler.
            dynamic obj = JObject.Parse(str.ToString());
            int TestTypeId = int.Parse(obj.TestType.Value);
            int FormCategoryId = int.Parse(obj.FormCategory.Value);
            DataSet ds = new DataSet();
            try
            {
                // The org id comes from the session profile, so each user sees only rows for their
                // own org.
                ds = await clConnObj.getDataSetAsync("sCommon.pGetFormParameterListALL", CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rTestTypeId", SqlDbType.Int, 4, TestTypeId.ToString()),
                        clConnObj.GetSqlParam("@rFormCategoryId", SqlDbType.Int, 4, FormCategoryId.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        public async Task<JsonResult> OnPostSaveHealthCardParameters([FromBody] Object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            // The body's "str" property is passed whole as @rStrXML, declared as VarChar with size
            // -1.
            string strIds = obj.str.Value;
            try
            {
                clOnnObj.ExecuteNonQuerySQL("[sCommon].[pSaveFormParameterSetup]",
                new SqlParameter[] {
                    clOnnObj.GetSqlParam("@rStrXML",SqlDbType.VarChar,-1,strIds)
            });
                // The audit entry is written only when the profile has a non-empty session id.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.FormParameterSetup, "Save", 0, "", 3, 2023, false, false);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                // The client receives 0 on any failure and 1 on success.
                return new JsonResult(0);
            }
            return new JsonResult(1);
        }
    }
}
