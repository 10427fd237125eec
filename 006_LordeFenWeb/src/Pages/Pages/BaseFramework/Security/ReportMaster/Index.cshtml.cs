/*
 * Page model for listing report definitions with filters for module, task, title and obsolete
 * state. GET and POST both run the same steps: check the organisation in the session, load the
 * module dropdown, normalise the filters, and query pReportMasterGet through CommonReportMaster.
 * The task dropdown is reloaded for the selected module after each post, and OnGetTaskList serves
 * it as JSON when the module changes.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ReportMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Filter fields are bound on POST; ModuleId and TaskId default to 0 when not supplied.
        /// </summary>
        [BindProperty]
        public int ModuleId { get; set; }
        [BindProperty]
        public int TaskId { get; set; }
        [BindProperty]
        public string ReportTitle { get; set; }
        /// <summary>
        /// Form value for the obsolete filter, remapped before it is sent to the procedure.
        /// </summary>
        [BindProperty]
        public int ObsoleteId { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ModuleList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> TaskList { get; set; }
        public List<ReportMasterModel> ReportMasterList { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = this.getconnectionstring(configuration);
            ScreenName = "Report Master";
        }

        public CommonReportMaster CommonReport
        {
            get { return new CommonReportMaster(strConnectionString); }
        }
        public async Task OnGet()
        {
            try
            {
                // Data loads only when both the OrgId and the session's DisplayTitle are
                // non-empty.
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    await BindDropdownList();
                    // A missing title becomes empty so GetReportMasterList receives a string.
                    this.ReportTitle = this.ReportTitle ?? string.Empty;
                    // Remaps the form value before the query: 0 becomes -1 and 2 becomes 0, while
                    // any other value such as 1 passes through unchanged.
                    if (this.ObsoleteId == 0)
                    {
                        this.ObsoleteId = -1;
                    }
                    else
                    {
                        this.ObsoleteId = this.ObsoleteId == 2 ? 0 : this.ObsoleteId;
                    }
                    this.ReportMasterList = await this.CommonReport.GetReportMasterList(this.ModuleId, this.TaskId, this.ReportTitle, this.ObsoleteId);
                }
                else
                {
                    this.TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Named handler returning tasks for a module as JSON; it returns null when the guard fails
        /// or the lookup throws.
        /// </summary>
        public async Task<JsonResult> OnGetTaskList(int moduleId)
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    this.TaskList = await this.CommonReport.GetTaskList(moduleId);
                }
                else
                {
                    this.TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(this.TaskList);
        }
        /// <summary>
        /// Repeats the OnGet filtering with the posted values so the list is refreshed for the
        /// chosen filters.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    await BindDropdownList();
                    this.ReportTitle = this.ReportTitle ?? string.Empty;
                    if (this.ObsoleteId == 0)
                    {
                        this.ObsoleteId = -1;
                    }
                    else
                    {
                        this.ObsoleteId = this.ObsoleteId == 2 ? 0 : this.ObsoleteId;
                    }
                    this.ReportMasterList = await this.CommonReport.GetReportMasterList(this.ModuleId, this.TaskId, this.ReportTitle, this.ObsoleteId);
                }
                else
                {
                    this.TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Runs outside the guard and try, so the task list for the posted ModuleId is reloaded
            // even when the search itself did not run.
            this.TaskList = await this.CommonReport.GetTaskList(this.ModuleId);
            return Page();
        }
        /// <summary>
        /// Only the module list is needed here; tasks depend on the chosen module and are loaded
        /// separately.
        /// </summary>
        private async Task BindDropdownList()
        {
            try
            {
                this.ModuleList = await this.CommonReport.GetModuleMasterList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }
}
