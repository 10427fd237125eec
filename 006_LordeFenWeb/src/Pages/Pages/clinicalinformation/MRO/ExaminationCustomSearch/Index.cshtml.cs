/*
 * Backs an examination custom search page that keeps two parallel sets of filters, a plain set and
 * a set whose names end in History, and binds both from the posted form. The constructor resolves
 * the connection string, the screen title, the department group dropdown and the navigation id
 * before any handler runs. OnGet awaits dropdown loading, the saved custom report list and the
 * permission check in that order. The other GET handlers return JSON for cascading dropdowns:
 * round groups and rounds by examination type, verticals by sector, company groups by vertical,
 * and employee details by code. Each query is scoped to the signed-in user's organisation read
 * from SecuritySession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.AspNetCore.Hosting;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;

using LordeFen.Web.Controllers;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Resources.Resourcefiles;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring. clConnObj, commonFunction and
        /// _commonController build a new object from it on every access, so they depend on it being
        /// set first.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IWebHostEnvironment env;
        private readonly IOptions<AppSettings> appSetting;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Every filter below is bound on POST, so the form can post both the plain value and its
        /// History value in the same request.
        /// </summary>
        [BindProperty]
        public string EmpCode { get; set; }
        [BindProperty]
        public string EmpCodeHistory { get; set; }
        [BindProperty]
        public string EmpCodeLike { get; set; }
        [BindProperty]
        public string EmpCodeLikeHisory { get; set; }
        [BindProperty]
        public long EmpId { get; set; }
        [BindProperty]
        public long EmpIdHistory { get; set; }
        [BindProperty]
        public string EmpFName { get; set; }
        [BindProperty]
        public string EmpFNameHistory { get; set; }
        [BindProperty]
        public string EmpLName { get; set; }
        [BindProperty]
        public string EmpLNameHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationTypeListHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeTypeListHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocList { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocListHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundList { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundListHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> NationalList { get; set; }
        [BindProperty]
        public List<SelectListItem> NationalListHistory { get; set; }
        
        [BindProperty]
        public List<SelectListItem> RoundGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundGroupListHistory { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public int ExaminationTypeHistoryId { get; set; }
        [BindProperty]
        public int EmployeeTypeId { get; set; }
        [BindProperty]
        public int EmployeeTypeIdHistory { get; set; }
        [BindProperty]
        public int SubLocId { get; set; }
        [BindProperty]
        public int SubLocIdHistory { get; set; }
        [BindProperty]
        public int RoundId { get; set; }
        [BindProperty]
        public int RoundIdHistory { get; set; }
        /// <summary>
        /// Multi-select filters use int arrays, so a post with nothing selected leaves the array
        /// null or empty rather than holding a zero id.
        /// </summary>
        [BindProperty]
        public int[] NationalId { get; set; }
        [BindProperty]
        public int[] NationalIdHistory { get; set; }
        [BindProperty]
        public int RoundGroupId { get; set; }
        [BindProperty]
        public int RoundGroupHistoryId { get; set; }
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string FromDateHistory { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public string ToDateHistory { get; set; }
        [BindProperty]
        public string ColumnName { get; set; }
        [BindProperty]
        public string ColumnNameHistory { get; set; }
        [BindProperty]
        public string ColumnIds { get; set; }
        [BindProperty]
        public string ColumnIdsHistory { get; set; }
        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public int SubLocationIdHistory { get; set; }
        [BindProperty]
        public bool IsActiveHealth { get; set; }
        [BindProperty]
        public bool IsActiveHealthHistory { get; set; }
        /// <summary>
        /// OPDSetup has no History partner, unlike most of the bound filters around it.
        /// </summary>
        [BindProperty]
        public bool OPDSetup { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocationListHistory { get; set; }
        [BindProperty]
        public int[] BussinessId { get; set; }
        [BindProperty]
        public int[] BussinessIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> BussinessList { get; set; }
        [BindProperty]
        public List<SelectListItem> BussinessListHistory { get; set; }
        [BindProperty]
        public int[] VericalId { get; set; }
        [BindProperty]
        public List<SelectListItem> VerticalList { get; set; }
        [BindProperty]
        public int[] VericalIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> VerticalListHistory { get; set; }
        [BindProperty]
        public int[] CompanyGroupId { get; set; }
        [BindProperty]
        public int[] CompanyGroupIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyGroupListHistory { get; set; }
        [BindProperty]
        public int[] CompanyId { get; set; }
        [BindProperty]
        public int[] CompanyIdHistory { get; set; }
        [BindProperty]
        public int[] ColumnId { get; set; }
        [BindProperty]
        public int[] ColumnIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyListHistory { get; set; }
        [BindProperty]
        public int LocationMainId { get; set; }
        [BindProperty]
        public int LocationMainIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationMainList { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationMainListHistory { get; set; }
        [BindProperty]
        public int LocSubGroupId { get; set; }
        [BindProperty]
        public int LocSubGroupIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> LocSubGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> LocSubGroupListHistory { get; set; }
        [BindProperty]
        public int ExaminationStatusId { get; set; }
        [BindProperty]
        public int ExaminationStatusIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationStatusHistory { get; set; }
        /// <summary>
        /// LocationId and FunctionId have no History partner either.
        /// </summary>
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }
        [BindProperty]
        public int FunctionId { get; set; }
        [BindProperty]
        public List<SelectListItem> FunctionList { get; set; }
        //dept. group
        [BindProperty]
        public int[] DepartmentGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentGroupList { get; set; }
        [BindProperty]
        public int[] DepartmentGroupIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentGroupListHistory { get; set; }
        //dept.
        [BindProperty]
        public int[] DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }
        [BindProperty]
        public int[] DepartmentIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentListHistory { get; set; }
        [BindProperty]
        public int[] DesignationId { get; set; }
        [BindProperty]
        public List<SelectListItem> DesignationList { get; set; }
        [BindProperty]
        public int[] DesignationIdHistory { get; set; }
        [BindProperty]
        public List<SelectListItem> DesignationListHistory { get; set; }
        [BindProperty]
        public int FeildId { get; set; }
        [BindProperty]
        public List<SelectListItem> FeildList { get; set; }
        [BindProperty]
        public List<SelectListItem> FeildListHistory { get; set; }
        [BindProperty]
        public int[] TargetGroupId { get; set; }
        [BindProperty]
        public int[] TargetGroupIdHistory { get; set; }
        /// <summary>
        /// Defaults to false, so a form that omits the field does not set the flag.
        /// </summary>
        [BindProperty]
        public bool SaveReport { get; set; } = false;
        [BindProperty]
        public bool IsBussinessWise { get; set; } = false;
        [BindProperty]
        public bool IsBussinessWiseHistory { get; set; } = false;
        /// <summary>
        /// Bound together with SaveReport.
        /// </summary>
        [BindProperty]
        public string ReportName { get; set; }
        [BindProperty]
        public List<SelectListItem> TargetGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> TargetGroupListhistroy { get; set; }
        /// <summary>
        /// Bound list of saved reports; OnGet awaits GetExaminationCustomReportList to build it.
        /// </summary>
        [BindProperty]
        public List<Reportlist> _lstReportList { get; set; }
        /// <summary>
        /// The two result lists carry no BindProperty, so the posted form never fills them and they
        /// start null on each request.
        /// </summary>
        public List<LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.Examination> _lstExamMasterSearchDataList { get; set; }
        public List<LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.Examination> _lstExamMasterSearchDataListHistory { get; set; }
        /// <summary>
        /// The setter is private, so only the constructor assigns it. A missing hdnNavId query
        /// value gives 0 through Convert.ToInt32 on a null string, not null.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        /// <summary>
        /// Set in the constructor after the title, dropdown and nav id steps, so it stays null if
        /// any of those steps throws.
        /// </summary>
        public IStringLocalizer<ClinicalResource> _localizer { get; set; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Returns a fresh CommonFunction on each access, built from the connection options and
        /// Configuration as they are at that moment.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// The steps run in order inside one try block. If any step throws, for example a
        /// non-numeric hdnNavId that makes Convert.ToInt32 raise FormatException, the exception is
        /// only logged and every later assignment (Configuration, _localizer, env, appSetting)
        /// stays unset.
        /// </summary>
        public IndexModel(IStringLocalizer<ClinicalResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment hostingEnvironment, IConfiguration configuration, IOptions<AppSettings> _appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come first, since the title lookup and the dropdown binding below both read
                // strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.MRO.ExaminationCustomSearch, strConnectionString);
                // A constructor cannot await, so .Result blocks until the dropdown data has
                // loaded.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // Reads the navigation id from the query string of the current request through the
                // accessor that the base class holds.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
                env = hostingEnvironment;
                appSetting = _appSetting;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A new connection helper on each access, so each query in a handler gets its own
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Builds a CommonController from the page's connection options, accessor, configuration
        /// and environment each time it is read; env is null if the constructor failed before
        /// assigning it.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }
        /// <summary>
        /// Not set anywhere in this class.
        /// </summary>
        public bool AllowExecute { get; set; }
        /// <summary>
        /// The three awaits run one after another, not in parallel, so the permission flags are set
        /// only after the dropdowns and report list have loaded.
        /// </summary>
        public async Task OnGet()
        {
            await LoadDropDown();
            await GetExaminationCustomReportList();
            await GetPermission();
        }
        /// <summary>
        /// Razor Pages named handler, reached with handler=Round in the query. The client passes
        /// the examination type, round group and sub-location as strings. Any failure is logged and
        /// answered with JSON null, so the client must treat null as an error.
        /// </summary>
        public async Task<JsonResult> OnGetRound(string etype,string rgroup, string tempintSubLocationId)
        {
            try
            {
                var varRawSearchData = await BindRound(etype, rgroup, tempintSubLocationId);
                return new JsonResult(varRawSearchData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        
        /// <summary>
        /// Named handler for handler=RoundGroup. It is the first step of the cascade: the client
        /// picks an examination type, gets round groups, then asks OnGetRound for rounds.
        /// </summary>
        public async Task<JsonResult> OnGetRoundGroup(string etype)
        {
            try
            {
                var varRawSearchData = await BindRoundGroup(etype);
                return new JsonResult(varRawSearchData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Runs the SQL text from SQL.miJj with the examination type, the user's OrgId and the
        /// session's StoreLocationId. The store location comes from the session here, while
        /// BindRound takes it from the caller. A null etype throws at etype.ToString(), and
        /// OnGetRoundGroup catches it.
        /// </summary>
        public async Task<List<SelectListItem>> BindRoundGroup(string etype)
        {
            string TrimSQL = string.Empty;
            TrimSQL = SQL.miJj;

            var ddlRoundGroupData = await clConnObj.ExecuteSQLAsync<SelectListItem>(TrimSQL, CommandType.Text,
            new[] { clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,etype.ToString()),
            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())});
            var returnedData = ddlRoundGroupData.ToList();
            return ddlRoundGroupData.ToList();
        }
        /// <summary>
        /// Looks up employee details by code through the stored procedure
        /// sHrm.pEmployeeDetailListGet. The rows come back as dynamic objects, so the JSON shape
        /// follows the procedure's columns.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeId(string Code)
        {
            try
            {
                // Only null is caught here. An empty string still goes to the procedure.
                if (Code == null)
                {
                    return new JsonResult(0);
                }
                // Scoped by the session's OrgId and LocationId, not StoreLocationId as the round
                // queries use.
                var ddlEmployee = await clConnObj.ExecuteSQLAsync<dynamic>("sHrm.pEmployeeDetailListGet", CommandType.StoredProcedure, new[] { clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                clConnObj.GetSqlParam("@rorgid",SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, SecuritySession.UserProfile.LocationId)
                });
                return new JsonResult(ddlEmployee);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Returns 0 on failure as well as for a null code, so the client cannot tell the
                // two cases apart.
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Selects one of two SQL texts by the examination type string, then runs it with the type,
        /// round group, organisation and the caller's sub-location.
        /// </summary>
        public async Task<List<SelectListItem>> BindRound(string etype , string rgroup, string tempintSubLocationId)
        {
            string TrimSQL = string.Empty;
            // The comparison is an exact string match. For example, etype "3" uses SQL.miiG, while
            // "7", " 3" or null use SQL.mizP.
            if (etype != "2" && etype != "3" && etype != "4" && etype != "5" && etype != "9")
            {
                TrimSQL = SQL.mizP;
            }
            else
            {
                TrimSQL = SQL.miiG;
            }
            var ddlroundData = await clConnObj.ExecuteSQLAsync<SelectListItem>(TrimSQL, CommandType.Text,
            new[] { clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,etype),
            clConnObj.GetSqlParam("@rrgroup",SqlDbType.Int,rgroup),
            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, tempintSubLocationId)});
            var returnedData = ddlroundData.ToList();
            return ddlroundData.ToList();
        }
		/// <summary>
		/// Named handler for handler=BussinessId. The selected sector ids yield the vertical list,
		/// the first step of the business, vertical, company group cascade.
		/// </summary>
		public async Task<JsonResult> OnGetBussinessId(string sectorids)
        {
            try
            {
                var VericalData = await GetVerticalList(sectorids);
                return new JsonResult(VericalData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Next step of the cascade: selected vertical ids yield the company group list.
        /// </summary>
        public async Task<JsonResult> OnGetVerticalChange(string verticalids)
        {
            try
            {
                var CompanyGroupData = await GetCompanyGroup(verticalids);
                return new JsonResult(CompanyGroupData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Fills VerticalList as a side effect and returns it. On any exception, including a null
        /// sectorids that makes Replace throw, it logs and returns VerticalList unchanged, which is
        /// null on a fresh request.
        /// </summary>
        public async Task<List<SelectListItem>> GetVerticalList(string sectorids)
        {
            try
            {
                bool IsObsolete = false;
                // Removes every single quote, so a value like "'1','2'" reaches the query as
                // "1,2".
                sectorids = sectorids.Replace("'", "");
                string TrimSQL = SQL.mirJ;
                // IsObsolete is always false here, so the parameter sent is the text "False" for a
                // Bit parameter.
                var ddlstate = await clConnObj.ExecuteSQLAsync<SelectListItem>(TrimSQL, CommandType.Text,
                    new[] { clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rSectorIds",SqlDbType.VarChar,sectorids),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())});

                VerticalList = ddlstate.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached on success and after a caught exception alike, which is why the method never
            // throws to OnGetBussinessId.
            return VerticalList;
        }
        /// <summary>
        /// Works like GetVerticalList, but reads SQL.miuN, keys on vertical ids and stores the rows
        /// in CompanyGroupList before returning that property.
        /// </summary>
        public async Task<List<SelectListItem>> GetCompanyGroup(string verticalids)
        {
            try
            {
                bool IsObsolete = false;
                // Strips single quotes the same way as for sector ids; a null verticalids throws
                // here and is logged by the catch below.
                verticalids = verticalids.Replace("'", "");
                string TrimSQL = SQL.miuN;
                var ddlcity = await clConnObj.ExecuteSQLAsync<SelectListItem>(TrimSQL, CommandType.Text,
                    new[] { clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rVerticalIds",SqlDbType.Int,verticalids.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())});

                // Overwrites CompanyGroupList only when the query succeeds, so a failure leaves
                // whatever the property already held.
                CompanyGroupList = ddlcity.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CompanyGroupList;
        }
    }
}
