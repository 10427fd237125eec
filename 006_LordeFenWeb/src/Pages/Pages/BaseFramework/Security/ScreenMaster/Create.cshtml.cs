/*
 * Adds screen records and holds the data access shared by the list and edit pages in this folder.
 * CommonScreenMaster runs queries and stored procedures through a new clConn on every call. It
 * fills dropdown lists, works out the next screen id and order index, saves a screen, and turns
 * the procedure's status code into an Id/TempData dictionary. CreateModel loads the module and
 * screen group lists on GET and answers a JSON handler with the tasks and next order index for a
 * chosen module. On POST it assigns a new id, saves, then either redirects or redisplays the form
 * with its lists rebuilt. Most data methods log and swallow exceptions, returning null or 0
 * instead.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System.Data;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenMaster
{
    /// <summary>
    /// Keeps only the connection options; every data method builds what it needs from them, so an
    /// instance can be created per use, as the page models do.
    /// </summary>
    public class CommonScreenMaster
    {
        public IOptions<ConnectionStrings> strConnectionString;

        public CommonScreenMaster(IOptions<ConnectionStrings> _strConnectionStrings)
        {
            strConnectionString = _strConnectionStrings;
        }

        /// <summary>
        /// Each reference, including every GetSqlParam call inside one statement, builds a new
        /// clConn from the stored options.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }

        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        public async Task<List<SelectListItem>?> GetModuleList()
        {
            try
            {
                // The columns are aliased to Value and Text, the SelectListItem property names, so
                // the typed call can return dropdown items directly.
                string strQuery = "SELECT Id as Value, Title as Text FROM sCommon.tModuleMaster WITH (NOLOCK) ORDER BY Id";
                var dts = await clConn.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text);
                return dts.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception, so a failed query leaves the caller's
            // dropdown property null rather than empty.
            return null;
        }

        public async Task<List<SelectListItem>?> GetTaskList(int moduleId)
        {
            try
            {
                // Each label joins task and module, so a task titled Edit in module Billing is
                // shown as "Edit ( Billing )"; the moduleId value is appended into the query text.
                string strQuery = "SELECT T.Id, T.Title + ' ( ' + M.Title + ' )' as Title FROM sCommon.tTaskMaster T WITH (NOLOCK) INNER JOIN sCommon.tModuleMaster M WITH (NOLOCK) ON M.Id = T.ModuleId WHERE M.Id = " + moduleId.ToString() + " ORDER BY M.Title, T.Title";
                var dts = await clConn.ExecuteSQLAsync<dynamic>(strQuery, CommandType.Text);
                // Rows are converted by hand because these columns are not named Text and Value;
                // the SelectListItem constructor takes the label first and the value second.
                return dts.Select(r => new SelectListItem(Convert.ToString(r.Title), Convert.ToString(r.Id))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }

        public async Task<List<SelectListItem>?> GetScreenGroupList()
        {
            try
            {
                string strQuery = "SELECT Id as Value, Title as Text FROM sSecurity.tScreenGroupMaster  WITH (NOLOCK)ORDER BY Id";
                var dts = await clConn.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text);
                return dts.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }

        public async Task<List<ScreenMasterModel>?> GetScreenMasterList(ScreenMasterModel screenMaster)
        {
            try
            {
                // Every filter is sent as a string. ObsoleteId and HideInScreenId carry the -1, 0
                // or 1 values that the list page computes, and a ModuleId or TaskId of 0 is passed
                // as given.
                var dts = await clConn.ExecuteSQLAsync<ScreenMasterModel>("[sSecurity].[pScreenMasterGet]", CommandType.StoredProcedure,
                clConn.GetSqlParam("@rId", SqlDbType.Int, screenMaster.ScreenId.ToString()),
                clConn.GetSqlParam("@rModuleId", SqlDbType.Int, screenMaster.ModuleId.ToString()),
                clConn.GetSqlParam("@rTaskId", SqlDbType.Int, screenMaster.TaskId.ToString()),
                clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, screenMaster.ScreenTitle.ToString()),
                clConn.GetSqlParam("@rIsObsolete", SqlDbType.Int, screenMaster.ObsoleteId.ToString()),
                clConn.GetSqlParam("@rIsHideInScreen", SqlDbType.Int, screenMaster.HideInScreenId.ToString()));
                return dts.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }



        public async Task<ScreenMasterModel?> GetScreenMasterData(int screenId)
        {
            try
            {
                // Uses the same procedure as the list search, but passes only @rId and keeps the
                // first row; the result is null when no row matches or the call fails.
                var dts = await clConn.ExecuteSQLAsync<ScreenMasterModel>("[sSecurity].[pScreenMasterGet]", CommandType.StoredProcedure,
                clConn.GetSqlParam("@rId", SqlDbType.Int, screenId.ToString()));
                return dts.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }

        public async Task<int> GetNextNewScreenId()
        {
            try
            {
                string strQuery = "SELECT MAX(Id) As ScreenId FROM sSecurity.tScreen WITH (NOLOCK)";
                var result = await clConn.ExecuteSQLScalarAsync(strQuery, CommandType.Text);
                // Adds one to the highest Id in the whole table, so a largest Id of 57 gives 58; 0
                // is returned only after a logged exception.
                return Convert.ToInt32(result) + 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return 0;
        }

        public async Task<Dictionary<string, string>?> CreateAndUpdateScreenMaster(ScreenMasterModel screenMaster)
        {
            string result = "";
            try
            {
                // Null strings become empty here because the ToString calls in the parameter list
                // below would throw on null.
                screenMaster.ScreenTitle = screenMaster.ScreenTitle != null ? screenMaster.ScreenTitle : string.Empty;
                screenMaster.PagePath = screenMaster.PagePath != null ? screenMaster.PagePath : string.Empty;
                screenMaster.IconPath = screenMaster.IconPath != null ? screenMaster.IconPath : string.Empty;

                // One procedure handles both create and update, and its scalar result is the
                // status code decoded by ErrorAndAuditLogs.
                result = await clConn.ExecuteSQLScalarAsync("[sSecurity].[pScreenMasterAdd]", CommandType.StoredProcedure,
                        clConn.GetSqlParam("@rId", SqlDbType.Int, screenMaster.ScreenId.ToString()),
                        clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, screenMaster.ScreenTitle.ToString()),
                        clConn.GetSqlParam("@rTaskId", SqlDbType.Int, screenMaster.TaskId.ToString()),
                        clConn.GetSqlParam("@rScreenGroupId", SqlDbType.Int, screenMaster.ScreenGroupId.ToString()),
                        clConn.GetSqlParam("@rPagePath", SqlDbType.NVarChar, screenMaster.PagePath.ToString()),
                        clConn.GetSqlParam("@rIconPath", SqlDbType.NVarChar, screenMaster.IconPath.ToString()),
                        clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, screenMaster.InActive.ToString()),
                        clConn.GetSqlParam("@rIsHideInScreen", SqlDbType.Bit, screenMaster.IsHideInScreenGroup.ToString()),
                        clConn.GetSqlParam("@rOrderIndex", SqlDbType.Int, screenMaster.OrderIndex.ToString()),
                        clConn.GetSqlParam("@rPHIAccessLevel", SqlDbType.SmallInt, screenMaster.PHIAccessLevel.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ErrorAndAuditLogs(Convert.ToInt32(result));
        }

        /// <summary>
        /// Maps status codes to what the pages read: Id "1" means saved (2 is updated, 1 is
        /// created), Id "2" means the title is taken (-103), and Id "-1" covers any other code and
        /// has no TempData key. Every branch returns a dictionary, so callers index "Id" directly.
        /// </summary>
        private static Dictionary<string, string>? ErrorAndAuditLogs(int result)
        {
            if (result == 2)
            {
                return new Dictionary<string, string>() {
                    { "Id" , "1" },
                    { "TempData" , "Updated Successfully" }
                };
            }
            else if (result == 1)
            {
                return new Dictionary<string, string>() {
                    { "Id" , "1" },
                    { "TempData" , "Created Successfully" }
                };
            }
            else if (result == -103)
            {
                return new Dictionary<string, string>() {
                    { "Id" , "2" },
                    { "TempData" , "Title Already Exists" }
                };
            }
            else
            {
                return new Dictionary<string, string>() {
                    { "Id" , "-1" }
                };
            }
        }

        public async Task<int> DeleteReportMaster(int screenId)
        {
            int returnCode = 0;
            try
            {
                // Scoped by the session user's organisation id and naming the tScreen table. The
                // update page reads 1 as deleted, 0 as an error and -101 as a record still
                // referenced elsewhere.
                returnCode = await commonUtilityDB.DeleteRecord(Convert.ToInt32(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId), screenId, "sSecurity.tScreen");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return returnCode;
        }

        public async Task<int> GetOrderIndexByModuleId(int moduleId)
        {
            try
            {
                // ISNULL makes the first screen of a module start at 1, and a module whose highest
                // OrderIndex is 4 gets 5. Unlike GetNextNewScreenId, this is counted per module.
                string strQuery = "SELECT ISNULL(MAX(OrderIndex), 0) As OrderIndex FROM sSecurity.tScreen WITH (NOLOCK) WHERE ModuleId = " + moduleId.ToString();
                var result = await clConn.ExecuteSQLScalarAsync(strQuery, CommandType.Text);
                return Convert.ToInt32(result) + 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Carries one screen in both directions. InActive and IsHideInScreenGroup are saved as
        /// bits, while ObsoleteId and HideInScreenId are integer filters used only by the list
        /// query. ModuleTitle, TaskTitle and ScreenGroup are never sent to the database here.
        /// </summary>
        public class ScreenMasterModel
        {
            public int ScreenId { get; set; }
            public string? ScreenTitle { get; set; }
            public int ModuleId { get; set; }
            public string? ModuleTitle { get; set; }
            public int TaskId { get; set; }
            public string? TaskTitle { get; set; }
            public int ScreenGroupId { get; set; }
            public string? ScreenGroup { get; set; }
            public string? PagePath { get; set; }
            public string? IconPath { get; set; }
            public int OrderIndex { get; set; }
            public bool InActive { get; set; }
            public bool IsHideInScreenGroup { get; set; }

            public int ObsoleteId { get; set; }
            public int HideInScreenId { get; set; }
            public short PHIAccessLevel { get; set; }
        }
    }
    /// <summary>
    /// Every handler repeats the same guard: the session must hold an organisation id and a
    /// DisplayTitle before any data is read or written.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public List<SelectListItem>? ModuleList { get; set; }
        public List<SelectListItem>? TaskList { get; set; }
        public List<SelectListItem>? ScreenGroupList { get; set; }
        [BindProperty]
        public CommonScreenMaster.ScreenMasterModel? ScreenMaster { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The data connection comes from the configuration, while the injected options go only
            // to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = "Screen Master";
        }

        public CommonScreenMaster CommonScreen
        {
            // Returns a new helper on every access, so each call below uses its own instance.
            get { return new CommonScreenMaster(strConnectionString); }
        }

        public async Task OnGet()
        {
            try
            {
                // If either session value is empty, only an error message is set and the dropdown
                // lists stay null.
                if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    await BindDropdownList();
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Named handler reached with handler=TaskList on a GET. It returns the module's tasks as
        /// data1, the next order index as data2 and "Create" as data3. When the guard fails, data1
        /// is null and data2 is 0.
        /// </summary>
        public async Task<JsonResult> OnGetTaskList(int moduleId)
        {
            int orderIndex = 0;
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    TaskList = await CommonScreen.GetTaskList(moduleId);
                    orderIndex = await CommonScreen.GetOrderIndexByModuleId(moduleId);
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { data1 = TaskList, data2 = orderIndex, data3 = "Create" });
        }


        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    // A fresh id is taken just before saving, so any ScreenId posted with the form
                    // is replaced; a return of 1 is then reported as Created Successfully.
                    ScreenMaster!.ScreenId = await CommonScreen.GetNextNewScreenId();
                    var result = await CommonScreen.CreateAndUpdateScreenMaster(ScreenMaster!);
                    if (result!["Id"] == "1")
                    {
                        TempData["Message"] = result["TempData"];
                        // Redirecting after a save shows the message on an empty form, and a
                        // browser refresh does not post the form again.
                        return RedirectToPage("./Create");
                    }
                    if (result!["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Creating Data";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Every path that does not redirect ends here, so the redisplayed form gets its
            // module, screen group and task lists back, with the tasks following the posted
            // module.
            await BindDropdownList();
            TaskList = await CommonScreen.GetTaskList(ScreenMaster!.ModuleId);
            return Page();
        }

        private async Task BindDropdownList()
        {
            try
            {
                ModuleList = await CommonScreen.GetModuleList();
                ScreenGroupList = await CommonScreen.GetScreenGroupList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }
}
