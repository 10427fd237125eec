/*
 * Handles the create form for an OPD fitness status master record. It trims and checks the posted
 * code and title, saves through CommonOPDFitnessStatusMaster, and turns the returned Id/TempData
 * pair into a message. A successful save redirects back to an empty Create page. Validation or
 * save errors redisplay the form with the posted values still filled in.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LordeFen.SessionHelper;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster
{
    public class CreateModel : MasterPageModel

    {

        /// <summary>
        /// Read from configuration in the constructor; the injected options are passed only to the
        /// base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        [BindProperty]
        public LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster OPDFitnessStatus { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.OPDFitnessStatusMaster, strConnectionString);
        }

        /// <summary>
        /// Builds a new helper on each access from the same connection settings.
        /// </summary>
        public CommonOPDFitnessStatusMaster CommonOPDFitnessStatus
        {
            get
            {
                return new CommonOPDFitnessStatusMaster(strConnectionString);
            }

        }

        public async Task OnGet()
        {          
        }

        /// <summary>
        /// Trimming runs before the checks, so whitespace-only input counts as missing and stored
        /// values have no leading or trailing spaces.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            OPDFitnessStatus.Code = OPDFitnessStatus.Code?.Trim();
            OPDFitnessStatus.Title = OPDFitnessStatus.Title?.Trim();

            if (string.IsNullOrWhiteSpace(OPDFitnessStatus.Code))
            {
                TempData["ErrorMessage"] = "Please Enter Code";
                ModelState.AddModelError("OPDFitnessStatus.Code", "Please Enter Code");
            }

            // When both fields are empty, this message overwrites the code message in TempData,
            // while ModelState keeps both field errors.
            if (string.IsNullOrWhiteSpace(OPDFitnessStatus.Title))
            {
                TempData["ErrorMessage"] = "Please Enter Title";
                ModelState.AddModelError("OPDFitnessStatus.Title", "Please Enter Title");
            }

            // Also false when the [Required] attributes on the model fail during binding.
            if (ModelState.IsValid)
            {

                try
                {
                    IDictionary<string, string> result = null;
                    result = await CommonOPDFitnessStatus.SaveOPDFitnessStatusMasterDetails(OPDFitnessStatus);

                    if (result != null)
                    {
                        if (result["Id"].ToString() == "1")
                        {
                            TempData["Message"] = result["TempData"].ToString();
                            // Redirecting after a successful save starts a fresh form and stops a
                            // browser refresh from posting the same record again.
                            return RedirectToPage("./Create");
                        }
                        else if (result["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = result["TempData"].ToString();
                        }
                    }
                }
                catch (Exception e) { Log.Error(e, e.Message); TempData["ErrorMessage"] = "Error in Saving Data"; }
            }

            // A result with Id "2" (a duplicate or a failed save) ends here, with the entered
            // values still bound for correction.
            return Page();
        }       
    }
}
