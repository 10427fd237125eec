/*
 * Backs a Razor page that compares health-analysis results across examination round groups and
 * charts them. Filter lists come from stored procedures, either as JSON through the AJAX handlers
 * or as bound SelectListItem lists on postback. OnPost reloads those lists, checks the selection
 * and runs the comparison procedure into dsGrid; the first result table is then reshaped into a
 * ChartData object and stored as JSON in _ChartData for the view. A separate GET handler builds a
 * PDF report request from TypeId, and that path rewrites TypeId while it builds the parameters.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;

using Microsoft.Extensions.Options;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Application.MasterBE;
using System.ComponentModel.DataAnnotations;

using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.Core;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisComparison
{
    /// <summary>
    /// Chart payload: one x-axis label per grid row plus one dataset per value column. The
    /// lowercase property names carry through unchanged as the serialized JSON keys.
    /// </summary>
    public class ChartData
    {
        /// <summary>
        /// Row labels taken from the first column of each grid row, in row order.
        /// </summary>
        public List<string> labels { get; set; }
        /// <summary>
        /// One entry per value column; each data list has as many points as labels has entries.
        /// </summary>
        public List<ArDataSet> datasets { get; set; }
    }
    /// <summary>
    /// One chart series: a column name, its per-row values and fixed styling strings.
    /// </summary>
    public class ArDataSet
    {
        public string label { get; set; }
        /// <summary>
        /// Decimal values, with empty or null cells already turned into 0 by GetChartInfoData.
        /// </summary>
        public List<decimal> data { get; set; }
        public string backgroundColor { get; set; }
        public string hoverBackgroundColor { get; set; }
        public string borderColor { get; set; }

    }
    public class IndexModel : MasterPageModel
    {
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Replaces the injected connection options with ones resolved from configuration;
            // every database call in this class, and the screen title lookup below, uses this
            // value.
            strConnectionString = getconnectionstring(configuration);
            appSetting = _appSetting;
            ScreenName = SetScreenTitle(BaseFrameworkBE.MISScreenId.MIS.HealthAnalysisComparison, strConnectionString);
            Configuration = configuration;
        }

        public string ScreenName { get; set; }

        /// <summary>
        /// Binds on GET as well, so the report handler and query strings can supply the examination
        /// type.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        [Required]
        public int ExaminationTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }


        /// <summary>
        /// Selected round groups. It is turned into one NVarChar value for the comparison
        /// procedure.
        /// </summary>
        [BindProperty]
        [Required]
        public int[] RoundGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }

        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlCompany { get; set; }

        [BindProperty]
        public int StoreLocationId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlStoreLocation { get; set; }

        [BindProperty]
        public int DepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlDepartment { get; set; }

        /// <summary>
        /// Report or analysis mode. Bound on GET so OnGetProcessRequest can read it from the query
        /// string; GetParameters overwrites it.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int TypeId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlType { get; set; }

        [BindProperty]
        public bool IsOPDSetup { get; set; }

        [BindProperty]
        public bool IsActiveHealth { get; set; }

        /// <summary>
        /// Raw result of the comparison procedure, set only after a valid OnPost.
        /// </summary>
        [BindProperty]
        public DataSet dsGrid { get; set; }

        /// <summary>
        /// Holds the chart as a JSON string after a successful comparison. OnPostLoadDropDown
        /// resets it to an empty string.
        /// </summary>
        [BindProperty]
        public object _ChartData { get; set; }

        public List<OrganizationDepartmentMaster> _OrganizationDepartmentDataList { get; set; }

        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IOptions<AppSettings> appSetting;

        /// <summary>
        /// Each access builds a new clConn, so separate calls, including each GetSqlParam, work on
        /// separate instances.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        public readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;
        /// <summary>
        /// Also built fresh on every access from the resolved connection options and configuration.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// AJAX handler that fetches all four filter lists in one batched text command. The result
        /// tables come back in statement order: 0 examination type, 1 company, 2 store location, 3
        /// department. The JSON text below indexes them in that order.
        /// </summary>
        public async Task<JsonResult> OnPostLoadDropDown()
        {
            try
            {
                _ChartData = "";
                bool IsObsolete = false;
                string ExaminationTypeSql = "[sExamination].[pMainExaminationDropdownGet] @rIsObsolete";
                string CompanySql = "[sExamination].[pExaminationCompanyDropdownGet] @rIsObsolete,@rIsActiveHealth";
                string StoreLocationSql = "SELECT * FROM [sExamination].[pGetStoreLocationAccessPermission] (@rUserId,@rOrgId)";
                string DepartmentSql = "[sExamination].[pDepartmentEmployeeDropdownGet] @rIsObsolete,@rIsActiveHealth,@rUserId,@rOrgId";
                // Store locations come from a table-valued function, so that statement is a SELECT
                // without EXEC; all four statements share the same four parameters.
                string sql = "EXEC " + ExaminationTypeSql + "; EXEC " + CompanySql + "; " + StoreLocationSql + "; EXEC " + DepartmentSql + ";";

                DataSet dsDropdown = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                [
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, "True"),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString())
                ]);

                // The object is assembled as text and passed to JsonResult as a string, so the
                // response body is a JSON string that holds this object text.
                return new JsonResult("{\"ExaminationType\" : [" + clConnObj.DataTableToJSON(dsDropdown.Tables[0]) + "], \"Company\" : [" + clConnObj.DataTableToJSON(dsDropdown.Tables[1]) + "], \"StoreLocation\" : [" + clConnObj.DataTableToJSON(dsDropdown.Tables[2]) + "], \"Department\" : [" + clConnObj.DataTableToJSON(dsDropdown.Tables[3]) + "]}");


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when the query or JSON assembly throws; the client gets 0 instead of
            // the lists object.
            return new JsonResult(0);
        }
        /// <summary>
        /// Loads company, store location and department lists into the bound properties, the same
        /// three-table batch as LoadDropDown but without round groups.
        /// </summary>
        public async Task AllDropDownLoad()
        {
            try
            {
                bool IsObsolete = false;
                string CompanySql = "[sExamination].[pExaminationCompanyDropdownGet] @rIsObsolete,@rIsActiveHealth";
                string StoreLocationSql = "SELECT * FROM [sExamination].[pGetStoreLocationAccessPermission] (@rUserId,@rOrgId)";
                string DepartmentSql = "[sExamination].[pDepartmentEmployeeDropdownGet] @rIsObsolete,@rIsActiveHealth,@rUserId,@rOrgId";
                string sql = "EXEC " + CompanySql + "; " + StoreLocationSql + "; EXEC " + DepartmentSql + ";";


                DataSet dsDropDown = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                [
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, "True"),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString())
                ]);

                // Only checks that some table exists. If fewer than three tables come back, the
                // indexing below throws and the catch logs it.
                if (dsDropDown != null && dsDropDown.Tables.Count > 0)
                {
                    ddlCompany = DatasetTolist(dsDropDown.Tables[0]);
                    ddlStoreLocation = DatasetTolist(dsDropDown.Tables[1]);
                    ddlDepartment = DatasetTolist(dsDropDown.Tables[2]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Postback flow. An invalid model returns the page at once with a generic error and
        /// without reloading lists. Otherwise the lists are always reloaded before ValidateDetail,
        /// so the page re-renders its filters even when the selection is rejected. The query runs
        /// only on a valid selection, and any exception is logged and the page still renders.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "error";
                    return Page();
                }
                await LoadDropDown();
                if (ValidateDetail())
                {
                    await GetHealthAnalysisComparison();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Builds the report request from the bound TypeId and ExaminationTypeId and the user
        /// session, then lets CommonFunction produce the result for the given ReportId and view
        /// mode. The result is returned as JSON text.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ExpenseGroupId, int ReportId, string ViewMode)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData);
            reportDetailData.ViewMode = ViewMode;
            string JsonDate = await commonFunction.GetReportDetail(reportDetailData, ReportId);

            return new JsonResult(JsonDate);
        }

        /// <summary>
        /// TypeId 5 or 6 picks report 1188 with the total health index procedure; any other value
        /// picks report 1187 with the count procedure. Both branches produce a landscape PDF
        /// stamped with the current user.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData)
        {
            if (TypeId.ToString() == "5" || TypeId.ToString() == "6")
            {
                reportDetailData.Id = 1188;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();
                sProc.Name = "[sExamination].[pTotalHealthIndexGet]";
                sProc.TableName = "pTotalHealthIndexGet"; ;
                // GetParameters remaps TypeId, so the branch choice above must be made before this
                // call.
                sProc.Parameters = GetParameters();
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.Accounting.ExpenseReport);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else {
                reportDetailData.Id = 1187;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();
                sProc.Name = "[sExamination].[pCountHealthIndexGet]";
                sProc.TableName = "pCountHealthIndexGet"; ;
                sProc.Parameters = GetParameters();
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.Accounting.ExpenseReport);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

        }
        /// <summary>
        /// Maps the incoming TypeId to a stored TypeId/SubTypeId pair and writes the new TypeId
        /// back to the bound property. Traced cases: 1 becomes (1,1); 2 becomes (1,0); 3 becomes
        /// (0,1); 5 becomes (1,0); 4 and 6 keep their value with SubTypeId 0. Calling it twice
        /// remaps again, for example 2 becomes 1 and then (1,1).
        /// </summary>
        private List<ReportParameter> GetParameters()
        {
            int SubTypeId = 0;
            if (TypeId.ToString() == "1")
            {
                TypeId = 1;
                SubTypeId = 1;
            }
            else if (TypeId.ToString() == "2")
            {
                TypeId = 1;
                SubTypeId = 0;
            }
            else if (TypeId.ToString() == "3")
            {
                TypeId = 0;
                SubTypeId = 1;
            }
            else if (TypeId.ToString() == "5")
            {
                TypeId = 1;
                
            }

            List<ReportParameter> ReportParameterdata = new List<ReportParameter>();
            ReportParameter ReportParameterRow = null;

            ReportParameterRow = new ReportParameter();
            ReportParameterRow.Name = "@rTypeId";
            ReportParameterRow.Value = TypeId ;
            ReportParameterRow.Type = System.Data.DbType.String;
            ReportParameterdata.Add(ReportParameterRow);

            // Tested on the remapped TypeId. @rSubTypeId is therefore sent for original values 1,
            // 2, 4 and 5, and left out for 3 (now 0) and 6.
            if (TypeId.ToString() == "1" || TypeId.ToString() == "2" || TypeId.ToString() == "3"||TypeId.ToString()=="4")
            {
                ReportParameterRow = new ReportParameter();
                ReportParameterRow.Name = "@rSubTypeId";
                ReportParameterRow.Value = SubTypeId;
                ReportParameterRow.Type = System.Data.DbType.String;
                ReportParameterdata.Add(ReportParameterRow);
            }

            ReportParameterRow = new ReportParameter(); 
            ReportParameterRow.Name = "@rSubType";
            // Examination type is passed as @rSubType, clamped so negative values become 0.
            ReportParameterRow.Value = ExaminationTypeId > 0 ? ExaminationTypeId : 0;
            ReportParameterRow.Type = System.Data.DbType.String;
            ReportParameterdata.Add(ReportParameterRow);

            ReportParameterRow = new ReportParameter();
            ReportParameterRow.Name = "@rMainTypeId";
            ReportParameterRow.Value = 1;
            ReportParameterRow.Type = System.Data.DbType.Int32;
            ReportParameterdata.Add(ReportParameterRow);

            ReportParameterRow = new ReportParameter();
            ReportParameterRow.Name = "@rSetupGroupId";
            ReportParameterRow.Value = 999900146;
            ReportParameterRow.Type = System.Data.DbType.Int32;
            ReportParameterdata.Add(ReportParameterRow);

            ReportParameterRow = new ReportParameter();
            ReportParameterRow.Name = "@rStoreLocationId";
            ReportParameterRow.Value = 0;
            ReportParameterRow.Type = System.Data.DbType.Int32;
            ReportParameterdata.Add(ReportParameterRow);

            ReportParameterRow = new ReportParameter();
            ReportParameterRow.Name = "@rSetupId";
            ReportParameterRow.Value = 0;
            ReportParameterRow.Type = System.Data.DbType.Int32;
            ReportParameterdata.Add(ReportParameterRow);

            ReportParameterRow = new ReportParameter();
            ReportParameterRow.Name = "@rSetup";
            ReportParameterRow.Value = "asdfasdfasdf";
            ReportParameterRow.Type = System.Data.DbType.String;
            ReportParameterdata.Add(ReportParameterRow);

            ReportParameterRow = new ReportParameter();
            ReportParameterRow.Name = "@rType";
            // Uses the remapped TypeId, clamped to 0 when it is not positive.
            ReportParameterRow.Value = TypeId > 0 ? TypeId : 0;
            ReportParameterRow.Type = System.Data.DbType.String;
            ReportParameterdata.Add(ReportParameterRow);

            return ReportParameterdata;
        }

        /// <summary>
        /// Runs the comparison with the long command timeout from app settings. Company, store
        /// location and department values of 0 or less are sent as -1. Session org and user ids
        /// scope the query to the current user.
        /// </summary>
        public async Task GetHealthAnalysisComparison()
        {
            // Round group ids are packed into one string by the helper before being sent as
            // NVarChar.
            string SetupGroupId = ControllHelper.GetStringFromCheckBoxList(RoundGroupId);

            string procedure = "[sExamination].[pHealthAnalysisComparisonGet]";
            dsGrid = await clConnObj.getLongDataSetAsync(procedure, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
            [
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationTypeId.ToString()),
                clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId.ToString()),
                clConnObj.GetSqlParam("@SetupGroupId", SqlDbType.NVarChar, SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, CompanyId > 0 ? CompanyId.ToString() : "-1"),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId > 0 ? StoreLocationId.ToString() : "-1"),
                clConnObj.GetSqlParam("@rDeparmentId", SqlDbType.Int, DepartmentId > 0 ? DepartmentId.ToString() : "-1"),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, IsActiveHealth.ToString()),
                clConnObj.GetSqlParam("@rIsOPDSetup", SqlDbType.Bit, IsOPDSetup.ToString())
            ]);

            // The chart needs a second result table to be present, although GetChartInfoData reads
            // only table 0. With one table, _ChartData keeps its earlier value.
            if (dsGrid.Tables.Count > 1)
            {
                _ChartData = JsonConvert.SerializeObject(GetChartInfoData(dsGrid));
            }
        }
        /// <summary>
        /// Restores the earlier filter when the session holds back-navigation detail and the user
        /// came from the Health Analysis page. Round group options are reloaded only for
        /// examination types 1 and 6, and the comparison is then re-run with the remaining bound
        /// values.
        /// </summary>
        private async Task BackPage()
        {
            if (ExaminationSession.ExaminationBackDetail != null)
            {
                if (SecuritySession.UserProfile.PageName == "Health Analysis")
                {
                    ExaminationTypeId = ExaminationSession.ExaminationBackDetail.MainTypeId;

                    if (ExaminationTypeId > 0)
                    {
                        if (ExaminationTypeId == 1 || ExaminationTypeId == 6)
                        {
                            await BindCheckBox();
                        }
                    }
                    await GetHealthAnalysisComparison();
                }
            }
        }
        /// <summary>
        /// Fills the round group list for the current ExaminationTypeId within the user's
        /// organization.
        /// </summary>
        public async Task BindCheckBox()
        {
            string SetUpGroupSql = "[sExamination].[pSetupGroupMasterDropdownGet] @rMainTypeId,@rOrgId";
            var dropdownData = await clConnObj.ExecuteSQLAsync<SelectListItem>(SetUpGroupSql, CommandType.Text,
            [
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, ExaminationTypeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            ]);
            ddlRoundGroup = dropdownData.ToList();
        }
        /// <summary>
        /// Sets a user-facing error in TempData and returns false at the first failing rule.
        /// RoundGroupId must not be null here, because Count() on null throws; OnPost's ModelState
        /// check runs first.
        /// </summary>
        public bool ValidateDetail()
        {
            if (ExaminationTypeId <= 0)
            {
                TempData["ErrorMessage"] = "Select Examination Type";
                return false;
            }
            if (RoundGroupId.Count() <= 0)
            {
                TempData["ErrorMessage"] = "Round Group not found";
                return false;
            }
            if (ExaminationTypeId <= 0)
            {
                TempData["ErrorMessage"] = "Select Examination Type";
                return false;
            }

            return true;
        }
        /// <summary>
        /// Postback version of the filter load: the same three tables as AllDropDownLoad, in the
        /// same order. When an examination type is selected it also reloads its round groups, so
        /// the check boxes survive the round trip.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {

            bool IsObsolete = false;
            string CompanySql = "[sExamination].[pExaminationCompanyDropdownGet] @rIsObsolete,@rIsActiveHealth";
            string StoreLocationSql = "SELECT * FROM [sExamination].[pGetStoreLocationAccessPermission] (@rUserId,@rOrgId)";
            string DepartmentSql = "[sExamination].[pDepartmentEmployeeDropdownGet] @rIsObsolete,@rIsActiveHealth,@rUserId,@rOrgId";
            string sql = "EXEC " + CompanySql + "; " + StoreLocationSql + "; EXEC " + DepartmentSql + ";";

            DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
            [
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString())
            ]);

            // Only checks that some table exists. If fewer than three tables come back, the
            // indexing throws and the catch logs it, leaving the lists unset.
            if (ds != null && ds.Tables.Count > 0)
            {
                ddlCompany = DatasetTolist(ds.Tables[0]);
                ddlStoreLocation = DatasetTolist(ds.Tables[1]);
                ddlDepartment = DatasetTolist(ds.Tables[2]);
                if (ExaminationTypeId > 0)
                {
                        string SetUpGroupSql = "[sExamination].[pSetupGroupMasterDropdownGet] @rMainTypeId,@rOrgId";
                        var dropdownData = await clConnObj.ExecuteSQLAsync<SelectListItem>(SetUpGroupSql, CommandType.Text,
                        [
                            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, ExaminationTypeId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        ]);
                        ddlRoundGroup = dropdownData.ToList();
                }

            }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Maps rows to SelectListItems using columns named "Value" and "Text". It returns null,
        /// not an empty list, for a null or empty table. If either column is missing, the exception
        /// is logged and null is returned.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> ddlTable = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    ddlTable = dt.AsEnumerable()
                    .Select(r => new SelectListItem
                    {
                        Value = r["Value"].ToString(),
                        Text = r["Text"].ToString()
                    }).ToList();
                    return ddlTable;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ddlTable;

        }

        /// <summary>
        /// AJAX source for round groups when the examination type changes. Single quotes are
        /// stripped before the value is bound as a BigInt parameter. A null argument throws at
        /// Replace, and like any other failure it returns an empty string.
        /// </summary>
        public async Task<JsonResult> OnGetBindRoundGroup(string ExaminatonType)
        {
            try
            {
                ExaminatonType = ExaminatonType.Replace("'", "");
                string SetUpGroupSql = "[sExamination].[pSetupGroupMasterDropdownGet] @rMainTypeId,@rOrgId";
                var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(SetUpGroupSql, CommandType.Text,
                [
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, ExaminatonType),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                ]);
                return new JsonResult(data);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Reshapes table 0 into chart series. The first column gives each row's x-axis label, and
        /// every later column becomes one dataset named after that column. Example: columns [Round,
        /// A, B] with rows (R1, 10, empty) and (R2, 7, 3) give labels [R1, R2], dataset A = [10, 7]
        /// coloured GetColor(1), and dataset B = [0, 3] coloured GetColor(2).
        /// </summary>
        public ChartData GetChartInfoData(DataSet ds)
        {
            ChartData chartData = new ChartData();
            int IndexValue = 0;

            // Series names: every column name except the first.
            List<string> lables = new List<string>();
            // X-axis labels: one per row, taken from the first column.
            List<string> labels = new List<string>();
            List<string> backgroundColor = new List<string>();

            if (ds != null && ds.Tables.Count > 1)
            {
                foreach (DataColumn column in ds.Tables[0].Columns)
                {
                    if (IndexValue > 0)
                    {
                        lables.Add(column.ColumnName);
                        backgroundColor.Add(GetColor(IndexValue));
                    }
                    IndexValue++;
                }
            }

            if (ds != null && ds.Tables.Count > 1)
            {
                int Index = 0;
                // Index stays 0, so every row contributes its first column as the label.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    labels.Add(dr[Index].ToString());
                }
            }

            chartData.labels = labels;

            List<ArDataSet> arDataSet = new List<ArDataSet>();
            int count = 0;
            // Starts at 1 to skip the label column. It advances once per series, so series n reads
            // column n.
            int ColumnCount = 1;
            foreach (var item in lables)
            {
                List<decimal> data = new List<decimal>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    if (ColumnCount > 0)
                    {
                        if (dr != null && dr[ColumnCount] != null)
                        {
                            // Database nulls stringify as empty, so missing values are charted as
                            // 0. Non-numeric text would make Convert.ToDecimal throw, which is not
                            // caught here.
                            if (string.IsNullOrEmpty(dr[ColumnCount].ToString()))
                            {
                                data.Add(0);
                            }
                            else
                            {
                                data.Add(Convert.ToDecimal(dr[ColumnCount].ToString()));
                            }
                        }
                    }
                    
                }
                ColumnCount += 1;


                ArDataSet dataSet = new ArDataSet();
                dataSet.label = item;
                // Series colours start at palette index 1, so the tenth series onward falls back
                // to the default colour.
                dataSet.backgroundColor = GetColor(count + 1);
                dataSet.data = data;
                dataSet.hoverBackgroundColor = "rgba(151, 90, 255, 0.9)";
                dataSet.borderColor = "transparent";
                arDataSet.Add(dataSet);
                count++;
            }

            chartData.datasets = arDataSet;

            return chartData;
        }
        /// <summary>
        /// Fixed ten-colour palette for indexes 0 to 9; any other index, negative or larger,
        /// returns the same colour as index 0.
        /// </summary>
        private string GetColor(int ColumnID)
        {
            string color = "#FF6384";
            switch (ColumnID)
            {
                case 0:
                    color = "#FF6384";
                    break;

                case 1:
                    color = "#36A2EB";
                    break;

                case 2:
                    color = "#FFCE56";
                    break;

                case 3:
                    color = "#D35400";
                    break;

                case 4:
                    color = "#CD5C5C";
                    break;

                case 5:
                    color = "#C0C0C0";
                    break;

                case 6:
                    color = "#cc65fe";
                    break;

                case 7:
                    color = "#196F3D";
                    break;

                case 8:
                    color = "#5499C7";
                    break;

                case 9:
                    color = "#E67E22";
                    break;

                default:
                    color = "#FF6384";
                    break;
            }
            return color;
        }
        /// <summary>
        /// Returns the session organization id as a string, or "0" when no user profile is in the
        /// session.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            return new JsonResult("0");
        }

    }
}
