/*
 * Page model for adding a report definition. OnGet fills the module, report group and format
 * dropdowns, and OnGetTaskList serves the dependent task list as JSON when a module is picked.
 * OnPost assigns the next free id, saves through CommonReportMaster, and on success redirects back
 * to an empty form with a message. On any other outcome it reloads every list, including the tasks
 * for the posted module, so the form can be shown again with the entered values. Each handler
 * first requires a non-empty OrgId and a DisplayTitle in the session.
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
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from IConfiguration in the constructor rather than taken from the injected
        /// options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ModuleList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> TaskList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ReportGroupList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ReportGroupFormatList { get; set; }
        [BindProperty]
        public ReportMasterModel ReportMaster { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = this.getconnectionstring(configuration);
            ScreenName = "Report Master";
        }

        /// <summary>
        /// Returns a new CommonReportMaster on each access, so no data helper state is kept between
        /// calls.
        /// </summary>
        public CommonReportMaster CommonReport
        {
            get { return new CommonReportMaster(strConnectionString); }
        }
        public async Task OnGet()
        {
            try
            {
                // Both the organisation id and the session's DisplayTitle must be non-empty before
                // any data is loaded; otherwise only an error message is set.
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    await BindDropdownList();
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
        /// Named handler for the page's task list request; if the guard fails or the lookup throws,
        /// TaskList stays null and the JSON body is null.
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
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    // Giving the model a new id before saving makes the shared add/update
                    // procedure treat this as a new report.
                    this.ReportMaster.ReportId = await this.CommonReport.GetNextNewReportId();
                    Dictionary<string, string> rtrn = await this.CommonReport.CreateAndUpdateReportMaster(this.ReportMaster);
                    if (rtrn["Id"] == "1")
                    {
                        /// Added Successfully
                        this.TempData["Message"] = rtrn["TempData"];
                        // Redirecting after a successful save shows the message through TempData
                        // and avoids resubmitting the form on refresh.
                        return RedirectToPage("./Create");
                    }
                    else if (rtrn["Id"] == "2")
                    {
                        ///Title Already Exists
                        this.TempData["ErrorMessage"] = rtrn["TempData"];
                    }
                    else
                    {
                        this.TempData["ErrorMessage"] = "Error in Creating Data";
                    }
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
            // Reached on duplicate title, failure, a missing organisation or an exception; the
            // dropdowns are not posted back, so they must be reloaded before Page() renders.
            await BindDropdownList();
            this.TaskList = await this.CommonReport.GetTaskList(this.ReportMaster.ModuleId);
            return Page();
        }
        private async Task BindDropdownList()
        {
            try
            {
                this.ModuleList = await this.CommonReport.GetModuleMasterList();
                this.ReportGroupList = await this.CommonReport.GetReportGroupMasterList();
                this.ReportGroupFormatList = await this.CommonReport.GetReportFormatGroupMasterList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }
}
