/*
 * Runs a page where an organisation picks which reports count as its custom reports, grouped by
 * module. IndexModel handlers pass all data access to CommonCustomReportMaster, which builds a new
 * connection wrapper on each access and limits queries to the signed-in user's OrgId from
 * SecuritySession. GET decodes the module id from the route and loads the current report list and
 * the module dropdown. POST handlers search, fetch reports not yet registered, or save a JSON
 * array and then write an audit entry. Most data methods log errors and swallow them, while the
 * save rethrows so the update handler can reply "Error".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration.SelectCustomReport
{
    public class CommonCustomReportMaster
    {
        /// <summary>
        /// Options passed to clConn each time that property is read.
        /// </summary>
        Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public CommonCustomReportMaster(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn, so no wrapper is shared between calls.
        /// </summary>
        public LordeFen.Core.Common.clConn clConn
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }


        public async Task<List<SelectListItem>> GetModuleList()
        {
            List<SelectListItem> moduleList = new List<SelectListItem>();
            try
            {
                // Only modules whose IsObsolete is false are listed. The Value and Text aliases
                // let rows map straight onto SelectListItem.
                string sSql = "SELECT ModuleId AS Value, ModuleName AS Text FROM sCommon.CustomModuleMaster WITH (NOLOCK) WHERE IsObsolete = @rIsObsolete";

                // GetSqlParam takes its value as a string, so the bit is passed as
                // false.ToString(), that is "False".
                moduleList = (await clConn.ExecuteSQLAsync<SelectListItem>(sSql, CommandType.Text, clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // On failure the empty list made above is returned, so the dropdown renders empty
                // instead of the request failing.
                Log.Error(ex, ex.Message);
            }
            return moduleList;
        }

        public async Task<List<IndexModel.CustomReport>> GetCustomReportList(int moduleId, string searchReportName)
        {
            try
            {
                // Filtering by module, organisation and name happens inside the stored procedure.
                // A null search name is sent as an empty string.
                return (await clConn.ExecuteSQLAsync<IndexModel.CustomReport>("sCommon.pCustomReportGet", CommandType.StoredProcedure
                               , clConn.GetSqlParam("@rModule", SqlDbType.Int, moduleId.ToString())
                               , clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                               , clConn.GetSqlParam("@rReport", SqlDbType.VarChar, searchReportName == null ? "" : searchReportName.ToString())
                           )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Only reached after an error. Unlike the other reads this returns null, and callers
            // assign it directly to CustomReportList.
            return null;
        }

        /// <summary>
        /// Each item is saved by its own call, so items before a failing one stay saved and the
        /// rest are skipped. The failure is logged here and rethrown, so the caller skips the audit
        /// and replies with an error. Each item must expose ReportId and IsObsolete.
        /// </summary>
        public void SaveCustomReportList(int moduleId, dynamic dynamic)
        {
            try
            {
                foreach (var item in dynamic)
                {
                    // Each item's values are sent in their string form. Every call runs
                    // synchronously, one after another.
                    clConn.ExecuteNonQuerySQL("sCommon.pCustomReportAdd",
                                                                        clConn.GetSqlParam("@rReportId", SqlDbType.Int, item.ReportId.ToString()),
                                                                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                                        clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsObsolete.ToString())
                    );
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        public async Task<List<IndexModel.CustomReport>> GetAllCustomReports()
        {
            List<IndexModel.CustomReport> customReports = new List<IndexModel.CustomReport>();
            try
            {
                // Lists every Job not yet registered in CustomReportMaster for this organisation,
                // sorted by name. IsObsolete is fixed at 0, so each candidate maps to false.
                string sSql = "SELECT ID AS ReportId, [Name] AS ReportName, 0 as IsObsolete " +
                    "from [dbo].[Job] J WITH(NOLOCK) " +
                     "WHERE ID NOT IN ( " +
                                             "SELECT ReportId FROM sCommon.CustomReportMaster WITH (NOLOCK) " +
                                             "WHERE OrgId = @rOrgId " +
                                            ") " +
                                       "ORDER BY [Name]";
                customReports = (await clConn.ExecuteSQLAsync<IndexModel.CustomReport>(sSql, CommandType.Text,
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // On failure the empty list is returned, which the handler serialises as an empty
                // JSON array.
                Log.Error(ex, ex.Message);
            }
            return customReports;
        }
    }

    /// <summary>
    /// Page model whose bound properties carry the module, search text and report list between the
    /// form and the handlers.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int ModuleId { get; set; }
        [BindProperty]
        public List<SelectListItem> ModuleList { get; set; }
        [BindProperty]
        public string SearchReportName { get; set; }
        [BindProperty]
        public bool CustomReportChecked { get; set; }
        [BindProperty]
        public List<CustomReport> CustomReportList { get; set; }
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Handlers use the connection settings read from configuration here, not the injected
            // options, which only go to the base constructor.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Configuration.SelectCustomReport, strConnectionString);
            // Permission is worked out once per request in the constructor. Only the update
            // handler checks it.
            GetPermission();
        }
        /// <summary>
        /// A new helper is made on every access, each holding the configuration-based connection
        /// settings.
        /// </summary>
        public CommonCustomReportMaster CommonCustomReport
        {
            get
            {
                return new CommonCustomReportMaster(strConnectionString);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Configuration.SelectCustomReport, PermissionType.Create);

        }

        #region " Event Methods "

        public async Task OnGet(string id)
        {
            try
            {
                // The route id arrives encoded and must be decoded first. If the decoded text is
                // not numeric, Convert.ToInt32 throws, the error is logged, and both lists stay
                // unset.
                id = LordeFen.Core.Common.Common.Decode(id);
                ModuleId = Convert.ToInt32(id);
                // BindProperty does not bind on GET by default, so SearchReportName is null here
                // and the search is sent empty.
                CustomReportList = await CommonCustomReport.GetCustomReportList(ModuleId, SearchReportName);
                ModuleList = await CommonCustomReport.GetModuleList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPostAllCustomReports([FromBody] dynamic formData)
        {
            List<CustomReport> allCustomReports = new List<CustomReport>();
            try
            {
                // Re-parsing the body's text gives a dynamic object whose customReportChecked
                // member can be read by name.
                var jsonParts = JsonConvert.DeserializeObject<dynamic>(formData.ToString());

                // Only a true customReportChecked fetches candidates. Any other value, or a
                // missing member, returns an empty array.
                if (jsonParts.customReportChecked == true)
                {
                    CustomReportList = await CommonCustomReport.GetAllCustomReports();
                    allCustomReports = CustomReportList;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Errors also end here with whatever list was filled so far, usually an empty array.
            return new JsonResult(allCustomReports);
        }

        public async Task<ActionResult> OnPostSearchModuleReports()
        {
            try
            {
                // ModuleId and SearchReportName come from the posted form through BindProperty.
                CustomReportList = await CommonCustomReport.GetCustomReportList(ModuleId, SearchReportName);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reloaded outside the try, so the re-rendered page has its dropdown even when the
            // search failed.
            ModuleList = await CommonCustomReport.GetModuleList();
            return Page();
        }

        public async Task<IActionResult> OnPostUpdateCustomReports([FromBody] dynamic formData)
        {
            string message = "";
            // Checked before the body is read, so a user without Create permission changes nothing
            // and gets the JSON string "Error".
            if (!AllowCreate)
            {
                return new JsonResult("Error");
            }
            try
            {
                var jsonParts = JsonConvert.DeserializeObject<dynamic>(formData.ToString());
                // The body is expected to be a JSON array of reports, each with ReportId and
                // IsObsolete. Errors raised inside the save are logged there and then caught in this block.
                CommonCustomReport.SaveCustomReportList(ModuleId, jsonParts);
                // Reached only if every item was saved, because a save failure throws past this
                // line.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Configuration.SelectCustomReport, "Save", 0, "", (int)LordeFen.Core.Common.EventType.Add, (int)LordeFen.Core.Framework.BaseFrameworkBE.ActionClass.Workflow, false, false, null);
                message = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                message = "Error";
            }
            ModuleList = await CommonCustomReport.GetModuleList();
            return new JsonResult(message);
        }
        #endregion " Event Methods "

        #region " Models "
        /// <summary>
        /// Rows returned by the queries and serialised to the client. Columns map onto properties
        /// by alias name, such as ReportId, ReportName and IsObsolete.
        /// </summary>
        public class CustomReport
        {
            public int ReportId { get; set; }
            public string ReportName { get; set; }
            public bool IsObsolete { get; set; }
            public string MOduleName { get; set; }
            public string ReportPath { get; set; }
            public CustomReport()
            {
            }
        }
        #endregion " Models "
    }
}
