/*
 * Shows a searchable list of screens. When the session check passes, the handlers reload the
 * module dropdown, translate the module, task, title and two flag filters into a
 * ScreenMasterModel, and pass it to CommonScreenMaster.GetScreenMasterList to fill
 * ScreenMasterList. A JSON handler returns the tasks of one module, and after a POST the task
 * dropdown is rebuilt for the posted module.
 */
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        /// <summary>
        /// A [BindProperty] without SupportsGet binds only on POST, so during OnGet these filters
        /// keep their default values.
        /// </summary>
        [BindProperty]
        public int ModuleId { get; set; }
        [BindProperty]
        public int TaskId { get; set; }
        [BindProperty]
        public string? ScreenTitle { get; set; }

        /// <summary>
        /// Posted as 0 when nothing was chosen, otherwise 1 or 2; the handlers translate the value
        /// before querying.
        /// </summary>
        [BindProperty]
        public int ObsoleteId { get; set; }
        [BindProperty]
        public int HideInScreenId { get; set; }

        public List<SelectListItem>? ModuleList { get; set; }
        public List<SelectListItem>? TaskList { get; set; }
        public List<CommonScreenMaster.ScreenMasterModel>? ScreenMasterList { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = "Screen Master";
        }

        public CommonScreenMaster CommonScreen
        {
            get { return new CommonScreenMaster(strConnectionString); }
        }

        public async Task OnGet()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    await BindDropdownList();
                    // The flag is translated so that 0 becomes -1, 2 becomes 0 and 1 stays 1, so
                    // the procedure receives -1, 0 or 1. On a GET the value is still 0, so the
                    // first load sends -1 for both flags.
                    if(ObsoleteId == 0)
                    {
                        ObsoleteId = -1;
                    }
                    else
                    {
                        ObsoleteId = ObsoleteId == 2 ? 0 : ObsoleteId;
                    }
                    if(HideInScreenId == 0)
                    {
                        HideInScreenId = -1;
                    }
                    else
                    {
                        HideInScreenId = HideInScreenId == 2 ? 0 : HideInScreenId;
                    }
                    // An empty title is sent when none was entered, because GetScreenMasterList
                    // calls ToString on it.
                    var objScreenMaster = new CommonScreenMaster.ScreenMasterModel()
                    {
                        ModuleId = ModuleId,
                        TaskId = TaskId,
                        ScreenTitle = ScreenTitle != null ? ScreenTitle : string.Empty,
                        ObsoleteId = ObsoleteId,
                        HideInScreenId = HideInScreenId
                    };
                    ScreenMasterList = await CommonScreen.GetScreenMasterList(objScreenMaster);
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
        /// Returns the module's tasks as data1 and "Index" as data2, with no order index, unlike
        /// the create and update handlers.
        /// </summary>
        public async Task<JsonResult> OnGetTaskList(int moduleId)
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    TaskList = await CommonScreen.GetTaskList(moduleId);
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
            return new JsonResult(new { data1 = TaskList, data2 = "Index" });
        }


        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    await BindDropdownList();
                    if (ObsoleteId == 0)
                    {
                        ObsoleteId = -1;
                    }
                    else
                    {
                        ObsoleteId = ObsoleteId == 2 ? 0 : ObsoleteId;
                    }
                    if (HideInScreenId == 0)
                    {
                        HideInScreenId = -1;
                    }
                    else
                    {
                        HideInScreenId = HideInScreenId == 2 ? 0 : HideInScreenId;
                    }
                    // Same normalisation as in OnGet, but here the filters come from the posted
                    // form.
                    var objScreenMaster = new CommonScreenMaster.ScreenMasterModel()
                    {
                        ModuleId = ModuleId,
                        TaskId = TaskId,
                        ScreenTitle = ScreenTitle != null ? ScreenTitle : string.Empty,
                        ObsoleteId = ObsoleteId,
                        HideInScreenId = HideInScreenId
                    };
                    ScreenMasterList = await CommonScreen.GetScreenMasterList(objScreenMaster);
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
            // Runs on every path, so the task dropdown is rebuilt for the posted module even when
            // the search failed or the session check did not pass.
            TaskList = await CommonScreen.GetTaskList(ModuleId);
            return Page();
        }

        /// <summary>
        /// Only the module list is loaded, because no screen group filter is bound on this page.
        /// </summary>
        private async Task BindDropdownList()
        {
            try
            {
                ModuleList = await CommonScreen.GetModuleList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }
}
