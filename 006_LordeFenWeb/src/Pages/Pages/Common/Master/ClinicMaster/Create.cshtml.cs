/*
 * Saves a new clinic record. The constructor sets the screen title and the user's create
 * permission before any handler runs. OnPost checks that permission and attaches doctor rows sent
 * as JSON in the DoctorDetailsJson form field. It then passes the bound ClinicMaster to
 * CommonClinicMaster, whose result dictionary decides between a redirect and redisplay.
 * OnPostAreaList is a separate JSON endpoint for the area lookup.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.ClinicMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }
        /// <summary>
        /// Builds a new CommonClinicMaster on every read from the connection settings resolved in
        /// the constructor.
        /// </summary>
        public CommonClinicMaster commonClinic
        {
            get
            {
                return new CommonClinicMaster(strConnectionString);
            }
        }

        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommonScreenId.Master.ClinicMaster, strConnectionString);
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.ClinicMaster, PermissionType.create);
        }

        [BindProperty]
        public Core.Application.MasterBE.ClinicMaster ClinicMaster { get; set; }
        public async Task<IActionResult> OnPost()
        {
            // Without create permission the page is shown again with an error and nothing is
            // saved.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            try
            {
                if (!ValidateDoctornameAndSpecDetails())
                {
                    return Page();
                }

                // This parse sits outside the validator's try block, so malformed JSON throws here
                // and ends in the outer catch with the generic save error.
                if (!string.IsNullOrEmpty(Request.Form["DoctorDetailsJson"]))
                {
                    ClinicMaster.DoctorDetails = JsonConvert.DeserializeObject<List<DoctorDetailBE>>(Request.Form["DoctorDetailsJson"]);
                }

                IDictionary<string, string> authtoken = null;

                authtoken = await commonClinic.SaveClinicMaster(ClinicMaster);

                // Id "1" means success: the message crosses a redirect in TempData to a fresh
                // Create page. Id "2" keeps the user's input and shows the error. Any other Id
                // shows the page again with no message.
                if (authtoken != null)
                {
                    if (authtoken["Id"].ToString() == "1")
                    {
                        TempData["Message"] = authtoken["TempData"].ToString();
                        return RedirectToPage("./Create");
                    }
                    else if (authtoken["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = authtoken["TempData"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Saving Data";
            }
            return Page();
        }

        /// <summary>
        /// Reparses the raw body's text with Newtonsoft into an untyped object and returns the area
        /// lookup as JSON. On an exception it logs and returns the page instead of JSON.
        /// </summary>
        public async Task<IActionResult> OnPostAreaList([FromBody] dynamic formData)
        {
            try
            {
                var requestData = Newtonsoft.Json.JsonConvert.DeserializeObject(formData.ToString());
                var response = await commonClinic.GetAreaList(requestData);
                return new JsonResult(response);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Page();
        }

        /// <summary>
        /// Returns true on every path, so OnPost never stops here. It fills DoctorDetails when the
        /// field is present, and a parse failure is only written to the console, leaving
        /// DoctorDetails unassigned.
        /// </summary>
        public bool ValidateDoctornameAndSpecDetails()
        {
            if (!string.IsNullOrEmpty(Request.Form["DoctorDetailsJson"]))
            {
                try
                {
                    ClinicMaster.DoctorDetails = JsonConvert.DeserializeObject<List<DoctorDetailBE>>(Request.Form["DoctorDetailsJson"]);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("JSON Deserialization Error: " + ex.Message);
                }
            }
            return true;
        }

    }
}
