/*
 * Serves the search page that lists sub-locations of the session organization. OnGet fills the
 * header labels and the location dropdown, puts * in any empty Code or Name and runs the search
 * straight away. OnPost reruns the search with the posted filters and rebuilds the dropdown before
 * rendering. GetAvailableStoreLocation copies the filters into a StoreLocation and asks
 * StoreLocationMasterDB for the matching rows, which land in lstStoreLocation.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.CreateStoreLocationMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Read from configuration in the constructor; the injected options only reach the base
        /// class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }

        [BindProperty]
        public string? lblCode { get; set; }
        [BindProperty]
        public string? lblDisplayTitle { get; set; }
        [BindProperty]
        public string? lblOrgName { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLocation { get; set; }
        [BindProperty]
        public string? Code { get; set; }
        [BindProperty]
        public string? Name { get; set; }
        /// <summary>
        /// Result rows shown by the page; it stays null until a search has run.
        /// </summary>
        [BindProperty]
        public List<StoreLocation>? lstStoreLocation { get; set; }
        private StoreLocationMasterDB MasterServiceClient
        {
            get { return new StoreLocationMasterDB(strConnectionString); }
        }
        public StoreLocationMasterCommon _CommonObj
        {
            get { return new StoreLocationMasterCommon(strConnectionString); }
        }


        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,
                IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base((IHttpContextAccessor)httpContextAccessor, _strConnectionString)
        {
            try
            {
                ScreenName = "Sub Location Master";
                strConnectionString = getconnectionstring(configuration);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }          


        }

        public async Task OnGet()
        {
            try
            {
               
                // The list is only loaded when the session has both an organization and a
                // DisplayTitle; otherwise only the error message is set.
                if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) != "" && (LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != ""))
                {
                    lblCode = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                    lblDisplayTitle = _httpContextAccessor.HttpContext.Session.GetString("DisplayTitle");
                    lblOrgName = _httpContextAccessor.HttpContext.Session.GetString("DisplayTitle");

                    ddlLocation = await _CommonObj.BindLocationDropDown();

                    // An empty filter is replaced by * before the query, so on GET the search
                    // object never carries an empty Code or Name.
                    if (string.IsNullOrEmpty(Code))
                    {
                        Code = "*";

                    }
                    if (string.IsNullOrEmpty(Name))
                    {
                        Name = "*";

                    }

                    await GetAvailableStoreLocation();
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Every path ends on Page(), so the results and any message render in the same response.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) == "")
            {
                TempData["ErrorMessage"] = "Please configure organization";
                return Page();
            }

            if (string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Code)
                && LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()== null && LocationId <= 0)
            {

                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                        GlobalizationManager.MessageResourceManager, "COM_0107");

            }
            else
            {
                // lblCode and lblOrgName come back from the posted form through BindProperty; if
                // lblCode is missing, the search is skipped and an error is shown.
                if ((lblCode != null && lblOrgName != ""))
                {
                    await GetAvailableStoreLocation();
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Configure Organization first";
                }

            }

            // The dropdown items are not among the posted values, so they are loaded again before
            // rendering.
            ddlLocation = await _CommonObj.BindLocationDropDown();
            return Page();
        }

        /// <summary>
        /// Name and Code are passed as posted, so on a post an empty field stays empty instead of
        /// becoming *.
        /// </summary>
        private async Task GetAvailableStoreLocation()
        {
            StoreLocation StoreLocationData = new StoreLocation();
            StoreLocationData.Title = Name;
            StoreLocationData.Code = Code;
            StoreLocationData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            // A LocationId of 0 or less leaves the location filter unset on the request object.
            if (LocationId > 0)
            {
                StoreLocationData.LocationId = LocationId;
            }
            // Passes true here, whereas the update page passes false when it loads a single record
            // by id.
            lstStoreLocation = await MasterServiceClient.GetStoreLocationList(StoreLocationData, true);
        }

    }
}
