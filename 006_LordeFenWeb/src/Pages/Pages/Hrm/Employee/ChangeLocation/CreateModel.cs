/*
 * Razor page model that records an employee moving from the user's current location to another
 * location. OnGet fills both drop-downs; when given a transfer id, it reloads that record through
 * GetChangeLocation and turns off creation. OnPost reloads the lists, validates the form and
 * builds an EmployeeChangeLocation. It saves the record with CreateChangeLocation, writes an audit
 * entry and redirects back to this page. OnGetEmployeeDetails is a JSON handler that turns an
 * employee code into an id and name for the form. Status and error messages travel through
 * TempData so they survive the redirect.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ChangeLocation
{
    public class CreateModel : MasterPageModel
    {
        [BindProperty]
        public int FromLocationId { get; set; }
        [BindProperty]
        public int ToLocationId { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }

        /// <summary>
        /// Id is 0 for a new transfer. A positive value identifies an existing record that OnGet
        /// loaded and the form posts back.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }

        #region "Properties"


        public List<EmployeeChangeLocation> EmployeeChangeLocationDataList;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public List<SelectListItem> ddlFromLocation { get; set; }
        public List<SelectListItem> ddlToLocation { get; set; }

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

        #region "Object Creation"

        /// <summary>
        /// Each access returns a new helper built from the current connection options.
        /// </summary>
        public CommonChangeLocation _Common { get { return new CommonChangeLocation(strConnectionString); } }
        public LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeChangeLocationDB EmployeeChangeLocationDBObj { get { return new LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeChangeLocationDB(strConnectionString); } }
        #endregion

        #region "Constructor"
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
             : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                // The options used by this page come from getconnectionstring(configuration); the
                // injected options are only handed to the base class.
                strConnectionString = getconnectionstring(configuration);
               
                // If this or the permission lookup throws, the error is logged and the page still
                // constructs, with ScreenName left null and AllowCreate left false.
                ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.Transfer, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.Transfer, PermissionType.Create);
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// When empTransferid is 0 or absent, the page opens in new-entry mode; a positive value
        /// loads that transfer.
        /// </summary>
        public async Task OnGet(int empTransferid)
        {
            try
            {
                

                await LoadLocation();
                if (empTransferid > 0)
                {
                    Id = empTransferid;
                    // Viewing an existing transfer hides the create action whatever the user's
                    // permission is.
                    AllowCreate = false;
                    EmployeeChangeLocation Search = new EmployeeChangeLocation();
                    Search.Id = Id;
                    Search.OrgId = SecuritySession.UserProfile.OrgId;
                    // [BindProperty] without SupportsGet does not bind on GET requests. These
                    // properties are therefore normally null here, and the search sends empty
                    // strings.
                    Search.EmployeeName = EmployeeName is null ? "" : EmployeeName;
                    Search.EmployeeCode = EmployeeCode is null ? "" : EmployeeCode;
                    // The date range runs from DateTime.MinValue to today's date, and both
                    // location filters are 0.
                    Search.FromDate = DateTime.MinValue;
                    Search.ToDate = System.DateTime.Now.Date;
                    Search.FromLocationId = 0;
                    Search.ToLocationId = 0;
                    // When this configuration value converts to true, the search is further
                    // limited to the user's store location.
                    if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        Search.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    }
                    EmployeeChangeLocationDataList = await EmployeeChangeLocationDBObj.GetChangeLocation(SecuritySession.UserProfile.OrgId, Search);
                    if (EmployeeChangeLocationDataList.Count > 0)
                    {
                        // The returned list can hold other rows, so the record is picked by Id.
                        // Its values are copied into the bound properties the form displays.
                        Search = EmployeeChangeLocationDataList.SingleOrDefault(x => x.Id == empTransferid);
                        FromLocationId = Search.FromLocationId;
                        ToLocationId = Search.ToLocationId;
                        EmployeeId = Search.EmployeeId;
                        EmployeeCode = Search.EmployeeCode;
                        EmployeeName = Search.EmployeeName;
                        Remark = Search.Remark;
                        Id = Search.Id;
                    }
                }
                else
                {
                    AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.Transfer, PermissionType.Create);
                }
               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Handles the form submit: reload lists, check model state, run ValidateForSave, then save
        /// and redirect, or re-render the page with an error message.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
          
            long Result = 0;
            // The lists are reloaded before any return, so Page() re-renders with filled
            // drop-downs.
            await LoadLocation();
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                // When ValidateForSave returns false, it has already set its own TempData message,
                // and control falls through to return Page().
                if (ModelState.IsValid && ValidateForSave())
                {

                    EmployeeChangeLocation EmployeeChangeLocationDatail = new EmployeeChangeLocation();
                    
                    
                    if (Id == 0)
                    {
                        EmployeeChangeLocationDatail.Id = 0;
                    }
                    else
                    {
                        EmployeeChangeLocationDatail.Id = Id;
                    }

                    EmployeeChangeLocationDatail.EmployeeId = EmployeeId;
                    // The saved from-location is always the session's location. The posted
                    // FromLocationId is used only by ValidateForSave's same-location check.
                    EmployeeChangeLocationDatail.FromLocationId = SecuritySession.UserProfile.LocationId;
                    EmployeeChangeLocationDatail.ToLocationId = ToLocationId;
                    EmployeeChangeLocationDatail.Remark = Remark is null ? "" : Remark;
                    EmployeeChangeLocationDatail.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeChangeLocationDatail.CreatedUserId = SecuritySession.UserProfile.UserId;
                    
                    // Any result greater than 0 counts as success; 0 or a negative value shows the
                    // create or update error.
                    Result = await EmployeeChangeLocationDBObj.CreateChangeLocation(SecuritySession.UserProfile.OrgId, EmployeeChangeLocationDatail);
                    if (Result > 0)
                    {
                        if(Id == 0)
                        {
                            TempData["Message"] = "Transferred Successfully";
                            // The success message is the same for both cases; only the audit
                            // action differs, "Save" for a new record and "Update" for an existing
                            // one.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,SecuritySession.UserProfile.UserId,SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.Transfer, "Save", 0, "", (int)AuditActionType.Master, (int)AuditSubActionType.Recruitment);
                        }
                        else
                        {
                            TempData["Message"] = "Transferred Successfully";
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,SecuritySession.UserProfile.UserId,SecuritySession.UserProfile.SessionId,(int)HRScreenId.EmployeeManagement.Transfer, "Update", 0, "",(int)AuditActionType.Master,(int)AuditSubActionType.Recruitment);
                        }
                    }
                    else
                    {
                        if(Id == 0)
                        {
                            TempData["ErrorMessage"] = "Error in Creating Data";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error in Update Data";
                        }
                        
                    }

                    // Redirecting to Create starts a fresh GET with no transfer id, so the form
                    // comes back empty in new-entry mode.
                    return RedirectToPage("./Create");
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
            }
            // This line is reached after a failed ValidateForSave or after an exception; the page
            // re-renders with the posted values.
            return Page();
        }

        #region "Autocomplete"
        /// <summary>
        /// AJAX handler for the "EmployeeDetails" handler name; it returns the GetEmployeeDetail
        /// result serialised as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            EmployeeSearch EmployeeSearchData = await GetEmployeeDetail(EmployeeCode.ToString());
            return new JsonResult(EmployeeSearchData);
        }
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> searchlist = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                // An empty code returns EmployeeId 0 and an empty code without querying the
                // database.
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB _EmployeeSearchObj = new EmployeeSearchDB(strConnectionString);

                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    // The lookup is limited to the user's organisation and location, so employees
                    // at other locations are not found.
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    searchlist = await _EmployeeSearchObj.GetEmployeeDetails(EmployeeSearchData);
                    if (searchlist != null)
                    {
                        if (searchlist.Count > 0)
                        {
                            // Only the first match is used, and the typed code is replaced with
                            // the code stored for that employee.
                            EmployeeSearchData.EmployeeCode = searchlist[0].EmployeeCode;
                            EmployeeSearchData.EmployeeName = searchlist[0].EmployeeName;
                            EmployeeSearchData.EmployeeId = searchlist[0].Id;
                            EmployeeSearchData.ParticipantSourceTypeId = searchlist[0].ParticipantSourceTypeId;
                        }
                        else
                        {
                            // An empty EmployeeCode in the response tells the caller that no
                            // employee was found; EmployeeId keeps its default value.
                            EmployeeSearchData.EmployeeCode = "";
                        }
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }


                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
        #endregion

        /// <summary>
        /// The checks run in order and stop at the first failure, which sets the message shown. For
        /// example, ToLocationId 0 gives "Please Select To Location". FromLocationId 3 with
        /// ToLocationId 3 passes that check but fails the same-location check.
        /// </summary>
        private bool ValidateForSave()
        {
            if (string.IsNullOrEmpty(EmployeeCode))
            {
                TempData["ErrorMessage"] = "Enter Employee Code";
                return false;
            }
            if (ToLocationId <= 0)
            {
                TempData["ErrorMessage"] = "Please Select To Location";
                return false;
            }
            if( FromLocationId == ToLocationId)
            {
                TempData["ErrorMessage"] = "From Location & To Location are not same";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Both drop-downs must be filled on every request, because the page can render after GET,
        /// after a failed POST or after an exception.
        /// </summary>
        private async Task LoadLocation()
        {
            ddlFromLocation = await _Common.GetFromLocationList();
            ddlToLocation = await _Common.GetToLocationList();
        }
        #endregion

    }
}
