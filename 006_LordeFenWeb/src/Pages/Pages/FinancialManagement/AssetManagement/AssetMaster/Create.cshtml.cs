/*
 * Creates an asset master record from a posted Razor Page form. GET and POST both start by loading
 * the lookup lists and the blank asset setup field template. POST then runs Validate, where the
 * first failing rule writes to TempData["ErrorMessage"] and stops. If all rules pass, it copies
 * the bound fields into an AssetMaster entity with defaults and a computed next maintenance date,
 * and saves it through AssetMasterDB. On success it uploads any file path held in session against
 * the new id, stores the setup field answers as XML through AssetLogAdd, evicts cached asset
 * lookups, writes an audit entry and redirects to a fresh Create page. The constructor resolves
 * the connection, the screen title and the create, update and delete permissions.
 */
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;


namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaster;

public class CreateModel : MasterPageModel
{
    #region Properties or Varibles

    /// <summary>
    /// Filled by GetPermission during construction for the Create, Update and Delete permissions of
    /// the asset master task; nothing in this class reads them afterwards.
    /// </summary>
    public bool AllowCreate { get; set; }
    public bool AllowEdit { get; set; }
    public bool AllowDelete { get; set; }
    public string ScreenName { get; set;}
    /// <summary>
    /// Set from the hdnNavId query value in the constructor, then replaced by form binding on POST
    /// because binding runs after construction. Each redirect sends it back as a route value.
    /// </summary>
    [BindProperty]
    public int? hdnNavId { get; set; }



    /// <summary>
    /// Holds the result of getconnectionstring(configuration), not the injected options that go to
    /// the base constructor; every helper and DB object built here uses this one.
    /// </summary>
    private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
    private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
    /// <summary>
    /// Read from user configuration once per request; POST turns null or "Local Drive" into
    /// FileStoredTypeId 1, "Different Drive" into 2 and "Azure" into 3, and leaves any other text
    /// unset.
    /// </summary>
    public readonly string UploadType;
    private readonly IWebHostEnvironment env;

    [BindProperty]
    public int Id { get; set; }
    [BindProperty]
    public string AssetTag { get; set; }
    [BindProperty]
    public string ModelNumber { get; set; }
    [BindProperty]
    public int Quantity { get; set; }
    /// <summary>
    /// A null cost is stored as 0 by OnPost.
    /// </summary>
    [BindProperty]
    public int? PurchaseCost { get; set; }
    [BindProperty]
    public string Specification { get; set; }
    [BindProperty]
    public string Accessories { get; set; }
    [BindProperty]
    public bool IsMaintenanceRequired { get; set; }
    [BindProperty]
    [DataType(DataType.Date)]
    public DateTime? ServiceEntryDate { get; set; }
    /// <summary>
    /// Counted in days, because OnPost passes it to AddDays on the last maintenance or service
    /// entry date.
    /// </summary>
    [BindProperty]
    public int? MaintenancePeriod { get; set; }
    /// <summary>
    /// When maintenance is required, Validate rejects 0 and any value above MaintenancePeriod.
    /// </summary>
    [BindProperty]
    public int? AlertPeriod { get; set; }
    [BindProperty]
    public int LocationId { get; set; }
    [BindProperty]
    public int UsageStatusId { get; set; }
    [BindProperty]
    public bool IsCritical { get; set; }
    [BindProperty]
    public bool IsAmc { get; set; }
    /// <summary>
    /// Only whether this text arrived non-null matters: it decides if AMCVendorId is copied into
    /// VendorId. The text itself is never stored.
    /// </summary>
    [BindProperty]
    public string AmcVendor { get; set; }
    [BindProperty]
    public int AMCVendorId { get; set; }
    [BindProperty]
    public int? LastServiceCost { get; set; }
    [BindProperty]
    public int? TotalServiceCost { get; set; }
    [BindProperty]
    [DataType(DataType.Date)]
    public DateTime? LastMaintenanceDate { get; set; }
    [BindProperty]
    [DataType(DataType.Date)]
    public DateTime? NextMaintenanceDate { get; set; }


