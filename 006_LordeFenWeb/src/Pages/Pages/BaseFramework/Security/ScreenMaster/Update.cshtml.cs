/*
 * Edits or deletes one existing screen. OnGet decodes the incoming id, loads the record with
 * GetScreenMasterData and fills the module, screen group and task lists. OnPost saves the bound
 * ScreenMaster under its existing ScreenId through the same procedure the create page uses, and
 * OnPostDelete removes it by id. Both post handlers redirect to the Create page on success and
 * otherwise redisplay this form with its lists rebuilt for the posted module.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public List<SelectListItem>? ModuleList { get; set; }
        public List<SelectListItem>? TaskList { get; set; }
        public List<SelectListItem>? ScreenGroupList { get; set; }
        [BindProperty]
        public CommonScreenMaster.ScreenMasterModel? ScreenMaster { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = "Screen Master";
        }

        public CommonScreenMaster CommonScreen
        {
            get { return new CommonScreenMaster(strConnectionString); }
        }

        public async Task OnGet(string id)
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    // The id arrives encoded and is decoded before conversion. A value that does
                    // not convert to an int throws and is only logged, which leaves ScreenMaster
                    // null.
                    id = LordeFen.Core.Common.Common.Decode(id);
                    await BindDropdownList();
                    ScreenMaster = await CommonScreen.GetScreenMasterData(Convert.ToInt32(id));
                    // The task dropdown follows the module of the screen being edited.
                    TaskList = await CommonScreen.GetTaskList(ScreenMaster!.ModuleId);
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
        /// Returns the same JSON shape as the create page, with "Update" as data3; data2 is the
        /// next order index for the chosen module.
        /// </summary>
        public async Task<ActionResult> OnGetTaskList(int moduleId)
        {
            int ordrIndex = 0;
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    TaskList = await CommonScreen.GetTaskList(moduleId);
                    ordrIndex = await CommonScreen.GetOrderIndexByModuleId(moduleId);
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
            return new JsonResult(new { data1 = TaskList, data2 = ordrIndex , data3 = "Update" });
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    // No new id is assigned, so the posted ScreenId picks the row; a return of 2
                    // is reported as Updated Successfully.
                    var result = await CommonScreen.CreateAndUpdateScreenMaster(ScreenMaster!);
                    if (result!["Id"] == "1")
                    {
                        TempData["Message"] = result["TempData"];
                        // A successful save goes to the Create page rather than back to this one.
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
        /// <summary>
        /// Uses only ScreenId and ModuleId from the bound ScreenMaster. Status codes other than 1,
        /// 0 and -101 set no message and fall through to the redisplay.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            try
			{
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    var returncode = await CommonScreen.DeleteReportMaster(ScreenMaster!.ScreenId);
                    switch (returncode)
                    {
						case 1:
							TempData["Message"] = "Deleted Successfully";
							return RedirectToPage("./Create");
						case 0:
							TempData["ErrorMessage"] = "Error on Deletion";
							break;
						case -101:
							TempData["ErrorMessage"] = "Record referred can not be deleted";
							break;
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
			// Reached after a failed delete or a failed session check, so the form is shown again
			// with its lists rebuilt.
			await BindDropdownList();
			TaskList = await CommonScreen.GetTaskList(ScreenMaster!.ModuleId);
			return Page();	
		}
    }
}
