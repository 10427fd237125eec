/*
 * Runs a Razor page that searches, edits and bulk-copies service costs by main type, category,
 * type and service. On GET it fills only the main-type dropdowns. On POST, the button that was
 * pressed picks one of three flows. Search loads matching costs into session and the grid. Save
 * writes the checked grid rows through ServiceCostDB and redirects. Apply deletes the target
 * type's existing costs and writes multiplied copies of the source type's costs. Type dropdowns
 * load from one of three SQL queries chosen by category id, either during a post or through the
 * CategoryChange JSON handler.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ServiceCost
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection options set in the constructor from configuration; every per-access helper
        /// below (CommonFunction, CommonController, clConn, ServiceCostDB) is built from this
        /// value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _ContextAccessor;
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }
        public bool AllowUpdate { get; set; }
        public bool IsSaveVisible { get; set; }

        /// <summary>
        /// True only when the response follows an Apply post, so the view can show the copy-cost
        /// tab instead of the search tab.
        /// </summary>
        public bool IsViewCostTab { get; set; }

        /// <summary>
        /// Multiplier text for Apply; SaveCal turns null or empty into "0" and parses it with
        /// Convert.ToDecimal.
        /// </summary>
        [BindProperty]
        public string txtCalculateAmout { get; set; }

        /// <summary>
        /// Search and edit criteria; validatesave requires main type, type and category to be above
        /// zero before a search or a save runs.
        /// </summary>
        [BindProperty]
        public int SCMainTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSCMainType { get; set; }

        [BindProperty]
        public int SCCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSCCategory { get; set; }

        [BindProperty]
        public int SCTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSCType { get; set; }

        [BindProperty]
        public int SCServiceId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSCService { get; set; }

        /// <summary>
        /// Source criteria for Apply; SaveCal reads costs for this main type, category, type and
        /// service.
        /// </summary>
        [BindProperty]
        public int FromMainTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFromMainType { get; set; }

        [BindProperty]
        public int FromCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFromCategory { get; set; }

        [BindProperty]
        public string FromTypeText { get; set; }

        [BindProperty]
        public int FromTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFromType { get; set; }

        [BindProperty]
        public int FromServiceId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFromService { get; set; }

        [BindProperty]
        public int ToMainTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToMainType { get; set; }

        [BindProperty]
        public int ToCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToCategory { get; set; }

        /// <summary>
        /// Target types for Apply, posted as an array so that one source can be copied to several
        /// types; SaveCal loops over every element.
        /// </summary>
        [BindProperty]
        public int[] ToTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToType { get; set; }

        [BindProperty]
        public int ToServiceId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToService { get; set; }

        /// <summary>
        /// Grid rows shown after a search and posted back on Save; SaveData writes only rows whose
        /// Ischecked is true.
        /// </summary>
        [BindProperty]
        public List<ServiceItem> LstServiceItemData { get; set; }

        public List<SelectListItem> ddlFilter { get; set; }
        /// <summary>
        /// Navigation id read from the query string in the constructor.
        /// </summary>
        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }

        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each access builds a new CommonFunction, so no state carries over between uses.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// Each access builds a new CommonController from _configuration and env, which the
        /// constructor assigns late, so this must not be used earlier in the constructor.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
            }
        }
        /// <summary>
        /// Order matters here: strConnectionString must be set before SetScreenTitle uses it, and
        /// the permission check runs per request because page models are created per request.
        /// </summary>
        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ServiceCost, strConnectionString);
            this._ContextAccessor = httpContextAccessor;
            GetPermission();
            // Reads hdnNavId from the current request's query string at construction time.
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            this._configuration = configuration;
            _localizer = localizer;
            env = _env;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// AllowUpdate reflects whether the user holds the Save permission for the service cost
        /// task.
        /// </summary>
        private void GetPermission()
        {
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.ServiceCost, PermissionType.Save);
        }

        /// <summary>
        /// Each access builds a new ServiceCostDB, so calls in a loop each get their own instance.
        /// </summary>
        public ServiceCostDB ServiceCostServiceClient
        {
            get
            {
                return new ServiceCostDB(strConnectionString);
            }
        }
        /// <summary>
        /// BindProperty values are bound only on POST by default, so all ids are 0 here and
        /// BindDropDownList fills only the main-type lists.
        /// </summary>
        public async Task OnGet()
        {
            await BindDropDownList();
        }
        /// <summary>
        /// Dispatches on which submit button is in the form: Save, then Apply, otherwise a search.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (Request.Form["Save"].Count > 0)
            {

                IsViewCostTab = false;
                // Dropdowns are rebuilt before saving because SaveData clears the SC criteria on
                // success, and the type list depends on SCCategoryId.
                await BindDropDownList();

                // On success, redirecting to Index avoids a resubmit on refresh, and the TempData
                // message survives the redirect; on failure the page re-renders with the
                // validation or error message.
                var result = await SaveData();
                if (result)
                {
                    return RedirectToPage("Index");
                }
                return Page();
            }
            else
            {
                if (Request.Form["Apply"].Count > 0)
                {
                    await BindDropDownList();
                    if (SaveCal())
                    {
                        // The Apply audit entry is written only when SaveCal returns true.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ServiceCost, "Apply", 0, "", (int)PermissionType.Save, 2023, false, false);
                    }
                    IsViewCostTab = true;
                    return Page();
                }
                else
                {
                    // Search branch: it loads the grid only when validatesave passes; otherwise
                    // validatesave leaves its message in TempData.
                    if (validatesave())
                    {
                        GetServiceList();
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ServiceCost, "Search", 0, "", (int)PermissionType.Save, 2023, false, false);
                        // Tag helpers render values from ModelState before model properties, so
                        // clearing it makes the page show the freshly loaded grid instead of the
                        // posted values.
                        ModelState.Clear();
                    }
                    IsViewCostTab = false;
                    await BindDropDownList();
                    return Page();
                }
            }

        }
        /// <summary>
        /// Copies the costs of one source type to each selected target type, multiplying each cost
        /// by txtCalculateAmout. Returns false with a TempData message when validation fails. Once
        /// validation passes it returns true, even when no source rows had a positive cost.
        /// </summary>
        public bool SaveCal()
        {
            if (string.IsNullOrEmpty(txtCalculateAmout))
            {
                txtCalculateAmout = "0";
            }
            IsSaveVisible = false;

            string msg = "";
            string ValidationMsg = "";

            // Note that only the literal text "0" is rejected here, so text such as "0.0" passes
            // this check.
            if (FromMainTypeId > 0 && ToMainTypeId > 0 && FromCategoryId > 0 && ToCategoryId > 0 && FromTypeId > 0 && txtCalculateAmout != null && txtCalculateAmout != "" && txtCalculateAmout != "0")
            {
                short tgId = 0;
                short ttId = 0;
                short fgId = 0;
                short ftId = 0;


                // The two short ids passed to GetServiceCost come in pairs chosen only by whether
                // the service id equals 1: (1,2) for 1 and (3,4) otherwise.
                if (ToServiceId == 1)
                {
                    tgId = 1;
                    ttId = 2;
                }
                else
                {
                    tgId = 3;
                    ttId = 4;
                }
                if (FromServiceId == 1)
                {
                    fgId = 1;
                    ftId = 2;
                }
                else
                {
                    fgId = 3;
                    ftId = 4;
                }

                short TMnId = 0;
                short FMnId = 0;
                if (ToMainTypeId > 0)
                {
                    TMnId = Convert.ToInt16(ToMainTypeId);
                }
                if (FromMainTypeId > 0)
                {
                    FMnId = Convert.ToInt16(FromMainTypeId);
                }

                short TpcId = 0;
                short FcId = 0;
                if (ToCategoryId > 0)
                {
                    TpcId = Convert.ToInt16(ToCategoryId);
                }
                if (FromCategoryId > 0)
                {
                    FcId = Convert.ToInt16(FromCategoryId);
                }

                int InvId = 0;
                int InvIdTo = 0;

                // This leaves InvIdTo holding the last selected target type; for example, [5, 8]
                // gives 8. That is the type whose existing costs are looked up for deletion below.
                foreach (int item in ToTypeId)
                {
                    InvIdTo = item;
                }
                if (FromTypeId > 0)
                {
                    InvId = FromTypeId;
                }

                ValidationMsg = "";
                int iii = 0;
                // Rejects a copy onto itself: any target type equal to the source under the same
                // main type, category and service sets the message. iii counts the selected
                // targets so that an empty array is caught next.
                foreach (var item in ToTypeId)
                {
                    iii = iii + 1;

                    if (FromMainTypeId == ToMainTypeId && FromCategoryId == ToCategoryId && FromTypeId == item && FromServiceId == ToServiceId)
                    {
                        ValidationMsg = "Cannot Select From and Copy To both Same Criteria.";
                    }
                }


                if (iii == 0)
                {
                    ValidationMsg = "Select at least one Copy Type";
                }

                if (ValidationMsg != "")
                {
                    TempData["ValidationMessage"] = ValidationMsg;
                    return false;
                }

                // Deletes the existing cost rows of the last target type before the new rows are
                // inserted, so that the copy replaces them rather than adding to them.
                var selectstoredServiceList = ServiceCostServiceClient.GetServiceCost(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, TMnId, TpcId, InvIdTo, tgId, ttId);

                if (selectstoredServiceList != null)
                {
                    var ds2 = LordeFen.Report.Pages.ConvertDatasetFromList.ToDataSet(selectstoredServiceList);
                    DataView view_ds2 = new DataView(ds2.Tables[0]);
                    DataTable distinctstoredValues = view_ds2.ToTable(false, "Id");
                    string IDs = "";
                    if (distinctstoredValues.Rows.Count > 0)
                    {
                        // Joins the Id column into a comma list; rows with ids 4, 9 and 12 give
                        // "4,9,12", which is passed as the @rIDs VarChar(200) parameter.
                        for (int i = 0; i <= distinctstoredValues.Rows.Count - 1; i++)
                        {
                            if (i == 0)
                            {
                                IDs = distinctstoredValues.Rows[i][0].ToString();
                            }
                            else
                            {
                                IDs = IDs + "," + distinctstoredValues.Rows[i][0].ToString();
                            }

                        }
                    }

                    // Delete Data To table
                    if (!string.IsNullOrEmpty(IDs))
                    {
                        SqlParameter[] sqlParam = new SqlParameter[3];
                        sqlParam[0] = clConnObj.GetSqlParam("@rIDs", SqlDbType.VarChar, 200, IDs);
                        sqlParam[1] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString());
                        sqlParam[2] = clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString());
                        clConnObj.ExecuteNonQuerySQL("[sOrderEntry].[pDeleteServiceCost]", sqlParam);
                    }
                }

                if (ValidationMsg == "")
                {
                    // Loads the source costs using the From criteria and the service pair chosen
                    // above.
                    var selectServiceList = ServiceCostServiceClient.GetServiceCost(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, FMnId, FcId, InvId, fgId, ftId);

                    if (selectServiceList != null)
                    {

                        var ds = LordeFen.Report.Pages.ConvertDatasetFromList.ToDataSet(selectServiceList);

                        DataView view = new DataView(ds.Tables[0]);
                        // Only rows with a positive ServiceCost are copied; zero-cost services are
                        // left out of the target.
                        view.RowFilter = "ServiceCost > 0";
                        DataSet dnew = new DataSet();
                        dnew.Tables.Add(view.ToTable());
                        ds = dnew.Copy();
                        DataTable dtvalues = ds.Tables[0];
                        long result = 0;
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            ServiceItem objItemMaster;
                            List<ServiceItem> LstServiceItemMaster = new List<ServiceItem>();
                            int Id = 0;
                            int ischeckcount = 0;
                            int InvCount = 0;
                            // Every target type receives every filtered source row; for example, 2
                            // target types and 3 rows make 6 CreateServiceCost calls.
                            foreach (var item in ToTypeId)
                            {
                                InvCount = InvCount + 1;
                                for (int i = 0; i <= dtvalues.Rows.Count - 1; i++)
                                {

                                    Id = 0;
                                    ischeckcount = ischeckcount + 1;
                                    objItemMaster = new ServiceItem();
                                    // Id is 0 for every copied row, so each is sent to
                                    // CreateServiceCost as a new item rather than one matched to
                                    // an existing Id.
                                    objItemMaster.Id = Id;
                                    objItemMaster.ServiceId = int.Parse(dtvalues.Rows[i]["ServiceId"].ToString());
                                    objItemMaster.MainTypeId = Convert.ToInt16(ToMainTypeId);
                                    objItemMaster.ConsumerCategoryId = Convert.ToInt16(ToCategoryId);
                                    objItemMaster.ConsumerTypeId = item;
                                    if (dtvalues.Rows[i]["ServiceCost"].ToString() != null)
                                    {
                                        // New cost = source cost × multiplier; a cost of 200 with
                                        // txtCalculateAmout "1.1" gives 220.
                                        objItemMaster.ServiceCost = Convert.ToDecimal(Convert.ToDecimal(dtvalues.Rows[i]["ServiceCost"]) * Convert.ToDecimal(txtCalculateAmout));
                                    }
                                    // result keeps only the last call's return value, and that
                                    // value alone decides the success message below.
                                    result = ServiceCostServiceClient.CreateServiceCost(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, objItemMaster);
                                }

                            }
                            if (InvCount == 0)
                            {
                                TempData["ValidationMessage"] = "Select atlist one Copy Type";
                            }
                        }
                        else if (FromTypeId > 0)
                        {
                            // No positive source costs were found; the message shows the source
                            // type id, and nothing is written.
                            TempData["ValidationMessage"] = "Service Cost for  " + FromTypeId.ToString() + "  has not been updated";
                        }
                        else
                        {
                            TempData["ValidationMessage"] = "Service Cost has not been updated";
                        }
                        if (result > 0)
                        {
                            TempData["Message"] = "Saved Successfully";
                        }
                    }
                }
                else
                {
                    TempData["ValidationMessage"] = ValidationMsg;
                    return false;
                }

            }
            else
            {
                // Validation failed; each missing field appends a message, joined with "</br>" so
                // the view can render one message per line.
                if (FromMainTypeId == 0)
                {
                    if (msg != "")
                    {
                        msg = msg + "</br> Please Select From Main Type.";
                    }
                    else
                    {
                        msg = msg + "Please Select From Main Type.";
                    }
                }
                if (ToMainTypeId == 0)
                {
                    if (msg != "")
                    {
                        msg = msg + "</br> Please Select Copy Main Type.";
                    }
                    else
                    {
                        msg = msg + "Please Select Copy Main Type.";
                    }
                }
                if (FromCategoryId == 0)
                {
                    if (msg != "")
                    {
                        msg = msg + "</br> Please Select From Category.";
                    }
                    else
                    {
                        msg = msg + " Please Select From Category.";
                    }
                }
                if (ToCategoryId == 0)
                {
                    if (msg != "")
                    {
                        msg = msg + "</br> Please Select Copy Category.";
                    }
                    else
                    {
                        msg = msg + " Please Select Copy Category.";
                    }
                }
                if (FromTypeId <= 0)
                {
                    if (msg != "")
                    {
                        msg = msg + "</br> Please Select From Type.";
                    }
                    else
                    {
                        msg = msg + " Please Select From Type.";
                    }
                }
                if (Convert.ToDecimal(txtCalculateAmout) == 0)
                {
                    if (msg != "")
                    {
                        msg = msg + "</br> Please Enter Calculate Amount.";
                    }
                    else
                    {
                        msg = msg + " Please Enter Calculate Amount.";
                    }
                }

                if (Convert.ToDecimal(txtCalculateAmout) > 0 && txtCalculateAmout == "0")
                {
                    if (msg != "")
                    {
                        msg = msg + "</br> Please Enter Calculate Amount More then zero.";
                    }
                    else
                    {
                        msg = msg + " Please Enter Calculate Amount More then zero.";
                    }
                }
            }
            if (msg != "")
            {
                TempData["ValidationMessage"] = msg;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the grid rows the user checked under the current SC criteria, then reloads the
        /// grid, logs a Save audit entry and clears the criteria. Any exception is logged and
        /// turned into an error message with a false result.
        /// </summary>
        public async Task<bool> SaveData()
        {
            try
            {
                if (!validatesave())
                {
                    return false;
                }
                ServiceItem objItemMaster;
                List<ServiceItem> LstServiceItemMaster = new List<ServiceItem>();
                int i = 0;
                // LstServiceItemData is the posted grid; each checked row produces one
                // CreateServiceCost call, and the return value is not checked.
                foreach (ServiceItem item in LstServiceItemData)
                {
                    if (item.Ischecked == true)
                    {
                        i = i + 1;
                        objItemMaster = new ServiceItem();
                        // Unlike Apply, the row's existing Id is passed through, so edits keep
                        // their identity.
                        objItemMaster.Id = item.Id;
                        objItemMaster.ServiceId = item.ServiceId;
                        objItemMaster.MainTypeId = Convert.ToInt16(SCMainTypeId);
                        objItemMaster.ConsumerCategoryId = Convert.ToInt16(SCCategoryId);
                        if (SCTypeId > 0)
                        {
                            objItemMaster.ConsumerTypeId = SCTypeId;
                        }
                        objItemMaster.ServiceCost = item.ServiceCost;
                        var result = ServiceCostServiceClient.CreateServiceCost(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, objItemMaster);
                    }
                }

                // Nothing was checked, so no write happened and the caller re-renders the page.
                if (i == 0)
                {
                    TempData["ValidationMessage"] = "Select one record for save";
                    return false;
                }

                // Reloads using the criteria still set, before ClearSearchCriteria resets them.
                GetServiceList();

                TempData["Message"] = "Saved Successfully";
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ServiceCost, "Save", 0, "", (int)PermissionType.Save, 2023, false, false);

                ClearSearchCriteria();
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                return false;
            }
        }
        /// <summary>
        /// Resets the search criteria to 0 after a successful save.
        /// </summary>
        private void ClearSearchCriteria()
        {
            SCMainTypeId = 0;
            SCCategoryId = 0;
            SCTypeId = 0;
        }
        /// <summary>
        /// Loads the service costs for the SC criteria into session and the grid. The session list
        /// is cleared and the grid is rebound first, so an empty or null result leaves the grid
        /// empty instead of showing stale rows.
        /// </summary>
        private void GetServiceList()
        {
            short MainTypeId = 0;
            short CategoryId = 0;
            int TypeId = 0;
            SessionHelper.OrderEntrySession.TestItemMaster_TestItemDataList = null;
            BindServiceCostGridView();
            short gId = 0;
            short tId = 0;

            // Same service-id-to-pair rule as SaveCal: 1 gives (1,2), anything else gives (3,4).
            if (SCServiceId.ToString() == "1")
            {
                gId = 1;
                tId = 2;
            }
            else
            {
                gId = 3;
                tId = 4;
            }

            if (SCMainTypeId > 0)
            {
                MainTypeId = Convert.ToInt16(SCMainTypeId);
            }

            if (SCCategoryId > 0)
            {
                CategoryId = Convert.ToInt16(SCCategoryId);
            }
            if (SCTypeId > 0)
            {
                TypeId = SCTypeId;
            }

            var selectServiceList = ServiceCostServiceClient.GetServiceCost(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, MainTypeId, CategoryId, TypeId, gId, tId);

            // Session is filled only when rows came back, so the grid stays null for an empty
            // result.
            if (selectServiceList != null)
            {
                if (selectServiceList.Count > 0)
                {
                    SessionHelper.OrderEntrySession.TestItemMaster_TestItemDataList = selectServiceList;
                    BindServiceCostGridView();
                }
            }
        }
        /// <summary>
        /// Copies the session list into the bound grid property; the grid therefore shows whatever
        /// GetServiceList last stored.
        /// </summary>
        private void BindServiceCostGridView()
        {
            ServiceItem objItemMaster = new ServiceItem();
            List<ServiceItem> LstServiceItemList = SessionHelper.OrderEntrySession.TestItemMaster_TestItemDataList;
            LstServiceItemData = LstServiceItemList;
        }
        /// <summary>
        /// Rebuilds the dropdowns on every request, since they are not reliably posted back. The
        /// three main-type lists come from the same call and filter string; the type lists load
        /// only for categories already chosen.
        /// </summary>
        public async Task BindDropDownList()
        {

            ddlSCMainType = await _commonController.ExaminationMainTypeMasterGet(false, "0,1,2,3,4,5,6,7,9");

            ddlFromMainType = await _commonController.ExaminationMainTypeMasterGet(false, "0,1,2,3,4,5,6,7,9");

            ddlToMainType = await _commonController.ExaminationMainTypeMasterGet(false, "0,1,2,3,4,5,6,7,9");


            if (SCCategoryId > 0)
            {
                ddlSCType = BindTypeDropDownList(SCCategoryId);
            }
            if (FromCategoryId > 0)
            {
                ddlFromType = BindTypeDropDownList(FromCategoryId);
            }
            if (ToCategoryId > 0)
            {
                ddlToType = BindTypeDropDownList(ToCategoryId);
            }
        }
        /// <summary>
        /// Checks the criteria in order (main type, type, category) and stops at the first one that
        /// is missing, so only one message is shown at a time.
        /// </summary>
        private bool validatesave()
        {
            if (SCMainTypeId <= 0)
            {
                TempData["ValidationMessage"] = "Select Main Type";
                return false;
            }
            if (SCTypeId <= 0)
            {
                TempData["ValidationMessage"] = "Select Type";
                return false;
            }
            if (SCCategoryId <= 0)
            {
                TempData["ValidationMessage"] = "Select Category";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the type options for a category. Only ids 95, 1009 and 1001 have a query, and
        /// each result starts with a "Select" row whose Id is -1. Any other id, a non-positive id
        /// or a failed query returns an empty list.
        /// </summary>
        public List<SelectListItem> BindTypeDropDownList(int CategoryId)
        {
            List<SelectListItem> lstType = new List<SelectListItem>();
            try
            {
                if (CategoryId > 0)
                {
                    if (CategoryId.ToString() == "95")
                    {
                        // UNION ALL puts the placeholder row first; the three columns Id, Code and
                        // DisplayText line up with the SelectListItem result.
                        string qrytest = """
                                    Select '-1' as Id,'Select' as Code,'Select' as DisplayText Union All Select ConsumerTypeId as Id,Concat(ts.LegacyCode,'-',ts.ConsumerType) as Code,Concat(ts.LegacyCode,'-',ts.ConsumerType) as DisplayText
                                    From  [sOrderEntry].[ConsumerType] ts (nolock)
                                    Where ts.IsObsolete=@rIsObsolete and ConsumerCategoryId=@rOrgId
                                    Order by 4 asc
                                    """;
                        // .Result waits synchronously for the query, because this method is also
                        // called from the synchronous JSON handler.
                        var lstLocationUnit = clConnObj.ExecuteSQLAsync<SelectListItem>(qrytest, CommandType.Text, new SqlParameter[]
                        {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        }).Result;

                        return lstLocationUnit.ToList();
                    }
                    else if (CategoryId.ToString() == "1009")
                    {

                        // Lists departments for the user's location and organisation, leaving out
                        // sub-locations (ParentId 0 only), rows named 'NA' and rows flagged
                        // IsNotDepartment.
                        string qrytest = """
                                    Select '-1' as Id,'Select' as Code,'Select' as DisplayText Union All Select ls.ID as Id,Concat(ls.LegacyCode,'-',ls.NAME) as Code,
                                    Concat(ls.LegacyCode,'-',ls.NAME) as DisplayText From  [dbo].LocationSub  ls (nolock)
                                    Where ls.IsObsolete=@rIsObsolete and ls.ParentId = 0 and ls.Name !=  'NA' and ls.LocationId= @rLocationId and ls.OrgID = @rOrgId and ls.IsNotDepartment =0
                                    Order by 3 asc
                                    """;
                        var lsDepList = clConnObj.ExecuteSQLAsync<SelectListItem>(qrytest, CommandType.Text, new SqlParameter[]
                        {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                        }).Result;
                        return lsDepList.ToList();
                    }
                    else if (CategoryId.ToString() == "1001")
                    {
                        // Lists non-obsolete concern rows with no per-user filter.
                        string qrytest = """
                                    Select '-1' as Id,'Select' as Code,'Select' as DisplayText Union All Select OccConcernId as Id,ConcernCode as Code,OccConcern as DisplayText  From 
                                    [dbo].[OccConcern] (nolock) Where isobsolete=@rIsObsolete  Order by 3 asc
                                    """;

                        var lsobs2 = clConnObj.ExecuteSQLAsync<SelectListItem>(qrytest, CommandType.Text, new SqlParameter[]
                                    {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, false.ToString()),
                                    }).Result;
                        return lsobs2.ToList();
                    }
                    return lstType.ToList();
                }
                else
                {
                    return lstType.ToList();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller gets an empty dropdown instead of
                // an exception.
                Log.Error(ex, ex.Message);
                return lstType.ToList();
            }
        }
        /// <summary>
        /// Razor Pages handler reached by a GET with handler=CategoryChange; it lets the client
        /// reload a type dropdown as JSON when a category changes.
        /// </summary>
        public JsonResult OnGetCategoryChange(int CategoryId)
        {
            return new JsonResult(BindTypeDropDownList(CategoryId).ToList());
        }
    }
}
