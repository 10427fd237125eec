/*
 * Backs a page that edits the IsActiveHealth and IsObsolete flags of many location records at
 * once. A GET fills the main-group, apply-all and page-size dropdown lists. The page then posts
 * JSON to three handlers: one lists records under a chosen main group, one searches by code,
 * title, group and flags through a stored procedure, and one writes each posted row's flags back.
 * Each handler takes the organisation id from the session and returns the first result table as a
 * JSON array. On an exception it logs the error and returns an empty JSON string.
 */
using System.Data;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using Newtonsoft.Json;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.LocationMasterBulkUpdate
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Reassigned in the constructor from configuration, so the database calls in this page use
        /// that value rather than the injected options, which only go to the base class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        
        // Properties
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        
        // Binding Properties
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Name { get; set; }
        
        // Dropdown Properties
        [BindProperty] public int ddlLocationMainGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlLocationMainGroupList { get; set; }
        [BindProperty] public int ddlLocationSubGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlLocationSubGroupList { get; set; }
        [BindProperty] public int ddlNoOfRecordsId { get; set; }
        [BindProperty] public List<SelectListItem> ddlNoOfRecordsList { get; set; }
        [BindProperty] public int ddlApplyAllId { get; set; }
        [BindProperty] public string ValueForApplyAll { get; set; }
        [BindProperty] public List<SelectListItem> ddlApplyAllList { get; set; }
        
        // Checkbox Properties
        [BindProperty] public bool IsActiveHealth { get; set; }
        [BindProperty] public bool InActive { get; set; }

        /// <summary>
        /// Screen title and permissions are set here, so they are worked out again for each request
        /// before any handler runs.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
          strConnectionString = getconnectionstring(configuration);
          ScreenName = SetScreenTitle((int)MaterialManagementScreenId.InventoryPlanning.LocationBulkUpdate, strConnectionString);
          GetPermission();
          
        }
        
        /// <summary>
        /// Builds a new clConn on every read, so each database call below works through its own
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
          get => new clConn(strConnectionString);
        }

        /// <summary>
        /// All three flags check the same LocationBulkUpdate task and differ only in permission
        /// type; only AllowEdit is read by a handler in this page.
        /// </summary>
        private void GetPermission()
        {
          AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.LocationBulkUpdate, PermissionType.Create);
          AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.LocationBulkUpdate, PermissionType.Update);
          AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.LocationBulkUpdate, PermissionType.Delete);
        }


        public async Task OnGet()
        {
            await LoadddlLocationMainGroup();
            LoadddlApplyAll();
            LoadddlNoOfRecords();
        }

        /// <summary>
        /// Fills the main-group dropdown with groups that are not obsolete for the session's
        /// organisation; on failure the list is left as it was, which is null on a fresh request.
        /// </summary>
        private async Task LoadddlLocationMainGroup()
        {
            try
            {
                var sql = SQLs.LocationMasterBulkUpdateSQls.PopulateLocationMainGroup();
                // The query's result columns are mapped straight onto SelectListItem, so they must
                // supply the item's Text and Value.
                var ddlValue = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rOrgId" , System.Data.SqlDbType.BigInt , SessionHelper.SecuritySession.UserProfile.OrgId.ToString())});
                ddlLocationMainGroupList = ddlValue.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        
        /// <summary>
        /// Page-size choices post an index, not a count: picking "300" posts 2 and picking "500"
        /// posts 4.
        /// </summary>
        private void LoadddlNoOfRecords()
        {
            try
            {
                List<SelectListItem> ddlData = new List<SelectListItem>();
                SelectListItem noPerPage = new SelectListItem();
                noPerPage.Text = "100";
                noPerPage.Value = "0";
                ddlData.Add(noPerPage);
                noPerPage = new SelectListItem();
                noPerPage.Text = "200";
                noPerPage.Value = "1";
                ddlData.Add(noPerPage);
                noPerPage = new SelectListItem();
                noPerPage.Text = "300";
                noPerPage.Value = "2";
                ddlData.Add(noPerPage);
                noPerPage = new SelectListItem();
                noPerPage.Text = "400";
                noPerPage.Value = "3";
                ddlData.Add(noPerPage);
                noPerPage = new SelectListItem();
                noPerPage.Text = "500";
                noPerPage.Value = "4";
                ddlData.Add(noPerPage);

               this.ddlNoOfRecordsList = ddlData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Target field for apply-all: 0 stands for both flags, 1 for IsObsolete only and 2 for
        /// IsActiveHealth only.
        /// </summary>
        private void LoadddlApplyAll()
        {
            try
            {
                List<SelectListItem> ddlData = new List<SelectListItem>();
                SelectListItem ddlItem = new SelectListItem();
                ddlItem.Text = "---All---";
                ddlItem.Value = "0";
                ddlData.Add(ddlItem);
                ddlItem = new SelectListItem();
                ddlItem.Text = "IsObsolete";
                ddlItem.Value = "1";
                ddlData.Add(ddlItem);
                ddlItem = new SelectListItem();
                ddlItem.Text = "IsActiveHealth";
                ddlItem.Value = "2";
                ddlData.Add(ddlItem);

               this.ddlApplyAllList = ddlData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Expects a JSON object with a LocationMainGroupId member; a missing member or unparsable
        /// body lands in the catch and yields an empty string.
        /// </summary>
        public async Task<IActionResult> OnPostMainLocationChanged([FromBody] object Obj)
        {
            try
            {
                dynamic jObj = JObject.Parse(Obj.ToString());
                var sql = SQLs.LocationMasterBulkUpdateSQls.GetSearchData();
                // The obsolete flag is fixed to false here, so this list ignores the page's flag
                // filters and narrows by main group and organisation only.
                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()),
                                                                                    clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.BigInt, jObj.LocationMainGroupId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rOrgId" , System.Data.SqlDbType.Int , 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                // Dropdown lists are rebuilt on the model after the query, though only the query
                // table goes into the response.
                await LoadddlLocationMainGroup();
                LoadddlApplyAll();
                LoadddlNoOfRecords();
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Expects a JSON array and reads only its first element, which must carry Code, Title,
        /// LocationMainGroupId, LocationSubGroupId, IsActiveHealth and IsObsolete.
        /// </summary>
        public async Task<IActionResult> OnPostSearchDatas([FromBody] object Obj)
        {
            try
            {
                dynamic jObj = JsonConvert.DeserializeObject(Obj.ToString());
                // Group ids must be whole-number text; anything else throws and the handler
                // returns an empty string.
                var lLocationMainGroupId = Convert.ToInt32(jObj[0].LocationMainGroupId.ToString());
                var lLocationSubGroupId = Convert.ToInt32(jObj[0].LocationSubGroupId.ToString());
                var sql = "sIp.pLocationBulkupdate";

                // Group ids of zero or below are sent as 0. Each flag is 0 only when its text
                // reads "false" in any case, so "False" gives 0 while "true" or an empty value
                // gives 1.
                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, jObj[0].Code.ToString() == "" || jObj[0].Code.ToString() == null ? "" : jObj[0].Code.ToString()),
                                                                                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, jObj[0].Title.ToString() == "" || jObj[0].Title.ToString() == null ? "" : jObj[0].Title.ToString()),
                                                                                    clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, lLocationMainGroupId > 0 ? lLocationMainGroupId : "0"),
                                                                                    clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, lLocationSubGroupId > 0 ? lLocationSubGroupId : "0"),
                                                                                    clConnObj.GetSqlParam("@rIsActiveHealth", System.Data.SqlDbType.Bit, jObj[0].IsActiveHealth.ToString().ToUpper() == "FALSE" ? 0 : 1),
                                                                                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, jObj[0].IsObsolete.ToString().ToUpper() == "FALSE" ? 0 : 1),
                                                                                    clConnObj.GetSqlParam("@rOrgId" , System.Data.SqlDbType.SmallInt , SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                await LoadddlLocationMainGroup();
                LoadddlApplyAll();
                LoadddlNoOfRecords();
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Updates the posted rows one at a time. Without edit permission it returns an empty
        /// string before the body is read.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] object Obj)
        {
            DataSet lds;

            if (!AllowEdit)
            {
                return new JsonResult("");
            }

            try
            {
                // Expects a JSON array of objects, each with Id, IsActiveHealth and IsObsolete.
                dynamic jsonObject = JsonConvert.DeserializeObject(Obj.ToString());
                lds = new DataSet();

                // Each row is a separate stored-procedure call, so a failure partway leaves the
                // earlier rows already updated and the handler returns an empty string.
                foreach (var item in jsonObject)
                {
                    // Flag values are passed through as their text form, so a JSON true arrives as
                    // "True".
                    var lIsActiveHealth = item.IsActiveHealth.Value.ToString();
                    var lIsObsolete = item.IsObsolete.Value.ToString();
                    // Id is converted to int and back to text, so a non-numeric Id throws before
                    // that row's call.
                    var tID = Convert.ToInt32(item.Id.Value.ToString());

                    var sql = "sIp.pLocation_update";

                    // Each call overwrites lds, so the success check and the response below see
                    // only the last row's result. For an empty array lds stays an empty DataSet,
                    // its Tables[0] throws, and the catch returns an empty string.
                    lds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, tID.ToString()),
                                                                                         clConnObj.GetSqlParam("@rIsActiveHealth", System.Data.SqlDbType.Bit, lIsActiveHealth),
                                                                                         clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, lIsObsolete),
                                                                                         clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                                         clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
                }
                
                // The procedure signals success with "1" in the first cell of its first row; any
                // other value skips the audit entry but still returns the table.
                if (lds != null && lds.Tables[0].Rows.Count > 0 && lds.Tables[0] != null && lds.Tables[0].Rows[0][0].ToString() == "1")
                {
                    // One audit entry is written per save request, however many rows were updated.
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (Int32)MaterialManagementScreenId.InventoryPlanning.LocationBulkUpdate, "Update", 0, "", 3, 2023, false, false);
                }

                await LoadddlLocationMainGroup();
                LoadddlApplyAll();
                LoadddlNoOfRecords();
                // Returns the last procedure result as a JSON array for the page to read.
                return new JsonResult(clConnObj.DataTableToJSONArray(lds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
