/*
 * Handles the create form for a change-log entry. The posted Code, Title and EmailTemplate are
 * packed into a ChangeLog with MainId 0 and saved through CommonChangesLogsMaster. The page then
 * shows the returned message via TempData.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ChangesLogs
{

    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string EmailTemplate { get; set; }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The settings used for saving come from getconnectionstring(configuration). The
            // injected options are only handed to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.ChangesLogs, strConnectionString);
        }

        public CommonChangesLogsMaster CommonChangesLogs
        {
            get { return new CommonChangesLogsMaster(strConnectionString); }
        }

        public async Task<IActionResult> OnPost()
        {
            System.Collections.Generic.IDictionary<string, string> result = null;
            try
            {
                // MainId stays 0, so the save is a create and success reads "Created
                // Successfully".
                var changeLog = new CommonChangesLogsMaster.ChangeLog()
                {
                    Code = Code,
                    Title = Title,
                    res = EmailTemplate,
                    IsObsolete = 0
                };

                result = await CommonChangesLogs.SaveLogDetails(changeLog);

                if (result != null)
                {
                    if (result["Id"].ToString() == "1")
                    {
                        TempData["Message"] = result["TempData"].ToString();
                        // Success redirects to a fresh form, with the message carried in TempData.
                        // Failures fall through to Page(), so the posted values stay visible.
                        return RedirectToPage("./Create");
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
                // Covers throws outside the save itself, because SaveLogDetails catches its own.
                TempData["ErrorMessage"] = "Error in Saving Data";
            }
            return Page();
        }
    }
}
