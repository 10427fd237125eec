/*
 * Serves the AJAX handlers of a Razor page for health and diagnosis analysis. It checks the user's
 * screen and AI permissions, fills filter drop-downs from stored procedures, and runs the
 * diagnosis tracker, benchmark and employee health reports. Most handlers read org, user, sector
 * and location ids from the session user profile, call a stored procedure through a fresh clConn,
 * and return the first result table as a JSON string. The report handlers catch errors, log them
 * with Serilog and return an empty JSON string instead. Separate helpers turn an HTML table into a
 * DataTable and a DataTable into JSON. The AI path posts a prepared request, converts the Markdown
 * answer to HTML, stores it under a given suggestion id and records token use, and a GET handler
 * reads the stored suggestion back by id.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Reflection;
using System.Data;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System;
using LordeFen.Core.Business.AIBE;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using SharedFrameworkBE = LordeFen.Core.Framework.SharedFrameworkBE;
using Markdig;
namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection strings used by every data call; set in the constructor from configuration
        /// through getconnectionstring, not from the options passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        //local property
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermissions from the screen's task and compliance permission check.
        /// </summary>
        public bool AllowExecute { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read and create rights for the AI insight task, filled in GetPermissions at construction
        /// and again by OnGetExecutePermission.
        /// </summary>
        [BindProperty]
        public bool AllowReadAiInsight { get; set; }
        [BindProperty]
        public bool AllowCreateAiInsight { get; set; }
        [BindProperty]
        public string EmpCode { get; set; }
        [BindProperty]
        public string EmpFName { get; set; }
        [BindProperty]
        public string EmpLName { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> TypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocList { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundList { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundGroupList { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public int TypeId { get; set; }
        [BindProperty]
        public int SubLocId { get; set; }
        [BindProperty]
        public int RoundId { get; set; }
        [BindProperty]
        public int RoundGroupId { get; set; }
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string DOJFromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public string DOJToDate { get; set; }
        //Sub loc id
        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public bool IsActiveHealth { get; set; }
        [BindProperty]
        public bool OPDSetup { get; set; }
        [BindProperty]
        public bool BusinessWise { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocationList { get; set; }
        [BindProperty]
        public int BussinessId { get; set; }
        [BindProperty]
        public List<SelectListItem> TargetGroupList { get; set; }
        [BindProperty]
        public int[] TargetGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> BussinessList { get; set; }
        [BindProperty]
        public int VericalId { get; set; }
        [BindProperty]
        public List<SelectListItem> VerticalList { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }
        [BindProperty]
        public int LocationMainId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationMainList { get; set; }
        [BindProperty]
        public int LocSubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocSubGroupList { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }
        [BindProperty]
        public int FunctionId { get; set; }
        [BindProperty]
        public List<SelectListItem> FunctionList { get; set; }
        [BindProperty]
        public int DepartmentGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentGroupList { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }
        /// <summary>
        /// Kept so the AI data class and the AI endpoint lookup can read settings after
        /// construction.
        /// </summary>
        public IConfiguration _configuration { get; } // Store configuration for later use
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, 
            IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is logged and swallowed, so the page is still built, with
            // ScreenName and the permission flags left as they were when the failure happened.
            try
            {
                // The connection string must be set first, since SetScreenTitle below takes it.
                this.strConnectionString = this.getconnectionstring(configuration);
                _configuration = configuration;
                this.ScreenName = base.SetScreenTitle(BaseFrameworkBE.MISScreenId.MIS.DiagnosisAnalysis, strConnectionString);
                GetPermissions();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Fills the execute and AI insight flags from SecurityHelper and returns the execute flag,
        /// so the constructor and OnGetExecutePermission share one check.
        /// </summary>
        private bool GetPermissions()
        {
            AllowExecute = SecurityHelper.CheckTaskAndHippaCompliancePermission((int)BaseFrameworkBE.MISScreenId.MIS.DiagnosisAnalysis);
            AllowReadAiInsight = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.OPD.AIInsight, BaseFrameworkBE.PermissionType.Read);
            AllowCreateAiInsight = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.OPD.AIInsight, BaseFrameworkBE.PermissionType.Create);
            return AllowExecute;
        }

        //Connection
        private clConn clConnObj
        {
            // Each access builds a new clConn, so a handler that reads clConnObj once per
            // parameter works with several instances.
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Built fresh on each access with the current connection string and configuration.
        /// </summary>
        public ExaminationAIDB _ExaminationAiDB => new ExaminationAIDB(strConnectionString, _configuration);
        public LLMConfigurationDB _LLMConfigurationDB => new LLMConfigurationDB(strConnectionString);


        /// <summary>
        /// Reruns the permission checks for the current request and returns only the execute result
        /// as JSON true or false.
        /// </summary>
        public JsonResult OnGetExecutePermission()
        {
            return new JsonResult(GetPermissions());
        }


        /// <summary>
        /// Returns the org id as a string, or "0" when no user profile is in the session.
        /// </summary>
        public JsonResult OnPostOrgId()
        {
            return new JsonResult(SessionHelper.SecuritySession.UserProfile != null ? SessionHelper.SecuritySession.UserProfile.OrgId.ToString() : "0");
        }

        public JsonResult OnPostLoadPermissions()
        {
            // Checks the screen id against four permission types; Execute maps to Read permission,
            // so a user with read rights gets Execute true.
            var _permissionObj = new { Create = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisAnalysis, BaseFrameworkBE.PermissionType.Create), Edit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisAnalysis, BaseFrameworkBE.PermissionType.Update), Delete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisAnalysis, BaseFrameworkBE.PermissionType.Delete), Execute = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisAnalysis, BaseFrameworkBE.PermissionType.Read) };
            return new JsonResult(_permissionObj);
        }

        /// <summary>
        /// Loads examination main types for the session org and user; only the first table of the
        /// result set is returned.
        /// </summary>
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            DataSet _ds = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));

            return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
        }

        #region rounds
        /// <summary>
        /// Reads LocId from the request body and passes it as a small-int location id together with
        /// the session org and user.
        /// </summary>
        public async Task<JsonResult> OnPostBindRoundsGroup([FromBody] object _str)
        {
            var _locId = clConnObj.GetDataValueFromObject(_str, "LocId");
            DataSet _ds = await clConnObj.getDataSetAsync("sOHC.pOHCRoundsDataGetByRoundGroup", CommandType.StoredProcedure,
          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
          clConnObj.GetSqlParam("@rLocationId",SqlDbType.SmallInt,_locId));
            return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
        }
        public async Task<JsonResult> OnPostBindRoundsByRoundGroup([FromBody] object _str)
        {
            var _locId = clConnObj.GetDataValueFromObject(_str, "LocId");
            DataSet _ds = await clConnObj.getDataSetAsync("sOHC.pOHCRoundsDataGetByRoundGroup", CommandType.StoredProcedure,
          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, "0"),
          clConnObj.GetSqlParam("@rLocationId", SqlDbType.SmallInt, _locId));
            return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
        }
        #endregion

        /// <summary>
        /// Location type is fixed at 3 and the sector comes from the session's selected business,
        /// not from the request body.
        /// </summary>
        public async Task<JsonResult> OnPostBindLocationSubGroup([FromBody] object _str)
        {

            DataSet _ds = await clConnObj.getDataSetAsync("pLocatioSubGroupGetByLocTypeSectorWise", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.SelectedBusinessId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rLocTypeId", SqlDbType.SmallInt, 3.ToString()) });
            return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
        }


        #region section to bind Sector
        /// <summary>
        /// Returns the matching locations as JSON, or an empty string when the first table has no
        /// rows.
        /// </summary>
        public async Task<JsonResult> OnPostSectorData([FromBody] object _str)
        {
            string _result, _procedureName;
            var _dataObj = GetParameterLocalObject(_str);

            int? sectorSelected;
            // A missing or zero SectorId falls back to the session's selected business; for
            // example SectorId 4 is sent as "4", while 0 or null sends SelectedBusinessId.
            if ((_dataObj.SectorId == 0) || (_dataObj.SectorId == null))
                sectorSelected = SessionHelper.SecuritySession.UserProfile.SelectedBusinessId;
            else
                sectorSelected = _dataObj.SectorId;

            // Active-only locations are always requested, whatever the body held.
            _dataObj.IsActive = "true";
            DataSet _ds;
            _procedureName = "pLocationWithBusinessDicId";
            _ds = await clConnObj.getDataSetAsync(_procedureName, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, sectorSelected.ToString()),
                   clConnObj.GetSqlParam("@rHealthLocation", SqlDbType.Bit, _dataObj.HealthLocation.ToString()),
                    clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, _dataObj.IsActive.ToString()),
                    clConnObj.GetSqlParam("@rLocationName", SqlDbType.VarChar, _dataObj.SearchTerm.ToString()));

            if (_ds.Tables[0].Rows.Count > 0)
            {

                _result = clConnObj.DataTableToJSON(_ds.Tables[0]);
            }
            else
            {
                _result = "";
            }
            return new JsonResult(_result);
        }
        #endregion

        /// <summary>
        /// Hands the body to DiagnosisAnalysisSearch and returns its first table as JSON; any
        /// error, including malformed JSON in the parse above it, is logged and answered with an
        /// empty string.
        /// </summary>
        public async Task<JsonResult> OnPostHealthAnalysisEmployeeGet([FromBody] object _str)
        {
            try
            {
                var _dataObj = JObject.Parse(_str.ToString());

                DataSet _ds = await DiagnosisAnalysisSearch(_str);
                return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        #region Diagnosis Tracker Report
        /// <summary>
        /// Employee-level diagnosis tracker rows; the body is read with
        /// GetDeserializeObjectDiagnosisAnalysis and the location type comes from the body's
        /// LocTypeId.
        /// </summary>
        public async Task<JsonResult> OnPostBindDiagnosisTrackerEmployees([FromBody] object _str)
        {
            try
            {
                var _dataObj = GetDeserializeObjectDiagnosisAnalysis(_str);
                // With OPDSetup true the location id is "0"; otherwise the session store location
                // is used. Each filter id of 0 becomes the string %%, and a TargetGroupId array
                // such as [3, 7] is joined to "3,7", while an empty array also becomes %%. The
                // sub-location is always the first entry of the session's StoreSubLocationObj.
                DataSet _ds = await clConnObj.getDataSetAsync("sHealthTracker.pHealthAnalysisGetEmployeebased", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, _dataObj.OPDSetup == true ? "0" : SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.SelectedBusinessId.ToString()),
                    clConnObj.GetSqlParam("@rTaskId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.HealthLocationTaskId.ToString()),
                  clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.StoreSubLocationObj[0].ToString()),
                  clConnObj.GetSqlParam("@rHealthLocationTaskId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.HealthLocationTaskId.ToString()),
                  clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.SmallInt, _dataObj.ExaminationTypeId.ToString().Equals("0") ? "%%" : _dataObj.ExaminationTypeId.ToString()),
                  clConnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, _dataObj.TypeId.ToString().Equals("0") ? "%%" : _dataObj.TypeId.ToString()),
                  clConnObj.GetSqlParam("@rRoundId", SqlDbType.SmallInt, _dataObj.RoundId.ToString().Equals("0") ? "%%" : _dataObj.RoundId.ToString()),
                  clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.SmallInt, _dataObj.RoundGroupId.ToString().Equals("0") ? "%%" : _dataObj.RoundGroupId.ToString()),
                  clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, _dataObj.FromDate),
                  clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, _dataObj.ToDate),
                  clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, _dataObj.TargetGroupId.Length == 0 ? "%%" : string.Join(",", _dataObj.TargetGroupId)),
                  clConnObj.GetSqlParam("@rLocTypeId", SqlDbType.SmallInt, _dataObj.LocTypeId.ToString()));
                // The first result table is serialized; a failure anywhere above is logged and
                // answered with an empty JSON string.
                return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        #endregion

        /// <summary>
        /// Benchmark report built from the same filters as the employee report plus a BusinessWise
        /// bit.
        /// </summary>
        public async Task<JsonResult> OnPostBindDiagnosisTrackerN([FromBody] object _str)
        {
            try
            {
                // The parser is picked by the page's bound BusinessWise property, while the
                // @BusinessWise parameter below comes from the parsed body object.
                var _dataObj = BusinessWise == true ? GetDeserializeObjectDiagnosisAnalysis(_str) : GetParameterLocalObject(_str);

                DataSet _ds = await clConnObj.getDataSetAsync("sHealthTracker.pHealthAnalysisBenchMarkReport", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, _dataObj.OPDSetup == true ? "0" : SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.SelectedBusinessId.ToString()),
                    clConnObj.GetSqlParam("@rTaskId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.HealthLocationTaskId.ToString()),
                  clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.StoreSubLocationObj[0].ToString()),
                  clConnObj.GetSqlParam("@rHealthLocationTaskId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.HealthLocationTaskId.ToString()),
                  clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.SmallInt, _dataObj.ExaminationTypeId.ToString().Equals("0") ? "%%" : _dataObj.ExaminationTypeId.ToString()),
                  clConnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, _dataObj.TypeId.ToString().Equals("0") ? "%%" : _dataObj.TypeId.ToString()),
                  clConnObj.GetSqlParam("@rRoundId", SqlDbType.SmallInt, _dataObj.RoundId.ToString().Equals("0") ? "%%" : _dataObj.RoundId.ToString()),
                  clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.SmallInt, _dataObj.RoundGroupId.ToString().Equals("0") ? "%%" : _dataObj.RoundGroupId.ToString()),
                  clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, _dataObj.FromDate),
                  clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, _dataObj.ToDate),
                  clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, _dataObj.TargetGroupId.Length == 0 ? "%%" : string.Join(",", _dataObj.TargetGroupId)),
                  clConnObj.GetSqlParam("@BusinessWise", SqlDbType.Bit, _dataObj.BusinessWise ? "True" : "False"));
                return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Employee health rows across all locations: the location id is always "0", the body is
        /// read with GetParameterLocalObject, and the location type is "2" when the session's
        /// HealthLocationTaskId is 2, else "3".
        /// </summary>
        public async Task<JsonResult> OnPostBindEmployeeHealth([FromBody] object _str)
        {
            try
            {
                var _dataObj = GetParameterLocalObject(_str);
                DataSet _ds = await clConnObj.getDataSetAsync("sHealthTracker.pHealthAnalysisGetEmployeebased", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.SelectedBusinessId.ToString()),
                    clConnObj.GetSqlParam("@rTaskId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.HealthLocationTaskId.ToString()),
                  clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.StoreSubLocationObj[0].ToString()),
                  clConnObj.GetSqlParam("@rHealthLocationTaskId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.HealthLocationTaskId.ToString()),
                  clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.SmallInt, _dataObj.ExaminationTypeId.ToString().Equals("0") ? "%%" : _dataObj.ExaminationTypeId.ToString()),
                  clConnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, _dataObj.TypeId.ToString().Equals("0") ? "%%" : _dataObj.TypeId.ToString()),
                  clConnObj.GetSqlParam("@rRoundId", SqlDbType.SmallInt, _dataObj.RoundId.ToString().Equals("0") ? "%%" : _dataObj.RoundId.ToString()),
                  clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.SmallInt, _dataObj.RoundGroupId.ToString().Equals("0") ? "%%" : _dataObj.RoundGroupId.ToString()),
                  clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, _dataObj.FromDate),
                  clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, _dataObj.ToDate),
                  clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, _dataObj.TargetGroupId.Length == 0 ? "%%" : string.Join(",", _dataObj.TargetGroupId)),
                  clConnObj.GetSqlParam("@rLocTypeId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.HealthLocationTaskId == 2 ? "2" : "3"));
                return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Returns the session store location id as a string, or "0" with no user profile.
        /// </summary>
        public JsonResult OnPostStoreLocationId()
        {
            if (SessionHelper.SecuritySession.UserProfile != null)
            {
                return new JsonResult(SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }

        /// <summary>
        /// Builds a DataTable from the first thead and first tbody of an HTML string: th texts
        /// become column names and each tr becomes a row of td texts. A null or blank input yields
        /// an empty table with no columns.
        /// </summary>
        public DataTable ConvertHtmlStringToDataTable(string receivedString)
        {
            if (string.IsNullOrWhiteSpace(receivedString))
                return new DataTable();

            //Extract th
            string theadPattern = @"<thead.*?>(.*?)</thead>";
            // Singleline lets the lazy pattern span line breaks so a multi-line thead still
            // matches; without a thead no columns are made and every row stays empty.
            Match theadMatch = Regex.Match(receivedString, theadPattern, RegexOptions.Singleline);
            string theadContent = theadMatch.Success ? theadMatch.Groups[1].Value : string.Empty;

            // This pattern has no Singleline option, so a th whose content spans a line break is
            // not matched and yields no column.
            MatchCollection thMatches = Regex.Matches(theadContent, @"<th.*?>(.*?)</th>");

            //Create DataTable
            List<string> headers = thMatches.Cast<Match>().Select(m => m.Groups[1].Value.Trim()).ToList();
            // Header text is trimmed and used as is; DataTable.Columns.Add throws on duplicate
            // column names, so two identical th texts end the call with an exception.
            DataTable dataTable = new DataTable("MyTable");
            foreach (string header in headers)
            {
                dataTable.Columns.Add(header);
            }

            //Extract td
            string tbodyPattern = @"<tbody.*?>(.*?)</tbody>";
            Match tbodyMatch = Regex.Match(receivedString, tbodyPattern, RegexOptions.Singleline);
            string tbodyContent = tbodyMatch.Success ? tbodyMatch.Groups[1].Value : string.Empty;

            // Each tr inside the first tbody becomes one row, in document order.
            MatchCollection rowMatches = Regex.Matches(tbodyContent, @"<tr.*?>(.*?)</tr>", RegexOptions.Singleline);

            //This Loop add row
            foreach (Match rowMatch in rowMatches)
            {
                string rowContent = rowMatch.Groups[1].Value;

                MatchCollection cellMatches = Regex.Matches(rowContent, @"<td.*?>(.*?)</td>", RegexOptions.Singleline);
                DataRow dataRow = dataTable.NewRow();

                int columnIndex = 0;
                foreach (Match cellMatch in cellMatches)
                {
                    // Cell text is trimmed; tags other than an anchor stay in the value.
                    string cellValue = cellMatch.Groups[1].Value.Trim();


                    // When a cell holds a link, only the first anchor's inner text is kept; for
                    // example a link whose text is HR becomes HR.
                    Match aMatch = Regex.Match(cellValue, @"<a.*?>(.*?)</a>", RegexOptions.Singleline);
                    if (aMatch.Success)
                    {
                        cellValue = aMatch.Groups[1].Value.Trim(); // Extract the text within <a> tag
                    }

                    // Cells beyond the header count are dropped, and a row with fewer cells leaves
                    // its last columns empty.
                    if (columnIndex < dataTable.Columns.Count)
                    {
                        dataRow[columnIndex] = cellValue;
                    }

                    columnIndex++;
                }

                // Every tr adds a row, even one with no td cells, which then stays all empty and,
                // with a Department column, is removed below.
                dataTable.Rows.Add(dataRow);
            }
            // With a Department column, rows whose every other column is empty or "0" are removed.
            // For headers Department, Diabetes, BP, a row Finance, 0, 0 is dropped while HR, 2, 0
            // stays.
            if (dataTable.Columns.Contains("Department"))
            {
                // Rows are collected first and removed afterwards because removing from Rows while
                // iterating it with foreach would throw.
                List<DataRow> rowsToRemove = new List<DataRow>();

                foreach (DataRow row in dataTable.Rows)
                {
                    bool allOtherColumnsZero = true;

                    foreach (DataColumn col in dataTable.Columns)
                    {
                        // The Department column itself is skipped, matched ignoring case.
                        if (!col.ColumnName.Equals("Department", StringComparison.OrdinalIgnoreCase))
                        {
                            // Convert.ToString turns DBNull into an empty string, which counts the
                            // same as "0".
                            string value = Convert.ToString(row[col])?.Trim();
                            if (!string.IsNullOrEmpty(value) && value != "0")
                            {
                                allOtherColumnsZero = false;
                                break;
                            }
                        }
                    }

                    if (allOtherColumnsZero)
                    {
                        rowsToRemove.Add(row);
                    }
                }

                foreach (DataRow row in rowsToRemove)
                {
                    dataTable.Rows.Remove(row);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Serializes every row as a column-name-to-value dictionary into an indented JSON array.
        /// </summary>
        public static string ConvertDataTableToJson(DataTable dt)
        {
            //Key Value
            var rows = new List<Dictionary<string, object>>();
            //retrive value to key
            foreach (DataRow row in dt.Rows)
            {
                //object initiate
                var dict = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    string value = Convert.ToString(row[col])?.Trim();

                    // Trimmed text that parses as an int becomes a JSON number, so "12" and " 7 "
                    // give 12 and 7, while "12.5", values too large for int and empty cells stay
                    // strings.
                    if (int.TryParse(value, out int intValue))
                    {
                        dict[col.ColumnName] = intValue;
                    }
                    else
                    {
                        dict[col.ColumnName] = value;
                    }
                }
                rows.Add(dict);
            }

            return Newtonsoft.Json.JsonConvert.SerializeObject(rows, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Posts requestJson to the configured AI endpoint, stores the answer under aiSuggestionId
        /// and records token counts. Returns the AddTokenUtilization result on full success, -104
        /// on HTTP 429, and 0 when any step fails or is skipped, with errors logged rather than
        /// thrown.
        /// </summary>
        public async Task<int> GetDepartmentwiseAiOpinion(string requestJson, int aiSuggestionId)
        {
            string _OcrJson = string.Empty;
            int tokenResult = 0;
            DiagnosisAnalysisAIResponse responseFromAiJson = new DiagnosisAnalysisAIResponse();
            try
            {

                LLMConfig llmConfig = new LLMConfig();
                // The model provider, name, key and base URL sent as headers below come from the
                // configuration found by reference id 2; a null result fails at the first header
                // and ends in the catch with 0.
                LLMConfig llmConfigObj = await _LLMConfigurationDB.LLMConfigurationGetByReferenceId(2);

                llmConfig = llmConfigObj;

                // The endpoint address is read from the
                // IntegrationAI:RecommendProgrammeAndSuggestion setting.
                string ocrApiUrl = _configuration["IntegrationAI:RecommendProgrammeAndSuggestion"];

                // Attach diagnostic handler to ensure TLS1.2 is enabled when available and log server cert info for debugging
                var handler = new HttpClientHandler();
                try
                {
                    // Try to enable TLS1.3 if the runtime supports it (optional - falls back to TLS1.2/defaults)
                    var supported = SslProtocols.Tls12;
                    // Looking the member up by reflection keeps the code running where that enum
                    // member does not exist; Tls12 is always included.
                    var tls13Field = typeof(SslProtocols).GetField("Tls13", BindingFlags.Public | BindingFlags.Static);
                    if (tls13Field != null)
                    {
                        supported |= (SslProtocols)tls13Field.GetValue(null);
                    }
                    handler.SslProtocols = supported;
                }
                catch (Exception ex)
                {
                    // If casting/setting fails, log and continue with the handler defaults. Do not crash the app.
                    Log.Error(ex, ex.Message + " - " + "Failed to explicitly set SslProtocols - continuing with handler defaults.");
                }
                // The callback only logs the certificate and chain; its return value alone decides
                // acceptance, and a logging error cannot change it.
                handler.ServerCertificateCustomValidationCallback = (request, cert, chain, sslPolicyErrors) =>
                {
                    try
                    {
                        Log.Information("Attempting TLS connection to {Host}. SslPolicyErrors: {Errors}", request?.RequestUri?.Host, sslPolicyErrors);
                        if (cert != null)
                        {
                            Log.Information("Server cert subject: {Subject}, issuer: {Issuer}", cert.Subject, cert.Issuer);
                        }
                        if (chain != null)
                        {
                            foreach (var element in chain.ChainElements)
                            {
                                Log.Information("Chain element: {Subject} -> {Issuer}", element.Certificate.Subject, element.Certificate.Issuer);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message + " - " + "Error while logging certificate details.");
                    }
                    // Return true when there are no cert errors; otherwise false so failure is recorded
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                };

                // A new handler and client are made per call and disposed when it returns,
                // including the early 429 return.
                using (handler)
                using (var client = new HttpClient(handler))
                {

                    // Prepare the HTTP content with the request JSON
                    var content = new StringContent(requestJson, Encoding.UTF8, "application/json");
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    // The LLM settings travel as custom request headers rather than in the body.
                    client.DefaultRequestHeaders.Add("model-provider", llmConfig.ModelProvider);
                    client.DefaultRequestHeaders.Add("model-name", llmConfig.ModelName);
                    client.DefaultRequestHeaders.Add("api-key", llmConfig.APIKey);
                    client.DefaultRequestHeaders.Add("base-url", llmConfig.BaseURL);
                    var httpResponse = await client.PostAsync(ocrApiUrl, content);

                    // Handle 429 (Too Many Requests) explicitly so caller can implement back-off and retry.
                    if (httpResponse.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        // This return comes before any parsing, so nothing is stored and no tokens
                        // are recorded.
                        return -104; //429 (Too Many Requests)
                    }

                    // Throw on other non-2xx so the catch block can handle logging and non-429 errors
                    httpResponse.EnsureSuccessStatusCode();
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();
                    _OcrJson = responseContent;
                    // The body is deserialized once into DiagnosisAnalysisAIResponse for token
                    // counts and parsed again below as a JObject to rewrite its content field.
                    responseFromAiJson = JsonConvert.DeserializeObject<DiagnosisAnalysisAIResponse>(_OcrJson);

                    if (!string.IsNullOrWhiteSpace(_OcrJson) && responseFromAiJson != null)
                    {
                        // Apply the MD GFM HTML extensions to the AI response
                        var jsonResponse = JObject.Parse(_OcrJson);

                        // 2. Process Content Transformation
                        var rawContent = jsonResponse.Value<string>("content") ?? string.Empty;
                        // An empty or missing content field stops here, so nothing is stored and 0
                        // is returned.
                        if (!string.IsNullOrWhiteSpace(rawContent))
                        {
                            
                            // Advanced extensions add tables and other GFM features, while
                            // DisableHtml renders any raw HTML in the AI text as escaped text
                            // instead of markup.
                            var pipeline = new MarkdownPipelineBuilder().UseAdvancedExtensions().DisableHtml().Build();
                            var convertedHtml = Markdig.Markdown.ToHtml(rawContent, pipeline);

                            // The wrapper div gives the page one class for styling the converted
                            // Markdown.
                            var htmlSource = $"<div class=\"md-content\">\n{convertedHtml}\n</div>";

                            // 4. Update the JSON properties in place (simpler than rebuilding everything)
                            jsonResponse["content"] = htmlSource;
                            //now get the updated json value from JObject
                            var jsonResponseFinal = jsonResponse.ToString(Newtonsoft.Json.Formatting.Indented);

                            if (!string.IsNullOrWhiteSpace(htmlSource) && !string.IsNullOrWhiteSpace(jsonResponseFinal))
                            {
                                // The suggestion is saved under the caller's id with the session
                                // user as both source and searcher.
                                ExaminationAISuggestion examinationAiSuggestion = new();
                                examinationAiSuggestion.Id = aiSuggestionId;
                                examinationAiSuggestion.SourceId = SessionHelper.SecuritySession.UserProfile.UserSourceId;
                                examinationAiSuggestion.SourceTypeId = (short)SessionHelper.SecuritySession.UserProfile.UserSourceTypeId;
                                examinationAiSuggestion.SearchBySourceId = SessionHelper.SecuritySession.UserProfile.UserSourceId;
                                examinationAiSuggestion.SearchType = (short)SharedFrameworkBE.AiSearchType.RecommendProgrammeAndSuggestion;
                                examinationAiSuggestion.Response = jsonResponseFinal;
                                examinationAiSuggestion.HtmlSource = htmlSource;
                                var result = await _ExaminationAiDB.UpsertAISuggestion(examinationAiSuggestion);
                                // Token usage is recorded only when the upsert reports a positive
                                // result.
                                if (result > 0)
                                {
                                    TokenUtilization _tokenUtilization = new TokenUtilization();
                                    _tokenUtilization.TypeId = (short)SharedFrameworkBE.TokenUtilizationRequestType.RecommendProgrammeAndSuggestion;
                                    _tokenUtilization.RequestId = aiSuggestionId;
                                    // Token counts come from the response's UsageMetadata and are
                                    // cast to short.
                                    _tokenUtilization.RequestToken = (short)responseFromAiJson.UsageMetadata.Input_Tokens;
                                    _tokenUtilization.ResponseToken = (short)responseFromAiJson.UsageMetadata.Output_Tokens;
                                    _tokenUtilization.TotalToken = (short)responseFromAiJson.UsageMetadata.Total_Tokens;
                                    tokenResult = await _ExaminationAiDB.AddTokenUtilization(_tokenUtilization);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a non-2xx status from EnsureSuccessStatusCode or bad JSON,
                // is logged and the method returns tokenResult, still 0 unless AddTokenUtilization
                // had completed.
                Log.Error(ex, ex.Message);
            }
            return tokenResult;
        }

        /// <summary>
        /// Razor maps this to the handler name GetAISuggestionById; the stored AI suggestion for
        /// requestId is read within the session org. On failure the empty default object is still
        /// wrapped in GenericRespons and returned, so the caller always receives the same JSON
        /// envelope.
        /// </summary>
        public async Task<ActionResult> OnGetGetAISuggestionById(int requestId)
        {
            FetchDiagnosisAnalysisAiResponse aiSuggestionDeSerializeData = new FetchDiagnosisAnalysisAiResponse();
            try
            {
                // The org id is narrowed to short for the lookup.
                short orgId = (short)SessionHelper.SecuritySession.UserProfile.OrgId;
                aiSuggestionDeSerializeData = await _ExaminationAiDB.GetAISuggestionById(requestId, orgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            var genericResponse = new GenericRespons<FetchDiagnosisAnalysisAiResponse>(aiSuggestionDeSerializeData);
            return new JsonResult(genericResponse);
        }
    }
}
