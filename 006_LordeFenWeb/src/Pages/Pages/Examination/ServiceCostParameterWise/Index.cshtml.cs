/*
 * Runs a Razor page that keeps and copies examination service costs for a main type, consumer
 * category, consumer type and test, with three groups of bound criteria: search (SC…), copy-from
 * (From…) and copy-to (To…). OnGet only fills the dropdowns. OnPost picks a branch by which submit
 * button was posted: Save writes the checked grid rows, Apply copies the source costs to one or
 * more target types after multiplying them by the entered factor, and any other post searches.
 * Search results are kept in the OrderEntrySession parameter list, and the grid property is always
 * copied from that list. Messages reach the view through TempData, and the AJAX handlers
 * OnGetCategoryChange and OnGetServiceChange refill the dependent dropdowns.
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
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Report.Pages;


namespace LordeFen.Web.Pages.Pages.Examination.ServiceCostParameterWise
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the result of getconnectionstring. commonFunction,
        /// clConnObj, ServiceCostServiceClient and _commonController each build a new helper from
        /// it every time they are read.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment env;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the update permission on this screen's task.
        /// </summary>
        public bool AllowUpdate { get; set; }
        /// <summary>
        /// SaveCal sets this to false; nothing in this class sets it to true.
        /// </summary>
        public bool IsSaveVisible { get; set; }
        /// <summary>
        /// True only after an Apply post, so the re-rendered page can show the copy-cost tab. Save
        /// and search posts set it to false.
        /// </summary>
        public bool IsViewCostTab { get; set; }

        [BindProperty]
        public string txtCalculateAmout { get; set; }

        /// <summary>
        /// The search group (SCMainTypeId, SCCategoryId, SCTypeId, SCServiceId, SCTestId) drives
        /// searching and Save. validatesave requires the main type, type, category and test to be
        /// positive.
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
        [BindProperty]
        public int SCTestId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSCTest { get; set; }

        /// <summary>
        /// The copy-from group names the source costs that Apply reads. SaveCal requires the main
        /// type, category and type to be positive.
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
        public int FromTestId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFromTest { get; set; }

        [BindProperty]
        public int ToMainTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToMainType { get; set; }

        [BindProperty]
        public int ToCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToCategory { get; set; }

        /// <summary>
        /// Multi-select of target consumer types. Apply writes one copy of every source row for
        /// each element, so two selected types give two sets of new cost records.
        /// </summary>
        [BindProperty]
        public int[] ToTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToType { get; set; }

        [BindProperty]
        public int ToServiceId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToService { get; set; }
        [BindProperty]
        public int ToTestId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlToTest { get; set; }

        /// <summary>
        /// Grid rows, posted back on Save, where only rows with Ischecked set are written. On other
        /// requests BindServiceCostGridView fills it from the session list.
        /// </summary>
        [BindProperty]
        public List<ServiceItemParameterWise> LstServiceItemData { get; set; }

        /// <summary>
        /// Read from the "hdnNavId" query-string value in the constructor.
        /// </summary>
        public int? hdnNavId { get; private set; }


        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }

        public IConfiguration Configuration { get; }



        /// <summary>
        /// Builds a new CommonFunction from the stored connection string and Configuration on every
        /// access.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, this.Configuration);
            }
        }
        /// <summary>
        /// Builds a new controller on each access. It passes _configuration and env, which are only
        /// assigned near the end of the constructor.
        /// </summary>
        public LordeFen.Web.Controllers.CommonController _commonController
        {
            get { return new LordeFen.Web.Controllers.CommonController(this.strConnectionString, this._httpContextAccessor, this._configuration, this.env); }
        }

        /// <summary>
        /// The order matters here: the connection string is set first because SetScreenTitle,
        /// commonFunction and later every data helper read it. The department-group list is loaded
        /// synchronously by blocking on .Result.
        /// </summary>
        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration, Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ServiceCostParameterWise, strConnectionString);

            GetPermission();
            this.ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
           this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            // These assignments come after the calls above. Those calls don't use
            // _commonController, which is the only member that reads _configuration and env.
            _configuration = configuration;
            this._localizer = localizer;
            this.env = _env;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        private void GetPermission()
        {
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.ServiceCostParameterWise, PermissionType.Update);

        }

        /// <summary>
        /// Returns a new data-access object on every access. Each GetServiceCost or
        /// CreateServiceCost call therefore uses its own instance.
        /// </summary>
        public ServiceCostParameterWiseDB ServiceCostServiceClient
        {
            get
            {
                return new ServiceCostParameterWiseDB(this.strConnectionString);
            }
        }

        /// <summary>
        /// Only binds dropdowns. The grid stays empty until a search post fills the session list.
        /// </summary>
        public async Task OnGet()
        {
            await BindDropDownList();
        }
        public async Task<IActionResult> OnPost()
        {
            // A submit button's name appears in Request.Form only when that button was pressed. A
            // non-zero Count on "Save" or "Apply" selects the branch, and any other post falls
            // through to search.
            if (Request.Form["Save"].Count > 0)
            {
                IsViewCostTab = false;
                // Dropdowns are bound before saving so that a failed save can re-render the page
                // with its lists. On success the redirect returns a fresh GET, and the TempData
                // message carries across it.
                await BindDropDownList();
                var data = await SaveData();
                if (data)
                {
                    return RedirectToPage("Index");
                }
                else
                {
                    return Page();
                }
            }
            else if (Request.Form["Apply"].Count > 0)
            {
                await BindDropDownList();
                // The "Apply" audit entry is written only when SaveCal returns true. The copy tab
                // is flagged even when validation failed.
                if (SaveCal())
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ServiceCostParameterWise, "Apply", 0, "", 3, 2023, false, false, null);
                }
                IsViewCostTab = true;
                return Page();
            }
            else
            {
                // On a failed check, validatesave has already put its message in TempData, and the
                // page re-renders without searching.
                if (validatesave())
                {
                    GetServiceList();
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ServiceCostParameterWise, "Search", 0, "", 3, 2023, false, false, null);
                    // Clearing ModelState makes the re-rendered form show the values now on the
                    // model, such as the freshly loaded LstServiceItemData, rather than the posted
                    // form values.
                    ModelState.Clear();
                }
                IsViewCostTab = false;
                await BindDropDownList();
                return Page();
            }
        }


        /// <summary>
        /// Handles Apply. It validates the copy criteria, then deletes the existing costs at the
        /// destination and recreates them from the source costs with a positive value, multiplied
        /// by txtCalculateAmout. It returns false on a validation message and true otherwise,
        /// including when nothing was copied. Results are reported through TempData.
        /// </summary>
        public bool SaveCal()
        {
            if (string.IsNullOrEmpty(txtCalculateAmout))
            {
                txtCalculateAmout = "0";
            }
            IsSaveVisible = false;
            string Error = "";
            // The test selections are not part of this condition. Their messages appear only when
            // another check has already sent control to the else branch.
            if (FromMainTypeId > 0 && ToMainTypeId > 0 && FromCategoryId > 0 && ToCategoryId > 0
                 && FromTypeId > 0 && txtCalculateAmout != null && txtCalculateAmout != "" && txtCalculateAmout != "0")
            {
                long FromServiceSourceId = 0;

                short ToServiceType = 0;
                short ToServiceSourceType = 0;
                short FromServiceType = 0;
                short FromServiceSourceType = 0;


                // Service id 1 maps to service type 1 and source type 2; any other value maps to 3
                // and 4. For example, ToServiceId 2 gives ToServiceType 3 and ToServiceSourceType
                // 4. The source side is mapped the same way below.
                if (ToServiceId == 1)
                {
                    ToServiceType = 1;
                    ToServiceSourceType = 2;
                }
                else
                {
                    ToServiceType = 3;
                    ToServiceSourceType = 4;
                }
                if (FromServiceId == 1)
                {
                    FromServiceType = 1;
                    FromServiceSourceType = 2;
                }
                else
                {
                    FromServiceType = 3;
                    FromServiceSourceType = 4;
                }

                short ConsumerMainTypeId = 0;
                short FromConsumerMainTypeId = 0;
                if (ToMainTypeId > 0)
                {
                    // Convert.ToInt16 throws OverflowException for ids above 32767, and nothing in
                    // SaveCal catches it.
                    ConsumerMainTypeId = Convert.ToInt16(ToMainTypeId);
                }
                if (FromMainTypeId > 0)
                {
                    FromConsumerMainTypeId = Convert.ToInt16(FromMainTypeId);
                }

                short ConsumerCategoryId = 0;
                short FromConsumerCategoryId = 0;
                if (ToCategoryId > 0)
                {
                    ConsumerCategoryId = Convert.ToInt16(ToCategoryId);
                }
                if (FromCategoryId > 0)
                {
                    FromConsumerCategoryId = Convert.ToInt16(FromCategoryId);
                }
                // test1 ends up as the last element of ToTypeId, or 0 if the array is empty. For
                // {5, 8} it is 8. Only this one type is used for the destination lookup and the
                // delete below.
                int test1 = 0;
                foreach (var typeId in ToTypeId)
                {
                    test1 = typeId;
                }
                int FromConsumerTypeId = 0;
                if (FromTypeId > 0)
                {
                    FromConsumerTypeId = FromTypeId;
                }

                // FromTestId is used as the service source id for both the destination lookup and
                // the source lookup.
                if (FromTestId > 0)
                {
                    FromServiceSourceId = Convert.ToInt64(FromTestId);
                }
                else
                {
                    FromServiceSourceId = 0;
                }

                string msg1 = "";
                int i = 0;
                // i counts the selected target types. A message is set when any selected type,
                // together with the same main type, category and service, equals the source. For
                // example, from 2/3/5/1 to 2/3/{5, 8}/1 is rejected because 5 matches.
                foreach (var type in ToTypeId)
                {
                    i++;
                    if (FromMainTypeId == ToMainTypeId && FromCategoryId == ToCategoryId && FromTypeId == type && FromServiceId == ToServiceId)
                    {
                        msg1 = "Cannot Select From and Copy To both Same Criteria.";
                    }

                }
                if (i == 0)
                {
                    msg1 = "Select at least one Copy Type";
                }

                string msg = "";
                if (msg1 != "")
                {
                    TempData["ValidationMessage"] = msg1;
                    return false;
                }
                else
                {
                    // Loads the costs already stored for the target main type, category, last
                    // selected type, target service mapping and FromTestId, so their ids can be
                    // deleted before the new copies are written.
                    List<ServiceItemParameterWise> destinationListData = ServiceCostServiceClient.GetServiceCost(SecuritySession.UserProfile.StoreLocationId,
                         SecuritySession.UserProfile.OrgId, ConsumerMainTypeId, ConsumerCategoryId, test1, ToServiceType, ToServiceSourceType, FromServiceSourceId);
                    if (destinationListData != null)
                    {
                        DataSet Objds = ConvertDatasetFromList.ToDataSet(destinationListData);
                        DataView view = new DataView(Objds.Tables[0]);  // To delete Previous ServiceCost
                        // Projects the converted table down to the Id column only.
                        DataTable Records = view.ToTable(false, "Id");
                        string IDs = "";
                        // Joins the ids with commas and no spaces. For example, rows 11, 12 and 15
                        // give "11,12,15", which is passed as a varchar(200) to pDeleteServiceCost
                        // together with the org and store location.
                        if (Records.Rows.Count > 0)
                        {
                            for (int j = 0; j <= Records.Rows.Count - 1; j++)
                            {

                                if (j == 0)
                                {
                                    IDs = Records.Rows[j][0].ToString();
                                }
                                else
                                {
                                    IDs = IDs + "," + Records.Rows[j][0].ToString();
                                }



                            }
                        }

                        if (!string.IsNullOrEmpty(IDs))
                        {



                            clConnObj.ExecuteNonQuerySQL("[sOrderEntry].[pDeleteServiceCost]",
                           new SqlParameter[] {

                                clConnObj.GetSqlParam("@rIDs", SqlDbType.VarChar,200, IDs),
                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                           });
                        }
                    }
                    if (msg == "")
                    {
                        // Reads the source costs with the From criteria and the From service
                        // mapping.
                        List<ServiceItemParameterWise> sourceListData = ServiceCostServiceClient.GetServiceCost(SecuritySession.UserProfile.StoreLocationId,
                        SecuritySession.UserProfile.OrgId, FromConsumerMainTypeId, FromConsumerCategoryId, FromConsumerTypeId, FromServiceType, FromServiceSourceType, FromServiceSourceId);
                        if (sourceListData != null)
                        {
                            DataSet sourcedataDs = ConvertDatasetFromList.ToDataSet(sourceListData);
                            DataView view = new DataView(sourcedataDs.Tables[0]);

                            // Only rows with a positive ServiceCost are copied. ToTable copies the
                            // filtered rows into a new table, and that table's DataSet replaces
                            // sourcedataDs.
                            view.RowFilter = "ServiceCost > 0";

                            DataSet tempds = new DataSet();
                            tempds.Tables.Add(view.ToTable());

                            sourcedataDs = tempds.Copy();

                            DataTable dtParameterScreen = sourcedataDs.Tables[0];
                            long screenReturnId = 0;
                            if (sourcedataDs.Tables[0].Rows.Count > 0)
                            {
                                ServiceItemParameterWise ObjRef;
                                List<ServiceItemParameterWise> LstRef = new List<ServiceItemParameterWise>();
                                int ScreenParameterId = 0;
                                int k = 0;
                                int test = 0;
                                // Nested loop over each target type and each source row. Every new
                                // record has Id 0, the row's source id and source type, and the To
                                // main type, category and type. For example, a cost of 200 with
                                // factor 1.1 becomes 220.0, and two types times three rows give
                                // six CreateServiceCost calls.
                                foreach (var type in ToTypeId)
                                {

                                    test++;
                                    for (int j = 0; j <= dtParameterScreen.Rows.Count - 1; j++)
                                    {
                                        ScreenParameterId = 0;

                                        k++;
                                        ObjRef = new ServiceItemParameterWise();


                                        ObjRef.Id = ScreenParameterId;
                                        ObjRef.ServiceSourceId = int.Parse(dtParameterScreen.Rows[j]["ServiceSourceId"].ToString());
                                        ObjRef.ServiceSourceTypeId = short.Parse(dtParameterScreen.Rows[j]["ServiceSourceTypeId"].ToString());
                                        ObjRef.MainTypeId = Convert.ToInt16(ToMainTypeId);
                                        ObjRef.ConsumerCategoryId = Convert.ToInt16(ToCategoryId);
                                        ObjRef.ConsumerTypeId = type;
                                        if (dtParameterScreen.Rows[j]["ServiceCost"].ToString() != null)
                                        {
                                            // Both operands go through Convert.ToDecimal, so the
                                            // product keeps decimal precision. txtCalculateAmout
                                            // is parsed with the current culture.
                                            ObjRef.ServiceCost = Convert.ToDecimal(Convert.ToDecimal(dtParameterScreen.Rows[j]["ServiceCost"]) * Convert.ToDecimal(txtCalculateAmout));
                                        }

                                        // Each record is written in its own call. screenReturnId
                                        // keeps only the last call's return value.
                                        screenReturnId = ServiceCostServiceClient.CreateServiceCost(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, ObjRef);
                                    }
                                }
                                if (i == 0)
                                {
                                    TempData["ValidationMessage"] = "Select atlist one Copy Type";
                                }
                            }
                            else
                            {
                                // When no source row has a positive cost, nothing is deleted
                                // beyond the step above and nothing is created. The message shows
                                // the numeric FromTypeId.
                                if (FromTypeId > 0)
                                {
                                    TempData["ValidationMessage"] = "Service Cost for  " + FromTypeId + "  has not been updated";
                                }
                                else
                                {
                                    TempData["ValidationMessage"] = "Service Cost has not been updated";
                                }
                            }
                            // "Saved Successfully" depends only on the last CreateServiceCost call
                            // returning a positive id.
                            if (screenReturnId > 0)
                            {
                                TempData["Message"] = "Saved Successfully";
                            }

                        }
                    }
                    else
                    {
                        TempData["ValidationMessage"] = msg;
                        return false;
                    }
                }
            }
            else
            {
                // Builds one message from every missing field. The first part has no separator,
                // and each later part is prefixed with "</br>".
                if (FromMainTypeId == 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Select From Main Type.";
                    }
                    else
                    {
                        Error = Error + "Please Select From Main Type.";
                    }
                }
                if (ToMainTypeId == 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Select Copy Main Type.";
                    }
                    else
                    {
                        Error = Error + "Please Select Copy Main Type.";
                    }
                }
                if (FromCategoryId == 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Select From Category.";
                    }
                    else
                    {
                        Error = Error + " Please Select From Category.";
                    }
                }
                if (ToCategoryId == 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Select Copy Category.";
                    }
                    else
                    {
                        Error = Error + " Please Select Copy Category.";
                    }
                }
                if (FromTestId == 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Select Test.";
                    }
                    else
                    {
                        Error = Error + " Please Select Test.";
                    }
                }
                if (ToTestId == 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Select Copy Test.";
                    }
                    else
                    {
                        Error = Error + " Please Select Copy Test.";
                    }
                }
                if (FromTypeId <= 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Select From Type.";
                    }
                    else
                    {
                        Error = Error + " Please Select From Type.";
                    }
                }
                // Converts the text with Convert.ToDecimal. Empty input was already turned into
                // "0", which lands here as zero.
                if (Convert.ToDecimal(txtCalculateAmout) == 0)
                {
                    if (Error != "")
                    {
                        Error = Error + "</br> Please Enter Calculate Amount.";
                    }
                    else
                    {
                        Error = Error + " Please Enter Calculate Amount.";
                    }
                }
            }
            // Error is only filled in the else branch. A request that passed the main check
            // reaches this point with an empty Error and returns true.
            if (Error != "")
            {
                TempData["ValidationMessage"] = Error;
                return false;
            }
            else
            {
                return true;
            }
            
        }

        /// <summary>
        /// Handles Save. It validates the search criteria, writes each checked grid row under the
        /// SC main type, category and type with the row's own Id and cost, then reloads the session
        /// list, logs an audit entry and clears the criteria. Any exception is logged and reported
        /// as "Error In Saving", and the method returns false.
        /// </summary>
        public async Task<bool> SaveData()
        {
            try
            {
                if (!validatesave())
                {
                    return false;
                }
                
                    
                    ServiceItemParameterWise ObjRef;
                    List<ServiceItemParameterWise> LstRef = new List<ServiceItemParameterWise>();
                    int k = 0;
                    // If no grid rows were posted, LstServiceItemData is null and the loop throws.
                    // The catch below turns that into "Error In Saving".
                    foreach (var obj in LstServiceItemData)
                    {
                        if (obj.Ischecked)
                        {
                            k++;
                            ObjRef = new ServiceItemParameterWise();
                            ObjRef.Id = obj.Id;
                            ObjRef.ServiceSourceId = obj.ServiceSourceId;
                            ObjRef.ServiceSourceTypeId = Convert.ToInt16(obj.ServiceSourceTypeId);
                            ObjRef.MainTypeId = Convert.ToInt16(SCMainTypeId);
                            ObjRef.ConsumerCategoryId = Convert.ToInt16(SCCategoryId);

                            // validatesave has already required SCTypeId to be positive, so this
                            // assignment always runs.
                            if (SCTypeId > 0)
                            {
                                ObjRef.ConsumerTypeId = SCTypeId;
                            }
                           

                            ObjRef.ServiceCost = obj.ServiceCost;

                        ServiceCostServiceClient.CreateServiceCost(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, ObjRef);
                    }
                }
                    // k counts checked rows. When it is zero, nothing was written, so the method
                    // returns false with a message.
                    if (k == 0)
                    {
                        TempData["ValidationMessage"] = "Select one record for save";
                        return false;
                    }
                    // The list is reloaded before ClearSearchCriteria so that the query uses the
                    // criteria just saved. The session copy outlives the redirect that follows a
                    // true result.
                    GetServiceList();
                    TempData["Message"] = "Saved Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ServiceCostParameterWise, "Save", 0, "", 3, 2023, false, false, null);
                    ClearSearchCriteria();
                

                return true;
            }
            catch (Exception dbEx)
            {
                Log.Error(dbEx, dbEx.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                return false;

            }
        }
        /// <summary>
        /// Resets only the main type, category and type. The service and test selections are kept.
        /// </summary>
        private void ClearSearchCriteria()
        {
            SCMainTypeId = 0;
            SCCategoryId = 0;
            SCTypeId = 0;
        }
        /// <summary>
        /// Loads the costs for the SC criteria into the session list that the grid reads. If the
        /// lookup returns null or no rows, the session list is not replaced, so the grid keeps the
        /// rows bound by the first BindServiceCostGridView call.
        /// </summary>
        private void GetServiceList()
        {
            short mainTypeid = 0;
            short categoryId = 0;
            int typeId = 0;
            SessionHelper.OrderEntrySession.TestItemMaster_TestItemDataList = null;
            BindServiceCostGridView();
            short ServiceType = 0;
            short ServiceSourceType = 0;
            // Uses the same mapping as SaveCal: service 1 gives 1 and 2, any other value gives 3
            // and 4.
            if (SCServiceId.ToString() == "1")
            {
                ServiceType = 1;
                ServiceSourceType = 2;
            }
            else
            {
                ServiceType = 3;
                ServiceSourceType = 4;
            }
            // Criteria that are not positive are passed to GetServiceCost as 0.
            if (SCMainTypeId > 0)
            {
                mainTypeid = Convert.ToInt16(SCMainTypeId);
            }
            if (SCCategoryId > 0)
            {
                categoryId =Convert.ToInt16(SCCategoryId);
            }
            if (SCTypeId > 0)
            {
                typeId = SCTypeId;
            }
            List<ServiceItemParameterWise> LstRef = ServiceCostServiceClient.GetServiceCost(SecuritySession.UserProfile.StoreLocationId,
                SecuritySession.UserProfile.OrgId, mainTypeid, categoryId, typeId, ServiceType, ServiceSourceType, SCTestId);
            if (LstRef != null)
            {
                if (LstRef.Count > 0)
                {
                    SessionHelper.OrderEntrySession.TestItemMaster_TestItemDataParameterList = LstRef;
                    BindServiceCostGridView();
                }
            }


        }

        /// <summary>
        /// Points LstServiceItemData at the session list itself; it does not copy it. It can be
        /// null when nothing has been stored yet.
        /// </summary>
        private void BindServiceCostGridView()
        {
            ServiceItemParameterWise refRangedata = new ServiceItemParameterWise();
            List<ServiceItemParameterWise> LstOvAllServiceTestItem = LordeFen.SessionHelper.OrderEntrySession.TestItemMaster_TestItemDataParameterList;

            LstServiceItemData = LstOvAllServiceTestItem;
        }

        /// <summary>
        /// Fetches the main-type list three separate times, once per group. Type lists are loaded
        /// only for groups with a positive category. Service ids that are not positive default to 1
        /// before the test lists are built, so a fresh page shows the lists for service 1.
        /// </summary>
        public async Task BindDropDownList()
        {
            ddlSCMainType = await BindMainTypeDropDownList();
            ddlFromMainType = await BindMainTypeDropDownList();
            ddlToMainType = await BindMainTypeDropDownList();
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
            if (SCServiceId <= 0)
            {
                SCServiceId = 1;
            }
            if (FromServiceId <= 0)
            {
                FromServiceId = 1;
            }
            if (ToServiceId <= 0)
            {
                ToServiceId = 1;
            }
            ddlSCTest = BindTestDropDownList(SCServiceId);
            ddlFromTest = BindTestDropDownList(FromServiceId);
            ddlToTest = BindTestDropDownList(ToServiceId);
        }

        /// <summary>
        /// Checks the fields in a fixed order: main type, type, category, test. Only the first
        /// failure's message is stored.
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
            if (SCTestId <= 0)
            {
                TempData["ValidationMessage"] = "Select Test";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes false and a fixed comma-separated id string to the controller's main-type lookup
        /// and returns its list unchanged.
        /// </summary>
        public async Task<List<SelectListItem>> BindMainTypeDropDownList()
        {

            List<SelectListItem> results;
            results = await _commonController.ExaminationMainTypeMasterGet(false, "0,1,2,3,4,5,6,7,9");

            return results;
        }
        /// <summary>
        /// Chooses one of three queries by comparing the category id's text with "95", "1009" and
        /// "1001". Any other id, a non-positive id or an exception returns an empty list. The async
        /// query is awaited by blocking on .Result.
        /// </summary>
        public List<SelectListItem> BindTypeDropDownList(int CategoryId)
        {

            List<SelectListItem> results = new List<SelectListItem>();
            try
            {
                if (CategoryId > 0)
                {
                    if (CategoryId.ToString() == "95")
                    {
                        IEnumerable<SelectListItem> lst;
                        string strQry = Query.GetPatientGenderMasterBindToDropDown;
                        lst = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, System.Data.CommandType.Text,
              new SqlParameter[] {
                               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
              }).Result;
                        return lst.ToList();

                    }
                    else if (CategoryId.ToString() == "1009")
                    {
                        IEnumerable<SelectListItem> lst;
                        string strQry = Query.GetTierMasterBindToDropDown;
                        // This query also filters on the user's location; the "1001" query below
                        // takes only the obsolete flag, with no org id.
                        lst = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, System.Data.CommandType.Text,
              new SqlParameter[] {
                               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
              }).Result;
                        return lst.ToList();

                    }
                    else if (CategoryId.ToString() == "1001")
                    {
                        IEnumerable<SelectListItem> lst;
                        string strQry = Query.GetPersonTypeMasterBindToDropDown;
                        lst = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, System.Data.CommandType.Text,
              new SqlParameter[] {
                               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
              }).Result;
                        return lst.ToList();

                    }
                   
                    else
                    {
                        return results.ToList(); ;
                    }
                }
                else
                {

                    return results.ToList();
                }
            }
            catch (Exception dbEx)
            {
                Log.Error(dbEx, dbEx.Message);
                return results.ToList();
            }
        }
        /// <summary>
        /// Razor Pages routes handler=CategoryChange GET requests here, so the client can refresh a
        /// type dropdown when a category changes.
        /// </summary>
        public JsonResult OnGetCategoryChange(int CategoryId)
        {

            return new JsonResult(BindTypeDropDownList(CategoryId).ToList());
        }

        /// <summary>
        /// Service 1 loads the lab service-item list, and service 2 loads the radiology
        /// report-template list. The "---Select---" item with value "0" is returned only when no
        /// query runs (another id, a non-positive id or an exception); query results are returned
        /// without it.
        /// </summary>
        public List<SelectListItem> BindTestDropDownList(int ServiceId)
        {

            List<SelectListItem> results = new List<SelectListItem>()
            { new SelectListItem() { Text = "---Select---", Value = "0" } };
            try
            {
                if (ServiceId>0)
                {
                    if (ServiceId.ToString() == "1")
                    {
                        IEnumerable<SelectListItem> lst;
                        string strQry = Query.GetLabServiceItemMasterBindToDropDown;
                        lst = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, System.Data.CommandType.Text,
              new SqlParameter[] {
                               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
              }).Result;
                        return lst.ToList();

                    }
                    else if (ServiceId.ToString() == "2")
                    {
                        IEnumerable<SelectListItem> lst;
                        string strQry = Query.GetRadiologyReportTemplateMasterBindToDropDown;
                        lst = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, System.Data.CommandType.Text,
              new SqlParameter[] {
                               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
              }).Result;
                        return lst.ToList();

                    }
                  

                    else
                    {
                        return results.ToList(); ;
                    }
                }
                else
                {

                    return results.ToList();
                }
            }
            catch (Exception dbEx)
            {
                Log.Error(dbEx, dbEx.Message);
                return results.ToList();
            }
        }
        /// <summary>
        /// Razor Pages routes handler=ServiceChange GET requests here, returning the test list for
        /// the chosen service as JSON.
        /// </summary>
        public JsonResult OnGetServiceChange(int ServiceId)
        {

            return new JsonResult(BindTestDropDownList(ServiceId).ToList());
        }



    }
}
