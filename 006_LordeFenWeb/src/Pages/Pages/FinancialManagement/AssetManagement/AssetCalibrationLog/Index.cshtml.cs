/*
 * Razor page model for searching asset calibration entries. OnGet sets the date range to the last
 * month, fills the sub-location and check-status filters and runs the search. OnPost runs the
 * search again with the posted filter values. SearchGridViewDataBind turns the bound filters into
 * an AssetCheck, fills in the session's store location and org where needed, and stores the rows
 * from AssetCheckGet in _AssetCheckList for the grid. The constructor resolves the connection
 * string, sets the screen title, reads hdnNavId from the query string and loads the create, update
 * and delete permissions.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using Microsoft.AspNetCore.Http.Extensions;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCalibrationLog
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        /// <summary>
        /// Set in the constructor from the query string; Convert.ToInt32 of a null string gives 0
        /// when the hdnNavId key is absent.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public int Id { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        [BindProperty]
        public DateTime? FromDate { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        [BindProperty]
        public DateTime? ToDate { get; set; }

        [BindProperty] public int SubLocationId { get; set; }
        [BindProperty] public short CheckStatusId { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty] public string Remark { get; set; }
        [BindProperty] public string AssetTag { get; set; }
        [BindProperty] public decimal CheckStatusName { get; set; }
        [BindProperty] public string SubLocationName { get; set; }
        [BindProperty] public List<SelectListItem> _SubLocationList { get; set; }
        [BindProperty] public List<SelectListItem> _CheckStatusList { get; set; }
        [BindProperty] public bool IsObsolete { get; set; }
        [BindProperty]
        public List<AssetCheck> _AssetCheckList { get; set; }
        public List<AssetCheck> _AssetCheckObjList { get; set; }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetCalibrationLog, strConnectionString);

            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        #region Business Functions
        private CommonAssetCalibrationLog CommonObj
        {
            get { return new CommonAssetCalibrationLog(strConnectionString); }
        }
        public AssetMasterDB ExpenseDBObject
        {
            get { return new AssetMasterDB(strConnectionString); }
        }
        /// <summary>
        /// All three flags are checked against the same calibration-log task id, one for each
        /// permission type.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetCalibrationLog, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetCalibrationLog, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetCalibrationLog, PermissionType.Delete);
        }

        #endregion
        #region Button Events 

        public async Task OnGet()
        {
            try
            {
                // The search window runs from one month before today through today; opened on the
                // 20th, it covers the 20th of the previous month up to the 20th of this month.
                FromDate = DateTime.Today.AddMonths(-1);
                ToDate = DateTime.Now.Date;
                // Because the lists load before the search, a failing search still leaves the
                // filters filled. Errors go to TempData["Message"], not to ErrorMessage.
                await LoadAssetCalibration();
                await SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }

        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The lists come from the database, not from the posted form, so they are loaded
                // again before Page() renders.
                await SearchGridViewDataBind();
                await LoadAssetCalibration();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        #endregion
        #region DB Functions 

        private async Task LoadAssetCalibration()
        {
            _SubLocationList = await CommonObj.LoadSubLocation();
            _CheckStatusList = await CommonObj.LoadCheckStatus();

        }
        /// <summary>
        /// Builds the filter object from the bound properties and replaces _AssetCheckList with the
        /// result of AssetCheckGet.
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            AssetCheck CommonAssetCheckLogObj = new AssetCheck();

            // AssetCheckGet calls ToString on AssetName, so a null name would throw; an empty
            // string is sent instead.
            if (Name == null)
            {

                Name = "";
            }
            // For SubLocationId 7 the search uses store location 7. For 0 it first sets 0 here and
            // then takes the session's store location further down.
            if (SubLocationId > 0)
            {
                CommonAssetCheckLogObj.StoreLocationId = SubLocationId;
            }
            else { CommonAssetCheckLogObj.StoreLocationId = 0; };

            // A status of 0 or below is sent as 0.
            if (CheckStatusId > 0)
            {
                CommonAssetCheckLogObj.CheckStatusId = CheckStatusId;
            }

            else { CommonAssetCheckLogObj.CheckStatusId = 0; };

            // AssetCheckGet reads only StoreLocationId, OrgId, AssetName, FromDate, ToDate and
            // CheckStatusId from this object; the other assignments give every property a defined
            // value.
            CommonAssetCheckLogObj.Id = Id;
            CommonAssetCheckLogObj.FromDate = FromDate;
            CommonAssetCheckLogObj.ToDate = ToDate;
            CommonAssetCheckLogObj.AssetName = Name;
            CommonAssetCheckLogObj.AssetId = 0;
            CommonAssetCheckLogObj.AssetTag = "";
            CommonAssetCheckLogObj.Remark = "";
            
            CommonAssetCheckLogObj.CheckStatus = "";
            CommonAssetCheckLogObj.Location = "";
            CommonAssetCheckLogObj.SubLocation = "";
            CommonAssetCheckLogObj.CheckedDate = ToDate;
            CommonAssetCheckLogObj.CheckedBy = "";
            CommonAssetCheckLogObj.Number = "";

            // short.Parse throws OverflowException for an org id above 32767, and the calling
            // handler's catch then handles it.
            CommonAssetCheckLogObj.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            if (SubLocationId <= 0)
                CommonAssetCheckLogObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

          // The rows reach the page through _AssetCheckList.
          List<AssetCheck> _AssetCheckObjList = await CommonObj.AssetCheckGet(CommonAssetCheckLogObj);
            _AssetCheckList = _AssetCheckObjList;
           
      

           // Reloads the sub-location and status lists after each search.
           await LoadAssetCalibration();

        }
        #endregion
        #region Helper class
        public class GetSelectList
        {
            public String StoreLocationId { get; set; }
            public String StoreLocationName { get; set; }
            public String CheckStatusId { get; set; }
            public String CheckStatus { get; set; }
        }
        #endregion
    }
}
