/*
 * Lists safety observations for the user's organisation and store location, filtered by main type,
 * type, department and an optional date range. The constructor resolves the connection string,
 * sets the screen title and reads four task permissions. GET and POST both reload the dropdowns
 * and then run the observation stored procedure with the current filter values, so posting the
 * form simply re-runs the search. A separate GET handler returns the observation types for one
 * main type as JSON. Exceptions in the constructor, the page handlers and the dropdown loading are
 * logged and swallowed.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.Observation
{
    public class IndexModel : MasterPageModel
    {
        #region Member Variables
        /// <summary>
        /// This is filled from getconnectionstring(configuration), not from the injected options,
        /// which go only to the base constructor.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        private readonly IOptions<AppSettings> appSettings;
        #endregion

        #region Autofac Supported Constructor
        public IndexModel(
            Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString
            , Microsoft.Extensions.Configuration.IConfiguration configuration
            , Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor
             , IWebHostEnvironment _env, IOptions<AppSettings> _appSettings
            ) : base(httpContextAccessor, _strConnectionString)
        {
            // If any step throws, the assignments after it are skipped, so env, _configuration,
            // appSettings and the permission flags can stay unset.
            try
            {
                // This must run before SetScreenTitle, which reads the connection string.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SafetyScreenId.Incident.Observation, strConnectionString);
                env = _env;
                _configuration = configuration;
                appSettings = _appSettings;
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Public Variables
        /// <summary>
        /// These are set once per page instance by GetPermission in the constructor.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowExecute { get; set; }

        public string ScreenName { get; set; }
        #endregion

        #region Bind Properties
        /// <summary>
        /// BindProperty binds only on POST by default, so OnGet queries with these filters left at
        /// 0.
        /// </summary>
        [BindProperty]
        public int  ObservationTypeId { get; set; }
        [BindProperty]
        public int ObservationMainTypeId { get; set; }
        [BindProperty]
        public int  DepartmentId { get; set; }
        #endregion

        #region Bind Lists
        [BindProperty]
        public List<GetSelectList>? _List { get; set; }
        [BindProperty]
        public List<SelectListItem>? ObservationTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDepartment { get; set; }
       
        #endregion

        #region Supported Classee
        /// <summary>
        /// This is the row type of the observation grid, filled by the stored-procedure query in
        /// AssignValuesToControls.
        /// </summary>
        public class GetSelectList
        {
            public string? ObservationType { get; set; }
            public string? RiskLevel { get; set; }
            public string? ObservationMainType { get; set; }
            public int ObservationMainTypeId { get; set; }
            public int DepartmentId { get; set; }
            public int ObservationTypeId { get; set; }
            public DateTime ObservationDate { get; set; }
            public string? ObservationDesc { get; set; }
            public string? Department { get; set; }
            public int Id { get; set; }

        }

        #endregion

        #region Page Events
        /// <summary>
        /// Each read creates a new clConn, so one AssignValuesToControls call builds eight: one for
        /// the query and seven for its parameters.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// All four checks use the same observation task id and differ only in the permission type.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.Observation, BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.Observation, BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.Observation, BaseFrameworkBE.PermissionType.Delete);
            AllowExecute = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.Observation, BaseFrameworkBE.PermissionType.Execute);
        }

        public async Task OnGet()
        {
            try
            {
                await LoadDropDown();
                await AssignValuesToControls();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// This does the same as OnGet, but the filters bound from the posted form now narrow the
        /// results.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await LoadDropDown();
                await AssignValuesToControls();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
        public async Task LoadDropDown()
        {

            try
            {
                var common = new CommonObservation(env,strConnectionString, _configuration, appSettings);
                // The result depends on the selected main type, so after a post the type list
                // matches that choice.
                var data = await common.loaddropdowns(ObservationMainTypeId);
                // Table 0 holds the observation types and table 1 holds the departments.
                ObservationTypeList = common.DatasetTolist(data.Tables[0]);
                ddlDepartment = common.DatasetTolist(data.Tables[1]);
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private async Task AssignValuesToControls()
        {
            // Blank dates fall back to the full SqlDateTime range, so they do not filter. For
            // example, an empty FromDate sends 1753-01-01 and an empty ToDate sends 9999-12-31.
            var FrmDate = SqlDateTime.MinValue;
            var ToDt = SqlDateTime.MaxValue;

            DateTime? FromDateV = DateTime.Parse(FrmDate.ToString());
            DateTime? ToDateTime = DateTime.Parse(ToDt.ToString());

            // Convert.ToDateTime parses with the current culture. Text it cannot parse throws, the
            // calling handler logs the error, and _List stays unset.
            if (!string.IsNullOrEmpty(FromDate))
            {
                FromDateV = Convert.ToDateTime(FromDate);
            }

            if (!string.IsNullOrEmpty(ToDate))
            {
                ToDateTime = Convert.ToDateTime(ToDate);
            }
            // Organisation and store location come from the session profile, not the form. Both
            // dates are sent as yyyy-MM-dd text.
            var dt = await clConnObj.ExecuteSQLAsync<GetSelectList>("[sSafety].[pObservationMasterGet]", CommandType.StoredProcedure
               , new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rOMTId", SqlDbType.Int, ObservationMainTypeId),
                                    clConnObj.GetSqlParam("@rOTId", SqlDbType.Int, ObservationTypeId),
                                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DepartmentId),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),                 
                                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar,FromDateV.Value.ToString("yyyy-MM-dd")),
                                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDateTime.Value.ToString("yyyy-MM-dd"))
                                    });

            _List = dt.ToList();
        }
        /// <summary>
        /// Razor Pages routes a GET with handler=ObservationType here, and OMT comes from the query
        /// string. This handler has no try/catch, unlike the others, so its exceptions propagate.
        /// </summary>
        public async Task<JsonResult> OnGetObservationType(int OMT)
        {

            var Common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
            var Udts = await Common.LoadObservationType(OMT);

            return new JsonResult(Udts);
        }
        /// <summary>
        /// FromDate and ToDate are raw text. An empty value means no bound on that side of the date
        /// range.
        /// </summary>
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
    }
}
