/*
 * Backs the create form for a visit type. The POST handler trims and checks the code and title,
 * then saves the record through CommonVisitTypeMaster. On success it redirects to an empty form
 * with a message; on failure it re-renders the page with the error. VisitTypeMaster, declared
 * here, is the model every visit type page binds and the data class fills from query rows.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.VisitTypeMaster
{
    #region USING DIRETIVES
    using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Framework;
    using LordeFen.SessionHelper;
    using Serilog;

    #endregion
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        [BindProperty]
        public VisitTypeMaster VisitType { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Settings come from configuration through the base class helper rather than the
            // injected options. The same settings feed the screen title lookup and every
            // CommonVisitTypeMaster this page creates.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.VisitTypeMaster, strConnectionString);
        }
        public CommonVisitTypeMaster CommonVisitType
        {
            get { return new CommonVisitTypeMaster(strConnectionString); }
        }
        public async Task OnGet()
        {
        }

        public async Task<IActionResult> OnPost()
        {
            // Trimming first turns a value of only spaces into an empty string, which then fails
            // the checks below.
            VisitType.Code = VisitType.Code?.Trim();
            VisitType.Title = VisitType.Title?.Trim();

            if (string.IsNullOrWhiteSpace(VisitType.Code))
            {
                TempData["ErrorMessage"] = "Please Enter Code";
                ModelState.AddModelError("VisitType.Code", "Please Enter Code");
            }
            // When both fields are blank, this check overwrites the earlier TempData text, so only
            // the title message shows while ModelState holds both errors.
            if (string.IsNullOrWhiteSpace(VisitType.Title))
            {
                TempData["ErrorMessage"] = "Please Enter Title";
                ModelState.AddModelError("VisitType.Title", "Please Enter Title");
            }


            if (ModelState.IsValid)
            {
                try
                {
                    IDictionary<string, string> result = null;
                    result = await CommonVisitType.SaveVisitTypeMasterDetails(VisitType);
                    if (result != null)
                    {
                        if (result["Id"].ToString() == "1")
                        {
                            TempData["Message"] = result["TempData"].ToString();
                            // Redirecting after a successful save gives a fresh empty form and
                            // carries the message in TempData. A status of "2" falls through to
                            // Page(), so the typed values stay on screen.
                            return RedirectToPage("./Create");
                        }
                        else if (result["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = result["TempData"].ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error in Saving Data";
                }
            }
            return Page();
        }

    }
    #region PUBLIC CLASSES
    /// <summary>
    /// Id 0 marks a new record, since the save message treats any non-zero Id as an update. OrgId 1
    /// is the value the Update page uses to block deletion.
    /// </summary>
    public class VisitTypeMaster
    {
        public int Id { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string Code { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string Title { get; set; }
        public int OrgId { get; set; }
        public bool IsObsolete { get; set; }

    }
    #endregion

}
