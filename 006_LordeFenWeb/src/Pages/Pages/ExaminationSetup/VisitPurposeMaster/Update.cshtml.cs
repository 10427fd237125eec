/*
 * Shows and edits one visit-purpose record, and can delete it. The constructor sets the connection
 * string, the screen title and the edit and delete flags before any handler runs. GET decodes the
 * id, loads the record and four option lists, then sets missing disease and further-action ids to
 * -1. POST checks the edit flag and the checkbox rules, saves, and shows the message returned by
 * the save. The delete handler checks the delete flag, deletes by id, and redirects to Create on
 * success or back to Update with the id encoded again.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Web.Pages;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using Serilog;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.VisitPurposeMaster
{
    /// <summary>
    /// Razor Pages builds a new page model for each request, so the constructor recomputes the
    /// title and permission flags on every GET and POST.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor; the injected options are
        /// passed only to the base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        /// <summary>
        /// Without SupportsGet this binds only on POST, so OnGet fills it itself while OnPost and
        /// OnPostDelete read it from the posted form.
        /// </summary>
        [BindProperty]
        public Web.Pages.Pages.ExaminationSetup.VisitPurposeMaster.VisitPurposeMaster VisitPurpose { get; set; }

        /// <summary>
        /// These lists are not bound, so any handler that returns Page() has to reload them, which
        /// is why OnPost calls GetDropdownLists before returning.
        /// </summary>
        public List<SelectListItem> SeverityList { get; set; }

        public List<SelectListItem> TypeList { get; set; }

        public List<SelectListItem> DiseaseList { get; set; }

        public List<SelectListItem> FurtherActionList { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.VisitPurposeMaster, strConnectionString);
            GetPermission();
        }

        /// <summary>
        /// Each read of this property creates a new CommonVisitPurposeMaster, so GetDropdownLists
        /// alone creates four instances.
        /// </summary>
        public CommonVisitPurposeMaster CommonVisitPurpose
        {
            get { return new CommonVisitPurposeMaster(strConnectionString); }
        }

        private void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.VisitPurposeMaster, BaseFrameworkBE.PermissionType.ModifyInformation);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.VisitPurposeMaster, BaseFrameworkBE.PermissionType.Delete);
        }

        public async Task OnGet(string id)
        {
            try
            {
                // Get the dropdown lists
                await GetDropdownLists();

                // The id comes in encoded; a decoded value that is not numeric makes
                // Convert.ToInt32 throw, and the catch turns that into the loading error.
                id = LordeFen.Core.Common.Common.Decode(id);
                VisitPurpose = await CommonVisitPurpose.GetVisitPurposeMaster(Convert.ToInt32(id));

                // Any value of zero or less becomes -1, so 0 and -5 both become -1, and the
                // dropdown gets one value meaning none.
                if (VisitPurpose.DiseaseId <= 0)
                {
                    VisitPurpose.DiseaseId = -1;
                }

                if (VisitPurpose.FurtherActionId <= 0)
                {
                    VisitPurpose.FurtherActionId = -1;
                }
            }
            catch (Exception ex)
            {
                // The page still renders after a failure, and lists loaded before the failing step
                // stay filled.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }

        private async Task GetDropdownLists()
        {
            SeverityList = await CommonVisitPurpose.GetSeverityList();
            TypeList = await CommonVisitPurpose.GetTypeList();
            DiseaseList = await CommonVisitPurpose.GetDiseaseList();
            FurtherActionList = await CommonVisitPurpose.GetFurtherActionList();
        }

        public async Task<IActionResult> OnPost()
        {
            // When model state is invalid, all checks and the save are skipped, but the lists are
            // still reloaded and the page re-renders.
            if (ModelState.IsValid)
            {
                try
                {
                    // The checks run from top to bottom and only the first match sets a message.
                    // For example, default and fitness checked with incident log unchecked matches
                    // the second rule. Incident log checked with fitness unchecked gives "Select
                    // Fitness".
                    if (!AllowEdit)
                    {
                        TempData["ErrorMessage"] = "You do not have permission to modify this record";
                    }
                    else if (VisitPurpose.IsDefault == true && VisitPurpose.IsTrackForFitness == true && VisitPurpose.IsTrackIncidentLog == true)
                    {
                        TempData["ErrorMessage"] = "You can not select default and fitness checkbox";
                    }
                    else if (VisitPurpose.IsDefault == true && VisitPurpose.IsTrackForFitness == true)
                    {
                        TempData["ErrorMessage"] = "You can not select default and fitness checkbox";
                    }
                    else if (VisitPurpose.IsCustomLog == true && VisitPurpose.IsTrackIncidentLog == true)
                    {
                        TempData["ErrorMessage"] = "You can not select create incident and custom log checkbox";
                    }
                    else if (VisitPurpose.IsTrackIncidentLog == true && VisitPurpose.IsTrackForFitness == false)
                    {
                        TempData["ErrorMessage"] = "Select Fitness";
                    }
                    else
                    {
                        Dictionary<string, string>? dictionaryResult;

                        // Id "1" shows TempData as a success and "2" as an error. Any other Id, or
                        // a null result, shows no message. A missing key throws, and the catch
                        // below handles it.
                        dictionaryResult = await CommonVisitPurpose.SaveVisitPurposeDetails(VisitPurpose);

                        if (dictionaryResult != null)
                        {
                            if (dictionaryResult["Id"].ToString() == "1")
                            {
                                TempData["Message"] = dictionaryResult["TempData"].ToString();
                            }

                            if (dictionaryResult["Id"].ToString() == "2")
                            {
                                TempData["ErrorMessage"] = dictionaryResult["TempData"].ToString();
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error in Updating Data";
                }
            }

            // Fetch the dropdown lists again
            await GetDropdownLists();

            // Returns the same page instead of redirecting, so the posted values stay in the form.
            return Page();
        }
        /// <summary>
        /// Needs VisitPurpose.Id from the posted form; an id of zero or less skips deletion with no
        /// message.
        /// </summary>
        public async Task<ActionResult> OnPostDelete()
        {
            try
            {
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                }
                else if (VisitPurpose.Id > 0)
                {
                    int mresult = 0;

                    // 1 means deleted, 0 means failed and -101 means the record is in use
                    // elsewhere; any other code leaves no message.
                    mresult = await CommonVisitPurpose.DeleteCauseMaster(VisitPurpose.Id);

                    if (mresult == 1)
                    {
                        TempData["Message"] = "Deleted Successfully";
                        // On success the record is gone, so the user goes to Create instead of
                        // back to Update.
                        return RedirectToPage("./Create");
                    }
                    else if (mresult == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (mresult == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, so the user sees no message after the redirect.
                Log.Error(ex, ex.Message);
            }
            // Every path except success comes back here, with the id encoded again so that OnGet
            // can decode it; TempData carries the message across the redirect.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(VisitPurpose.Id.ToString()) });
        }
    }

    /// <summary>
    /// Form model bound to the page; the severity, type, disease and further-action ids hold the
    /// values picked in the four dropdowns.
    /// </summary>
    public class VisitPurposeMaster
    {
        public int Id { get; set; }
        public string? Code { get; set; }
        public string? Title { get; set; }
        public string CauseSeverityName { get; set; }
        public int CauseSeverityId { get; set; }
        public string CauseTypeName { get; set; }
        public int CauseTypeID { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsTrackIncidentLog { get; set; }
        public bool IsCustomLog { get; set; }
        public bool IsTrackForFitness { get; set; }
        public bool IsDefault { get; set; }
        public bool IsWellness { get; set; }

        public int DiseaseId { get; set; }
        public int FurtherActionId { get; set; }
        public bool IsFit { get; set; }
        public string? OrderIndex { get; set; }
    }
}
