/*
 * Drives a Razor Pages screen that sets up the result rules of a test: numeric reference rows,
 * list-value rows and the display order of its parameters. The constructor resolves the connection
 * string, screen title, create permission, department dropdown and navigation id. Then OnGet or
 * OnPost fill the test dropdown. OnPost either hands over to OnPostSave when the form carries a
 * Save field, or reloads the grids for the selected TestId, with IsSetOrder choosing between the
 * two setup grids and the order grid. Saving copies the posted rows into new objects stamped with
 * the session OrgId, passes them to ExaminationSetupDB, reloads the grids and writes an audit
 * entry. The IsShow flags tell the view which grid to render.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System.Data;
using Microsoft.Data.SqlClient;


namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TestSetup
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration) rather than from the
        /// injected option, and read by every helper property below, so it must be set before any
        /// of them is used.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty] public int Id { get; set; }

        [BindProperty] public int TestId { get; set; }
        [BindProperty] public List<SelectListItem> ddlTest { get; set; }
        [BindProperty] public bool IsNormal { get; set; }
        [BindProperty] public bool IsSetOrder { get; set; }
        /// <summary>
        /// The three row lists round-trip through the form as bound properties; they stay null when
        /// a post carries no rows for them, which is why every clear below uses ?. before Clear.
        /// </summary>
        [BindProperty] public List<TestParameterDetail> _NumericSetupList { get; set; }
        [BindProperty] public List<TestParameter> _ListSetupList { get; set; }
        [BindProperty] public List<TestParameterDetail> _ParameterList { get; set; }
        /// <summary>
        /// Visibility flags for the numeric, list and order grids; the loaders set them true only
        /// when their query returns at least one row.
        /// </summary>
        [BindProperty] public bool IsShowNumericList { get; set; }
        [BindProperty] public bool IsShowSetupList { get; set; }
        [BindProperty] public bool IsShowParameterList { get; set; }
        public List<SelectListItem> ddlFilter { get; set; }

        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Expression-bodied, so each access builds a new helper over the current
        /// strConnectionString; nothing is cached between calls.
        /// </summary>
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

        public clConn clConnObj => new clConn(strConnectionString);
        public ExaminationSetupDB ExaminationSetupDBObj => new ExaminationSetupDB(strConnectionString);
        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSetting
) : base(httpContextAccessor, _strConnectionString)
        {

            // Everything runs inside one try, so a failure at any step is only logged and the
            // remaining assignments are skipped, leaving for example _localizer unset.
            try
            {
                // Must come first because SetScreenTitle and the helper properties used on the
                // following lines all read this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.TestSetup, strConnectionString);
                GetPermission();
                // Blocks on the async call with .Result because a constructor cannot await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // A missing hdnNavId query value casts to a null string, which Convert.ToInt32
                // turns into 0; a non-numeric value throws FormatException, caught below.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// AllowCreate mirrors the create-record permission for the test setup task and is only
        /// read, not enforced, here.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.TestSetup, PermissionType.CreateRecord);
         }
        /// <summary>
        /// A plain GET shows only the test dropdown; no grid is loaded until a test is posted.
        /// </summary>
        public async Task OnGet()
        {

            try
            {
                ddlTest = await LoadTestParameterDropdownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each option value packs two ids joined by '^', so TestListId 15 with TestType 2 gives
        /// "15^2". The query keeps rows that are not obsolete, have a TestType below 3 and belong
        /// to the user's org. DISTINCT removes repeats produced by the joins.
        /// </summary>
        public async Task<List<SelectListItem>> LoadTestParameterDropdownList()
        {
                var sql = "select distinct cast(tl.TestListId as varchar(1000))+'^'+cast(tl.TestType as varchar(10)) Value,td.TestName Name from TestList tl  join TestInventoryOrgAssoc tia on tia.TestInventoryOrgAssocId=tl.TestId join testdefinition td on td.TestID=tia.TestId " +
                                   "where tl.IsObsolete=@rIsObsolete and tl.TestType<3 " +
                                   "and tl.OrgId=@rOrgId";

            // Parameter values are passed as strings; $"{false}" becomes "False" for the bit
            // parameter.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, $"{false}"),
             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, $"{ SecuritySession.UserProfile.OrgId}"));

            return result.ToList();

        }
        /// <summary>
        /// The single post entry point: a Save field in the form means a save. Any other post is
        /// treated as a test or mode change and reloads the grids. OnPostSave's result is discarded
        /// and the dropdown is always reloaded before the page is returned.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (Request.Form["Save"].Count > 0)
                {
                    await OnPostSave();
                }
                else
                {
                    // Drops the rows posted back from the previous view so they are not shown
                    // again next to the freshly loaded ones.
                    _NumericSetupList?.Clear();
                    _ListSetupList?.Clear();
                    _ParameterList?.Clear();

                    // Setup mode: with a test chosen, hide the order grid and load both setup
                    // grids. TestId 0 hides the setup grids instead.
                    if (IsSetOrder == false)
                    {
                        if (TestId > 0)
                        {
                            IsShowParameterList = false;
                            await GetnumericSetupList();
                            await GetTestListSetupList();
                        }

                        else
                        {
                            IsShowNumericList = false;
                            IsShowSetupList = false;
                        }

                    }
                    else
                    {

                        // Order mode never shows the setup grids, whether or not a test is chosen.
                        IsShowNumericList = false;
                        IsShowSetupList = false;

                        if (TestId > 0)
                        {

                            await GetTestParameterOrderIndexGet();
                        }

                        else
                        {
                            _ParameterList?.Clear();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlTest = await LoadTestParameterDropdownList();
            return Page();
        }
        /// <summary>
        /// Replaces _NumericSetupList with the rows for the test and org, filtered by the posted
        /// IsNormal flag, and sets IsShowNumericList from whether any came back. Callers ignore the
        /// returned Page().
        /// </summary>
        private async Task<IActionResult> GetnumericSetupList()
        {
            _NumericSetupList?.Clear();
            List<TestParameterDetail> _result = await ExaminationSetupDBObj.GetNumericSetupList(
                LordeFen.Core.Common.Common.CheckNullInt(TestId), SecuritySession.UserProfile.OrgId, IsNormal);
            _NumericSetupList = _result;
            if (_result != null && _result.Count > 0)
            {
                IsShowNumericList = true;
            }
            else
            {
                IsShowNumericList = false;
            }

            return Page();
        }
        /// <summary>
        /// Same pattern as the numeric loader for list-value rows, but without the IsNormal filter.
        /// </summary>
        private async Task<IActionResult> GetTestListSetupList()
        {
            _ListSetupList?.Clear();
            List<TestParameter> _result = await ExaminationSetupDBObj.GetTestListSetupList(
                LordeFen.Core.Common.Common.CheckNullInt(TestId), SecuritySession.UserProfile.OrgId);
            _ListSetupList = _result;
            if (_result != null && _result.Count > 0)
            {
                IsShowSetupList = true;
            }
            else
            {
                IsShowSetupList = false;
            }
            return Page();
        }
        /// <summary>
        /// Loads parameter order rows by TestId alone, with no org argument, and sets
        /// IsShowParameterList from whether any rows were returned.
        /// </summary>
        private async Task<IActionResult> GetTestParameterOrderIndexGet()
        {
            _ParameterList?.Clear();
            List<TestParameterDetail> _result = await ExaminationSetupDBObj.GetTestParameterOrderIndex(
                LordeFen.Core.Common.Common.CheckNullInt(TestId));
            _ParameterList = _result;
            if (_result != null && _result.Count > 0)
            {
                IsShowParameterList = true;
            }
            else
            {
                IsShowParameterList = false;
            }
            return Page();
        }
        /// <summary>
        /// Validate runs up to three times and writes ErrorMessage on every failing call. When this
        /// runs directly as the Save handler, the exception path returns without reloading ddlTest.
        /// </summary>
        public async Task<IActionResult> OnPostSave()
        {
            try
            {
                if (Validate() == false)
                {
                    ddlTest = await LoadTestParameterDropdownList();
                    return Page();
                }
                else if (Validate() == true && IsSetOrder == false)
                {
                    // Needs at least one posted row in either setup list; if both are empty,
                    // control falls to the order branch, whose else sets "No Record For Save" and
                    // then the selection is reset.
                    if (_NumericSetupList != null && _NumericSetupList.Count > 0 || _ListSetupList != null && _ListSetupList.Count > 0)
                    {
                        List<TestParameterDetail> testParameterDetailList = new List<TestParameterDetail>();
                        if (_NumericSetupList != null && _NumericSetupList.Count > 0)
                        {
                            // Only the editable fields are copied, and OrgId always comes from the
                            // session, not from the posted row.
                            foreach (var item in _NumericSetupList)
                            {
                                TestParameterDetail testParameterDetailObj = new TestParameterDetail();
                                testParameterDetailObj.TestparameterDetailId = item.TestparameterDetailId;
                                testParameterDetailObj.GenderId = item.GenderId;
                                testParameterDetailObj.AgeFrom = item.AgeFrom;
                                testParameterDetailObj.AgeTo = item.AgeTo;
                                testParameterDetailObj.IsNormal = item.IsNormal;
                                testParameterDetailObj.Minimum = item.Minimum;
                                testParameterDetailObj.Maximum = item.Maximum;
                                testParameterDetailObj.DisplayRange = item.DisplayRange;
                                testParameterDetailObj.DiagnosisRemark = item.DiagnosisRemark;
                                testParameterDetailObj.RecommendationRemark = item.RecommendationRemark;
                                testParameterDetailObj.OrgId = SecuritySession.UserProfile.OrgId;
                                testParameterDetailList.Add(testParameterDetailObj);
                            }
                        }
                        // Both save calls run even when one list is empty, in which case an empty
                        // list is passed.
                        var NumericSatusCode = await ExaminationSetupDBObj.ModifyNumericSetupDetail(testParameterDetailList);
                        List<TestParameter> _ListSetupDetailList = new List<TestParameter>();
                        if (_ListSetupList != null && _ListSetupList.Count > 0)
                        {
                            foreach (var item in _ListSetupList)
                            {
                                TestParameter testSetupDetailObj = new TestParameter();
                                testSetupDetailObj.TestListSetupId = item.TestListSetupId;
                                testSetupDetailObj.TestParameterId = item.TestParameterId;
                                testSetupDetailObj.ListValueId = item.ListValueId;
                                testSetupDetailObj.IsNormal = item.IsNormal;
                                testSetupDetailObj.DiagnosisRemark = item.DiagnosisRemark;
                                testSetupDetailObj.RecommendationRemark = item.RecommendationRemark;
                                testSetupDetailObj.OrgId = SecuritySession.UserProfile.OrgId;
                                _ListSetupDetailList.Add(testSetupDetailObj);
                            }
                        }
                        var ListSetupSatusCode = await ExaminationSetupDBObj.CreateListTestSetupDetail(_ListSetupDetailList);
                        // Grids are reloaded only if either call reports true, but the success
                        // message and audit entry below are written regardless of the returned
                        // values.
                        if (NumericSatusCode == true || ListSetupSatusCode == true)
                        {

                            await GetnumericSetupList();
                            await GetTestListSetupList();
                        }
                        TempData["Message"] = "Save Successfully";
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.TestSetup, "Save", 0, "", (int)AuditLoginType.Create, 2023);
                        return Page();
                    }
                }
                // Order mode copies just TestParameterId and OrderIndex per row. A return value of
                // 0 skips the message and falls through to the reset below with no error message
                // set.
                if (Validate() == true && IsSetOrder == true && _ParameterList != null && _ParameterList.Count > 0)
                {
                    int DataExist = 0;
                    List<TestParameterDetail> OrderIndexList = new List<TestParameterDetail>();
                    if (_ParameterList != null && _ParameterList.Count > 0)
                    {
                        foreach (var item in _ParameterList)
                        {
                            TestParameterDetail testTestListDetailObj = new TestParameterDetail();
                            testTestListDetailObj.TestParameterId = item.TestParameterId;
                            testTestListDetailObj.OrderIndex = item.OrderIndex;
                            testTestListDetailObj.OrgId = SecuritySession.UserProfile.OrgId;
                            OrderIndexList.Add(testTestListDetailObj);
                        }
                    }
                    var StatusCode = await ExaminationSetupDBObj.ModifyTestParameterOrderIndex(OrderIndexList);
                    DataExist = StatusCode;
                    if (DataExist > 0)
                    {
                        await GetTestParameterOrderIndexGet();
                        TempData["Message"] = "Save Successfully";
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.TestSetup, "Save", 0, "", (int)AuditLoginType.Create, 2023);
                        return Page();
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record For Save";
                }

                // Reached after a failed, empty or zero-result save; clearing the selection and
                // both flags returns the page to its initial state.
                TestId = 0;
                IsNormal = false;
                IsSetOrder = false;
                ddlTest = await LoadTestParameterDropdownList();
                return Page();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return Page();
            }
        }

        /// <summary>
        /// Fails only for TestId 0 or below; as a side effect it sets the "Please Select Test"
        /// message each time it fails.
        /// </summary>
        private bool Validate()
        {
            if (TestId <= 0)
            {
                TempData["ErrorMessage"] = " Please Select Test";
                return false;
            }
            return true;
        }
    }
}