    [BindProperty]
    public bool IsCheckRequired { get; set; }
    /// <summary>
    /// A value above 0 is stored as CheckFrequencyId, anything else as 0; Validate rejects 0 when a
    /// check is required.
    /// </summary>
    [BindProperty]
    public short CheckFrequency { get; set; }
    [BindProperty]
    public string CheckList { get; set; }
    [BindProperty]
    [DataType(DataType.Date)]
    public DateTime? CheckedLastDate { get; set; }
    [BindProperty]
    public long? CheckedByUserId { get; set; }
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
    /// <summary>
    /// Although bound, these lists are refilled from CommonObj by LoadAsseCheck at the start of
    /// both handlers, so posted values never survive.
    /// </summary>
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
    [BindProperty]
    public List<CommonAssetMaster> _CommonAssetMasterList { get; set; }
    /// <summary>
    /// Filled by LoadAssetSetup. AssetLogAdd walks it by index to find the matching
    /// AssetSetupList[i] form fields, so it must load in the same order the form was rendered.
    /// </summary>
    [BindProperty]
    public List<GetAssetSetupDetail> AssetSetupList { get; set; }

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
    [BindProperty]
    public string FileSize { get; set; }

    /// <summary>
    /// Each read builds a new CommonAssetMaster from the current connection, accessor, environment
    /// and configuration; nothing is kept between reads. OnPost uses it for the file upload.
    /// </summary>
    public CommonAssetMaster _CommonAssetMaster
    {
        get
        {

            return new CommonAssetMaster(strConnectionString, _httpContextAccessor, env, this.configuration);
        }
    }

