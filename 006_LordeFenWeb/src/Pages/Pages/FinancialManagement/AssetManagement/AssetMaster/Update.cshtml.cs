/*
 * Backs a Razor page that loads one asset record for editing, saves changes to it, deletes it, and
 * manages its attached documents and setup-log answers. The constructor resolves the connection
 * string, screen title, upload mode, storage settings and the user's create, edit and delete
 * permissions before any handler runs. OnGet decodes the incoming id, fills the dropdown sources
 * and setup fields through LoadAsseCheck, then copies the stored record into the bound properties
 * through getControlsValue. OnPost reloads the lists, and ModifyAsset validates and maps the bound
 * values, updates the record, uploads any file path left in session, and on success writes
 * setup-log answers, clears cached lookups and audits. The remaining handlers answer script calls
 * with JSON.
 */
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
 
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;

using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaster.CommonAssetMaster;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaster
{
    /// <summary>
    /// The bound properties mirror the asset's columns, so the same instance carries values from
    /// getControlsValue into the view and back from the posted form into Validate and ModifyAsset.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Root folder for documents when the upload mode is "Different Drive"; OnGetDeleteDocument
        /// builds file paths under it.
        /// </summary>
        public readonly string DocumentPath;
        /// <summary>
        /// Storage account connection string that OnGetAzureFile parses to reach the blob
        /// container.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Built from IConfiguration by getconnectionstring in the constructor rather than taken
        /// from the injected options, and passed to every data-access and helper object this class
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Assigned as the last constructor step; the helper properties read it lazily, and
        /// OnGetDeleteDocument uses its WebRootPath as the "Local Drive" root.
        /// </summary>
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// The three Allow flags are filled by GetPermission during construction, so they are set
        /// before any handler or view reads them.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and also form-bound, then passed along on
        /// every redirect so navigation state survives the round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }
        /// <summary>
        /// Numeric key of the asset, produced by decoding id; LoadAssetSetup and the update both
        /// key off it.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string id { get; set; }
        [BindProperty]
        public string AssetTag { get; set; }
        [BindProperty]
        public string ModelNumber { get; set; }
        /// <summary>
        /// Always shown as 1 on load; Validate rejects values of 0 or less, and ModifyAsset sends
        /// it as NoOfRecords.
        /// </summary>
        [BindProperty]
        public int Quantity { get; set; }
        [BindProperty]
        public float PurchaseCost { get; set; }
        [BindProperty]
        public string Specification { get; set; }
        [BindProperty]
        public string Accessories { get; set; }
        [BindProperty]
        public bool IsMaintenanceRequired { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? ServiceEntryDate { get; set; }
        [BindProperty]
        public int MaintenancePeriod { get; set; }
        [BindProperty]
        public int AlertPeriod { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public int UsageStatusId { get; set; }
        [BindProperty]
        public bool IsCritical { get; set; }
        [BindProperty]
        public bool IsAmc { get; set; }
        [BindProperty]
        public string AmcVendor { get; set; }
        /// <summary>
        /// Copied to the entity's VendorId only when AmcVendor text was posted, and to AmcVendorId
        /// only when IsAmc is set.
        /// </summary>
        [BindProperty]
        public int AMCVendorId { get; set; }
        [BindProperty]
        public decimal? LastServiceCost { get; set; }
        [BindProperty]
        public decimal? TotalServiceCost { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? LastMaintenanceDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? NextMaintenanceDate { get; set; }
        [BindProperty]
        public bool IsCheckRequired { get; set; }
        [BindProperty]
        public short CheckFrequency { get; set; }
        [BindProperty]
        public string CheckList { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? CheckedLastDate { get; set; }
        [BindProperty]
        public string CheckedByUserId { get; set; }
        [BindProperty]
        public short? Checkedstatus { get; set; }
        [BindProperty]
        public string CheckedRemark { get; set; }
        [BindProperty]
        public bool IsRenewRequired { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? RenewLastDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? RenewNextDate { get; set; }
        [BindProperty]
        public string RenewRemark { get; set; }
        [BindProperty]
        public string RenewCheckList { get; set; }
        [BindProperty]
        public short RenewAlertBeforeDays { get; set; }
        [BindProperty]
        public int AssetCategoryId { get; set; }
        [BindProperty]
        public string AssetName { get; set; }

        [BindProperty]
        public List<SelectListItem> _LocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> _StatusList { get; set; }
        [BindProperty]
        public List<SelectListItem> _AssetCheckList { get; set; }
        [BindProperty]
        public List<SelectListItem> _AssetCategoryList { get; set; }
        [BindProperty]
        public List<SelectListItem> _CheckFrequencyList { get; set; }
        /// <summary>
        /// Filled from AssetInchargeDataGet only when getControlsValue finds the asset.
        /// </summary>
        [BindProperty]
        public List<AssetMasterLst> _CommonAssetMasterList { get; set; }
        /// <summary>
        /// OnGet stores the AT, AN, AC, LocationIds, US and Code query values in these six
        /// properties unchanged; no other method in this class reads them.
        /// </summary>
        [BindProperty]
        public string indexAT { get; set; }
        [BindProperty]
        public string indexAN { get; set; }
        [BindProperty]
        public string indexAC { get; set; }
        [BindProperty]
        public string indexLoc { get; set; }
        [BindProperty]
        public string indexUS { get; set; }
        [BindProperty]
        public string indexCode { get; set; }
        [BindProperty]
        public string FileExtention { get; set; }
        [BindProperty]
        public string FileSize { get; set; }

       
        /// <summary>
        /// Holds the document string returned by GetAssetDocuments so OnPostGetAssetDocumentData
        /// can return it as JSON.
        /// </summary>
        public string AssetMasters { get; set; }
        /// <summary>
        /// Each read builds a fresh helper from the current fields, so nothing is shared between
        /// calls; it must not be read inside the constructor before env is assigned, or the helper
        /// receives a null environment.
        /// </summary>
        public CommonAssetMaster _CommonAssetMaster 
        {
            get { return new CommonAssetMaster(strConnectionString, _httpContextAccessor, env, configuration); }
        }

        [BindProperty]
        public bool IsCalibrationRequired { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? CalibrationDoneDate { get; set; }
        [BindProperty]
        public string CalibrationDoneBy { get; set; }
        [BindProperty]
        public string CalibrationRemark { get; set; }

        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? CalibrationDueDate { get; set; }
        /// <summary>
        /// Model binding fills this from the posted form, but OnPost's LoadAsseCheck replaces it
        /// with the rows from the database, and AssetLogAdd pairs that reloaded order with the
        /// posted AssetSetupList[i] form keys.
        /// </summary>
        [BindProperty]
        public List<GetAssetSetupDetail> AssetSetupList { get; set; }
        /// <summary>
        /// Read once in the constructor; ModifyAsset maps it to a FileStoredTypeId.
        /// </summary>
        public string UploadType { get; set; }

        /// <summary>
        /// Set to the same decoded key as Id in OnGet and posted back, so ModifyAsset attaches any
        /// uploaded file to this asset.
        /// </summary>
        [BindProperty]
        public int AssetDocumentId { get; set; }

        /// <summary>
        /// Order matters here: the connection string must exist before the screen title and
        /// permission lookups that follow it.
        /// </summary>
        public  UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Replaces the injected options with a value built from configuration; the base class
            // still receives the injected options.
            strConnectionString = getconnectionstring(configuration);          
            this.configuration = configuration;         
            // Reads the navigation id from the query on every request, including posts, before
            // model binding can overwrite it from the form.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Uses strConnectionString, so it has to stay after the assignment above.
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetMaster, strConnectionString);
            UploadType = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            // Runs during construction so the Allow flags are ready before any handler executes.
            GetPermission();           
            env = _env;
        }
        /// <summary>
        /// Builds a new helper on each access from the current connection string, context accessor,
        /// environment and configuration.
        /// </summary>
        private CommonAssetMaster CommonObj
        {
            get { return new CommonAssetMaster(strConnectionString, _httpContextAccessor, env, configuration); }
        }
        /// <summary>
        /// A new data-access object is created on every access; none is kept between calls.
        /// </summary>
        public AssetMasterDB AssetMasterDBObject
        {
            get { return new AssetMasterDB(strConnectionString); }
        }


        /// <summary>
        /// To Get Permission List for Logged In User Rights
        /// </summary>

        private void GetPermission()
        {
            // Each flag is checked independently against the same asset-master task, so a user may
            // hold any combination of create, edit and delete.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaster, PermissionType.Delete);
        }

        /// <summary>
        /// For Getting Values of Asset Id(Updating Records)
        /// </summary>
        /// <returns></returns>

        public async Task OnGet(string id, string AT, string AN, string AC, string LocationIds, string US, string Code)
        {
            try
            {
                 
                // The link carries an encoded key; Convert.ToInt32 on the decoded text throws for
                // non-numeric input, which the catch below turns into a load error message.
                id = LordeFen.Core.Common.Common.Decode(id);
                Id = Convert.ToInt32(id);
                // Mirrors Id so that a later post uploads files against this asset.
                AssetDocumentId = Convert.ToInt32(id);
                indexAT = AT;
                indexAN = AN;
                indexAC = AC;
                indexLoc = LocationIds;
                indexUS = US;
                indexCode = Code;
                // LoadAsseCheck reads this.Id for the setup fields, so Id must be assigned before
                // it, as done above.
                await LoadAsseCheck();
                await getControlsValue(Convert.ToInt32(id));
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the page still renders with whatever
                // properties were set before the exception.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Looks the asset up by id within the user's organisation and store location and copies
        /// its columns into the bound properties, treating the 1900-01-01 placeholder as an empty
        /// date for several date fields.
        /// </summary>
        public async Task getControlsValue(int id)
        {

            LordeFen.Core.Business.FinancialManagementBE.AssetMaster assetMaster = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
            assetMaster.Id = id;
            // The filter carries the session's organisation and store location, so the lookup
            // stays within the logged-in user's scope.
            assetMaster.OrgId = SecuritySession.UserProfile.OrgId;
            assetMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> lstTrialBalance;
            // Convert.ToInt16 throws OverflowException for an organisation id above 32767; OnGet's
            // catch then reports the load error.
            List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> result = await AssetMasterDBObject.Get(Convert.ToInt16(SecuritySession.UserProfile.OrgId), assetMaster);

            lstTrialBalance = result;
            // A null or empty result skips all copying and only sets the error message.
            if (lstTrialBalance != null && lstTrialBalance.Count > 0)
            {
                // If no row has this id the result is null and the next line that reads it throws,
                // which OnGet catches; more than one matching row makes SingleOrDefault throw
                // InvalidOperationException.
                assetMaster = lstTrialBalance.SingleOrDefault(x => x.Id == id);
                Id = id;
               

                AssetName = assetMaster.Title;
                AssetTag = assetMaster.Code;
                AssetCategoryId = assetMaster.CategoryId;
                ModelNumber = assetMaster.ModalNumber;
                // The stored quantity is not read back; the form always starts at 1.
                Quantity = 1;
                PurchaseCost = assetMaster.PurchaseCost;
                Specification = assetMaster.Specification;
                Accessories = assetMaster.Accessories;
                IsMaintenanceRequired = assetMaster.IsMaintanaceDetail;
                ServiceEntryDate = assetMaster.ServiceEntry;
                MaintenancePeriod = assetMaster.MaintenancePeriod;
                AlertPeriod = assetMaster.MaintenanceAlertPeriod;
                LocationId = assetMaster.LocationId;
                UsageStatusId = assetMaster.UsageStatusId;
                IsCritical = assetMaster.IsCritical;
                IsAmc = assetMaster.IsAmc;
                LastServiceCost = assetMaster.LastServiceCost;
                TotalServiceCost = assetMaster.TotalServiceCost;
                LastMaintenanceDate = assetMaster.LastMaintenenceData;

                if (assetMaster.MaintenancePeriod != 0)
                {
                    NextMaintenanceDate = DateTime.Now.AddDays(assetMaster.MaintenancePeriod).Date;
                }
                else
                {
                    NextMaintenanceDate = DateTime.Now;
                }

                NextMaintenanceDate = assetMaster.NextMaintenenceDate;






                AMCVendorId = assetMaster.AmcVendorId;
                AmcVendor = assetMaster.AmcVendorName;
                IsCheckRequired = assetMaster.IsCheckRequired;
                CheckFrequency = assetMaster.CheckFrequencyId;
                CheckList = assetMaster.CheckList;
                
                // Both DateTime.MinValue and the 1900-01-01 value are treated as no date, so the
                // date input renders empty instead of showing a placeholder date.
                if (assetMaster.CheckedLastDate != DateTime.MinValue && assetMaster.CheckedLastDate != Convert.ToDateTime("01/01/1900 12:00:00 AM"))
                {
                    CheckedLastDate = assetMaster.CheckedLastDate;
                }
                else
                {
                    CheckedLastDate = null;
                }

                CheckedByUserId = assetMaster.UserTitle;
                Checkedstatus = assetMaster.CheckedStatusId;
                CheckedRemark = assetMaster.CheckedRemark;
                IsRenewRequired = assetMaster.IsRenewRequired;

                // Only the 1900-01-01 value is filtered here; otherwise RenewLastDate keeps its
                // prior value, which is null on a fresh GET.
                if (Convert.ToDateTime("01/01/1900 12:00:00 AM") != assetMaster.RenewLastDate)
                {
                    RenewLastDate = assetMaster.RenewLastDate;
                }
                if (assetMaster.RenewNextDate != DateTime.MinValue && assetMaster.RenewNextDate != Convert.ToDateTime("01/01/1900 12:00:00 AM"))
                {
                    RenewNextDate = assetMaster.RenewNextDate;
                }
                else
                {
                    RenewNextDate = null;
                }
                RenewRemark = assetMaster.RenewRemark;
                RenewCheckList = assetMaster.RenewCheckList;
                // Convert.ToInt16 narrows the stored value to the short the form binds.
                RenewAlertBeforeDays = Convert.ToInt16(assetMaster.RenewAlertBeforeDays);

                IsCalibrationRequired = assetMaster.IsCalibrationRequired;
                CalibrationDoneBy = assetMaster.CalibrationUserTitle;
                // The calibration dates use the same 1900-01-01 check, leaving the bound property
                // null when it matches.
                if(Convert.ToDateTime("01/01/1900 12:00:00 AM") != assetMaster.CalibrationDoneDate)
                {
                    CalibrationDoneDate = assetMaster.CalibrationDoneDate;
                }
                if (Convert.ToDateTime("01/01/1900 12:00:00 AM") != assetMaster.CalibrationDueDate)
                {
                    CalibrationDueDate = assetMaster.CalibrationDueDate;
                }
                CalibrationRemark = assetMaster.CalibrationRemark;


                // The list of persons in charge is loaded only when the asset was found.
                _CommonAssetMasterList = await CommonObj.AssetInchargeDataGet(id);
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }

        /// <summary>
        /// Deletes the asset unless other records refer to it; on success the asset's setup logs
        /// are removed, an audit entry is written and the user is sent to the Create page.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string id)
        {
            // Used only to drop the "LoadAssetTags" entry after a successful delete.
            IAppCache cache = new CachingService();
            try
            {
                CommonUtilityDB dataAccessObject = new CommonUtilityDB(strConnectionString);
                Result ResultAPI;

                bool IsReferedData = false;
                // The posted id is still encoded, so it is decoded here before the referential
                // check and the delete.
                Id = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(id));
                // A referenced asset is never deleted; the redirect passes the original encoded id
                // so the Update link still decodes.
                IsReferedData = await IsReferedInTransaction(Id);
                if (IsReferedData)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                    await LoadAsseCheck();
                    return RedirectToPage("./Update", "", new { id, hdnNavId });
                }


                Result Result = await AssetMasterDBObject.Delete(SecuritySession.UserProfile.OrgId, Id);
                ResultAPI = Result;
                // Only Success redirects; SDError, Failure and any unlisted code fall through to
                // Page() after the switch, the unlisted ones without a message.
                switch (ResultAPI.Code)
                {
                    case (int)ErrorCode.SDError:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;

                    case (int)ErrorCode.Success:
                        // Runs only after the asset row is removed; the audit entry records the
                        // decoded id with the action text "Update".
                        await AssetMasterDBObject.DeleteAssetLog(Id);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ScreenIds.AssetManagement, "Update", DateTime.Now, LordeFen.Core.Common.Common.Decode(id), (int)ActionType.Application, (int)ModuleIds.AssetManagement, false, false, null);
                        cache.Remove("LoadAssetTags");
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId });

                    case (int)ErrorCode.Failure:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            // Reached on non-success codes and on exceptions, rendering the same page with the
            // message in TempData.
            return Page();
        }

        /// <summary>
        /// For Activating Updating of Data and Redirect to the Same Page
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Id is set before LoadAsseCheck because LoadAssetSetup reloads AssetSetupList for
                // this.Id, which AssetLogAdd later walks.
                Id = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(id));
                await LoadAsseCheck();

                // The outcome is reported only through TempData messages set inside ModifyAsset.
                long ReturnResult = await ModifyAsset();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Post-redirect-get: TempData survives the redirect, so the message shows on the
            // following GET. Encode yields the original link value because ModifyAsset replaced id
            // with its decoded text.
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(id), hdnNavId });
        }

        /// <summary>
        /// Asset is Updating
        /// </summary>
        ///  <returns></returns>

        private async Task<long> ModifyAsset()
        {
            IAppCache cache = new CachingService();
            try
            {
                 
                // The bound id is overwritten with its decoded text; OnPost's redirect relies on
                // this when it encodes id again.
                id = LordeFen.Core.Common.Common.Decode(id);
                Id = Convert.ToInt32(id);
                LordeFen.Core.Business.FinancialManagementBE.AssetMaster AssetMasterData = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
                
               
                // Validate sets its own TempData message and also writes NextMaintenanceDate and
                // may reset a negative MaintenancePeriod to 0.
                if (Validate())
                {
                    Id = Convert.ToInt32(id);
                    AssetMasterData.Id = Convert.ToInt32(id);
                    AssetMasterData.Code = AssetTag ?? "";
                    AssetMasterData.Title = AssetName;
                    AssetMasterData.Specification = Specification ?? "";
                    AssetMasterData.Accessories = Accessories ?? "";

                    AssetMasterData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    AssetMasterData.LocationId = SecuritySession.UserProfile.LocationId;
                    // A positive posted location wins; otherwise 0 is stored, replacing the
                    // session location assigned just above.
                    if (LocationId > 0)
                    {
                        AssetMasterData.LocationId = LocationId;
                    }
                    else
                    {
                        AssetMasterData.LocationId = 0;
                    }

                    if (IsMaintenanceRequired)
                       AssetMasterData.IsMaintanaceDetail = true;
                    else
                       AssetMasterData.IsMaintanaceDetail = false;
                    
                    // The vendor id is copied only when vendor text was posted; a null AmcVendor
                    // leaves VendorId at the entity's default.
                    if (AmcVendor != null)
                    {
                        AssetMasterData.VendorId = AMCVendorId;
                    }

                    AssetMasterData.StatusId = 121;
                    AssetMasterData.GoodsReceiptNumber = "GRN01";
                    AssetMasterData.GoodsReceiptDate = DateTime.Now;
                    AssetMasterData.UsageStatusId = 121;
                    AssetMasterData.CategoryId = AssetCategoryId;
                    AssetMasterData.CheckedRemark = CheckedRemark ?? "";
                    AssetMasterData.MinStockRequired = 0;
                    if (MaintenancePeriod != 0)
                    {
                        AssetMasterData.MaintenancePeriod = Convert.ToInt32(MaintenancePeriod);
                    }
                    else
                    {
                        AssetMasterData.MaintenancePeriod = 0;
                    }

                    if (AlertPeriod != 0)
                    {
                        AssetMasterData.MaintenanceAlertPeriod = Convert.ToInt32(AlertPeriod);
                    }
                    else
                    {
                        AssetMasterData.MaintenanceAlertPeriod = 0;
                    }

                    DateTime dRetDate;
                    // LastServiceCost is nullable: null is not equal to 0, so it enters this
                    // branch and Convert.ToDecimal(null) yields 0, giving the same result as the
                    // else branch.
                    if (LastServiceCost != 0)
                    {
                        AssetMasterData.LastServiceCost = Convert.ToDecimal(LastServiceCost);
                    }
                    else
                    {
                        AssetMasterData.LastServiceCost = 0;
                    }

                    if (TotalServiceCost != 0)
                    {
                        AssetMasterData.TotalServiceCost = Convert.ToDecimal(TotalServiceCost);
                    }
                    else
                    {
                        AssetMasterData.TotalServiceCost = 0;
                    }
                    AssetMasterData.LastDownTime = 0;
                    AssetMasterData.TotalDownTime = 0;
                    // The last-maintenance date is stamped with the current time on every save,
                    // not taken from the form.
                    AssetMasterData.LastMaintenenceData = DateTime.Now;
                    // Default next date is today plus the period, e.g. period 30 saved on day D
                    // gives D+30 at midnight; with period 0 it is the current time. The block
                    // below can replace it.
                    if (MaintenancePeriod != 0)
                    {
                        dRetDate = DateTime.Now;
                        dRetDate = dRetDate.AddDays(int.Parse(MaintenancePeriod.ToString()));
                        AssetMasterData.NextMaintenenceDate = dRetDate.Date;
                    }
                    else
                    {
                        AssetMasterData.NextMaintenenceDate = DateTime.Now;
                    }
                    AssetMasterData.ModalNumber = ModelNumber ?? "";
                    if (IsAmc)
                    {
                        AssetMasterData.IsAmc = true;
                        AssetMasterData.AmcVendorId = AMCVendorId;
                    }
                    else
                    {
                        AssetMasterData.IsAmc = false;
                        AssetMasterData.AmcVendorId = 0;
                    }
                    if (IsCritical)
                    {
                        AssetMasterData.IsCritical = true;
                    }
                    else
                    {
                        AssetMasterData.IsCritical = false;
                    }
                    AssetMasterData.UsageStatusId = UsageStatusId;
                    AssetMasterData.NoOfRecords = Quantity;
                    if (PurchaseCost != 0)
                    {
                        AssetMasterData.PurchaseCost = PurchaseCost;
                    }
                    else
                    {
                        AssetMasterData.PurchaseCost = 0;
                    }
                    // Validate requires ServiceEntryDate, so this branch runs on each validated
                    // save. The next date prefers last maintenance plus period, then service entry
                    // plus period, else today; e.g. last maintenance on day X with period 90 gives
                    // X+90.
                    if (ServiceEntryDate.HasValue)
                    {
                        AssetMasterData.ServiceEntry = Convert.ToDateTime(ServiceEntryDate);
                        DateTime dtedate = DateTime.Today;
                        
                        if (LastMaintenanceDate.HasValue && MaintenancePeriod != 0)
                        {
                            dtedate = Convert.ToDateTime(LastMaintenanceDate);
                            dtedate = dtedate.AddDays(MaintenancePeriod);
                        }
                        else if (ServiceEntryDate.HasValue && MaintenancePeriod != 0)
                        {
                            dtedate = Convert.ToDateTime(ServiceEntryDate);
                            dtedate = dtedate.AddDays(MaintenancePeriod);
                        }                       
                        

                        // The ToShortDateString round trip drops the time part of the bound
                        // property; the entity receives dtedate directly.
                        NextMaintenanceDate = Convert.ToDateTime(dtedate.ToShortDateString());
                        AssetMasterData.NextMaintenenceDate = dtedate;
                    }
                    AssetMasterData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    AssetMasterData.OrgId = SecuritySession.UserProfile.OrgId;
                    if (IsCheckRequired)
                    {
                        AssetMasterData.IsCheckRequired = true;
                    }
                    else
                    {
                        AssetMasterData.IsCheckRequired = false;
                    }
                    // Dates are copied only when supplied; an empty field leaves the entity's
                    // default value for the data layer.
                    if (CheckedLastDate.HasValue)
                    {
                        AssetMasterData.CheckedLastDate = Convert.ToDateTime(CheckedLastDate);
                    }
                    if (CheckFrequency > 0)
                    {
                        AssetMasterData.CheckFrequencyId = CheckFrequency;
                    }
                    else
                    {
                        AssetMasterData.CheckFrequencyId = 0;
                    }
                    AssetMasterData.CheckList = CheckList ?? "";
                    if (IsRenewRequired)
                    {
                        AssetMasterData.IsRenewRequired = true;
                    }
                    else
                    {
                        AssetMasterData.IsRenewRequired = false;
                    }
                    if (RenewLastDate.HasValue)
                    {
                        AssetMasterData.RenewLastDate = Convert.ToDateTime(RenewLastDate);
                    }
                    if (RenewNextDate.HasValue)
                    {
                        AssetMasterData.RenewNextDate = Convert.ToDateTime(RenewNextDate);
                    }
                    AssetMasterData.RenewRemark = RenewRemark ?? "";
                    AssetMasterData.RenewCheckList = RenewCheckList ?? "";
                    if (RenewAlertBeforeDays != 0)
                    {
                        AssetMasterData.RenewAlertBeforeDays = RenewAlertBeforeDays;
                    }
                    else
                    {
                        AssetMasterData.RenewAlertBeforeDays = 0;
                    }
                    AssetMasterData.IsCalibrationRequired = IsCalibrationRequired;
                    if (CalibrationDoneDate.HasValue)
                    {
                        AssetMasterData.CalibrationDoneDate = Convert.ToDateTime(CalibrationDoneDate);
                    }
                    if (CalibrationDueDate.HasValue)
                    {
                        AssetMasterData.CalibrationDueDate = Convert.ToDateTime(CalibrationDueDate);
                    }
                    AssetMasterData.CalibrationRemark = CalibrationRemark;
                    // Calibration is attributed to the current user's id, not to the
                    // CalibrationDoneBy text shown on the form.
                    AssetMasterData.CalibrationDoneBy = SecuritySession.UserProfile.UserId;

                  
                }
                Result ResultData = await AssetMasterDBObject.Update(AssetMasterData);

                // Maps the upload mode: null or "Local Drive" gives 1, "Different Drive" gives 2,
                // "Azure" gives 3; any other text leaves the entity's default.
                if (UploadType == null || UploadType == "Local Drive")
                {
                    AssetMasterData.FileStoredTypeId = 1;
                }
                else if (UploadType == "Different Drive")
                {
                    AssetMasterData.FileStoredTypeId = 2;
                }
                else if(UploadType == "Azure")
                {
                    AssetMasterData.FileStoredTypeId = 3;
                }

                string filepath = "";
                // A pending upload path is left in session by an earlier upload step; it is
                // uploaded against AssetDocumentId and then removed so the next save does not
                // upload it again. This runs whatever the update result was.
                if (HttpContext.Session.GetString("FilePath") != null)
                {
                    filepath = HttpContext.Session.GetString("FilePath");
                    var res = await _CommonAssetMaster.UploadFile(filepath, Convert.ToInt32(AssetDocumentId));
                    HttpContext.Session.Remove("FilePath");
                }


                // Follow-up work runs only on a successful update: setup answers are stored,
                // cached lookup lists are dropped so they rebuild with the new values, and an
                // audit entry records the asset tag.
                if (ResultData.Code == (int)ErrorCode.Success)
                {
                    await AssetLogAdd(this.Id);
                    cache.Remove("SAssetManagement.AllCode");
                    cache.Remove("sAssetManagement.MantenanceSchedule");
                    cache.Remove("sAssetManagement.ModelNumber");
                    cache.Remove("AssetManagement.AssetManagementMasterCodeWO");
                      
                    TempData["Message"] = "Updated SuccessFully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ScreenIds.AssetManagement, "Update", DateTime.Now,AssetTag , (int)ActionType.Application, (int)ModuleIds.AssetManagement, false, false, null);
                    cache.Remove("LoadAssetTags");


                }

              

            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // The caller receives 1 whether the update succeeded, failed validation or threw.
            return 1;
        }

        /// <summary>
        /// Collects the posted setup-field answers into one XML string and stores it as a log for
        /// the asset; failures are only logged, so the surrounding save still reports success.
        /// </summary>
        public async Task AssetLogAdd(int AssetId)
        {
            try
            {
                int retvalue = 0;

                // Builds rows like <AssetField AssetSetupId='7' AssetLogFieldResponse='ok' /> for
                // setup row 7 answered "ok". A null AssetSetupList throws here and ends in the
                // catch below.
                string whereClause = "<Table>\r\n";
                for (int i = 0;i< AssetSetupList.Count; i++)
                {
                    // Form key index i must match the order LoadAssetSetup returned, since the Id
                    // comes from the list and the answer from the form; rows without a posted
                    // value are skipped.
                    if(Request.Form["AssetSetupList[" + i + "].AssetLogFieldResponse"].Count > 0)
                    whereClause += "<AssetField AssetSetupId='" + AssetSetupList[i].Id + "' AssetLogFieldResponse='" + System.Security.SecurityElement.Escape(Request.Form["AssetSetupList[" + i + "].AssetLogFieldResponse"].ToString().Trim()) + "'  />\r\n";                      
                }
                whereClause += "</Table>";


                int result = await AssetMasterDBObject.CreateAssetLog(whereClause, AssetId);
                retvalue = result;
                // Only a return of 1 from CreateAssetLog counts as stored, triggering the audit
                // entry and a reload of the setup rows.
                if (retvalue == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ScreenIds.AssetManagement, "Asset Setup Added", DateTime.Now, AssetId.ToString(), (int)ActionType.Application, (int)ModuleIds.AssetManagement, false, false, null);
                    await LoadAssetSetup(AssetId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }

        }

        /// <summary>
        /// Fills AssetSetupList with the asset's own setup rows, falling back to the default field
        /// set when none exist, then prepares dropdown options.
        /// </summary>
        public async Task LoadAssetSetup(int AssetId)
        {
            string SQuery = StoredProcedures.spAssetSetupLogList.ToString();

            // The procedure name is run as CommandType.Text with a single @rAssetId parameter.
            AssetSetupList = (await clOnnObj.ExecuteSQLAsync<GetAssetSetupDetail>(SQuery, CommandType.Text, new SqlParameter[] { clOnnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString()) })).ToList();

            // An asset with no saved rows gets the default field set, which takes no parameters.
            if (AssetSetupList.Count == 0)
            {
                SQuery = StoredProcedures.spAssetSetupLogListDefault.ToString();
                AssetSetupList = (await clOnnObj.ExecuteSQLAsync<GetAssetSetupDetail>(SQuery, CommandType.Text, new SqlParameter[] { })).ToList();
            }

            // Rows with FieldTypeId 2 get their options from the comma-separated FieldList, e.g.
            // "Good,Fair,Poor" becomes three items; an empty list yields null.
            AssetSetupList.Where(a => a.FieldTypeId == 2).ToList().ForEach(a => a.ddlAssetSetup = !string.IsNullOrEmpty(a.FieldList) ? a.FieldList.Split(',').ToList() : null);
        }
        /// <summary>
        /// Holds location, status and category ids and names as string pairs.
        /// </summary>
        public class GetSelectList
        {
            public string LocationId { get; set; }
            public string LocationName { get; set; }
            public string StatusId { get; set; }
            public string StatusName { get; set; }
            public string AssetCategoryId { get; set; }
            public string AssetCategoryName { get; set; }
        }
        /// <summary>
        /// One setup field row; AssetLogFieldResponse carries the user's answer back through the
        /// form.
        /// </summary>
        public class GetAssetSetupDetail
        {
            public int AssetId { get; set; }
            public int Id { get; set; }
            public int FieldTypeId { get; set; }
            public string FieldGroup { get; set; }
            public string FieldRemark { get; set; }

            public List<string> ddlAssetSetup { get; set; }
            public string FieldList { get; set; }
            [BindProperty]
            public string AssetLogFieldResponse { get; set; }
            public string DropDownIncidentSetup { get; set; }
        }
        /// <summary>
        /// Validate Data
        /// </summary>
        /// <returns></returns>

        private bool Validate()
        {
            if (AssetName == null)
            {
                TempData["ErrorMessage"] = "Please Enter Asset Name";
                return false;
            }

            if (Quantity <= 0)
            {
                TempData["ErrorMessage"] = "Quantity Greater than 0";
                return false;
            }
            if (AssetCategoryId == 0)
            {
                TempData["ErrorMessage"] = "Please Select Category.";
                return false;
            }
            // Required in all cases; later steps here and in ModifyAsset read
            // ServiceEntryDate.Value on this guarantee.
            if (!ServiceEntryDate.HasValue)
            {
                TempData["ErrorMessage"] = "Enter Service Entry Date";
                return false;
            }
            
            
            
            // With maintenance enabled, both periods must be non-zero and the alert may not exceed
            // the period: 30 with alert 45 is rejected, 30 with alert 7 passes.
            if (IsMaintenanceRequired)
            {
                if (MaintenancePeriod == 0)
                {
                    TempData["ErrorMessage"] = "Enter Maintenance Period";
                    return false;
                }

                if (AlertPeriod == 0)
                {
                    TempData["ErrorMessage"] = "Enter Alert Period";
                    return false;
                }
                if(MaintenancePeriod < AlertPeriod)
                {
                    TempData["ErrorMessage"] = "Alert Period can not be greater than Maintanance Period";
                    return false;
                }
            }
            if (IsAmc)
            {
                // Only an empty string fails here; a null AmcVendor passes.
                if (AmcVendor == "")
                {
                    TempData["ErrorMessage"] = "Please Enter AMC Vender Name";
                    return false;
                }
            }
            if (IsCheckRequired)
            {
                if (!CheckedLastDate.HasValue)
                {
                    TempData["ErrorMessage"] = "Enter Checked Last Date";
                    return false;
                }
                if (CheckFrequency == 0)
                {
                    TempData["ErrorMessage"] = "Enter Check Frequency";
                    return false;
                }
            }
            // A current location is required only when maintenance is enabled.
            if (IsMaintenanceRequired)
            {
                if (LocationId == 0)
                {
                    TempData["ErrorMessage"] = "Please Select Current Location";
                    return false;
                }
            }
            if (IsRenewRequired)
            {
                if (!RenewLastDate.HasValue)
                {
                    TempData["ErrorMessage"] = "Enter Renew Last Date";
                    return false;
                }
                if (!RenewNextDate.HasValue)
                {
                    TempData["ErrorMessage"] = "Enter Renew Next Date";
                    return false;
                }
                if (RenewAlertBeforeDays == 0)
                {
                    TempData["ErrorMessage"] = "Enter Renew Alert Before Days";
                    return false;
                }
            }

            DateTime curDate;
            // A negative period is reset to 0 and rejected. Otherwise the next date is service
            // entry plus period, e.g. entry day D with period 15 gives D+15, and period 0 gives D;
            // ModifyAsset later recomputes it.
            if (MaintenancePeriod != 0)
            {
                curDate = ServiceEntryDate.Value;
                if (MaintenancePeriod < 0)
                {
                    MaintenancePeriod = 0;
                    TempData["ErrorMessage"] = "Maintenance Period greater than 0";
                    return false;

                }
                curDate = curDate.AddDays(MaintenancePeriod);
                NextMaintenanceDate = curDate;
            }
            else
            {
                curDate = ServiceEntryDate.Value;
                MaintenancePeriod = 0;
                curDate = curDate.AddDays(MaintenancePeriod);
                NextMaintenanceDate = curDate;
            }

            // A done date is required when calibration is enabled; the due date stays optional.
            if (IsCalibrationRequired)
            {
                if (!CalibrationDoneDate.HasValue)
                {
                    TempData["ErrorMessage"] = "Enter Calibration Done Date";
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Fills the five dropdown sources and then the setup fields for this.Id, so Id must
        /// already be set by the caller.
        /// </summary>
        private async Task LoadAsseCheck()
        {
            _LocationList = await CommonObj.LoadLocation();
            _StatusList = await CommonObj.LoadStatus();
            _AssetCategoryList = await CommonObj.LoadCategory();
            _CheckFrequencyList = await CommonObj.LoadFrequency();
            _AssetCheckList = await CommonObj.LoadCheckList();
            await LoadAssetSetup(this.Id);
        }

        /// <summary>
        /// Asks the shared referential check whether the asset-master row with this id is used
        /// elsewhere; true blocks deletion in OnPostDelete.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB dataAccessObject = new CommonUtilityDB(strConnectionString);
            Core.Framework.UtilityBE.CommonUtility eCommonUtility = new Core.Framework.UtilityBE.CommonUtility();
            eCommonUtility.TableEnumValue = TableEnum.em_AssetMaster;
            // The check returns only the flag, without screen names.
            eCommonUtility.IsScreenNameReturn = false;
            eCommonUtility.TableRowId = Convert.ToInt32(tableRowId);

            bool flag;

            bool result = await dataAccessObject.CheckForReferalIntigrity(eCommonUtility);

            flag = result;

            return flag;
        }

        /// <summary>
        /// Expects a JSON body with a numeric id, e.g. {"id": 12}, and returns that asset's
        /// document data under the key AssetMasters.
        /// </summary>
        public async Task<IActionResult> OnPostGetAssetDocumentData([FromBody] object formData)
        {
            AssetMasterDB DataAccessObject = new AssetMasterDB(strConnectionString);
            dynamic items = JsonConvert.DeserializeObject(formData.ToString());
            string AssetMasterData = await DataAccessObject.GetAssetDocuments((int)items.id);

            AssetMasters = AssetMasterData;
            return new JsonResult(new { AssetMasters = AssetMasters });
        }
        /// <summary>
        /// Builds the blob URL for a file under Content/{orgId}/AssetMasterFiles/{Title} in the
        /// container and returns it; the blob itself is not checked for existence. Any failure
        /// returns 0.
        /// </summary>
        public JsonResult OnGetAzureFile(string Title)
        {
            try
            {
                CloudStorageAccount cloudStorageAccount = CloudStorageAccount.Parse(StorageConnection);
                var blobStorageClient = cloudStorageAccount.CreateCloudBlobClient();

                var blobContainer = blobStorageClient.GetContainerReference("lordefencontainer");
                // Creates the container on first use so GetContainerReference calls against a
                // fresh account do not fail.
                blobContainer.CreateIfNotExists();

                var orgId = SecuritySession.UserProfile.OrgId;
                var blockBlob = blobContainer.GetBlockBlobReference("Content/" + orgId + "/AssetMasterFiles/" + Title);
                string fileUrl = blockBlob.Uri.AbsoluteUri;

                return new JsonResult(fileUrl);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Returns the configured upload mode, falling back to "Local Drive" when the value is
        /// null.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string UploadConfigurationValue = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            string strUploadConfigurationValue;
            if (UploadConfigurationValue == null)
            {
                strUploadConfigurationValue = "Local Drive";
            }
            else
            {
                strUploadConfigurationValue = UploadConfigurationValue;
            }

            return new JsonResult(strUploadConfigurationValue);
        }
        /// <summary>
        /// Removes a document's database row and then its stored file, local or blob, returning 1
        /// on completion and 0 on a blocked extension or an exception.
        /// </summary>
        public async Task<JsonResult> OnGetDeleteDocument(int docId)
        {
            try
            {
                AssetMasterDB DataAccessObject = new AssetMasterDB(strConnectionString);
                string strPath = ""; string docType = "";
                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                string hostingEnvironment = env.WebRootPath;
                // Chooses the storage root and type code: "Local Drive" or null uses the web
                // root's Content folder (1), "Different Drive" uses DocumentPath (2), anything
                // else is treated as blob storage (3).
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive") 
                {
                    strPath = hostingEnvironment + "/Content/";
                    docType = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    docType = "2";
                }
                else
                {
                    docType = "3";
                }

                // Document details are fetched before the row is deleted so the file name is still
                // available afterwards.
                var result = await CommonObj.GetAssetDetailsDocument(docId, Convert.ToInt32(docType));

                int deleteDoc = await DataAccessObject.DeleteAssetDocument(docId);
                if (result != null)
                {
                    int orgId = SecuritySession.UserProfile.OrgId;
                    string fileName = result.FileName.ToString();
                    string userId = result.CreatedUserId.ToString();
                    // Takes the second dot-separated part of the name, e.g. "manual.pdf" gives
                    // "pdf"; a name with no dot throws and the catch returns 0.
                    string ext = fileName.Split('.')[1];
                    string filePath = "";
                    filePath = strPath + orgId + "/AssetMasterFiles/" + fileName;
                    // For these extensions the handler returns 0 and leaves the file in place.
                    if (ext == "aspx" || ext == "config" || ext == "ashx" || ext == "js" || ext == "css" || ext == "ascx" || ext == "master"||ext =="rpt"
                        ||ext == "rdlc"||ext=="cs"||ext=="dll"|| ext == "asax"|| ext == "xsd")
                    {
                        return new JsonResult(0);
                    }   
                    // For local modes the path is root + orgId + "/AssetMasterFiles/" + name, e.g.
                    // Content/5/AssetMasterFiles/manual.pdf; the file is deleted and audited only
                    // if it exists.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(filePath))
                        {
                            System.IO.File.Delete(filePath);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                (int)ScreenLogs.AssetMasterDocumentDelete, "DocumentDelete", DateTime.Now, "Filename- " + fileName, (int)ActionType.Application, (int)ModuleIds.AssetManagement, false, false, null);
                        }

                    }
                    else
                    {
                        // Blob mode deletes through CommonController with the same relative path
                        // and audits unconditionally.
                        CommonController commonController = new CommonController(strConnectionString, _httpContextAccessor, configuration, env);
                        commonController.DeleteBlobFile("Content/" + orgId + "/AssetMasterFiles/" + fileName);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                (int)ScreenLogs.AssetMasterDocumentDelete, "DocumentDelete", DateTime.Now, "Filename- " + fileName, (int)ActionType.Application, (int)ModuleIds.AssetManagement, false, false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
            // Also returned when no document details were found or the local file did not exist.
            return new JsonResult(1);
        }
    }
}
