/*
 * Razor page that records a maintenance event for one asset. A GET with an asset code preloads the
 * asset's descriptive fields from AssetMasterDB and sets the maintenance date to today, and two
 * JSON handlers return asset data by code or by id. On POST, blank optional fields are defaulted
 * and ValidateSave checks the form. A valid entry is then saved through AssetMaintenanceDB, an
 * audit entry is written, and the page redirects to an empty form. Messages go through TempData so
 * they survive that redirect.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintanance;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintanance
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int Id { get; set; }  
        [BindProperty]
        public string AssetMaintainanceNo { get; set; }  
        [BindProperty]
        public string AssetTag { get; set; }
        [BindProperty]
        public int AssetTagId { get; set; }
        [BindProperty]
        public string AssetDepartment { get; set; } 
        [BindProperty]
        public string AssetName { get; set; }  
        [BindProperty]
        public string AssetLocation { get; set; }
        [BindProperty]
        public string AssetStatus { get; set; } 
        [BindProperty]
        public string AssetModelNo { get; set; }  
        [BindProperty]
        public string AssetCategory{ get; set; }
        [BindProperty]
        [RegularExpression("^[0-9]+(\\.[0-9])$", ErrorMessage = "Valid Decimal number")]
        public decimal MaintenanceCost { get; set; } 
        [BindProperty]
        public string MaintenanceBy { get; set; }
        [BindProperty]
        public string DocumentNo { get; set; }
        [BindProperty]
        public string MaintenanceDetails { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? MaintenenceDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? MaintenenceNextDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? DocumentDate { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Hides the base class member with new, and the private setter means only this class can
        /// change it.
        /// </summary>
        [BindProperty]
        public new string ErrorMessage { get; private set; } = "";
        #region Constructor
        public CreateModel(
            IOptions<ConnectionStrings> _strConnectionString,
            Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor,
            Microsoft.Extensions.Configuration.IConfiguration configuration
            ) : base(httpContextAccessor, _strConnectionString)
        {

            // Every DB object on this page uses connection settings read from configuration, not
            // the injected options passed to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, strConnectionString);
            GetPermission();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each access creates a new AssetMaintenanceDB, so no state carries over between calls.
        /// </summary>
        public AssetMaintenanceDB AssetMaintenanceDBObject
        {
            get
            {
                return new AssetMaintenanceDB(strConnectionString);
            }
        }
        /// <summary>
        /// Builds the same kind of object as the private AssetMasterDBObject below.
        /// OnGetBindDependent uses this one, and the other handlers use the private one.
        /// </summary>
        public AssetMasterDB AssessMasterDBObject
        {
            get
            {
                return new AssetMasterDB(strConnectionString);
            }
        }
        private AssetMasterDB AssetMasterDBObject
        {
            get
            {
                return new AssetMasterDB(strConnectionString);
            }
        }
        #endregion

        #region Developer Function

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaintainance, PermissionType.Create);
            AllowCreate = true;
        }

        #endregion

        #region Event Function

        /// <summary>
        /// AssetCode comes from the query string. Without it, no asset data is loaded and the
        /// maintenance date stays unset.
        /// </summary>
        public async Task OnGet(string AssetCode)
        {
            if (AssetCode != null)
            {
                await getControlsValue(AssetCode);
            }
        }
        public async Task getControlsValue(string _AssetCode)
        {

            // The filter carries the code, the user's store location and the organisation, with
            // location 0 and an empty title. The returned list is then narrowed to the exact code
            // below.
            LordeFen.Core.Business.FinancialManagementBE.AssetMaster _AssetMaster = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
            _AssetMaster.Code = _AssetCode;
            _AssetMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            _AssetMaster.LocationId = 0;
            _AssetMaster.OrgId= SecuritySession.UserProfile.OrgId;
            _AssetMaster.Title = "";
            var AssetMasterBE = await AssetMasterDBObject.Get((int)Int16.Parse((SecuritySession.UserProfile.OrgId).ToString()), _AssetMaster);
            var resultList = AssetMasterBE;
            if (resultList != null && resultList.Count > 0)
            {
                // SingleOrDefault keeps only the row whose code matches exactly, and it throws if
                // more than one row matches.
                _AssetMaster = resultList.SingleOrDefault(x => x.Code == _AssetCode);
                AssetTagId = _AssetMaster.Id;
                AssetDepartment = _AssetMaster.DepartmentTitle;
                AssetTag = _AssetMaster.Code;
                AssetName = _AssetMaster.Title;
                AssetLocation = _AssetMaster.LocationTitle;
                MaintenenceNextDate = _AssetMaster.NextMaintenenceDate;
                AssetStatus = _AssetMaster.StatusTitle;
                AssetModelNo = _AssetMaster.ModalNumber;
                AssetCategory = _AssetMaster.CategoryTitle;
            }
            else
            {
                // A null or empty result leaves the asset fields unset and shows this message
                // instead.
                TempData["ErrorMessage"] = "Error on loading data";
            }

            // Runs whether or not the asset was found, so a loaded form always starts with today's
            // date.
            MaintenenceDate = DateTime.Now.Date;
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
           
                // Blank optional inputs bind as null. They are replaced here so the text fields
                // are saved as empty strings and the date conversions below have values to parse.
                // A blank next date becomes today, and ValidateSave then compares it with the
                // maintenance date.
                if (MaintenanceBy == null) { MaintenanceBy = ""; }
                if (DocumentNo == null) { DocumentNo = ""; }
                if (MaintenanceDetails == null) { MaintenanceDetails = ""; }
                if (MaintenenceNextDate == null) { MaintenenceNextDate = DateTime.Now.Date; }
                if (DocumentDate == null) { DocumentDate = DateTime.Parse("01/01/0001"); }


                if (ValidateSave() == true)
                {

                    try
                    {
                        #region SaveData

                        AssetMaintenance _AssetMaintenance = new AssetMaintenance();
                        _AssetMaintenance.CreatedUserId = SecuritySession.UserProfile.UserId;
                        _AssetMaintenance.OrgId = SecuritySession.UserProfile.OrgId;
                        _AssetMaintenance.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        _AssetMaintenance.AssetId = AssetTagId;
                        // Each nullable date is converted to a plain DateTime by ToString and
                        // DateTime.Parse. MaintenenceDate is non-null at this point only because
                        // ValidateSave rejects a null value.
                        _AssetMaintenance.MaintenenceDate = DateTime.Parse(MaintenenceDate.ToString());
                        _AssetMaintenance.MaintenenceBy = MaintenanceBy;
                        _AssetMaintenance.MaintenenceReason = MaintenanceDetails;
                        _AssetMaintenance.MaintenenceCost = Convert.ToDecimal(MaintenanceCost);
                        _AssetMaintenance.NextMaintenenceDate = DateTime.Parse(MaintenenceNextDate.ToString());
                        _AssetMaintenance.DocumentNo = DocumentNo;             
                        _AssetMaintenance.DocumentDate = DateTime.Parse(DocumentDate.ToString());
                        await AssetMaintenanceDBObject.SaveAssetMaintenanceData(_AssetMaintenance);
                        // Runs after the save. If it throws, the record is already stored, but the
                        // catch below still shows the error message and redisplays the page.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 461, "Create", 0, "", 3, 2023);
                        #endregion


                        TempData["Message"] = "Asset Maintenance Successfully Created";
                        // Redirecting after a successful post clears the form, and the TempData
                        // message is still available on the next request.
                        return RedirectToPage("./Create");
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                    }
                }
            }
            catch (Exception jex)
            {
                Log.Error(jex, jex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Reached after failed validation or a caught exception, so the bound input is shown
            // again with the TempData message.
            return Page();
        }

        #endregion

        #region Helper

        /// <summary>
        /// The checks form an else-if chain, so only the first failure is reported: with a cost of
        /// 0 and no asset chosen, only the cost message appears. In the last check, maintenance on
        /// day 10 with a next date of day 5 fails. Because OnPost fills a blank next date with
        /// today, a maintenance date later than today with no next date also fails.
        /// </summary>
        private bool ValidateSave()
        {
            bool result = true;

            if (MaintenenceNextDate == null)
            {
                TempData["ErrorMessage"] = "Next MaintenenceDate should not ne blank";
                result = false;
            }

            else if (MaintenenceDate == null)
            {
                TempData["ErrorMessage"] = "MaintenenceDate should not ne blank";
                result = false;
            }

            else if (MaintenanceCost == 0)
            {
                TempData["ErrorMessage"] = "Please enter Maintenance Cost";
                result = false;
            }

            else if (AssetTagId == 0)
            {
                TempData["ErrorMessage"] = "Select Asset Tag";
                result = false;
            }

            else if (MaintenenceNextDate != null && MaintenenceDate != null && MaintenenceNextDate < MaintenenceDate)
            {

                TempData["ErrorMessage"] = "Next MaintenenceDate should be bigger than MaintenenceDate";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Named GET handler (handler AssetDetails) that returns FetchData's result for the given
        /// code as JSON, scoped to the user's organisation and store location.
        /// </summary>
        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {
            var x = await AssetMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId, AssetCodeCode, "", SecuritySession.UserProfile.StoreLocationId);
            return new JsonResult(x);
        }
        #endregion
        /// <summary>
        /// Looks up an asset by id within the user's organisation and store location and returns
        /// the first match as JSON, or null when nothing matches.
        /// </summary>
        public async Task<ActionResult> OnGetBindDependent(int _AssetId)
        {
            LordeFen.Core.Business.FinancialManagementBE.AssetMaster _AssetMaster = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
            try
            {
                _AssetMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                _AssetMaster.OrgId = SecuritySession.UserProfile.OrgId;
                _AssetMaster.Id = _AssetId;
            }
            catch { }
            var _Result = await AssessMasterDBObject.Get(SecuritySession.UserProfile.OrgId, _AssetMaster);
            var WearHouseMasterBE = _Result;
     
            _AssetMaster = WearHouseMasterBE.FirstOrDefault();
            return new JsonResult(_AssetMaster);
        }
    }
}
