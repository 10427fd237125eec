/*
 * Backs a page for bulk-editing the IsActiveHealth and IsObsolete flags of sub-locations, with
 * every database call scoped to the session user's OrgId. A GET fills the main-group, apply-all
 * and page-size dropdowns. Client script then posts JSON to three handlers: one returns the rows
 * for a chosen main group, one returns a filtered slice of records, and one writes edited flags
 * back row by row. Each handler returns a JSON array built from the first result table, or an
 * empty JSON string after logging any exception. Each handler also refills the dropdown lists once
 * its database work has finished.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Web.Pages;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using LordeFen.Core;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Collections.Generic;
using Microsoft.Extensions.Hosting;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.SubLocationMasterBulkUpdate
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Taken from getconnectionstring(configuration) in the constructor, not from the injected
        /// options, which go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each access builds a new clConn from the stored options, so a single handler may use
        /// several separate instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        #region properties

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int ddlLocationMainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocationMainGroupList { get; set; }
        [BindProperty]
        public int ddlLocationSubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocationSubGroupList { get; set; }

        [BindProperty]
        public int ddlNoOfRecordsId { get; set; }
        /// <summary>
        /// Each option's Value is an index rather than a count; OnPostSearchDatas turns that index
        /// into a record range.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlNoOfRecordsList { get; set; }

        [BindProperty]
        public int ddlApplyAllId { get; set; }
        [BindProperty]
        public string ValueForApplyAll { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlApplyAllList { get; set; }

        [BindProperty]
        public bool IsActiveHealth { get; set; }

        [BindProperty]
        public bool InActive { get; set; }

        #endregion properties
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)MaterialManagementScreenId.InventoryPlanning.SubLocationBulkUpdate,
            strConnectionString);
            // Permissions are read once per request when the page model is built, so AllowEdit is
            // already set when OnPostSaveDatas checks it.
            GetPermission();
        }
        void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.SubLocationBulkUpdate, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.SubLocationBulkUpdate, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.SubLocationBulkUpdate, PermissionType.Delete);
        }
        /// <summary>
        /// Fills all three dropdowns before the page is rendered; only the main-group list needs
        /// the database.
        /// </summary>
        public async Task OnGet()
        {
            await LoadddlLocationMainGroup();
            LoadddlApplyAll();
            LoadddlNoOfRecords();
        }

        #region "DDL / Auto Fills"

        private async Task LoadddlLocationMainGroup()
        {
            try
            {
                // The query text comes from mr.auuo.s, and its parameters are the obsolete flag
                // and the caller's OrgId.
                string Query = mr.auuo.s;

                var getddlLocationMainGroupList = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text,
                new SqlParameter[] {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                });

                // On failure the list keeps its previous value, which is null on a fresh request.
                ddlLocationMainGroupList = getddlLocationMainGroupList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Option values are the indexes 0 to 4, and the text shows the matching page sizes from
        /// 100 to 500.
        /// </summary>
        private void LoadddlNoOfRecords()
        {
            try
            {
                var getddlNoOfRecordsList = new List<SelectListItem>();
                getddlNoOfRecordsList.Add(new SelectListItem { Text = "100", Value = "0" });
                getddlNoOfRecordsList.Add(new SelectListItem { Text = "200", Value = "1" });
                getddlNoOfRecordsList.Add(new SelectListItem { Text = "300", Value = "2" });
                getddlNoOfRecordsList.Add(new SelectListItem { Text = "400", Value = "3" });
                getddlNoOfRecordsList.Add(new SelectListItem { Text = "500", Value = "4" });

                ddlNoOfRecordsList = getddlNoOfRecordsList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Value 0 is the "---All---" entry; values 1 and 2 name the two flags a value can be
        /// applied to.
        /// </summary>
        private void LoadddlApplyAll()
        {
            try
            {
                var getddlApplyAllList = new List<SelectListItem>();
                getddlApplyAllList.Add(new SelectListItem { Text = "---All---", Value = "0" });
                getddlApplyAllList.Add(new SelectListItem { Text = "IsObsolete", Value = "1" });
                getddlApplyAllList.Add(new SelectListItem { Text = "IsActiveHealth", Value = "2" });
                ddlApplyAllList = getddlApplyAllList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion "DDL / Auto Fills"

        /// <summary>
        /// Expects a body such as {"LocationMainGroupId": 5} and returns the first table of
        /// sIp.pSub_comboboxChange_Get run for that group, limited to non-obsolete rows of the
        /// user's org.
        /// </summary>
        public async Task<IActionResult> OnPostMainLocationChanged([FromBody] Object Obj)
        {
            try
            {
                // A missing LocationMainGroupId makes the ToString call on the dynamic value
                // throw, and the catch then returns "".
                dynamic json = JObject.Parse(Obj.ToString());
                DataSet dtSet = await clConnObj.getDataSetAsync(sIp.pSub_comboboxChange_Get, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                    clConnObj.GetSqlParam("@rMainGroupId", SqlDbType.BigInt, json.LocationMainGroupId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                );

                await LoadddlLocationMainGroup();
                LoadddlApplyAll();
                LoadddlNoOfRecords();
                // Only the first table is returned; any further result sets are ignored.
                return new JsonResult(clConnObj.DataTableToJSONArray(dtSet.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        /// <summary>
        /// Reads the search filters and the page-size index from the body and returns the first
        /// table of sIp.pSub_ApplyAll_Get.
        /// </summary>
        public async Task<IActionResult> OnPostSearchDatas([FromBody] Object Obj)
        {
            try
            {
                // Null or empty Code and Title become "", and a group id that is not positive
                // becomes "0". IsActiveHealth and IsObsolete map to 1 only when their text
                // upper-cases to "TRUE"; a missing or false value maps to 0.
                dynamic json = JsonConvert.DeserializeObject(Obj.ToString());

                // The range comes from ddlNoOfRecordsId: index 0 gives 0 to 100, and index 2 gives
                // RecordFrom "2" and RecordTo 2*100+100 = 300.
                DataSet dtSet = await clConnObj.getDataSetAsync(sIp.pSub_ApplyAll_Get, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rRecordFrom", SqlDbType.BigInt, Convert.ToInt32((json.ddlNoOfRecordsId == 0 ? 0 : json.ddlNoOfRecordsId)).ToString()),
                    clConnObj.GetSqlParam("@rRecordTo", SqlDbType.BigInt, Convert.ToInt32((json.ddlNoOfRecordsId == 0 ? 100 : ((json.ddlNoOfRecordsId * 100) + 100))).ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ((json.Code != null && json.Code != "" ? json.Code : ""))),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ((json.Title != null && json.Title != "" ? json.Title : ""))),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.BigInt, ((json.LocationMainGroupId > 0 ? json.LocationMainGroupId : "0"))),
                    clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.BigInt, ((json.LocationSubGroupId > 0 ? json.LocationSubGroupId : "0"))),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, ((((json.IsActiveHealth != null ? json.IsActiveHealth.ToString().ToUpper() : "FALSE") == "TRUE" ? 1 : 0)).ToString())),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ((((json.IsObsolete != null ? json.IsObsolete.ToString().ToUpper() : "FALSE") == "TRUE" ? 1 : 0)).ToString())),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                );
                await LoadddlLocationMainGroup();
                LoadddlApplyAll();
                LoadddlNoOfRecords();

                return new JsonResult(clConnObj.DataTableToJSONArray(dtSet.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }

        /// <summary>
        /// Expects a JSON array of objects that each carry Id and string IsActiveHealth and
        /// IsObsolete values.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] Object Obj)
        {
            // Without update permission nothing is written and the handler returns "" at once.
            if (!AllowEdit)
            {
                return new JsonResult("");
            }
            try
            {
                dynamic json = JsonConvert.DeserializeObject(Obj.ToString());
                DataSet dtSet = new DataSet();
                // Runs one stored-procedure call per item in array order, so earlier rows stay
                // updated if a later call throws. Only the last call's DataSet is kept.
                foreach (var item in json)
                {
                    // Upper-casing makes "true", "True" and "TRUE" all count as true; any other
                    // text counts as false.
                    bool IsActiveHealth = (item.IsActiveHealth.Value.ToUpper() == "TRUE") ? true : false;
                    bool IsObsolete = (item.IsObsolete.Value.ToUpper() == "TRUE") ? true : false;

                    dtSet = await clConnObj.getDataSetAsync(sIp.pSubLocationBulkupdate, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, item.Id.ToString()),
                        clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, ((IsActiveHealth == true ? 1 : 0).ToString())),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ((IsObsolete == true ? 1 : 0).ToString())),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    );
                }

                // For an empty array dtSet is still the new empty DataSet, so Tables[0] throws and
                // the catch returns "".
                if (dtSet != null)
                {
                    // One audit entry is written for the whole batch, and only when the first cell
                    // of the last call's first row is "1".
                    if (dtSet.Tables[0].Rows.Count > 0 && dtSet.Tables[0] != null && dtSet.Tables[0].Rows[0][0].ToString() == "1")
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                                           (int)MaterialManagementScreenId.InventoryPlanning.SubLocationBulkUpdate, "Update", 0, "", 3, 2023);
                    }
                }

                await LoadddlLocationMainGroup();
                LoadddlApplyAll();
                LoadddlNoOfRecords();
                // Returns the last call's result table, not a table for every row.
                return new JsonResult(clConnObj.DataTableToJSONArray(dtSet.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been logged; callers get "" instead of an array.
            return new JsonResult("");
        }
    }
}
