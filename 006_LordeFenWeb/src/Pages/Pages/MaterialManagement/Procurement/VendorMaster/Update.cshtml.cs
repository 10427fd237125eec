/*
 * Runs the edit page for one vendor record. A GET loads the record from an encoded id. A POST
 * saves it, after checking permission and valid input, and refuses to make a referenced vendor
 * obsolete. A delete POST removes it, and two GET handlers return the state for a city and the
 * country for a state as JSON. The constructor sets the screen title, the nav id and the edit and
 * delete flags before any handler runs, and the handlers depend on those values. On success, save
 * and delete clear two cached dropdown entries and redirect to Create. Otherwise they redirect
 * back to Update with the id re-encoded, passing messages through TempData.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration through getconnectionstring. The injected
        /// options object is passed only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly ICache Cache;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        /// <summary>
        /// Read from the query string in the constructor, then passed along on every redirect so
        /// the page keeps its navigation context.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int VendorMasterId { get; set; }
        [BindProperty, Required]
        public string Code { get; set; }
        [BindProperty, Required]
        public string Title { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public decimal CreditLimit { get; set; }
        [BindProperty]
        public string? CreditTerms { get; set; }
        [BindProperty]
        public string? ContactPersonName { get; set; }
        [BindProperty]
        public string? StreetOne { get; set; }
        [BindProperty]
        public string? StreetTwo { get; set; }
        [BindProperty]
        public string? StreetThree { get; set; }
        [BindProperty]
        public string? CityName { get; set; }
        [BindProperty]
        public string? StateName { get; set; }
        [BindProperty]
        public string? CountryName { get; set; }
        [BindProperty]
        public string? PostCode { get; set; }
        [BindProperty]
        public string? PhoneNo { get; set; }
        [BindProperty]
        public string? MobileNo { get; set; }
        [BindProperty]
        public string? Fax { get; set; }
        [BindProperty]
        public string? EmailId { get; set; }
        [BindProperty,Required]
        public int CategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCategory { get; set; }
        /// <summary>
        /// These expression-bodied members build a new data-access object each time they are read.
        /// No instance is shared between calls.
        /// </summary>
        public CommonVendorMaster _Common => new CommonVendorMaster(strConnectionString);
        CountryMasterDB _countryDB => new CountryMasterDB(strConnectionString);
        StateMasterDB _stateDB => new StateMasterDB(strConnectionString);
        CityMasterDB _cityDB => new CityMasterDB(strConnectionString);
        public CommonUtilityDB commonUtilityDB => new CommonUtilityDB(strConnectionString);
        /// <summary>
        /// Each step is wrapped in one try block, so an exception stops the remaining steps and is
        /// only logged. In that case the permission flags keep their false defaults, and every save
        /// or delete is turned away.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration,
            IHttpContextAccessor httpContextAccessor, ICache cache) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.VendorMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
                Cache=cache;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Sets both flags from the Update and Delete permissions of the vendor master task. If the
        /// check throws, the flags stay false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Procurement.VendorMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Procurement.VendorMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Runs a non-wildcard search by Id and copies each returned row into the bound properties,
        /// so if several rows come back the last one wins. If no rows come back, no error is raised
        /// and the fields stay at their defaults. Exceptions are logged and rethrown so that OnGet
        /// can redirect.
        /// </summary>
        public async Task AssignValueToControls(int Id)
        {
            try
            {
                Vendor vendor = new Vendor();
                vendor.Id = Id;
                vendor.IsWildCardSearch = false;
                var resultOfVendorMaster = await _Common.GetVendorMasterList(vendor);
                foreach (var dto in resultOfVendorMaster)
                {
                    VendorMasterId   = dto.Id;
                    Code            = dto.Code;
                    Title           = dto.Title;
                    IsObsolete      = dto.IsObsolete;
                    CategoryId      = dto.VendorCategoryId;
                    // A null credit limit is shown as 0.
                    CreditLimit     = dto.CreditLimit ?? 0;
                    CreditTerms     = Convert.ToString(dto.CreditDays);
                    ContactPersonName= dto.ContactPersonName;
                    StreetOne       = dto.StreetOne;
                    StreetTwo       = dto.StreetTwo;
                    StreetThree     = dto.StreetThree;
                    CityName        = dto.CityName;
                    StateName       = dto.StateName;
                    CountryName     = dto.CountryName;
                    PostCode        = dto.ZipCode;
                    PhoneNo         = dto.PhoneNumberOffice;
                    MobileNo        = dto.PhoneNumberMobile;
                    Fax             = dto.FaxNumber;
                    EmailId         = dto.Email;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The route value arrives encoded and is decoded before the integer conversion. A
                // value that fails to decode or convert throws and goes to the "Record Not Found"
                // redirect.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await AssignValueToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            // The category list loads only when the record loaded without throwing.
            ddlCategory = await _Common.DropDownList();
            return Page();
        }
        /// <summary>
        /// Checks run in a fixed order: edit permission, then model validation, then the referral
        /// check when IsObsolete is set, and only then the save.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            IAppCache _cache = new CachingService();
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to modify this record";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required Fields";
                // This redirects instead of returning Page(), so the values the user posted are
                // dropped. The form reloads from the database.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VendorMasterId.ToString()), hdnNavId });
            }
            try
            {
                if(ModelState.IsValid)
                {
                    // Setting a vendor obsolete is refused when the referral check reports that
                    // this row is referenced elsewhere.
                    if(IsObsolete)
                    {
                        CommonUtility commonUtility = new CommonUtility();
                        commonUtility.TableEnumValue = LordeFen.Core.Framework.DatabaseBE.TableEnum.Procurement_VendorMaster;
                        commonUtility.IsScreenNameReturn = false;
                        commonUtility.TableRowId = Convert.ToInt32(VendorMasterId);
                        bool checkReff = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
                        if (checkReff)
                        {
                            TempData["ErrorMessage"] = "Reffered Record Cannot Be InActive";
                            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VendorMasterId.ToString()), hdnNavId });
                        }
                    }
                    // Only an existing id is saved. With 0, no save happens and the method falls
                    // through to the Update redirect with no message.
                    if(VendorMasterId > 0)
                    {
                        Vendor vendor = new Vendor();
                        vendor.Id = VendorMasterId;
                        vendor.Code = Code;
                        vendor.Title = Title;
                        vendor.IsObsolete = IsObsolete;
                        vendor.VendorCategoryId = CategoryId;
                        vendor.CreditLimit = CreditLimit;
                        // Convert.ToInt32 returns 0 for a null string. Non-numeric text throws
                        // FormatException, which the catch below logs before redirecting with no
                        // message.
                        vendor.CreditDays = Convert.ToInt32(CreditTerms);
                        // Optional fields that are null are sent as empty strings. StreetFour is
                        // always empty, and AreaName copies StateName.
                        vendor.ContactPersonName = ContactPersonName ?? "";
                        vendor.StreetOne = StreetOne??"";
                        vendor.StreetTwo = StreetTwo??"";
                        vendor.StreetThree = StreetThree??"";
                        vendor.StreetFour ="";
                        vendor.CityName = CityName ?? "";
                        vendor.StateName = StateName ?? "";
                        vendor.CountryName = CountryName ?? "";
                        vendor.ZipCode = PostCode??"";
                        vendor.PhoneNumberOffice = PhoneNo ?? "";
                        vendor.PhoneNumberMobile = MobileNo ?? "";
                        vendor.FaxNumber = Fax ?? "";
                        vendor.Email = EmailId ?? "";
                        vendor.AreaName= StateName ?? "";

                        var dict = await _Common.InsertOrUpdateVendroMaster(vendor);
                        // The returned dictionary carries a status in "Id" and a message in
                        // "TempData". Only "1" counts as success, and every other status shows the
                        // message as an error.
                        if (dict["Id"] == "1")
                        {
                            // Two caches are cleared: a new CachingService for the vendor
                            // dropdown, and the injected cache for the contractor dropdown. The
                            // second key is built from org and location, for example org 5 and
                            // location 12 give "5_12_LoadContractorDropDown".
                            _cache.Remove("LoadDropDownsVendorMaster");
                            Cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadContractorDropDown");
                            TempData["Message"] = dict["TempData"];
                            // A successful save leads to the Create page, not back to this record.
                            return RedirectToPage("./Create", new { hdnNavId });
                        }
                        else if (dict["Id"] == "2")
                        {
                            TempData["ErrorMessage"] = dict["TempData"];
                        }
                        else
                        {
                            TempData["ErrorMessage"] = dict["TempData"];
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlCategory = await _Common.DropDownList();
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VendorMasterId.ToString()), hdnNavId});
        }
        /// <summary>
        /// Requires delete permission, then calls DeleteRecord with the org id, row id and table
        /// name. Status 1 means deleted, 0 means failed and -101 means the row is referenced. Any
        /// other status sets no message and redirects back to Update.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            IAppCache _cache = new CachingService();
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            try
            {
                if(VendorMasterId > 0)
                {
                    int dict = 0;
                    // The table name must match the database object exactly, because it is passed
                    // as a literal string.
                    dict = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(VendorMasterId), "sProcurement.tVendorMaster");
                    if (dict == 1)
                    {
                        // Clears the same two cache entries as a successful save, so the dropdowns
                        // reload without the deleted vendor.
                        _cache.Remove("LoadDropDownsVendorMaster");
                        Cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadContractorDropDown");
                        TempData["Message"] = "Deleted Successfully";
                        // Because of the second operand, this condition holds whenever SessionId
                        // is not null, including an empty string.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.Procurement.VendorMaster
                                , "Delete", Convert.ToInt32(VendorMasterId), "VendorMasterId-" + VendorMasterId.ToString(), 3
                                , 2023);
                        }
                        // A successful delete redirects to Create, because this record no longer
                        // exists to show.
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else if (dict == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (dict ==-101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlCategory = await _Common.DropDownList();
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VendorMasterId.ToString()), hdnNavId });
        }
        /// <summary>
        /// Called as the "GetStateByCity" page handler. It takes the first city that matches the
        /// name and looks up that city's state. If no city matches, FirstOrDefault gives null and
        /// reading StateId throws. The catch logs this, and an empty StateMaster is returned.
        /// </summary>
        public async Task<JsonResult> OnGetGetStateByCity(string CityName)
        {
            StateMaster stateMaster = new StateMaster();
            CityMaster cityMaster = new CityMaster();
            try
            {
                var cities = await _cityDB.GetCities(SecuritySession.UserProfile.OrgId, CityName, 0, true);
                cityMaster = cities.FirstOrDefault();
                stateMaster = await _stateDB.StateExists(SecuritySession.UserProfile.OrgId, cityMaster.StateId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(stateMaster);
        }
        /// <summary>
        /// Called as the "GetCountryByState" page handler. It takes the first matching state and
        /// then the first country returned for that state's CountryId. If no state matches, the
        /// exception is logged and an empty CountryMaster is serialized instead.
        /// </summary>
        public async Task<JsonResult> OnGetGetCountryByState(string StateName)
        {
            StateMaster stateMaster = new StateMaster();
            CountryMaster countryMaster = new CountryMaster();
            try
            {
                var states = await _stateDB.GetStates(SecuritySession.UserProfile.OrgId, StateName, 0, true);
                stateMaster = states.FirstOrDefault();
                var countries = await _countryDB.GetAvailableCountries(SecuritySession.UserProfile.OrgId, stateMaster.CountryId, "");
                countryMaster = countries.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(countryMaster);
        }
    }
}
