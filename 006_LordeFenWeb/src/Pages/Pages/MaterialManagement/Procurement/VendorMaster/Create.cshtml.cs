/*
 * Razor page model for creating a vendor. The constructor gets the connection settings from
 * configuration, the screen title, the hdnNavId query value and the create permission. GET fills
 * the category drop-down. POST validates the form, copies the bound fields into a Vendor and saves
 * it through CommonVendorMaster.InsertOrUpdateVendroMaster. On success it clears two cache entries
 * and redirects back to Create; otherwise it shows the page again with an error message. Two JSON
 * GET handlers look up a state from a city name and a country from a state name.
 */
using LazyCache;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.MaterialManagement;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Options;
using System.Web;
using LordeFen.Core.Application.MasterBE;
using Microsoft.AspNetCore.Server.IIS.Core;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorMaster
{
    public class CreateModel : MasterPageModel
    {
        #region Constructor

        /// <summary>
        /// Set from getconnectionstring(configuration), not from the options passed to the base
        /// class. All of this page's database helpers are built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly ICache Cache;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed along on the success redirect,
        /// so the navigation id survives the round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Steps run in order inside one try block, so an exception in an earlier step leaves every
        /// later step, including assigning Cache, unrun.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, ICache cache) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.VendorMaster, strConnectionString);
                // Convert.ToInt32 on a null string gives 0, so a missing hdnNavId becomes 0. A
                // non-numeric value throws FormatException, which is caught and logged.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
                Cache = cache;
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            
        }
        /// <summary>
        /// Only AllowCreate is computed here; AllowEdit and AllowDelete are left at false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.VendorMaster, PermissionType.Create);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #endregion
        #region Public Property
        /// <summary>
        /// Code, Title and CategoryId are the only required fields; ModelState.IsValid in OnPost
        /// depends on them.
        /// </summary>
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        /// <summary>
        /// Credit limit and credit terms arrive as text and are converted in OnPost. A null
        /// converts to 0, and non-numeric text throws, which is caught, so the page is shown again.
        /// </summary>
        [BindProperty]
        public string CreditLimit { get; set; }
        [BindProperty]
        public string CreditTerms { get; set; }
        [BindProperty]
        public string ContactPersonName { get; set; }
         [BindProperty]
        public string StreetOne { get; set; }
        [BindProperty]
        public string StreetTwo { get; set; }
        [BindProperty]
        public string StreetThree { get; set; }
        [BindProperty]
        public string CityName { get; set; }
        [BindProperty]
        public string StateName { get; set; }
        [BindProperty]
        public string CountryName { get; set; }
        [BindProperty]
        public string PostCode { get; set; }
        [BindProperty]
        public string PhoneNo { get; set; }
        [BindProperty]
        public string MobileNo { get; set; }
        [BindProperty]
        public string Fax { get; set; }
        [BindProperty]
        public string EmailId { get; set; }
        [BindProperty]
        [Required]
        public int CategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCategory { get; set; }
        /// <summary>
        /// Each reference creates a new CommonVendorMaster.
        /// </summary>
        CommonVendorMaster _Common => new CommonVendorMaster(strConnectionString);
        #endregion
        #region Get

        /// <summary>
        /// Lookup helpers used only by the two JSON handlers below.
        /// </summary>
        CountryMasterDB _countryDB => new CountryMasterDB(strConnectionString);
        StateMasterDB _stateDB => new StateMasterDB(strConnectionString);
        CityMasterDB _cityDB => new CityMasterDB(strConnectionString);
        /// <summary>
        /// Only the category list is loaded; the form starts empty.
        /// </summary>
        public async Task OnGet()
        {
            ddlCategory = await _Common.DropDownList();
        }
        
        public async Task<IActionResult> OnPost()
        {
            // This local CachingService is separate from the injected Cache. The
            // "LoadDropDownsVendorMaster" entry is removed from this local instance.
            LazyCache.IAppCache cache = new CachingService(); 
            // On invalid input the drop-down list is rebuilt here, and the save below is skipped.
            // The method then reloads the list again at the end before showing the page.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required Fields";
                ddlCategory = await _Common.DropDownList();
            }
            try
            {
               
                if (ModelState.IsValid)
                {
                    // Optional text fields become "" when null. StreetFour is always sent as "",
                    // and AreaName is filled from StateName. Id is not assigned here.
                    Vendor Obj_Vendor = new Vendor();
                    Obj_Vendor.Code = Code;
                    Obj_Vendor.Title = Title;
                    Obj_Vendor.VendorCategoryId = CategoryId;
                    Obj_Vendor.CreditLimit = Convert.ToDecimal(CreditLimit);
                    Obj_Vendor.CreditDays = Convert.ToInt32(CreditTerms);
                    Obj_Vendor.ContactPersonName = ContactPersonName ?? "";
                    Obj_Vendor.StreetOne = StreetOne ?? "";
                    Obj_Vendor.StreetTwo = StreetTwo ?? "";
                    Obj_Vendor.StreetThree = StreetThree ?? "";
                    Obj_Vendor.StreetFour = "";
                    Obj_Vendor.CityName = CityName ?? "";
                    Obj_Vendor.StateName = StateName ?? "";
                    Obj_Vendor.CountryName = CountryName ?? "";
                    Obj_Vendor.ZipCode = PostCode ?? "";
                    Obj_Vendor.PhoneNumberOffice = PhoneNo ?? "";
                    Obj_Vendor.PhoneNumberMobile = MobileNo ?? "";
                    Obj_Vendor.FaxNumber = Fax ?? "";
                    Obj_Vendor.Email = EmailId ?? "";
                    Obj_Vendor.AreaName = StateName ?? "";
                    
                    var Result = await _Common.InsertOrUpdateVendroMaster(Obj_Vendor);
                    // "1" is the success marker from InsertOrUpdateVendroMaster. The cache entries
                    // are cleared before the redirect, which uses Post/Redirect/Get so that a
                    // browser refresh does not submit the form again.
                    if (Result["Id"] == "1")
                    {
                        //Removing the Cache to get the new added category
                        cache.Remove("LoadDropDownsVendorMaster");
                        //To Remove the Cache
                        Cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadContractorDropDown");
                        TempData["Message"] = Result["TempData"];
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else if (Result["Id"] == "2")
                    {
                        // "2" marks a duplicate code, a duplicate name or a failed save; the
                        // message text says which.
                        TempData["ErrorMessage"] = Result["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = Result["TempData"];
                    }
                }

            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            
            // The category list is rebuilt before the page is shown again after any outcome other
            // than a successful redirect.
            ddlCategory = await _Common.DropDownList();
            return Page();
            
        }
        #endregion
        #region Get State,CountryName For a City
        /// <summary>
        /// Called as the GetStateByCity handler. It takes the first city matching the name. If none
        /// matches, cityMaster is null, the resulting exception is logged, and an empty StateMaster
        /// is returned as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetGetStateByCity(string CityName)
        {
            StateMaster state = new StateMaster();
            CityMaster cityMaster = new CityMaster();

            try
            {
                var cities = await _cityDB.GetCities(SecuritySession.UserProfile.OrgId, CityName, 0, true);
                cityMaster = cities.FirstOrDefault();
                state = await _stateDB.StateExists(SecuritySession.UserProfile.OrgId, cityMaster.StateId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(state);
        }
        /// <summary>
        /// Called as the GetCountryByState handler. It takes the first state matching the name and
        /// then the first available country for that state's CountryId. If no state matches, an
        /// empty CountryMaster is returned.
        /// </summary>
        public async Task<JsonResult> OnGetGetCountryByState(string StateName)
        {
            StateMaster state = new StateMaster();
            CountryMaster country = new CountryMaster();


            try
            {
                var states = await _stateDB.GetStates(SecuritySession.UserProfile.OrgId, StateName, 0, true);
                state = states.FirstOrDefault();
                var countries = await _countryDB.GetAvailableCountries(SecuritySession.UserProfile.OrgId, state.CountryId, "");
                country = countries.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(country);
        }
        #endregion
    }
}
