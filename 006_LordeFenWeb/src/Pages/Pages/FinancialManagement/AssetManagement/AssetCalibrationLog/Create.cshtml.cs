/*
 * Razor page model that records a new asset calibration entry. The constructor resolves the
 * connection string from configuration, sets the screen title and reads the create permission.
 * OnGet then fills the asset and check-status drop-downs and sets the checked date to today.
 * OnPost copies the bound form fields into a CommonAssetCalibrationLog, saves it through
 * CreateCalibration, writes an audit entry on success and redirects back to this page, passing the
 * outcome message through TempData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCalibrationLog
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options that go to the base class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        /// <summary>
        /// GetPermission sets only AllowCreate, so AllowEdit and AllowDelete stay false on this
        /// page.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        [BindProperty] public int Id { get; set; }
        [BindProperty] public int AssetId { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        [BindProperty]
        public DateTime? CheckedDate { get; set; }
        [BindProperty] public int SubLocationId { get; set; }
        [BindProperty] public short CheckStatusId { get; set; }
        [BindProperty] public string Number { get; set; }
        [BindProperty] public string Remark { get; set; }
        [BindProperty] public decimal CheckStatusName { get; set; }
        [BindProperty] public string SubLocationName { get; set; }
        /// <summary>
        /// Filled from the database by LoadAssetCalibration, not from posted values.
        /// </summary>
        [BindProperty] public List<SelectListItem> _AssetList { get; set; }
        [BindProperty] public List<SelectListItem> _CheckStatusList { get; set; }
        [BindProperty] public bool IsObsolete { get; set; }
        [BindProperty] public string ErrorMessage { get; private set; } = "";
        [BindProperty] public string Message { get; set; }
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // This runs for every request, so the title lookup and the permission check happen
            // before any handler.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetCalibrationLog, strConnectionString);
            GetPermission();

        }
        #region Business Functions
        /// <summary>
        /// Each access builds a new CommonAssetCalibrationLog, so nothing is carried between calls.
        /// </summary>
        private CommonAssetCalibrationLog CommonObj
        {
            get { return new CommonAssetCalibrationLog(strConnectionString); }
        }
     
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetCalibrationLog, PermissionType.Create);
        }

        #endregion

        #region Button Events 

        /// <summary>
        /// The lists load before the date is set. If loading fails, the date is left unset and a
        /// generic message goes to TempData["ErrorMessage"].
        /// </summary>
        public async Task OnGet()
        {
            try
            {

                await LoadAssetCalibration();
                CheckedDate = DateTime.Now.Date;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
              // Only AssetId, CheckedDate, Number, CheckStatusId and Remark are copied from the
              // bound form; CreateCalibration takes the org, user and store location from the
              // session.
              CommonAssetCalibrationLog CommonAssetCheckLog = new CommonAssetCalibrationLog(strConnectionString);
                CommonAssetCheckLog.AssetId = AssetId;
                CommonAssetCheckLog.CheckedDate = CheckedDate;
                CommonAssetCheckLog.Number = Number;


                CommonAssetCheckLog.CheckStatusId = CheckStatusId;
                CommonAssetCheckLog.Remark = Remark;
                long response;
                // CreateCalibration rethrows database and parse errors, and the catch below
                // handles them.
                response = await CommonObj.CreateCalibration(CommonAssetCheckLog);

                // Any result of 0 or more counts as success. The audit entry is written, the
                // message goes into TempData so it survives the redirect, and the redirect makes a
                // fresh GET that reloads the lists and resets the date.
                if (response >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                     SecuritySession.UserProfile.SessionId,
                                       (int)FinancialManagementScreenId.AssetManagement.AssetCalibrationLog, 
                                       "Create",
                                        0,
                                                        "");
                    TempData["Message"] = "Asset Calibration Log Successfully Created";
                    return RedirectToPage("./Create"); ;
                }
                else
                {
                    // A negative result keeps the user on this page with the error message.
                    TempData["ErrorMessage"] = "Error in Updation";

                }

                if (response >= 0)
                {
                  
                    await ClearUI();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
  
        #endregion

        #region UI Functions

        /// <summary>
        /// Blanks the free-text fields, resets the date to today and reloads both drop-down lists.
        /// </summary>
        private async Task ClearUI()
        {
            Remark = "";
            Number = "";
            CheckedDate = DateTime.Now.Date;
            await LoadAssetCalibration();
        }

        /// <summary>
        /// Fills the asset picker and the check-status list; sub-locations are not loaded on this
        /// page.
        /// </summary>
        private async Task LoadAssetCalibration()
        {
            _AssetList = await CommonObj.LoadAsset();
            _CheckStatusList = await CommonObj.LoadCheckStatus();

        }
        #endregion
    }
}
