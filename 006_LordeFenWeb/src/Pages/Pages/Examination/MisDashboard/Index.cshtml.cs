/*
 * Serves an examination MIS dashboard page. A GET loads the user's saved dashlet layout, sets both
 * dates to today and fills the filter dropdowns. A POST checks the date pair, packs the bound
 * filters and the session's user, location and org into a MISOPDDashboard object, and fetches a
 * DataSet of several tables. It then turns that DataSet into HTML report strings and chart rows,
 * and also stores the chart rows in the session. Dropdown lists come from parameterized text
 * commands run synchronously through clConn, with the Function, Department Group and Department
 * lists cascading from the currently bound ids.
 */
#region Namespaces

using ITfoxtec.Identity.Saml2.Schemas;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE.ExaminationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Quartz.Impl;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using ExaminationDB = LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB;


#endregion

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        #region Variables

        /// <summary>
        /// Built by getconnectionstring in the constructor rather than taken from the injected
        /// options; every clConn, MISOPDDashboardDB and ExaminationDB this page creates uses it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        /// <summary>
        /// Kept so OnPost can reach the request's session when it stores the chart rows.
        /// </summary>
        public readonly IHttpContextAccessor _ContextAccessor;

        /// <summary>
        /// Title looked up in the constructor for the examination dashboard screen id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set in GetPermissions from the combined task and compliance check for the dashboard page
        /// id.
        /// </summary>
        public bool AllowExecute { get; set; }
        [BindProperty]
        public bool VisitTypeReadPermission { get; set; }
        [BindProperty]
        public bool ShiftReadPermission { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int AgeFrom { get; set; }
        [BindProperty]
        public int AgeTo { get; set; }
        [BindProperty]
        public string EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// OnGet seeds it in dd/MM/yyyy form; OnPost requires it and parses it with
        /// Convert.ToDateTime, so the accepted format follows the current culture.
        /// </summary>
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public string TotalVisitPurpose { get; set; }
        [BindProperty]
        public string TotalVisitType { get; set; }
        [BindProperty]
        public string TotalShifts { get; set; }
        [BindProperty]
        public string TotalEmployeeType { get; set; }
        [BindProperty]
        public string TotalOPDCount { get; set; }
        [BindProperty]
        public string TotalCost { get; set; }
        /// <summary>
        /// Filled in OnPost from the first table of the result set through PrintHtmlReport, with
        /// the title Consolidated Cost.
        /// </summary>
        [BindProperty]
        public string HTMLConsolidatedCost { get; set; }
        [BindProperty]
        public string HTMLCostList { get; set; }
        [BindProperty]
        public string HTMLCostAndCount { get; set; }
        [BindProperty]
        public string HTMLData { get; set; }
        [BindProperty]
        public string HTMLVisitplanWiseType { get; set; }
        [BindProperty]
        public string HTMLHelthConsling { get; set; }
        [BindProperty]
        public string HTMLCanteen { get; set; }
        [BindProperty]
        public string HTMLPantry { get; set; }
        [BindProperty]
        public string HTMLDisease { get; set; }
        [BindProperty]
        public string HTMLDiseaseDetails { get; set; }
        [BindProperty]
        public string HTMLTrackerList { get; set; }
        [BindProperty]
        public string HTMLVisitTypeList { get; set; }
        [BindProperty]
        public string HTMLShiftsList { get; set; }
        [BindProperty]
        public string HTMLFurtherActionList { get; set; }
        [BindProperty]
        public string HTMLFitnessStatusList { get; set; }
        [BindProperty]
        public string HTMLDoctorAppointmentList { get; set; }
        [BindProperty]
        public string HTMLDoctorPatientRegisterList { get; set; }
        [BindProperty]
        public string TotalFurtherAction { get; set; }
        [BindProperty]
        public string TotalFitnessStatus { get; set; }
        [BindProperty]
        public string TotalDoctorAppointment { get; set; }
        [BindProperty]
        public string TotalDoctorPatientRegister { get; set; }
        [BindProperty]
        public string TotalDiseaseSystemAnalysis { get; set; }
        [BindProperty]
        public bool ShowDiseaseAnalysis { get; set; }
        /// <summary>
        /// Chart rows built in OnPost: first the non-Title column names of the sixth table, then
        /// one list per row, then the list of Title values. OnPost adds to it without creating it,
        /// so it must already hold a list at that point.
        /// </summary>
        [BindProperty]
        public List<Object> iData { get; set; }
        [BindProperty]
        public bool IsExportExcel { get; set; }
        /// <summary>
        /// When false, OnPost calls ClearFilterData first, so only the dates, the sub-location and
        /// the session values shape the query.
        /// </summary>
        [BindProperty]
        public bool IsOtherFilter { get; set; }


        /// <summary>
        /// Selected sub-location; BindStoreLocationDropDownList overwrites it with the session's
        /// StoreLocationId each time the lists are bound, including at the end of OnPost.
        /// </summary>
        [BindProperty]
        public int SubLocationid { get; set; }
        [BindProperty]
        public string SubLocationText { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }
        /// <summary>
        /// Raw string returned by the dashlet settings procedure in OnGet, exposed to the page
        /// unchanged.
        /// </summary>
        [BindProperty]
        public string DashboardJson { get; set; }

        [BindProperty]

        public int ParticipantTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }



        [BindProperty]

        public int VisitPurposeId { get; set; }
        [BindProperty]
        public int VisitTypeId { get; set; }
        [BindProperty]
        public int ShiftId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVisitPurpose { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVisitType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlShifts { get; set; }

        [BindProperty]

        public int FunctionId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFunction { get; set; }


        [BindProperty]

        public int DepartmentGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }


        [BindProperty]
        public int DepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }


        [BindProperty]
        public int GradeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }

        [BindProperty]
        public int DesignationId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }


        [BindProperty]
        public int JobTitleId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlJobTitle { get; set; }


        [BindProperty]
        public int EmployeeTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }


        [BindProperty]
        public int ContractorId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlContractor { get; set; }

        [BindProperty]
        public int GenderId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }

        [BindProperty]
        public int FurtherActionId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFurtherAction { get; set; }



        [BindProperty]
        public int BusinessId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }


        [BindProperty]
        public int VerticalId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }


        [BindProperty]
        public int CompanyGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }


        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public List<EmployeeData> _lstEmployeeDetails { get; set; }

        [BindProperty]
        public List<SelectListItem>? TargetGroupList { get; set; }
        /// <summary>
        /// Selected target group ids; ClearFilterData sets this to null, and OnPost turns it into
        /// one string with ControllHelper.GetStringFromCheckBoxList.
        /// </summary>
        [BindProperty]
        public int[] TargetGroupId { get; set; }

        #endregion

        //CONSTRUCTOR
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor
            , IOptions<AppSettings> _appSetting, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {

            // The base class gets the injected options, while this page's own field is rebuilt
            // from configuration.
            strConnectionString = getconnectionstring(configuration);
            // Must come after the field is set, because the title lookup takes the connection
            // options.
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ExaminationDashboard, strConnectionString);
            appSetting = _appSetting;
            _ContextAccessor = httpContextAccessor;

            // Permissions are resolved once, when the page model is built and before any handler
            // runs.
            GetPermissions();
        }
        /// <summary>
        /// Returns a new ExaminationDB, bound to this page's connection and app settings, on every
        /// call, so nothing is shared between calls.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);
        }

        #region Initializations

        /// <summary>
        /// Each read of this property constructs a new clConn, so every call site works on its own
        /// instance, including each GetSqlParam call inside one statement.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Starts as an empty DataSet and is replaced in OnPost by the dashboard result set; the
        /// Load methods called afterwards run while it holds that set.
        /// </summary>
        DataSet dScomman = new DataSet();
        #endregion
        /// <summary>
        /// Like clConnObj, each read creates a new data access object.
        /// </summary>
        private MISOPDDashboardDB _MISOPDDashboardDB
        {
            get { return new MISOPDDashboardDB(strConnectionString); }
        }

        /// <summary>
        /// GetPermissions
        /// </summary>
        private void GetPermissions()
        {
            // Checks both the task permission and the compliance flag for the dashboard page id.
            AllowExecute = SecurityHelper.CheckTaskAndHippaCompliancePermission((int)PageId.ExaminationDashboard);
            VisitTypeReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OPD.VisitType, PermissionType.Read);
            ShiftReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OPD.Shift, PermissionType.Read);
        }

        /// <summary>
        /// OnGet
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                #region Populating Collection Masters

                // The same page id used for the permission check keys the saved dashlet layout.
                var iScreenId = (int)PageId.ExaminationDashboard;
                var strQuery = "[sCommon].[pManageDashletSettingGet]";
                // Runs the settings procedure with org, screen and user, and takes the scalar
                // result as the layout string; OrgId is sent as SmallInt here.
                string dashboardJson = await clConnObj.ExecuteSQLScalarAsync(strQuery, System.Data.CommandType.StoredProcedure, new[]
                {
               clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                , clConnObj.GetSqlParam("@rScreenId",System.Data.SqlDbType.Int, iScreenId.ToString())
                , clConnObj.GetSqlParam("@rUserId",System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                });
                DashboardJson = dashboardJson;
                #region ControllerVariables

                // Both bounds default to today, so a first POST without edits covers a single day.
                FromDate = DateTime.Now.ToString("dd/MM/yyyy");
                ToDate = DateTime.Now.ToString("dd/MM/yyyy");
                // Runs last, so if the settings query throws, control jumps to the catch and the
                // dropdowns stay unset for this render.
                BindDropDownList();
                #endregion
                #endregion


            }
            catch (Exception ex)
            {
                // Errors are only logged; the page still renders with whatever was set before the
                // failure.
                Serilog.Log.Error(ex, ex.Message);

            }
        }
        /// <summary>
        /// OnPost
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                #region  Validations

                // The query runs only when both dates are non-empty; each of the other three
                // combinations sets a specific message in TempData and falls through to rebinding.
                if (!string.IsNullOrEmpty(FromDate) && !string.IsNullOrEmpty(ToDate))
                {
                    #region Variables
                    long entityId = 0;
                    var intLocationId = 0;
                    #endregion
                    #region ControllerVariables
                    // When IsOtherFilter is false, the posted filter ids are discarded:
                    // ClearFilterData zeroes them, and empties EmployeeCode and TargetGroupId,
                    // before they are copied below.
                    if (!IsOtherFilter)
                    {
                        ClearFilterData();
                    }

                    // User, location and org always come from the session, not from posted values.
                    entityId = SecuritySession.UserProfile.UserId;

                    intLocationId = SecuritySession.UserProfile.LocationId;
                    var intOrgId = SecuritySession.UserProfile.OrgId;

                    MISOPDDashboard _busOPD = new MISOPDDashboard();
                    // The posted sub-location is used here, before BindDropDownList at the end
                    // overwrites SubLocationid.
                    _busOPD.SubLocationId = SubLocationid;              
                    _busOPD.UserId = entityId;
                    _busOPD.BusinessId = BusinessId;
                    _busOPD.VerticalId = VerticalId;
                    _busOPD.CompanyGroupId = CompanyGroupId;
                    _busOPD.VisitPurposeId = VisitPurposeId;
                    _busOPD.VisitTypeId = VisitTypeId;
                    _busOPD.ShiftId = ShiftId;
                    _busOPD.LocationId = intLocationId;
                    _busOPD.ParticipantTypeId = ParticipantTypeId;
                    _busOPD.FunctionId = FunctionId;
                    _busOPD.DepartmentGroupId = DepartmentGroupId;
                    _busOPD.DepartmentId = DepartmentId;
                    _busOPD.GradeId = GradeId;
                    _busOPD.DesignationId = DesignationId;
                    _busOPD.JobTitleId = JobTitleId;
                    _busOPD.EmployeeTypeId = EmployeeTypeId;
                    _busOPD.CompanyId = CompanyId;
                    _busOPD.ContractorId = ContractorId;
                    _busOPD.GenderId = GenderId;
                    _busOPD.FurtherActionId = FurtherActionId;
                    _busOPD.AgeFrom = AgeFrom;
                    _busOPD.AgeTo = AgeTo;
                    _busOPD.OrgId = intOrgId;
                    // Convert.ToDateTime parses with the current culture, and the value is then
                    // sent as yyyy-MM-dd; unparseable text throws FormatException, which the catch
                    // below logs.
                    _busOPD.FromDate = FromDate == null ? DateTime.MinValue.ToString() : Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd");
                    _busOPD.ToDate = ToDate == null ? DateTime.MaxValue.ToString() : Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd");
                    // Null becomes an empty string, so the query object never carries null for the
                    // employee code.
                    _busOPD.EmployeeCode = string.IsNullOrEmpty(EmployeeCode) ? string.Empty : EmployeeCode;
                    _busOPD.TargetGroupIds = ControllHelper.GetStringFromCheckBoxList(TargetGroupId);
                    // Fetches all dashboard tables in one awaited call; later steps index
                    // Tables[0] and, when it exists, Tables[5].
                    dScomman = await _MISOPDDashboardDB.getCommanMisOpdDashboard(_busOPD);
                    // Same DataSet reference, not a copy.
                    DataSet dScommanMIS = dScomman;
                    // Needs at least one table; an empty set throws here, and the catch logs it.
                    DataTable dtConsolidataedCost = dScommanMIS.Tables[0];
                    #endregion
                    #region Methods to Export Excel and html print
                    // These run after dScomman is assigned, so each sees this request's result
                    // set; HTMLConsolidatedCost is built separately below.
                    LoadCostList();
                    LoadCostAndCount();
                    LoadData();
                    LoadVisitplanWiseType();
                    LoadHelthConsling();
                    LoadCanteen();
                    LoadPantry();
                    LoadDisease();
                    LoadDiseaseDetails();
                    LoadTrackerList();
                    LoadVisitTypeList();
                    LoadShiftsList();
                    LoadFurtherActionList();
                    LoadFitnessStatusList();
                    LoadDoctorAppointmentList();
                    LoadDoctorPatientRegisterList();

                    HTMLConsolidatedCost = PrintHtmlReport(dtConsolidataedCost, "Consolidated Cost");

                    List<string> chartDataColumns = new List<string>();
                    List<string> chartdataTitleValues = new List<string>();

                    // Index 5 is the sixth table, so with fewer than six tables the chart step is
                    // skipped and the session entry is left untouched.
                    if (dScommanMIS.Tables.Count >= 6)
                    {
                        // Header list: every column name except Title, in table order.
                        foreach (DataColumn chartDataRowOne in dScommanMIS.Tables[5].Columns)
                        {
                            if (chartDataRowOne.ColumnName.ToString() != "Title")
                            {
                                chartDataColumns.Add(chartDataRowOne.ColumnName.ToString());

                            }
                        }
                        iData.Add(chartDataColumns);
                        // Example: columns Title, A and B with two rows give iData [A,B], [a1,b1],
                        // [a2,b2] and then [t1,t2], four entries in all, with the Title values
                        // collected apart in row order.
                        for (int r = 0; r <= dScommanMIS.Tables[5].Rows.Count - 1; r++)
                        {
                            List<string> singleList = new List<string>();
                            for (int c = 0; c <= dScommanMIS.Tables[5].Columns.Count - 1; c++)
                            {
                                // Columns[c].ToString() yields the column name, so this matches
                                // the header test above and keeps each row's values aligned with
                                // chartDataColumns.
                                if (dScommanMIS.Tables[5].Columns[c].ToString() != "Title")
                                {

                                    singleList.Add(dScommanMIS.Tables[5].Rows[r][c].ToString());
                                }
                                else
                                {
                                    chartdataTitleValues.Add(dScommanMIS.Tables[5].Rows[r][c].ToString());
                                }
                            }
                            iData.Add(singleList);
                        }
                        iData.Add(chartdataTitleValues);
                        // Stores the whole row list in the session under the key MISChartData.
                        _ContextAccessor.HttpContext.Session.SetObject("MISChartData", iData);
                    }


                    #endregion

                }
                else if (!string.IsNullOrEmpty(FromDate) && string.IsNullOrEmpty(ToDate))
                {

                    TempData["ErrorMessage"] = "To Date is required";

                }
                else if (string.IsNullOrEmpty(FromDate) && !string.IsNullOrEmpty(ToDate))
                {
                    TempData["ErrorMessage"] = "From Date is required";

                }
                else
                {
                    TempData["ErrorMessage"] = "From Date and To Date are both required";

                }
                #endregion


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Sits outside the try, so the dropdowns are rebound after success, a failed date
            // check or an exception; this also resets SubLocationid to the session default.
            BindDropDownList();
            // Returns the same page, so the HTML strings set above render together with the
            // rebuilt lists.
            return Page();



        }

        /// <summary>
        /// BindDropDownList
        /// </summary>
        public void BindDropDownList()
        {
            // Order matters: ddlDepartmentGroup is filled before BindFunctionDropDownList, which
            // may replace it with the list filtered by FunctionId; running them the other way
            // round would lose that filtered list.
            ddlSubLocation = BindStoreLocationDropDownList();
            ddlJobTitle = BindJobTitleDropDownList();

            ddlDepartmentGroup = BindDepartmentGroupDropDownList();
            ddlFunction = BindFunctionDropDownList();
            ddlDesignation = BindDesignationDropDownList();
            ddlGrade = BindGradeDropDownList();

            ddlEmployeeType = BindEmployeeTypeDropDownList();
            ddlContractor = BindVendorDropDownList();
            ddlCompany = BindCompanyDropDownList();
            ddlBusiness = BindSectorDropDownList();
            ddlGender = BindGenderDropDownList();
            ddlFurtherAction = BindFurtherActionDropDownList();
            ddlVisitPurpose = BindCaseCauseDropDownList();
            ddlVisitType = BindVisitTypeDropDownList();
            ddlShifts = BindShiftsDropDownList();
            ddlParticipantType = BindParticipantDropDownList();
            TargetGroupList = BindTargetGroupDropDownList();
        }

        /// <summary>
        /// Resets every filter id, the age range, EmployeeCode and TargetGroupId; the dates and
        /// SubLocationid keep their posted values.
        /// </summary>
        public void ClearFilterData()
        {
            ParticipantTypeId = 0;
            VisitPurposeId = 0;
            VisitTypeId = 0;
            ShiftId = 0;
            FunctionId = 0;
            DepartmentGroupId = 0;
            DepartmentId = 0;
            GradeId = 0;
            DesignationId = 0;
            JobTitleId = 0;
            EmployeeTypeId = 0;
            ContractorId = 0;
            GenderId = 0;
            FurtherActionId= 0;
            EmployeeCode = string.Empty;
            BusinessId = 0;
            VerticalId = 0;
            CompanyGroupId = 0;
            CompanyId = 0;
            AgeFrom = 0;
            AgeTo = 0;
            TargetGroupId = null;
        }

        /// <summary>
        /// BindStoreLocationDropDownList
        /// </summary>
        public List<SelectListItem> BindStoreLocationDropDownList()
        {
            // Runs the text command with user and org parameters and blocks on Result, so the list
            // is complete when it is returned.
            var strQuery = mr.auzz.s;
            IEnumerable<SelectListItem> dbSubLocation = clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new[]
    {
                                          clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                                         , clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                                }).Result;
            // Side effect: every call forces the selected sub-location back to the user's
            // StoreLocationId.
            SubLocationid = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            return dbSubLocation.ToList();
        }
        public List<SelectListItem> BindFunctionDropDownList()
        {
            // The function list is scoped to non-obsolete rows, the org, the location and the
            // org's Self vendor category id from IdHelper.GetIntIdForOrg.
            var strQuery = mr.auui.s;
            IEnumerable<SelectListItem> dbFunction = clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new[]
                    {
                                          clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                                         , clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                          , clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                                         , clConnObj.GetSqlParam("@rVenderCategoryId",System.Data.SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                                                }).Result;
            // Department groups are reloaded for the selected function only when one is chosen,
            // and departments load only when a group is also chosen; otherwise ddlDepartmentGroup
            // keeps its full list and ddlDepartment is not assigned here.
            if (FunctionId > 0)
            {

                ////Populate Department Group
                strQuery = mr.auuc.s;
                // Reads the sHrm.DepartmentGroupLocationWise user setting; bool.Parse throws
                // unless the value is True or False in any case, which ends the call.
                var iDepartmentGroupLocationMapping = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                if (iDepartmentGroupLocationMapping)
                {
                    // When the mapping is location-wise, the command text is built by appending
                    // the user's LocationId and a WHERE clause on non-obsolete rows for
                    // @rFunctionId, ordered by title.
                    strQuery = mr.auua.s + SessionHelper.SecuritySession.UserProfile.LocationId.ToString() + " WHERE IsObsolete=0 AND  FunctionId = @rFunctionId order by title";
                }


                // Overwrites the full department group list that BindDropDownList set just before.
                this.ddlDepartmentGroup = this.clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new[]
            {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.NVarChar, false.ToString())
                       , this.clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.NVarChar, FunctionId)         
            }).Result.ToList();


                if (DepartmentGroupId > 0)
                {
                    ////Populate Department
                    strQuery = mr.auuy.s;

                    // Departments for the selected group, built the same way as the department
                    // group list above.
                    this.ddlDepartment = this.clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new[]
                     {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.NVarChar, false.ToString())
                       , this.clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.NVarChar, DepartmentGroupId)         
                    }).Result.ToList();
                }
            }
            // Returns the function list itself; the filtered department lists are set on the page
            // only as side effects.
            return dbFunction.ToList();
        }
        public List<SelectListItem> BindJobTitleDropDownList()
        {
            // Uses the same four filters as the function list: not obsolete, org, location and the
            // Self vendor category.
            var strQuery = mr.auyb.s;
            IEnumerable<SelectListItem> dbJobTitle = clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new[]
                                                {
                                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,false.ToString())
                                        , clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                          , clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                                         , clConnObj.GetSqlParam("@rVenderCategoryId",System.Data.SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                                                }).Result;
            return dbJobTitle.ToList();
        }

        public List<SelectListItem> BindDepartmentGroupDropDownList()
        {
            // Uses the same four filters, so the default department group list is not yet narrowed
            // by function.
            var strQuery = mr.auue.s;
            IEnumerable<SelectListItem> dbDepartmentGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new[]
                                                                {
                                         clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,false.ToString())
                                         , clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                          , clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                                         , clConnObj.GetSqlParam("@rVenderCategoryId",System.Data.SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                                                                }).Result;
            return dbDepartmentGroup.ToList();
        }
        public List<SelectListItem> BindDesignationDropDownList()
        {
            // Uses the same four filters as the lists above; the result is blocked on and returned
            // as a list.
            var strQuery = mr.auxy.s;
            IEnumerable<SelectListItem> dbDesignation = clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new[]
                                                                    {
                                         clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,false.ToString())
                                         , clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                          , clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                                         , clConnObj.GetSqlParam("@rVenderCategoryId",System.Data.SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                                                                    }).Result;
            return dbDesignation.ToList();

        }



    }
}
