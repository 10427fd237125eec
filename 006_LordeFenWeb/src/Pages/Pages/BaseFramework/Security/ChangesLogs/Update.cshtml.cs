/*
 * Edit and delete screen for one change-log entry. OnGet loads the record by id into the bound
 * fields. OnPost saves them back with the posted MainId, so the save counts as an update, and
 * OnPostDelete removes the record with that MainId. Update and delete permissions are read in the
 * constructor and checked before each write.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ChangesLogs
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int MainId { get; set; }

        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string EmailTemplate { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.ChangesLogs, strConnectionString);
            // Runs before any handler, so the AllowEdit and AllowDelete checks below see the
            // current user's permissions.
            GetPermission();
        }

        public CommonChangesLogsMaster CommonChangesLogs
        {
            get { return new CommonChangesLogsMaster(strConnectionString); }
        }

        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.ChangesLogs_Task, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.ChangesLogs_Task, PermissionType.Delete);
        }

        public async Task OnGet(string id)
        {
            try
            {
                // A null id converts to 0, and a non-numeric id throws into the catch.
                MainId = Convert.ToInt32(id);

                // A missing record comes back null, so reading Code throws and the catch leaves
                // the fields empty with an error message.
                var details = await CommonChangesLogs.GetLogDetails(MainId);
                Code = details.Code;
                Title = details.Title;
                EmailTemplate = details.res;
                // Any non-zero flag becomes true.
                IsObsolete = Convert.ToBoolean(details.IsObsolete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Erro in Loading Data";
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // Without update permission, the form is redisplayed with an error and nothing is
            // saved.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Error in Updating Data";
                return Page();
            }
            // Invalid model state skips the save with no message and redisplays the form.
            if (ModelState.IsValid)
            {
                try
                {
                    var changeLog = new CommonChangesLogsMaster.ChangeLog()
                    {
                        MainId = MainId,
                        Code = Code,
                        Title = Title,
                        res = EmailTemplate,
                        IsObsolete = Convert.ToInt32(IsObsolete)
                    };

                    Dictionary<string, string> result = await CommonChangesLogs.SaveLogDetails(changeLog);

                    if (result != null)
                    {
                        if (result["Id"].ToString() == "1")
                        {
                            TempData["Message"] = result["TempData"].ToString();
                        }
                        if (result["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = result["TempData"].ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error in Updating Data";
                }
            }
            // Both success and failure stay on the page so the edited values remain visible,
            // whereas Create redirects on success.
            return Page();

        }
        /// <summary>
        /// Named handler reached with handler=Delete, using the posted MainId. Every path,
        /// including denied permission, ends on the Create page with its message in TempData.
        /// </summary>
        public IActionResult OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Error on deleting data";
                return RedirectToPage("./Create");
            }
            try
            {
                int rescount = CommonChangesLogs.DeleteLogDetails(MainId);

                // A result of 1 only means the procedure call did not throw. -1 means
                // DeleteLogDetails caught and logged an exception.
                if (rescount == 1)
                {
                    TempData["Message"] = "Deleted Successfully";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on deleting data";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on deleting data";
            }
            return RedirectToPage("./Create");
        }
    }
}
