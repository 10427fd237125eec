/*
 * Backs a page that records an employee's transfer into the signed-in user's location, and can
 * reload an existing transfer for editing. The constructor reads the connection settings, the
 * screen title and the create permission. OnGet optionally loads a transfer by id into the bound
 * properties, then fills both location dropdowns. OnPost reloads the dropdowns and then checks
 * permission, model state and ValidateForSave before saving through EmployeeChangeLocationDB,
 * writing TempData messages and an audit entry. OnGetEmployeeDetails is a separate JSON handler
 * that resolves an employee code for a location so the form can fill in the employee.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using EmployeeBE = LordeFen.Core.Business.Hrm.EmployeeBE;
using SearchBE = LordeFen.Core.Application.SearchBE;
using Serilog;//serilog
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTransferIn;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using System;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Infrastructure.Application.SearchDA;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTrnferImport
{
    public class CreateModel : MasterPageModel
    {
        #region --------------------------------- [Properties] ------------------------------

        //General Properties
        public List<EmployeeBE.EmployeeChangeLocation> EmployeeChangeLocationDataList;
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options passed to the base class. Every database helper on this page is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        /// <summary>
        /// AllowCreate is the only permission flag GetPermission sets; OnPost refuses to save while
        /// it is false.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// With [BindProperty], posted form fields bind into these properties on POST only, not on
        /// GET, so OnGet sees them unbound unless it sets them itself.
        /// </summary>
        [BindProperty]
        public int FromLocationId { get; set; }
        [BindProperty]
        public int ToLocationId { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string? EmployeeName { get; set; }
        [BindProperty]
        public string? Remark { get; set; }
        [BindProperty]
        public string? EmployeeCode { get; set; }
        [BindProperty]
        public int Id { get; set; }

        public List<SelectListItem> ddlFromLocation { get; set; }
        public List<SelectListItem> ddlToLocation { get; set; }
        /// <summary>
        /// Each read builds a new CommonEmployeeTransferIn, so LoadLocation's two calls use two
        /// separate instances.
        /// </summary>
        public CommonEmployeeTransferIn _Common
        {
            get
            {
                return new CommonEmployeeTransferIn(strConnectionString);
            }
        }
        /// <summary>
        /// Also returns a fresh database object on every access, so no state carries between the
        /// load and save calls.
        /// </summary>
        public EmployeeChangeLocationDB EmployeeChangeLocationDBObj
        {
            get { return new EmployeeChangeLocationDB(strConnectionString); }
        }
        #endregion

        #region --------------------------- [Constructor] ---------------------------

        /// <summary>
        /// Create Constructor
        /// </summary>
        /// <param name=" strConnectionString">Connection String</param>
        /// <returns>none</returns> 
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is only logged, so the page still builds but AllowCreate stays
            // false and saves are refused.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // Must run after the connection string is assigned on the line above, because the
                // title lookup uses it.
                ScreenName = SetScreenTitle(BaseFrameworkBE.HRScreenId.EmployeeManagement.EmployeeTransferIn, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #region --------------------------------- [Methods] ---------------------------------
        #region -------------------- Security --------------------
        private void GetPermission()
        {
            try
            {
                // If this check throws, AllowCreate keeps its default of false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Hrm.EmployeeTransferImport, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region --------------------- On GET ---------------------
        /// <summary>
        /// Create a Get method for parameters
        /// </summary>
        /// <param name="empTransferid">Id</param>
        /// <returns>none</returns> 
        public async Task OnGet(int empTransferid)
        {
            try
            {
                // An id of 0 means a new entry, so no record is loaded and only the dropdowns are
                // filled.
                if (empTransferid != 0)
                {
                    this.Id = empTransferid;
                    EmployeeChangeLocation employeeChangeLocation = new EmployeeChangeLocation();
                    employeeChangeLocation.Id = Id;
                    employeeChangeLocation.OrgId = SecuritySession.UserProfile.OrgId;
                    // Bound properties are not populated on GET, so these normally fall back to
                    // empty strings here.
                    employeeChangeLocation.EmployeeName = EmployeeName ?? "";
                    employeeChangeLocation.EmployeeCode = EmployeeCode ?? "";
                    // The date range runs from DateTime.MinValue to today's date, and both
                    // location ids are left at 0.
                    employeeChangeLocation.FromDate = DateTime.MinValue;
                    employeeChangeLocation.ToDate = System.DateTime.Now.Date;
                    employeeChangeLocation.FromLocationId = 0;
                    employeeChangeLocation.ToLocationId = 0;
                    // When this user setting converts to true, the search is narrowed to the
                    // user's own store location.
                    if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        employeeChangeLocation.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    }
                    // Fetches transfer records for the user's organisation using the filter built
                    // above, then picks out the one whose Id matches the requested id.
                    EmployeeChangeLocationDataList = await EmployeeChangeLocationDBObj.GetChangeLocation(SecuritySession.UserProfile.OrgId, employeeChangeLocation);
                    if (EmployeeChangeLocationDataList.Count > 0)
                    {
                        var employees = EmployeeChangeLocationDataList.SingleOrDefault(x => x.Id == empTransferid);
                        FromLocationId = employees.FromLocationId;
                        ToLocationId = employees.ToLocationId;
                        EmployeeId = employees.EmployeeId;
                        EmployeeCode = employees.EmployeeCode;
                        EmployeeName = employees.EmployeeName;
                        Remark = employees.Remark;
                        Id = employees.Id;
                    }
                }
                // Runs for both new and existing entries, but only if nothing above threw;
                // otherwise the catch logs the error and the dropdowns stay unset.
                await LoadLocation();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region ON POST
        /// <summary>
        /// Create a Post method for Validate field
        /// </summary>
        /// <returns>An Action result is the return type of the method<see cref="IActionResult"/></returns>
        public async Task<IActionResult> OnPost()
        {
            // The dropdowns are loaded first so every path that returns Page() can redisplay the
            // form with its lists.
            long result = 0;
            await LoadLocation();
            // Permission is checked before validation, so a user without create rights gets that
            // message even if the form is incomplete.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    // ValidateForSave writes its own TempData error on failure, and control then
                    // falls through to return Page() at the end.
                    if (ValidateForSave())
                    {
                        EmployeeChangeLocation employeeChangeLocation = new EmployeeChangeLocation();
                        // An Id of 0 asks the database layer for a new record; any other value
                        // carries the id of the transfer being edited.
                        if (Id == 0)
                        {
                            employeeChangeLocation.Id = 0;
                        }
                        else
                        {
                            employeeChangeLocation.Id = this.Id;
                        }
                        employeeChangeLocation.EmployeeId = this.EmployeeId;
                        employeeChangeLocation.FromLocationId = this.FromLocationId;
                        // The destination is always the signed-in user's location; the posted
                        // ToLocationId is used only to compare against FromLocationId in
                        // ValidateForSave.
                        employeeChangeLocation.ToLocationId = SecuritySession.UserProfile.LocationId;
                        employeeChangeLocation.Remark = Remark ?? "";
                        employeeChangeLocation.OrgId = SecuritySession.UserProfile.OrgId;
                        employeeChangeLocation.CreatedUserId = SecuritySession.UserProfile.UserId;
                        // A result greater than 0 counts as success; 0 or less selects the error
                        // messages below.
                        result = await EmployeeChangeLocationDBObj.CreateChangeLocation(SecuritySession.UserProfile.OrgId, employeeChangeLocation);
                        if (result > 0)
                        {
                            // Both branches show the same message, but the audit entry is recorded
                            // as "Save" for a new record and "Update" for an existing one.
                            if (Id == 0)
                            {
                                TempData["Message"] = "Transferred Successfully";
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Hrm.EmployeeTransferImport, "Save", 0, "", 3, 2023);
                            }
                            else
                            {
                                TempData["Message"] = "Transferred Successfully";
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Hrm.EmployeeTransferImport, "Update", 0, "", 3, 2023);
                            }
                        }
                        else
                        {
                            if (Id == 0)
                            {
                                TempData["ErrorMessage"] = "Error in Creating Data";
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "Error in Update Data";
                            }
                        }
                        // Success and failure both redirect to the empty Create page with no id;
                        // the TempData message is kept across the redirect so it can be shown
                        // there.
                        return RedirectToPage("./Create");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during save shows a generic message and returns the current page
                // with the dropdowns already loaded.
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        #endregion

        #region ON GET Employee Details From EmployeeCode
        /// <summary>
        /// To Retrive Employee Details based on EmployeeCode
        /// </summary>
        /// <param EmployeeCode="EmployeeCode"></param>
        /// <returns>JSON Result</returns>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode, string LocationId)
        {
            // Returns the lookup result as JSON, so the page can fill the employee name and id
            // once a code is entered.
            EmployeeSearch EmployeeDetails = await GetEmployeeDetail(Convert.ToString(EmployeeCode), Convert.ToString(LocationId));
            return new JsonResult(EmployeeDetails);
        }
        #endregion
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode, string LocationId)
        {
            List<EmployeeSearch> results = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();

            try
            {
                // Only an exact empty string takes this early exit, returning EmployeeId 0 and a
                // blank code without querying the database.
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                    return EmployeeSearchData;
                }
                EmployeeSearchDB EmployeeSearchObj = new EmployeeSearchDB(strConnectionString);
                EmployeeSearchData.EmployeeCode = EmployeeCode;
                EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                // Convert.ToInt32 turns a null LocationId into 0; a non-numeric value throws, and
                // the catch then returns the object with only the entered code, organisation and
                // location set.
                EmployeeSearchData.EmployeeLocationId = Convert.ToInt32(LocationId);
                results = await EmployeeSearchObj.GetEmployeeDetails(EmployeeSearchData);
                // Only the first match is used; its Id becomes EmployeeId. When nothing matches,
                // the code is blanked so the caller can tell the lookup found no employee.
                if (results != null && results.Count > 0)
                {
                    EmployeeSearchData.EmployeeCode = results[0].EmployeeCode;
                    EmployeeSearchData.EmployeeName = results[0].EmployeeName;
                    EmployeeSearchData.EmployeeId = results[0].Id;
                    EmployeeSearchData.ParticipantSourceTypeId = results[0].ParticipantSourceTypeId;
                }
                else
                {
                    EmployeeSearchData.EmployeeCode = "";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
        /// <summary>
        /// To Validate ToSave Details
        /// </summary>
        private bool ValidateForSave()
        {
            // The checks run in order and the first failure sets the message. For example, From 3,
            // To 3 and code "E1" passes the first two checks and fails the third.
            if (FromLocationId <= 0)
            {
                TempData["ErrorMessage"] = "Please Select From Location";
                return false;
            }
            if (string.IsNullOrEmpty(EmployeeCode))
            {
                TempData["ErrorMessage"] = "Enter Employee Code";
                return false;
            }

            // Compares against the posted ToLocationId, not the user's location that OnPost
            // actually saves as the destination.
            if (FromLocationId == ToLocationId)
            {
                TempData["ErrorMessage"] = "From Location & To Location are not same";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called by both OnGet and OnPost so the two dropdown lists are filled whenever the page
        /// is rendered.
        /// </summary>
        private async Task LoadLocation()
        {
            ddlFromLocation = await _Common.GetFromLocationList();
            ddlToLocation = await _Common.GetToLocationList();
        }
        #endregion
    }
}
