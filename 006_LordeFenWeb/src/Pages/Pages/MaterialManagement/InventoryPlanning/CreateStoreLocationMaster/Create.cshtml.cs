/*
 * Serves a Razor page that adds a sub-location record, or updates one when a store location id
 * comes back in the hidden field. OnGet fills the header labels from the session, loads the
 * location dropdown and seeds a default 10:00 to 18:00 window. OnPost checks that the session has
 * an organization. CreateOrUpdateStoreLocation then validates the name, location and time window,
 * builds a StoreLocation, sends it to StoreLocationMasterDB and turns the numeric result into a
 * TempData message. Because the post ends in a redirect, feedback reaches the next GET only
 * through TempData.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;


namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.CreateStoreLocationMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Filled from configuration in the constructor, not from the injected options, which only
        /// go to the base class; every data-access object below is built from it.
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
        public string? IdHiddenField { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLocation { get; set; }
        [BindProperty]
        public string? Code { get; set; }
        [BindProperty]
        public string? Name { get; set; }
        [BindProperty]
        public string? TimeFrom { get; set; }
        [BindProperty]
        public string? TimeTo { get; set; }
     
        /// <summary>
        /// Builds a new StoreLocationMasterDB on each access, so no data-access object is kept
        /// between calls.
        /// </summary>
        private StoreLocationMasterDB MasterServiceClient
        {
            get { return new StoreLocationMasterDB(strConnectionString); }
        }
     
        public StoreLocationMasterCommon _CommonObj
        {
            get { return new StoreLocationMasterCommon(strConnectionString); }


            
        }
        /// <summary>
        /// If reading the connection string throws, the error is only logged and
        /// strConnectionString stays null for the rest of the request.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString,
                IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base((IHttpContextAccessor)httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = "Sub Location Master";
              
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
                
                // The form is only filled when both the session organization and the DisplayTitle
                // session value are non-empty; otherwise only an error message is set.
                if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) != "" && (LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != ""))
                {
                    lblCode = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                    lblDisplayTitle = _httpContextAccessor.HttpContext.Session.GetString("DisplayTitle");
                    // lblOrgName and lblDisplayTitle both take the DisplayTitle session value.
                    lblOrgName = _httpContextAccessor.HttpContext.Session.GetString("DisplayTitle");

                    ddlLocation = await _CommonObj.BindLocationDropDown();

                    // Default working window shown to the user; the post validates whatever comes
                    // back.
                    TimeFrom = "10:00";
                    TimeTo = "18:00";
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
        /// Runs the save, then answers with a 301 permanent redirect to Create, so the message put
        /// in TempData is what the reloaded page shows.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
          
            // Without an organization in the session nothing is saved and the page is re-rendered
            // with the message.
            if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) == "")
            {
                TempData["ErrorMessage"] = "Please configure organization";
                return Page();
            }

            await CreateOrUpdateStoreLocation();
            ddlLocation = await _CommonObj.BindLocationDropDown();
            return RedirectPermanent("Create");
        }
     
      
        /// <summary>
        /// Any validation failure below stops with an ErrorMessage and no database call; OnPost
        /// still redirects afterwards.
        /// </summary>
        private async Task CreateOrUpdateStoreLocation()
        {
            if (string.IsNullOrEmpty(Name) )
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                              GlobalizationManager.MessageResourceManager, "COM_0128");


                return;

            }
            if (LocationId==0)
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                              GlobalizationManager.MessageResourceManager, "COM_0129");


                return;
            }

            // Convert.ToDateTime on a time-only string like 10:00 gives today's date at that time.
            // Rebuilding an H:M:S string and parsing it again keeps the time of day on today's
            // date, so both ends compare on the same day.
            DateTime StartTime = Convert.ToDateTime(TimeFrom);
            DateTime FromTime = DateTime.Parse(string.Format("{0}:{1}:{2}", StartTime.Hour, StartTime.Minute, StartTime.Second));
            DateTime EndTime= Convert.ToDateTime(TimeTo);
            DateTime ToTime=DateTime.Parse(string.Format("{0}:{1}:{2}", EndTime.Hour, EndTime.Minute, EndTime.Second));
            // From minus To must be negative. 10:00 to 18:00 gives -8 hours and passes. 18:00 to
            // 10:00 gives +8 hours and equal times give zero, and both of these are rejected.
            TimeSpan check = FromTime.Subtract(ToTime);
            if (check >= TimeSpan.Zero)
            {
                TempData["ErrorMessage"] = "Time is not valid";
                return;
            }

            StoreLocation StoreLocationData = new StoreLocation();
            // Code may be null and stays null through the null-conditional Trim; Name is known to
            // be non-empty at this point.
            StoreLocationData.Code = Code?.Trim();
            StoreLocationData.Title = Name.Trim();

            StoreLocationData.IsObsolete = false;

            StoreLocationData.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            StoreLocationData.LocationId = LocationId;
            StoreLocationData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            StoreLocationData.IsActiveHealth = true;
            int HoursFrom = FromTime.Hour;
            int MinutesFrom = FromTime.Minute;
            // Seconds are dropped and the stored time sits on today's date, e.g. 10:00 posted at
            // any moment of today becomes today 10:00:00.
            StoreLocationData.FromTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, HoursFrom, MinutesFrom, 0);

            int HoursTo = ToTime.Hour;
            int MinutesTo = ToTime.Minute;
            StoreLocationData.ToTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, HoursTo, MinutesTo, 0);

            // A non-empty hidden field switches to update. A non-numeric value makes
            // Convert.ToInt32 throw, and OnPost has no catch around this call.
            if (!string.IsNullOrEmpty(IdHiddenField))
            {
                StoreLocationData.StoreLocationId = Convert.ToInt32(IdHiddenField);
            }

            long Result = 0;
            // A StoreLocationId left at 0 means a new record.
            if (StoreLocationData.StoreLocationId == 0)
            {
                Result = await MasterServiceClient.CreateStoreLocation(StoreLocationData);
            }
            else
            {
                Result = await MasterServiceClient.UpdateStoreLocation(StoreLocationData);

            }
            // A result of 1 or more is success. -101 means a duplicate code, and -100 or -102 a
            // duplicate name. Any other value gives the generic create or update failure message.
            if (Result >= 1)
            {
                if (StoreLocationData.StoreLocationId == 0)
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(
                                                GlobalizationManager.MessageResourceManager, "COM_0101");
                }
                else
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(
                                                 GlobalizationManager.MessageResourceManager, "COM_0102");
                }

            }
            else if (Result == -101)
            {
                TempData["ErrorMessage"] = "Code Already Exists";

            }
            else
              if ((Result == -100) || (Result == -102))
            {
                TempData["ErrorMessage"] = "Name Already Exists";
            }

            else if (StoreLocationData.StoreLocationId == 0)
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                              GlobalizationManager.MessageResourceManager, "COM_0105");
            }
            else
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                            GlobalizationManager.MessageResourceManager, "COM_0106");

            }


        }

    }
}