    #endregion
    /// <summary>
    /// strConnectionString must be assigned before SetScreenTitle, which takes it as an argument.
    /// These steps run on every request, GET and POST alike.
    /// </summary>
    public CreateModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
    {
        strConnectionString = getconnectionstring(configuration);
        hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        UploadType = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
        this.configuration = configuration;
        ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.FinancialManagementScreenId.AssetManagement.AssetMaster, strConnectionString);
        GetPermission();
        env = _env;
    }

    /// <summary>
    /// Builds the same kind of helper as _CommonAssetMaster on each access, so LoadAsseCheck
    /// creates four instances, one per lookup.
    /// </summary>
    private CommonAssetMaster CommonObj
    {
        get
        {
            return new CommonAssetMaster(strConnectionString, _httpContextAccessor, env, this.configuration);
        }
    }

    /// <summary>
    /// Returns a new AssetMasterDB on each access; Create and CreateAssetLog each get their own
    /// instance.
    /// </summary>
    public AssetMasterDB AssetMasterDBObject
    {
        get
        {
            return new AssetMasterDB(strConnectionString);
        }
    }

    /// <summary>
    /// Asks SecurityHelper separately for each permission type on the same task and only stores the
    /// answers.
    /// </summary>
    private void GetPermission()
    {

        AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaster, PermissionType.Create);
        AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaster, PermissionType.Update);
        AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaster, PermissionType.Delete);
    }
  

    /// <summary>
    /// Loads lists and the template setup fields, then presets the usage status and today's date
    /// for the form. A failure is logged and reported through TempData, and the page still renders.
    /// </summary>
    public async Task OnGet()
    {
        try
        {
            await LoadAsseCheck();
            this.UsageStatusId = 545;
            this.ServiceEntryDate = DateTime.Now.Date;

        }
        catch (Exception ex)
        {
            Log.Error(ex.ToString());
            TempData["ErrorMessage"] = "Error on loading data";
        }
    }

    /// <summary>
    /// Returns Page() when validation fails, when Create returns a code other than 1 or -300, or on
    /// any exception. Success and -300 redirect instead, so their TempData message shows on the
    /// next GET.
    /// </summary>
    public async Task<ActionResult> OnPost()
    {
        // Used only on success, to evict cached asset lookups so later readers rebuild them with
        // the new record.
        IAppCache cache = new CachingService();
        try
        {
            // Runs before validation so a redisplayed page still has its dropdowns, and so
            // AssetSetupList is loaded when AssetLogAdd later indexes it.
            await LoadAsseCheck();
            LordeFen.Core.Business.FinancialManagementBE.AssetMaster AssetMasterData = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
            if (Validate() == true)
            {
                AssetMasterData.Code = AssetTag ?? "";
                AssetMasterData.Title = AssetName;
                AssetMasterData.Specification = Specification ?? "";
                AssetMasterData.Accessories = Accessories ?? "";
                AssetMasterData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                AssetMasterData.LocationId = SecuritySession.UserProfile.LocationId;
                // A positive posted location wins; 0 or a negative value stores 0, replacing the
                // profile location set just above.
                if (this.LocationId > 0)
                {
                    AssetMasterData.LocationId = this.LocationId;
                }
                else
                {
                    AssetMasterData.LocationId = 0;
                }

                if (IsMaintenanceRequired == true)
                {
                    AssetMasterData.IsMaintanaceDetail = true;
                }
                else
                {
                    AssetMasterData.IsMaintanaceDetail = false;
                }

                if (this.AmcVendor != null)
                {
                    AssetMasterData.VendorId = AMCVendorId;
                }
                // The UsageStatusId set here is replaced by the posted value further down;
                // StatusId keeps this fixed value.
                AssetMasterData.StatusId = 121;
                AssetMasterData.GoodsReceiptNumber = "GRN01";
                AssetMasterData.GoodsReceiptDate = DateTime.Now;
                AssetMasterData.UsageStatusId = 121;
                AssetMasterData.CategoryId = AssetCategoryId;
                AssetMasterData.MinStockRequired = 0;


                // A null period also passes this test, and Convert.ToInt32 on a null nullable
                // gives 0, so null and 0 both store 0. AlertPeriod below behaves the same way.
                if (this.MaintenancePeriod != 0)
                {
                    AssetMasterData.MaintenancePeriod = Convert.ToInt32(MaintenancePeriod);
                }
                else
                {
                    AssetMasterData.MaintenancePeriod = 0;
                }
                if (this.AlertPeriod != 0)
                {
                    AssetMasterData.MaintenanceAlertPeriod = Convert.ToInt32(AlertPeriod);
                }
                else
                {
                    AssetMasterData.MaintenanceAlertPeriod = 0;
                }
                if (this.LastServiceCost != null)
                {
                    AssetMasterData.LastServiceCost = Convert.ToInt32(LastServiceCost);
                }
                else
                {
                    AssetMasterData.LastServiceCost = 0;
                }
                if (this.TotalServiceCost != null)
                {
                    AssetMasterData.TotalServiceCost = Convert.ToDecimal(TotalServiceCost);
                }
                else
                {
                    AssetMasterData.TotalServiceCost = 0;
                }
                AssetMasterData.LastDownTime = 0;
                AssetMasterData.TotalDownTime = 0;

                // Provisional date of now plus the period, with a date-only result. Validate has
                // already rejected a null ServiceEntryDate, so the block below always runs and
                // replaces this value.
                if (this.MaintenancePeriod != 0)
                {
                    if (this.MaintenancePeriod != null)
                    {
                        AssetMasterData.NextMaintenenceDate = (DateTime.Now).AddDays(int.Parse(MaintenancePeriod.ToString())).Date;
                    }
                    else
                    {
                        AssetMasterData.NextMaintenenceDate = DateTime.Now;
                    }
                }
                else
                {
                    AssetMasterData.NextMaintenenceDate = DateTime.Now;
                }

                AssetMasterData.ModalNumber = ModelNumber ?? "";

                if (IsAmc == true)
                {
                    AssetMasterData.IsAmc = true;
                    AssetMasterData.AmcVendorId = AMCVendorId;
                }
                else
                {
                    AssetMasterData.IsAmc = false;
                    AssetMasterData.AmcVendorId = 0;
                }

                if (IsCritical == true)
                {
                    AssetMasterData.IsCritical = true;
                }
                else
                {
                    AssetMasterData.IsCritical = false;
                }

                AssetMasterData.CheckedRemark = CheckedRemark ?? "";

                AssetMasterData.UsageStatusId = this.UsageStatusId;
                AssetMasterData.NoOfRecords = this.Quantity;
                if (this.PurchaseCost != null)
                {
                    AssetMasterData.PurchaseCost = Convert.ToInt32(PurchaseCost);
                }
                else
                {
                    AssetMasterData.PurchaseCost = 0;
                }

                // The next maintenance date starts from LastMaintenanceDate when given, otherwise
                // from ServiceEntryDate, plus MaintenancePeriod days. With an entry on day D, no
                // last maintenance and a period of 90, it is D+90. With a period of 0 it stays
                // today. With a last maintenance date and a null period it equals that date, since
                // the null converts to 0 days.
                if (this.ServiceEntryDate != null)
                {
                    AssetMasterData.ServiceEntry = Convert.ToDateTime(ServiceEntryDate);


                    DateTime NextMaintenenceDate = System.DateTime.Today;
                    if (this.LastMaintenanceDate != null)
                    {
                        if (this.MaintenancePeriod != 0)
                        {
                            NextMaintenenceDate = Convert.ToDateTime(LastMaintenanceDate);
                            NextMaintenenceDate = NextMaintenenceDate.AddDays(Convert.ToInt32(MaintenancePeriod));
                        }

                    }
                    else
                    {
                        if (this.ServiceEntryDate != null)
                        {
                            if (this.MaintenancePeriod != 0)
                            {
                                NextMaintenenceDate = Convert.ToDateTime(ServiceEntryDate);

                                NextMaintenenceDate = NextMaintenenceDate.AddDays(Convert.ToInt32(MaintenancePeriod));


                            }
                        }
                    }

                    // Round-tripping through ToShortDateString drops the time part using the
                    // current culture; only the page model copy is changed here.
                    this.NextMaintenanceDate = Convert.ToDateTime(NextMaintenenceDate.ToShortDateString());
                    AssetMasterData.NextMaintenenceDate = NextMaintenenceDate;
                }

                // Without a last maintenance date, the service entry date is recorded as the last
                // maintenance.
                if (LastMaintenanceDate != null)
                {
                    AssetMasterData.LastMaintenenceData = LastMaintenanceDate;
                }
                else
                {
                    AssetMasterData.LastMaintenenceData = AssetMasterData.ServiceEntry;
                }
                // Creator and organisation come from the session profile, not from the form.
                AssetMasterData.CreatedUserId = SecuritySession.UserProfile.UserId;
                AssetMasterData.OrgId = SecuritySession.UserProfile.OrgId;
                if (IsCheckRequired == true)
                {
                    AssetMasterData.IsCheckRequired = true;
                }
                else
                {
                    AssetMasterData.IsCheckRequired = false;
                }

                // When no date is posted, the entity keeps its own default; the renewal and
                // calibration dates below follow the same rule.
                if (this.CheckedLastDate != null)
                {
                    AssetMasterData.CheckedLastDate = Convert.ToDateTime(CheckedLastDate);
                }


                if (this.CheckFrequency > 0)
                {
                    AssetMasterData.CheckFrequencyId = CheckFrequency;
                }
                else
                {
                    AssetMasterData.CheckFrequencyId = 0;
                }
                AssetMasterData.CheckList = CheckList ?? "";

                if (IsRenewRequired == true)
                {
                    AssetMasterData.IsRenewRequired = true;
                }
                else
                {
                    AssetMasterData.IsRenewRequired = false;
                }

                if (this.RenewLastDate != null)
                {
                    AssetMasterData.RenewLastDate = Convert.ToDateTime(RenewLastDate);
                }
                if (this.RenewNextDate != null)
                {
                    AssetMasterData.RenewNextDate = Convert.ToDateTime(RenewNextDate);
                }


                AssetMasterData.RenewRemark = RenewRemark ?? "";

                AssetMasterData.RenewCheckList = RenewCheckList ?? "";

                if (this.RenewAlertBeforeDays != 0)
                {
                    AssetMasterData.RenewAlertBeforeDays = RenewAlertBeforeDays;
                }

                else
                {
                    AssetMasterData.RenewAlertBeforeDays = 0;
                }


                AssetMasterData.IsCalibrationRequired = this.IsCalibrationRequired;

                if (this.CalibrationDoneDate != null)
                {
                    AssetMasterData.CalibrationDoneDate = Convert.ToDateTime(CalibrationDoneDate);

                }
                if (this.CalibrationDueDate != null)
                {
                    AssetMasterData.CalibrationDueDate = Convert.ToDateTime(CalibrationDueDate);

                }


                // Code 1 means success, with Id holding the new asset's key. Code -300 is shown as
                // a missing prefix. Any other code falls through to Page() without a message set
                // here.
                Result ResultData = await AssetMasterDBObject.Create(AssetMasterData);
                if (UploadType == null || UploadType == "Local Drive")
                {
                    AssetMasterData.FileStoredTypeId = 1;

                }

                else if (UploadType == "Different Drive")
                {
                    AssetMasterData.FileStoredTypeId = 2;

                }
                else if (UploadType == "Azure")
                {
                    AssetMasterData.FileStoredTypeId = 3;

                }
                String? FileName = "";
                // The path is kept in session by another request. It is uploaded against the new
                // asset id and then removed, so a later create in the same session does not reuse
                // it.
                if (ResultData.Code == 1 && HttpContext.Session.GetString("FilePath") != null) { 
                    FileName = HttpContext.Session.GetString("FilePath");
                    Dictionary<string, string> FileList = await _CommonAssetMaster.UploadFile(FileName, Convert.ToInt32(ResultData.Id));
                    HttpContext.Session.Remove("FilePath");
                }

                
                
                if (ResultData.Code == 1)
                {
                    // Setup answers are saved only after the asset exists, because AssetLogAdd
                    // needs its id. Failures inside it are logged and swallowed, so creation still
                    // reports success.
                    await AssetLogAdd(Convert.ToInt32(ResultData.Id));
                    ClearUI();
                    // These keys and LoadAssetTags below hold lookups built from asset data;
                    // removing them forces a reload that includes the new asset.
                    cache.Remove("SAssetManagement.AllCode");
                    cache.Remove("sAssetManagement.MantenanceSchedule");
                    cache.Remove("sAssetManagement.ModelNumber");
                    cache.Remove("AssetManagement.AssetManagementMasterCodeWO");
                    TempData["Message"] = "Asset Master Created SuccessFully";
                    // Records the creation against the asset master screen, using the posted asset
                    // tag as the reference.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.FinancialManagementScreenId.AssetManagement.AssetMaster, "Create", 0, AssetTag, 3, 2023);
                    cache.Remove("LoadAssetTags");
                    // Redirect after post, so a browser refresh cannot create the asset twice;
                    // hdnNavId travels as a route value.
                    return RedirectToPage("./Create", new { hdnNavId });
                    
                }
                else if (ResultData.Code == -300)
                {
                    TempData["ErrorMessage"] = "Prefix is not set";
                    return RedirectToPage("./Create", new { hdnNavId });
                    
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.ToString());
            TempData["ErrorMessage"] = "Error On Creation";
        }
        return Page();
    }

    /// <summary>
    /// Builds one XML document from the posted setup answers: a Table element with one AssetField
    /// per row whose response field was posted. The setup id at that index becomes AssetSetupId,
    /// and the trimmed answer is escaped with SecurityElement.Escape. For rows with ids 7 and 9
    /// where only the second posted "OK", the result is a Table holding a single AssetField with
    /// AssetSetupId='9' and AssetLogFieldResponse='OK'.
    /// </summary>
    public async Task AssetLogAdd(int AssetId)
    {
        try
        {
            int AssetLogAdd = 0;
            var XmlAssetList = "<Table>\r\n";
            for (int i = 0; i < AssetSetupList.Count; i++)
            {
                if (Request.Form["AssetSetupList[" + i + "].AssetLogFieldResponse"].Count > 0)
                {
                    XmlAssetList += "<AssetField AssetSetupId='" + AssetSetupList[i].Id + "' AssetLogFieldResponse='" + System.Security.SecurityElement.Escape(Request.Form["AssetSetupList[" + i + "].AssetLogFieldResponse"].ToString().Trim()) + "'  />\r\n";
                }
            }

            XmlAssetList += "</Table>";

            // A status of 1 triggers an audit entry and a reload of AssetSetupList for this asset;
            // any other status is silently ignored.
            int AssetStatus = await AssetMasterDBObject.CreateAssetLog(XmlAssetList, AssetId);
            AssetLogAdd = AssetStatus;
            if (AssetLogAdd == 1)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.FinancialManagementScreenId.AssetManagement.AssetMaster, "Asset Setup Added", 0, AssetId.ToString(), 3, 2023);

                await LoadAssetSetup(AssetId);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.ToString());
        }
    }

    /// <summary>
    /// Rules are checked in order, and the first failure sets TempData["ErrorMessage"] and returns
    /// false, so only one message is shown at a time. Null nullable numbers pass the zero and
    /// greater-than checks because those comparisons are false for null. For example, with
    /// maintenance required, a period of 30 and an alert of 45 are rejected, while a null period
    /// with an alert of 5 passes.
    /// </summary>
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
        if(IsMaintenanceRequired == true && LocationId == 0)
        {
            TempData["ErrorMessage"] = "Please Select Location.";
            return false;
        }
        if(AssetCategoryId == 0)
        {
            TempData["ErrorMessage"] = "Please Select Category.";
            return false;
        }
        if (UsageStatusId == 0)
        {
            TempData["ErrorMessage"] = "Please Select Usage Status.";
            return false;
        }
        if (ServiceEntryDate == null)
        {
            TempData["ErrorMessage"] = "Enter Service Entry Date";
            return false;
        }
        if (this.IsMaintenanceRequired == true)
        {
            if (this.MaintenancePeriod == 0)
            {
                TempData["ErrorMessage"] = "Enter Maintenance Period";
                return false;
            }
            if (this.AlertPeriod == 0)
            {
                TempData["ErrorMessage"] = "Enter Alert Period";
                return false;
            }
            if (AlertPeriod > MaintenancePeriod)
            {
                TempData["ErrorMessage"] = "Alert Period can not be greater than Maintanance Period";
                return false;
            }
            if (LocationId == 0)
            {
                TempData["ErrorMessage"] = "Please Select Location";
                return false;
            }
        }
        // Only an empty vendor string is rejected here; a null AmcVendor passes.
        if (IsAmc == true)
        {
            if (AmcVendor == "")
            {
                TempData["ErrorMessage"] = "Please Enter AMC Vender Name";
                return false;
            }
        }
        if (IsCheckRequired == true)
        {
            if (CheckedLastDate == null)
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
        if (IsMaintenanceRequired == true)
        {
            if (LocationId == 0)
            {
                TempData["ErrorMessage"] = "Please Select Current Location";
                return false;
            }
        }


        if (IsRenewRequired == true)
        {
            if (RenewLastDate == null)
            {
                TempData["ErrorMessage"] = "Enter Renew Last Date";
                return false;
            }
            if (RenewNextDate == null)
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

        if (this.IsCalibrationRequired == true)
        {
            if (this.CalibrationDoneDate == null)
            {
                TempData["ErrorMessage"] = "Enter Calibration Done Date";
                return false;
            }
        }


        return true;

    }
    /// <summary>
    /// Loads the four dropdown lists and the blank setup template, where 0 selects the
    /// parameterless query in LoadAssetSetup.
    /// </summary>
    private async Task LoadAsseCheck()
    {

        _LocationList = await CommonObj.LoadLocation();
        _StatusList = await CommonObj.LoadStatus();
        _AssetCategoryList = await CommonObj.LoadCategory();
        _CheckFrequencyList = await CommonObj.LoadFrequency();
        await LoadAssetSetup(0);


    }
    /// <summary>
    /// Resets the form fields to starting values; Quantity goes to 1 and ServiceEntryDate to the
    /// current date and time.
    /// </summary>
    private void ClearUI()
    {
        Id = 0;
        AssetName = "";
        AssetTag = "";
        AssetCategoryId = 0;
        ModelNumber = "";
        Quantity = 1;
        PurchaseCost = 0;
        Specification = "";
        Accessories = "";
        IsMaintenanceRequired = false;
        ServiceEntryDate = DateTime.Now;
        MaintenancePeriod = 0;
        AlertPeriod = 0;
        LocationId = 0;
        UsageStatusId = 0;
        IsCritical = false;
        IsAmc = false;
        LastServiceCost = 0;
        TotalServiceCost = 0;
        AMCVendorId = 0;
        IsCheckRequired = false;
        RenewRemark = "";
        RenewCheckList = "";
        RenewAlertBeforeDays = 0;

    }

    public async Task LoadAssetSetup(int? AssetId)
    {
        string SQLQueryString = mr.auik.s;

        if (AssetId != null && AssetId > 0)
        {
            SQLQueryString = mr.avdz.s;

            AssetSetupList = (await clOnnObj.ExecuteSQLAsync<GetAssetSetupDetail>(
                                    SQLQueryString, CommandType.Text,
                                    clOnnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString())
                                    )).ToList();
        }
        else
        {
            AssetSetupList = (await clOnnObj.ExecuteSQLAsync<GetAssetSetupDetail>(
                                SQLQueryString, CommandType.Text
                                )).ToList();
        }

        ((List<GetAssetSetupDetail>)AssetSetupList).Where(a => a.FieldTypeId == 2).ToList().ForEach(a =>
        {
            // Rows of field type 2 get their comma-separated FieldList split into dropdown
            // options. "A,B" gives two items, no trimming is done, and a null or empty list leaves
            // ddlAssetSetup null.
            a.ddlAssetSetup = !string.IsNullOrEmpty(a.FieldList) ? a.FieldList.Split(',').ToList() : null;
        });


    }
    /// <summary>
    /// String-typed id and name pairs for location, status, category and frequency.
    /// </summary>
    public class GetSelectList
    {
        public string? LocationId { get; set; }
        public string? LocationName { get; set; }
        public string? StatusId { get; set; }
        public string? StatusName { get; set; }
        public string? AssetCategoryId { get; set; }
        public string? AssetCategoryName { get; set; }
        public string? FrequencyId { get; set; }
        public string? FrequencyName { get; set; }

    }
    /// <summary>
    /// Row shape returned by LoadAssetSetup. Id is what AssetLogAdd writes as AssetSetupId, and
    /// AssetLogAdd reads the raw form value for AssetLogFieldResponse rather than this bound
    /// property.
    /// </summary>
    public class GetAssetSetupDetail
    {
        public int AssetId { get; set; }
        public int Id { get; set; }
        public int FieldTypeId { get; set; }
        public string? FieldGroup { get; set; }
        public string? FieldRemark { get; set; }
        public List<string>? ddlAssetSetup { get; set; }
        public string? FieldList { get; set; }
        [BindProperty]
        public string? AssetLogFieldResponse { get; set; }
        public string? DropDownIncidentSetup { get; set; }
    }
}
