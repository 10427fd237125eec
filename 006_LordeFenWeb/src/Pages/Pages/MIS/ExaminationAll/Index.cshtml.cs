/*
 * Razor page model for the examination listing screen. It sets a default end date and the user's
 * locations on GET, and answers AJAX POST handlers that return dropdown data as JSON. Each handler
 * parses a JSON body, treats a missing key as 0, adds the signed-in user's OrgId from
 * SecuritySession, and queries through ExaminationDB or straight through clConn. Every handler
 * result passes through GetJsonResult, so only the first table of a DataSet reaches the client.
 * The constructor sets the connection string, screen title and AllowExecute before any handler
 * runs.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;
using LordeFen.Web.Pages.Pages.Common;
using System;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the connection string built from configuration in the constructor, not the
        /// injected options; ExaminationService, clConnObj and commonFunction all read it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public readonly IHttpContextAccessor _ContextAccessor;
        private readonly IHubContext<ChatHub> hubContext;
        private readonly IConfiguration configuration;
        #region Access Check
        /// <summary>
        /// Filled in the constructor by SetScreenTitle for this screen's id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set once per request by GetPermissions during construction.
        /// </summary>
        public bool AllowExecute { get; set; }
        #endregion

        #region Model Declaration
        /// <summary>
        /// BindProperty binds posted values only on POST by default, so OnGet assigns what it needs
        /// itself.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string FirstName { get; set; }

        [BindProperty]
        public string FromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }

        [BindProperty]
        public int ExaminationTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public int LocationMainGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlLocationMainGroup { get; set; }

        [BindProperty]
        public int LocationSubGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlLocationSubGroup { get; set; }

        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlLocation { get; set; }

        [BindProperty]
        public int StoreLocationId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStoreLocation { get; set; }

        [BindProperty]
        public int RoundGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }

        [BindProperty]
        public int RoundId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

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
        public int TargetGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }

        [BindProperty]
        public int EmployeeTypeGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }

        [BindProperty]
        public int EmployeeTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }

        [BindProperty]
        public int EmployeeSubTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }

        [BindProperty]
        public int GradeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }

        [BindProperty]
        public int MedicalAgencyId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlMedicalAgency { get; set; }

        [BindProperty]
        public int DesignationId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }

        [BindProperty]
        public int GenderId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }

        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty]
        public List<EmployeeData> _lstEmployeeDetails { get; set; }

        [BindProperty]
        public bool IsOtherFilter { get; set; }

        /// <summary>
        /// Builds a fresh ExaminationDB on every call, so each handler gets its own instance over
        /// the resolved connection string and app settings.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);
        }
        #endregion

        /// <summary>
        /// The base class receives the injected connection options, while this class keeps the one
        /// derived from configuration.
        /// </summary>
        public IndexModel(
            IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration _Configuration,
            IOptions<AppSettings> _appSetting,
            IHubContext<ChatHub> _hubContext
           )
            : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which is passed this field; with the order swapped
            // it would receive null.
            strConnectionString = getconnectionstring(_Configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.ExaminationAll, strConnectionString);
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;
            configuration = _Configuration;
            hubContext = _hubContext;
            // Runs last so AllowExecute is ready before any page handler executes.
            GetPermissions();
        }
        private void GetPermissions()
        {
            // The screen enum is cast to int because the check takes a numeric screen id.
            AllowExecute = SecurityHelper.CheckTaskAndHippaCompliancePermission((int)MISScreenId.MIS.ExaminationAll);
        }

        #region Onload Function
        /// <summary>
        /// Each access creates a new clConn, so one handler that uses clConnObj several times works
        /// with several instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Also rebuilt on each access, from the resolved connection string and configuration.
        /// </summary>
        CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, configuration); } }
        public async Task OnGet()
        {
            try
            {
                // The format gives a two-digit day and month and a four-digit year; day 5 of month
                // 3 becomes "05/03/" plus the year. In a .NET custom format, "/" is replaced by
                // the current culture's date separator.
                ToDate = Convert.ToDateTime(DateTime.Today).ToString("dd/MM/yyyy");
                // Only the location list is loaded up front; the other lists come from the POST
                // handlers.
                ddlLocation = await commonFunction.GetUserLocation();
            }
            catch (Exception ex)
            {
                // The error is logged and the page still renders with whatever was set before the
                // failure.
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Session
        /// <summary>
        /// Always returns a string: the user's OrgId, or "0" when no profile is in session.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }
        #endregion

        #region Bind Dropdowns
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            // Passes the user's OrgId, store location and location, with 0 as the last argument;
            // only the first returned table is sent to the client.
            DataSet ds = await ExaminationService().GetAllDropDowns(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId, 0);

            return GetJsonResult(ds);
        }
        public async Task<JsonResult> OnPostBindSubGroup([FromBody] object str)
        {
            // The body binds as a plain object and is parsed again from its text. Value<int?>
            // yields null for a missing key, so {"Id":7} gives Id 7 and FlagType 0.
            var aData = JObject.Parse(str.ToString());
            int Id = aData.Value<int?>("Id") ?? 0;
            int FlagType = aData.Value<int?>("FlagType") ?? 0;

            // Every value is sent as a string with size 4, including the BigInt user id, and the
            // flag selects which sub-group list the procedure returns.
            var lResult = await clConnObj.getDataSetAsync("[sExamination].[pGetSubGroups]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, 4, Id.ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, 4, FlagType.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, 4, SecuritySession.UserProfile.UserId.ToString()));

            return GetJsonResult(lResult);
        }

        public async Task<JsonResult> OnPostBindRounds([FromBody] object str)
        {
            var aData = JObject.Parse(str.ToString());
            // The client sends this id under the key MainTypeId, not LocationMainGroupId.
            int pLocationMainGroupId = aData.Value<int?>("MainTypeId") ?? 0;
            int pStoreLocationId = aData.Value<int?>("StoreLocationId") ?? 0;
            int pRoundGroupId = aData.Value<int?>("RoundGroupId") ?? 0;

            // The trailing 0 is a fixed argument; the user's OrgId comes from session, not the
            // body.
            DataSet ds = await ExaminationService().BindRounds(pLocationMainGroupId, SecuritySession.UserProfile.OrgId, pStoreLocationId, pRoundGroupId, 0);
            return GetJsonResult(ds);
        }

        public async Task<JsonResult> OnPostBindVertical([FromBody] object str)
        {
            var aData = JObject.Parse(str.ToString());
            int pBusinessId = aData.Value<int?>("BusinessId") ?? 0;

            // This returns one row with a single column, VerticalRes, that holds ready-made option
            // markup. Each matching vertical adds its own text to the running variable. The
            // variable starts with the ALL option, so it appears once even when no vertical matches.
            string str1 = "declare @lVerticalRes varchar(max)='<option value=0> -- ALL -- </option>'";
            str1 += " select @lVerticalRes = @lVerticalRes ";
            str1 += "+ '<option value='+convert(varchar,Id)+'>'+VerticalName+'</option>' ";
            // Only non-obsolete rows whose SectorId equals the posted BusinessId are added. For
            // example, Id 3 named X appends "<option value=3>X</option>" after the ALL option.
            str1 += " from sHrm.tVerticalMaster where IsObsolete = @rIsObsolete and SectorId = @rSectorId ";
            str1 += " select @lVerticalRes as VerticalRes";

            // Sent as parameterised ad hoc text rather than a stored procedure, so the posted
            // business id never becomes part of the SQL string.
            var lResult = await clConnObj.getDataSetAsync((str1), CommandType.Text,
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, pBusinessId)
                 );
            // The client gets the single-row table that holds the assembled option markup.
            return GetJsonResult(lResult);
        }

        public async Task<JsonResult> OnPostBindCompanyGroup([FromBody] object str)
        {
            var aData = JObject.Parse(str.ToString());
            int pVerticalId = aData.Value<int?>("VerticalId") ?? 0;

            // Company groups are filtered by the posted vertical id and scoped to the user's
            // organisation.
            DataSet ds = await ExaminationService().BindCompanyGroup(pVerticalId, SecuritySession.UserProfile.OrgId);

            return GetJsonResult(ds);
        }

        public async Task<JsonResult> OnPostBindCompany([FromBody] object str)
        {
            var aData = JObject.Parse(str.ToString());
            int pCompanyGroupId = aData.Value<int?>("CompanyGroupId") ?? 0;

            // Same pattern as the company group handler, keyed on the posted company group id.
            DataSet ds = await ExaminationService().BindCompany(pCompanyGroupId, SecuritySession.UserProfile.OrgId);
            return GetJsonResult(ds);
        }

        public async Task<JsonResult> OnPostBindDepartment([FromBody] object str)
        {
            var aData = JObject.Parse(str.ToString());
            int pDepartmentGroupId = aData.Value<int?>("DepartmentGroupId") ?? 0;

            // Departments are filtered by the posted department group id; 0 is passed when the key
            // is missing.
            DataSet ds = await ExaminationService().BindDepartments(pDepartmentGroupId, SecuritySession.UserProfile.OrgId);
            return GetJsonResult(ds);
        }

        public async Task<JsonResult> OnPostBindEmpType([FromBody] object str)
        {
            var aData = JObject.Parse(str.ToString());
            int pEmpTypeGroupId = aData.Value<int?>("EmpTypeGroupId") ?? 0;

            // The group id goes in as an int while OrgId goes in as a string, so the two calls
            // reach different GetSqlParam overloads.
            var ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeTypeDropDown]", CommandType.StoredProcedure,
                                                                    clConnObj.GetSqlParam("@rEmpTypeGroupId", SqlDbType.Int, pEmpTypeGroupId),
                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return GetJsonResult(ds);
        }

        public async Task<JsonResult> OnPostBindEmpSubType([FromBody] object str)
        {
            var aData = JObject.Parse(str.ToString());
            int pEmpTypeId = aData.Value<int?>("EmpTypeId") ?? 0;

            // Sub-types are filtered by the posted employee type id within the user's
            // organisation.
            var ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeSubTypeDropDown]", CommandType.StoredProcedure,
                                                                    clConnObj.GetSqlParam("@rEmpTypeId", SqlDbType.Int, pEmpTypeId),
                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return GetJsonResult(ds);
        }

        /// <summary>
        /// Shared by every handler so all of them produce the same response shape.
        /// </summary>
        public JsonResult GetJsonResult(DataSet ds)
        {
            // A null DataSet, one with no tables, or a null first table all give an empty list,
            // which serializes as []. Any table after the first is ignored.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null)
            {
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            return new JsonResult(new List<object>());
        }
        #endregion
    }

}
