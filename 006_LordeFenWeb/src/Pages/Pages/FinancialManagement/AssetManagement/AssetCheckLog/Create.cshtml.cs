/*
 * Backs the page for recording a new asset check. GET fills the asset and check-status dropdowns
 * and sets the checked date to today. POST copies the bound form fields into a CommonAssetCheckLog
 * and saves them through CreateExpense. A successful save writes an audit entry, stores a message
 * in TempData and redirects back to this page, so refreshing the browser does not resubmit the
 * form. On a negative result or an exception, the dropdowns are reloaded and the page is rendered
 * again with the posted values and an error message in TempData. Permissions are read once, in the
 * constructor.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaster;
using System;
using System.Collections.Generic;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCheckLog;
using LordeFen.Core.Business.FinancialManagementBE;


namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCheckLog
{
    #region Initial Declaration
    /// <summary>
    /// Responsible for all the Asset Check Log PageModel Creations
    /// Created On:19-Feb-2024
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Built from configuration in the constructor, while the injected options go only to the
        /// base class; every CommonAssetCheckLog this page creates uses it.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        // Browser
        /// <summary>
        /// Gets / Sets Whether allow to Create
        /// </summary>
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Gets / Sets Whether allow to Edit
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Gets / Sets Whether allow to Delete
        /// </summary>
        public bool AllowDelete { get; set; }

        /// <summary>
        /// ScreenName
        /// </summary>
        public string ScreenName { get; set; }
		
        [BindProperty]
        public int Id { get; set; }
	
        [BindProperty]
        public int AssetId { get; set; }
	
        /// <summary>
        /// Shown and edited as dd/MM/yyyy; OnGet sets it to today's date with no time part.
        /// </summary>
        [BindProperty][System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
		[System.ComponentModel.DataAnnotations.DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? CheckedDate { get; set; }
	
        [BindProperty]
        public int SubLocationId { get; set; }
	
        [BindProperty]
        public short CheckStatusId { get; set; }
	
        [BindProperty]
        public string Number { get; set; }
	
        [BindProperty]
        public string Remark { get; set; }
	
        [BindProperty]
        public decimal CheckStatusName { get; set; }
	
        [BindProperty]
        public string SubLocationName { get; set; }
	
	/// <summary>
        /// AssetList
        /// </summary>
        [BindProperty]
        public List<SelectListItem> _AssetList { get; set; }

        /// <summary>
        /// CheckStatusList
        /// </summary>
        [BindProperty]
        public List<SelectListItem> _CheckStatusList { get; set; }

        /// <summary>
        /// Gets / Sets whether Record is active
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Gets Or Sets the Insert/Update message
        /// </summary>
        [BindProperty]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets the Insert/Update ErrorMessage
        /// </summary>
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        #endregion

        #region Constructor

        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must be assigned before SetScreenTitle runs and before CommonObj is read, since both
            // depend on it.
            strConnectionString = this.getconnectionstring(configuration);
            // Screen Name
            this.ScreenName = this.SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetCheck, strConnectionString);

            // Check Permission
            GetPermission();


        }
        #endregion

        #region Properties

        /// <summary>
        /// Common Object
        /// </summary>
        private CommonAssetCheckLog CommonObj
        {
            get
            {
                // Each read creates a new CommonAssetCheckLog, so in OnPost the object holding the
                // form data and the instance that runs CreateExpense are separate objects sharing
                // only the connection options.
                return new CommonAssetCheckLog(strConnectionString);
            }
        }
        #endregion

        #region "GetPermission()" user accessibility of events based on role

        /// <summary>
        /// Get Permission
        /// </summary>
        private void GetPermission()
        {
            // Only AllowCreate is evaluated here, so AllowEdit and AllowDelete keep their default
            // of false on this page.
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetCheck, PermissionType.Create);
        }

        #endregion "GetPermission()"

        #region Events
        /// <summary>
        /// OnGet
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // The dropdowns load first; if that throws, CheckedDate is never set and the error
                // reaches the user through TempData instead of failing the request.
                await LoadAsseCheck();
                CheckedDate = DateTime.Now.Date;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Save Asset Check Log
        /// <returns>Page after processing</returns>
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // GET THE OBJECT OF CLASS
                var commonAssetCheckLogObject = new CommonAssetCheckLog(strConnectionString);

                // BIND THE VALUE WITH CLASS VARIABLES
                commonAssetCheckLogObject.AssetId = AssetId;
                commonAssetCheckLogObject.CheckedDate = CheckedDate;
                commonAssetCheckLogObject.Number = Number;
                commonAssetCheckLogObject.CheckStatusId = CheckStatusId;
                commonAssetCheckLogObject.Remark = Remark;


                //	INSERT DATA   
                var result = await CommonObj.CreateExpense(commonAssetCheckLogObject);
                // CreateExpense either returns the parsed id or throws, so this test only
                // separates a negative id from any other number; exceptions go to the catch below.
                if (result >= 0)
                {
                    // The audit entry is written after the save and before the redirect. If it
                    // throws, the catch runs and the page shows an error even though the record
                    // was already saved.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetCheck, "Create", 0, "", 3, 2023, false, false);

                    TempData["Message"] = "Asset Check Log Successfully Created";
                    // Redirecting instead of returning Page() carries the TempData message to the
                    // next GET and clears the posted form; that GET then reloads the lookups.
                    return RedirectToPage("./Create");
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Updation";
                    // The lists are reloaded so the page rendered again has its dropdowns filled,
                    // since this handler has not loaded them yet.
                    await LoadAsseCheck();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                // The nested try stops a lookup failure during recovery from escaping the handler;
                // that failure is only logged, and the page is still returned.
                try
                {
                    await LoadAsseCheck();
                }
                catch (Exception loadEx)
                {
                    Serilog.Log.Error(loadEx, loadEx.Message);
                }
            }
            return Page();
        }
        //Clear data
        private async Task ClearUI()
        {
            Remark = "";
            Number = "";
            CheckedDate = DateTime.Now.Date;
            await LoadAsseCheck();
        }
        /// <summary>
        /// Common Lookups
        /// </summary>
        private async Task LoadAsseCheck()
        {

            // The asset list depends on the session's organisation, store location and user, while
            // the status list takes no such filter.
            _AssetList = await CommonObj.LoadAsset();
            _CheckStatusList = await CommonObj.LoadCheckStatus();
        }
        #endregion
    }
}
