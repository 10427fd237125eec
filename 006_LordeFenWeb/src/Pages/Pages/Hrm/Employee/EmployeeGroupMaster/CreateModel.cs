/*
 * Backs the page that adds a new employee group. The constructor resolves connection settings, the
 * screen title, the navigation id and the create permission. OnPost validates the bound Code and
 * Title, builds an EmployeeDetails for the signed-in user's organisation and saves it through
 * CommonEmployeeGroup. A success redirects to a fresh Create page with the message in TempData,
 * while a failure re-renders the same page with the bound values and an error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeGroupMaster
{
    public class CreateModel : MasterPageModel
    {
        public List<EmployeeDetails> EmployeeDetailslist;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string Title { get; set; }

        [BindProperty]
        [Required]
        public string Code { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }


        [BindProperty]
        public int GradeIndex { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// Each access constructs a new helper from strConnectionString. That value comes from
        /// getconnectionstring, not from the injected options, which go only to the base class.
        /// </summary>
        public CommonEmployeeGroup _Common => new(strConnectionString);
        private Dictionary<string, string> keyValuePairs = [];

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and the later assignments are skipped; AllowCreate then
            // stays false and OnPost refuses every save.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeGroupMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Permission is checked before model validation, so an unauthorised user sees the
        /// permission message even for an empty form.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create this record";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return Page();
            }
            try
            {
                if (ModelState.IsValid)

                {
                    // No Id is set. Only the organisation, code, title and obsolete flag are
                    // filled in; every other field keeps the value a new EmployeeDetails starts
                    // with.
                    EmployeeDetails lstNurseTaskSubType = new EmployeeDetails();
                    lstNurseTaskSubType.OrgId = SecuritySession.UserProfile.OrgId;
                    lstNurseTaskSubType.Code = Code;
                    lstNurseTaskSubType.Title = Title;
                    lstNurseTaskSubType.IsObsolete = IsObsolete;
                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(lstNurseTaskSubType);

                    if (keyValuePairs != null)
                    {

                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            // Redirecting after success clears the form and carries the message
                            // through TempData to the next GET.
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a "2" status or a logged exception; the page renders again with the
            // posted values.
            return Page();
        }
    }
}
