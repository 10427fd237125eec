/*
 * Backs the asset check log list page: it holds the search filters, the sub-location, check-status
 * and frequency dropdowns, and the grid rows. GET sets the date range to the last month up to
 * today and runs the search, and POST runs it again with the posted filters.
 * SearchGridViewDataBind turns the filters into an AssetCheck, uses the session's store location
 * when no sub-location is chosen, and calls AssetCheckGet. Depending on a user configuration
 * value, it may drop rows by status. Permissions and the navigation id are read once, when the
 * page model is built.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCheckLog;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.SessionHelper;
using System.Linq;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCheckLog
{

    #region Initial Declaration
    /// <summary>
    /// Responsible for all the Index Page Operationlike Create Edit Deleteetc
    /// Created On:19-Feb-2024
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Read from configuration in the constructor, while the injected options go only to the
        /// base class.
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

        /// <summary>
        /// NavId
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int Id { get; set; }
	
        /// <summary>
        /// Edited as dd/MM/yyyy; the search sends it as yyyy-MM-dd text, so only the date part is
        /// used.
        /// </summary>
        [BindProperty][System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
		[System.ComponentModel.DataAnnotations.DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
	
        [BindProperty][System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
		[System.ComponentModel.DataAnnotations.DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
	
        /// <summary>
        /// Zero or less means no sub-location was chosen, and the search then uses the session's
        /// store location.
        /// </summary>
        [BindProperty]
        public int SubLocationId { get; set; }
	
        [BindProperty]
        public short CheckStatusId { get; set; }
	
        /// <summary>
        /// Matched as the asset name in the search; null is replaced with an empty string before
        /// the call.
        /// </summary>
        [BindProperty]
        public string Name { get; set; }
	
        [BindProperty]
        public string Remark { get; set; }
	
        [BindProperty]
        public string AssetTag { get; set; }
	
        [BindProperty]
        public decimal CheckStatusName { get; set; }
	
        [BindProperty]
        public string SubLocationName { get; set; }
	
	/// <summary>
        /// AssetSubLocationList
        /// </summary>
        [BindProperty]
        public List<SelectListItem> _SubLocationList { get; set; }
	
	/// <summary>
        /// Gets / Sets the FrequencyId
        /// </summary>
        [BindProperty]
        public int FrequencyId { get; set; }
	
	/// <summary>
        /// FrequencyList
        /// </summary>
        [BindProperty]
        public List<SelectListItem> FrequencyList { get; set; }
	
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
        /// AssetCheckList
        /// </summary>
        [BindProperty]
        public List<AssetCheck>? _AssetCheckList { get; set; }

        /// <summary>
        /// AssetCheckObjList
        /// </summary>
        public List<AssetCheck> _AssetCheckObjList { get; set; }

        #endregion

        #region Constructor

        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = this.getconnectionstring(configuration);

            // Screen Name
            this.ScreenName = this.SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetCheck, strConnectionString);

            // NavId
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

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
                return new CommonAssetCheckLog(strConnectionString);
            }
        }

        public AssetMasterDB ExpenseDBObject
        {
            get
            {
                return new AssetMasterDB(strConnectionString);
            }
        }

        #endregion

        #region "GetPermission()" user accessibility of events based on role
        private void GetPermission()
        {
            // Create, update and delete rights are each checked against the same task, and the
            // result is stored for the rest of the request.
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((short)TaskId.AssetManagement.AssetCheck, PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((short)TaskId.AssetManagement.AssetCheck, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((short)TaskId.AssetManagement.AssetCheck, PermissionType.Delete);
        }

        #endregion "GetPermission()"

        #region Events
        /// <summary>
        /// OnGet
        /// </summary>
        public  async Task OnGet()
        {
            try
            {
        // The default window runs from one month before today to today. AddMonths clamps the day,
        // so on the 31st of a month that follows a 30-day month, the window starts on the 30th.
        FromDate=DateTime.Today.AddMonths(-1);
        ToDate=DateTime.Now.Date;
                await LoadAsseCheck();
          // Runs with the default dates and the other filters unset, so the first view lists
          // checks for the session's store location over the last month.
          await SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }



        /// <summary>
        /// OnPost
        /// </summary>
        /// <returns>Page</returns>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The posted filter fields are already bound by this point, so the search uses the
                // values the user submitted.
                await SearchGridViewDataBind();
                await LoadAsseCheck();

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();

        }

        /// <summary>
        /// Common Lookups
        /// </summary>
        private async Task LoadAsseCheck()
        {

            // Three separate calls, each with its own clConn; only the sub-location list depends
            // on the signed-in user's organisation, user and location.
            _SubLocationList = await CommonObj.LoadSubLocation();
            _CheckStatusList = await CommonObj.LoadCheckStatus();
            FrequencyList = await CommonObj.LoadFrequency();
        }


        /// <summary>
        /// Get All
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            AssetCheck CommonAssetCheckLogObject = new AssetCheck();
            // AssetCheckGet calls ToString on AssetName, so an empty string stands for a blank
            // name filter.
            if (Name == null)
            {
                Name = "";
            }
            // A positive sub-location is used as given; otherwise 0 is set here and replaced below
            // by the session's store location. For example, SubLocationId 12 searches location 12,
            // while 0 searches the user's own store location.
            if (SubLocationId > 0)
            {
                CommonAssetCheckLogObject.StoreLocationId = SubLocationId;
            }
            else
            {
                CommonAssetCheckLogObject.StoreLocationId = 0;
            }
            // A positive status filters by that status, and 0 is sent when none is chosen.
            if (CheckStatusId > 0)
            {
                CommonAssetCheckLogObject.CheckStatusId = CheckStatusId;
            }
            else
            {
                CommonAssetCheckLogObject.CheckStatusId = 0;
            }

            CommonAssetCheckLogObject.Id = this.Id;
            CommonAssetCheckLogObject.FromDate = FromDate;
            CommonAssetCheckLogObject.ToDate = ToDate;
            CommonAssetCheckLogObject.AssetName = Name;
            CommonAssetCheckLogObject.AssetId = 0;
            CommonAssetCheckLogObject.AssetTag = "";
            CommonAssetCheckLogObject.Remark = "";
            CommonAssetCheckLogObject.CheckStatus = "";
            CommonAssetCheckLogObject.Location ="";
            CommonAssetCheckLogObject.SubLocation = "";
            CommonAssetCheckLogObject.CheckedDate =ToDate;
            CommonAssetCheckLogObject.CheckedBy ="";
            CommonAssetCheckLogObject.Number ="";
            CommonAssetCheckLogObject.FrequencyTitle ="";
            CommonAssetCheckLogObject.FrequencyId =FrequencyId;
            // Taken from the session and narrowed with Convert.ToInt16 to fit AssetCheck.OrgId.
            CommonAssetCheckLogObject.OrgId =Convert.ToInt16(SecuritySession.UserProfile.OrgId);
            if (SubLocationId <= 0)
            {
                CommonAssetCheckLogObject.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }

            var getdata = await CommonObj.AssetCheckGet(CommonAssetCheckLogObject);
            // This configuration value decides whether rows with CheckStatusId 544 are hidden;
            // when it converts to false, the rows are shown exactly as the procedure returned
            // them.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Asset.StatusNotWorkingRemoval")))
            {
                // When the setting is on but no rows came back, or none remain after filtering,
                // _AssetCheckList is left as it was instead of being set to an empty list.
                if (getdata != null && getdata.Count > 0)
                {
                    var filterdata = getdata.AsEnumerable().Where(r => r.CheckStatusId != 544).ToList();
                    if (filterdata != null && filterdata.Count > 0)
                    {
                        _AssetCheckList = filterdata;
                    }

                }
            }
            else
            {
                _AssetCheckList = getdata;
            }
            // Reloads the dropdowns as its last step, so the lists are filled whenever a search
            // has run.
            await LoadAsseCheck();
        }

        #endregion "Data Loading"

        #region "Lookup"
        public class GetSelectList
        {
            public string StoreLocationId { get; set; }
            public string StoreLocationName { get; set; }
            public string CheckStatusId { get; set; }
            public string CheckStatus { get; set; }
        }
        #endregion "Lookup"
    }
}
