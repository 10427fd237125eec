/*
 * Runs the merge-entry page. OnGet fills the type dropdown, and two GET handlers return the
 * parameter list and the Group A/B list as JSON for the selections the user makes. OnPost refuses
 * identical Group A and Group B ids, otherwise runs the merge or bulk update, stores the outcome
 * text in TempData and redirects back to the page. Each CommonMergeEntry access creates a new
 * helper from the connection settings read in the constructor.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.MargeEntry
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        [BindProperty]
        public string MergeEntryTypeId { get; set; }
        [BindProperty]
        public string EntryType { get; set; }
        [BindProperty]
        public List<SelectListItem> MergeEntryTypeDDL { get; set; }

        [BindProperty]
        public string MergeEntryParameterId { get; set; }
        [BindProperty]
        public List<SelectListItem> MergeEntryParameterDDL { get; set; }

        [BindProperty]
        public string[] MergeEntryGroupAMultipleId { get; set; }

        [BindProperty]
        public string MergeEntryGroupAId { get; set; }
        [BindProperty]
        public List<SelectListItem> MergeEntryGroupADDL { get; set; }

        [BindProperty]
        public string MergeEntryGroupBId { get; set; }
        [BindProperty]
        public List<SelectListItem> MergeEntryGroupBDDL { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnecitonString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnecitonString)
        {
            // The injected options go to the base class, while this page's helpers use the value
            // returned by getconnectionstring for the configuration.
            strConnectionString = getconnectionstring(configuration);
            // The title is looked up once per request, because Razor creates a new page model for
            // each request.
            ScreenName = SetScreenTitle((int)BaseframeworkScreenId.Configuration.MargeEntry, strConnectionString);
        }
        public CommonMergeEntryMaster CommonMergeEntry
        {
            get
            {
                return new CommonMergeEntryMaster(strConnectionString);
            }
        }
        public async Task OnGet()
        {
            MergeEntryTypeDDL = await CommonMergeEntry.GetTypeList();
        }
        public async Task<JsonResult> OnGetParameterList(string selectedType)
        {
            // The list is serialized as JSON items with value and text, for the page's client-side
            // dropdown.
            MergeEntryParameterDDL = await CommonMergeEntry.GetParameterList(selectedType);
            return new JsonResult(MergeEntryParameterDDL);
        }
        public async Task<JsonResult> OnGetGroupAandBList(string selectedParameter)
        {
            // The single list returned here fills both the Group A and the Group B choices, and is
            // stored in the parameter property only on the way to JSON.
            MergeEntryParameterDDL = await CommonMergeEntry.GetGroupAandBList(selectedParameter);
            return new JsonResult(MergeEntryParameterDDL);
        }
        
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Only the single Group A id is compared with Group B. The multiple-id array is
                // passed through as posted, and two null ids count as equal and give the error
                // message.
                if(MergeEntryGroupAId != MergeEntryGroupBId)
                {
                    Dictionary<string, string> result = await CommonMergeEntry.UpdateGroupAandBMergeEntry(MergeEntryParameterId, MergeEntryGroupAId, MergeEntryGroupBId, MergeEntryGroupAMultipleId, EntryType);
                    // Any code other than "1", including "2", is shown as an error message.
                    if (result["Id"] == "1")
                    {
                        TempData["Message"] = result["TempData"];
                    }
                    else if (result["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                } else
                {
                    TempData["ErrorMessage"] = "You cannot Select Same Value in Group A and Group B";
                }
                
            }
            catch (Exception ex)
            {
                // An exception here is logged and an error message is shown after the redirect.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "The merge could not be completed.";
            }
            // Redirecting after the post stops a browser refresh from repeating the update, and
            // TempData carries the message across to the next GET.
            return RedirectToPage("./Index", "");
        }
    }
}
