/*
 * Page model for editing or deleting an existing report definition. OnGet decodes the id from the
 * query, loads the dropdowns and the record, then loads the tasks for the record's module. OnPost
 * saves through the shared add/update procedure, keeping the bound ReportId so the row is updated.
 * OnPostDelete removes the record and maps the delete helper's return code to a message. Both post
 * handlers redirect to the Create page on success; otherwise they reload the dropdowns and the
 * task list and show the page again.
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
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ModuleList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> TaskList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ReportGroupList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ReportGroupFormatList { get; set; }
        [BindProperty]
        public ReportMasterModel ReportMaster { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = this.getconnectionstring(configuration);
            ScreenName = "Report Master";
        }

        public CommonReportMaster CommonReport
        {
            get { return new CommonReportMaster(strConnectionString); }
        }
        /// <summary>
        /// Only the OrgId is checked here, unlike the other handlers, which also require
        /// DisplayTitle.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "")
                {
                    // The route id arrives encoded and is decoded with Common.Decode before being
                    // converted to an int for the lookup.
                    id = LordeFen.Core.Common.Common.Decode(id);
                    await BindDropdownList();
                    this.ReportMaster = await this.CommonReport.GetReportMasterData(Convert.ToInt32(id));

                    // Tasks are loaded after the record, because the task list depends on the
                    // record's ModuleId.
                    this.TaskList = await this.CommonReport.GetTaskList(this.ReportMaster.ModuleId);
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
        /// Named handler serving the task list as JSON for a newly chosen module; it returns null
        /// if the guard fails or the lookup throws.
        /// </summary>
        public async Task<IActionResult> OnGetTaskList(int moduleId)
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
        public async Task<ActionResult> OnPost()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    // ReportMaster.ReportId comes from the posted form, so the shared procedure
                    // updates that row instead of inserting one.
                    Dictionary<string, string> rtrn = await this.CommonReport.CreateAndUpdateReportMaster(this.ReportMaster);
                    if (rtrn["Id"] == "1")
                    {
                        /// Saved Successfully
                        this.TempData["Message"] = rtrn["TempData"];
                        // Success leads to the Create page, with the message carried in TempData.
                        return RedirectToPage("./Create");
                    }
                    else if (rtrn["Id"] == "2")
                    {
                        ///Title Already Exists
                        this.TempData["ErrorMessage"] = rtrn["TempData"];
                    }
                    else
                    {
                        this.TempData["ErrorMessage"] = "Error in Updating Data";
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
            // After a failure the dropdowns and task list are rebuilt, since they are not part of
            // the posted model.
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
        /// <summary>
        /// Delete handler for the same form; it relies on the bound ReportMaster.ReportId and
        /// ModuleId.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SessionHelper.SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    int returnCode = await this.CommonReport.DeleteReportMaster(this.ReportMaster.ReportId);
                    // Return code 1 means deleted, 0 means failure or a logged exception, and -101
                    // means the record is still referenced; any other code sets no message.
                    if (returnCode == 1)
                    {
                        this.TempData["Message"] = "Deleted Successfully";
                        return RedirectToPage("./Create");
                    }
                    else if (returnCode == 0)
                    {
                        this.TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (returnCode == -101)
                    {
                        this.TempData["ErrorMessage"] = "Record referred can not be deleted";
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
            // The form is rebuilt for the same record's module so the page can be shown again with
            // its values.
            await BindDropdownList();
            this.TaskList = await this.CommonReport.GetTaskList(this.ReportMaster.ModuleId);
            return Page();
        }

    }
}
