/*
 * Serves a Razor Pages screen for a health analysis hierarchy report and the AJAX calls that fill
 * its filters. The constructor resolves the connection string, the screen title and the execute
 * permission before any handler runs. OnGet loads indicator labels and a filtered map of band
 * colours. OnPost reloads the dropdowns and checks the selected examination type and round group.
 * The remaining handlers return SelectListItem lists from fixed queries, some scoped by the
 * session OrgId. They log exceptions with Serilog and return an empty or zero JSON fallback
 * instead of failing the request.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LordeFen.Web;
using LordeFen.Core;
using LordeFen.Portal;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using System.Text.RegularExpressions;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The injected options go only to the base constructor. This field holds the value
        /// returned by getconnectionstring, and every query in the page model uses it.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set once in the constructor. In this class only OnPostBindEmployeeHealth checks it.
        /// </summary>
        public bool AllowExecute { get; set; }
        /// <summary>
        /// Together with RoundGroupId, this is checked by ValidateDetail. A value of zero, the
        /// default when nothing is posted, counts as not selected.
        /// </summary>
        [BindProperty] public int ExaminationTypeId { get; set; }
        [BindProperty] public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty] public int TargetGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlTargetGroup { get; set; }
        [BindProperty] public int RoundGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlRoundGroup { get; set; }
        [BindProperty] public int TypeId { get; set; }
        [BindProperty] public List<SelectListItem> ddlType { get; set; }
        /// <summary>
        /// Filled only by OnGet, so it stays unset on a POST that returns Page().
        /// </summary>
        public List<IndicatorConfiguration> IndicatorLabels { get; set; }

        /// <summary>
        /// Each read builds a new clConn. A method that uses clConnObj several times, such as
        /// OnPostLoadDropDown, works with separate instances that share one connection string.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Initialised empty, so the view can read it even when no colour row passes the filter in
        /// OnGet.
        /// </summary>
        public Dictionary<string, string> BandColors { get; set; } = new Dictionary<string, string>();

        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which reads strConnectionString.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.MISScreenId.MIS.HealthAnalysisHierarchy, strConnectionString);
            Configuration = configuration;
            // Runs once per page model instance, so each request gets a fresh permission check.
            GetPermissions();
        }

        private void GetPermissions()
        {
            AllowExecute = SecurityHelper.CheckTaskAndHippaCompliancePermission((int)BaseFrameworkBE.MISScreenId.MIS.HealthAnalysisHierarchy);
        }

        public async Task OnGet()
        {
            var commonMasterObj = new CommonMasterDB(strConnectionString);
            // Blocks on .Result inside an async method instead of awaiting.
            IndicatorLabels = commonMasterObj.GetIndicatorConfigurationLabel().Result;

            var ddlobj =
                await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindBandColor, CommandType.Text);
            foreach (var item in ddlobj)
            {
               // The trimmed text must be 1 to 40 characters from #, letters, digits, parentheses,
               // comma, period, percent and whitespace. For example, "#FF0000" and "rgb(255, 0,
               // 0)" pass, but "red;" is skipped because of the semicolon. A row that is skipped
               // keeps no entry rather than getting a default colour.
               if(!string.IsNullOrWhiteSpace(item.Text) && Regex.IsMatch(item.Text.Trim(), @"^[#a-zA-Z0-9(),.%\s]{1,40}$"))
                {
                    // Uses the indexer rather than Add, so a duplicate Value overwrites the
                    // earlier colour instead of throwing.
                    BandColors[item.Value] = item.Text.Trim();
                }
            }
        }

        public async Task<JsonResult> OnPostLoadDropDown()
        {
            try
            {
                var query = Queries.BindExaminationType;
                // The two queries run as one batch, so the DataSet gets one table per query in
                // this order. Tables[0] holds the examination types and Tables[1] the target
                // groups. Both parameters are available to the whole batch.
                query += Queries.BindTargetGroup;
                DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                        SecuritySession.UserProfile.OrgId.ToString()));
                // The JSON is built by string concatenation and passed to JsonResult as a string.
                // It is serialised as a JSON string literal, so the client has to parse the text a
                // second time.
                return new JsonResult("{\"ExaminationType\" : [" +
                    clConnObj.DataTableToJSON(ds.Tables[0]) +
                    "], \"TargetGroup\" : [" +
                    clConnObj.DataTableToJSON(ds.Tables[1]) + "]}");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, and returns the number 0 rather than the object
            // shape.
            return new JsonResult(0);
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The lists are reloaded before validation so the re-rendered page has its options
                // whether or not validation passes.
                await LoadDropDown();
                // Both branches return Page(). Validation affects only the
                // TempData["ErrorMessage"] set in ValidateDetail.
                if (ValidateDetail())
                {
                    return Page();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();
        }

        public async Task LoadDropDown()
        {
            try
            {
                // Only @rIsObsolete is passed here, while OnPostLoadDropDown also supplies @rOrgId
                // to the same query text.
                var exportPolicyServe = Queries.BindExaminationType;

                var ddlobj =
                    await clConnObj.ExecuteSQLAsync<SelectListItem>(exportPolicyServe, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                ddlExaminationType = ddlobj.ToList();

                // This call runs synchronously, because BindTargetGroupDropDownList blocks on
                // .Result.
                ddlTargetGroup = BindTargetGroupDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<JsonResult> OnGetBindRoundGroup(string ExaminatonType)
        {
            try
            {
                // Strips single quotes before the value is bound as the BigInt @rMainTypeId. A
                // null argument throws here, and the catch below turns that into the "" result.
                ExaminatonType = ExaminatonType.Replace("'", "");
                var node = Queries.BindRoundGroup;
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(node, CommandType.Text,
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, ExaminatonType),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                            SecuritySession.UserProfile.OrgId.ToString()));
                // Serialised as a JSON array of SelectListItem objects.
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The failure result is an empty JSON string, not an empty array, so the client has to
            // tell the two apart.
            return new JsonResult("");
        }

        /// <summary>
        /// Stops at the first failure, so only one message is set at a time, and the examination
        /// type is checked before the round group.
        /// </summary>
        private bool ValidateDetail()
        {
            if (ExaminationTypeId <= 0)
            {
                TempData["ErrorMessage"] = "Select Examination Type";
                return false;
            }
            if (RoundGroupId <= 0)
            {
                TempData["ErrorMessage"] = "Select Round Group";
                return false;
            }
            return true;
        }


        #region "Organization Hierarchy"


        public async Task<JsonResult> OnPostBindOrganization([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindOrganizationGroup, CommandType.Text,
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindSector([FromBody] dynamic str)
        {
            try
            {
                // Runs the query with no parameters, unlike the OrgId-scoped handlers around it.
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindSectorGroup, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindVertical([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.Vertical, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindCompanyGroup([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindCompanyGroup, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindCompany([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindCompany, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindEmployee([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindEmployee, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindEmployeeHealth([FromBody] dynamic str)
        {
            // The permission check happens before any query. A caller without execute rights gets
            // HTTP 403 with an empty string body.
            if (!AllowExecute)
            {
                return new JsonResult("") { StatusCode = StatusCodes.Status403Forbidden };
            }
            try
            {
                // Runs without parameters once the permission check has passed.
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindEmployeeHealth, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        #endregion
        #region "Location"
        public async Task<JsonResult> OnPostBindOrganizationOne([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindOrganizationGroup, CommandType.Text,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostLocationMainGroup([FromBody] dynamic str)
        {
            try
            {
                // Scoped to the session OrgId, as are BindLocationSubGroup and BindCompany.
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindLocationMainGroup, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindLocationSubGroup([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindLocationSubGroup, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindLocation([FromBody] dynamic str)
        {
            try
            {
                // Runs without parameters, and so do the other location queries below it.
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindLocation, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindStoreLocation([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindStoreLocation, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindEmployeeByStoreLocation([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindEmployeeStoreLocation, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        #endregion
        public async Task<JsonResult> OnPostBindOrganizationTwo([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindOrganizationGroup, CommandType.Text,
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        #region "Function"
        public async Task<JsonResult> OnPostBindFunction([FromBody] dynamic str)
        {
            try
            {
                // Runs without parameters, as do the other queries in this Function region.
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindFunctionGroup, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindDepartmentGroup([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindDepartmentGroup, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostBindDepartment([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindDepartment, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostGetEmployeeByDepartment([FromBody] dynamic str)
        {
            try
            {
                var ddlobj = await clConnObj.ExecuteSQLAsync<SelectListItem>(Queries.BindEmployeebyDepartment, CommandType.Text);
                return new JsonResult(ddlobj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        #endregion

        public List<SelectListItem> BindTargetGroupDropDownList()
        {

            var rIsObsolete = false;
            var node = Queries.BindTargetGroup;
            IEnumerable<SelectListItem> ddlobj = clConnObj.ExecuteSQLAsync<SelectListItem>(node, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())).Result;
            return ddlobj.ToList();
        }
        public JsonResult OnPostGetOrgId()
        {
            // Returns "0" when there is no user profile. Both results are strings, not numbers.
            // The other handlers read UserProfile.OrgId without this null check.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else return new JsonResult("0");
        }

        /// <summary>
        /// Maps each row's "Value" and "Text" columns to a SelectListItem. A DBNull cell becomes ""
        /// through ToString().
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> varList = null;

            try
            {
                // For a null table or a table with zero rows, varList stays null, so callers get
                // null rather than an empty list.
                if (dt != null && dt.Rows.Count > 0)
                {
                    varList = (from rw in dt.AsEnumerable()
                               select new SelectListItem
                               {
                                   Value = rw["Value"].ToString(),
                                   Text = rw["Text"].ToString()
                               }).ToList();
                }
            }
            catch (Exception ex)
            {
                // A missing "Value" or "Text" column makes the row indexer throw. The exception is
                // logged here, and the method returns null.
                Serilog.Log.Error(ex, ex.Message);
            }

            return varList;
        }
    }
}
