/*
 * Serves a Razor dashboard page through three AJAX POST handlers. Each handler parses a JSON body,
 * runs one stored procedure through clConn and returns JSON. The constructor resolves the
 * connection string, the screen title and the execute permission. Every query is scoped to the
 * signed-in user's organisation, store location and user id, read from SecuritySession. The grid
 * handler turns a numeric status code into a filter expression, and the chart handler also writes
 * an audit entry. Each handler catches its own exceptions, logs them with Serilog and returns an
 * empty JSON result instead of an error response.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using static Newtonsoft.Json.JsonConvert;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDashboard
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration and used by clConnObj for every database call.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        #region Permission 
        public bool AllowEdit { get; set; }
        public bool AllowExecute { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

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
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public int TypeId { get; set; }
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }

        /// <summary>
        /// Any failure while resolving the connection string, title or permission is only logged,
        /// so the page model is still created with whatever was set before the exception.
        /// </summary>
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                // Replaces the injected options with the value built from configuration, and that
                // value is the one the screen title and all queries use.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.MISScreenId.MIS.LSDDashBoard, strConnectionString);
                GetPermissions();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Sets only AllowExecute, from the screen id and the combined task and HIPAA compliance
        /// check.
        /// </summary>
        private void GetPermissions()
        {
            AllowExecute = SecurityHelper.CheckTaskAndHippaCompliancePermission((int)BaseFrameworkBE.MISScreenId.MIS.LSDDashBoard);
        }

        /// <summary>
        /// Every read creates a new clConn, so one handler call builds a separate instance for the
        /// query and for each parameter.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns rows for the dashboard analytics, filtered by the typeid field of the posted
        /// JSON.
        /// </summary>
        public async Task<JsonResult> OnPostBindAnalytics([FromBody] object _str)
        {
            try
            {
                // The body arrives as an untyped object and is re-parsed from its string form. A
                // missing typeid field makes the member access throw, and the catch below handles
                // it.
                dynamic data = JObject.Parse(_str.ToString());

                DataSet _ds = await clConnObj.getDataSetAsync("[sExamination].[pLSDDashboardListGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, data.typeid.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                // Only the first result table is returned, and any further tables are ignored.
                return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // A failure gives the client a null JSON result, so callers must handle an empty
                // response.
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Returns one page of grid rows plus a row count, filtered by type, typ, page index and an
        /// optional status code.
        /// </summary>
        public async Task<JsonResult> OnPostBindGrid([FromBody] object _str)
        {
            try
            {
                dynamic data = JObject.Parse(_str.ToString());
                System.Data.DataSet _ds;
                // Stays empty when statusid is not 0 to 9, so the procedure receives an empty
                // condition for any other code.
                string sqlcondition = string.Empty;
                // Each statusid maps to one fixed column test. For example, statusid 3 becomes
                // BloodPressure ='PreHypertension', and 6 and 7 both test IsNewDiabeticStatus,
                // with 1 and 2.
                if (data.statusid.Value.ToString() == "0")
                {
                    sqlcondition = "FBS='Diabetic'";
                }
                else if (data.statusid.Value.ToString() == "1")
                {
                    sqlcondition = "FBS='Pre Diabetic'";
                }
                else if (data.statusid.Value.ToString() == "2")
                {
                    sqlcondition = "BloodPressure ='Hypertension'";
                }
                else if (data.statusid.Value.ToString() == "3")
                {
                    sqlcondition = "BloodPressure ='PreHypertension'";
                }
                else if (data.statusid.Value.ToString() == "4")
                {
                    sqlcondition = "DiabeticExisting ='Diabetic Existing'";
                }
                else if (data.statusid.Value.ToString() == "5")
                {
                    sqlcondition = "HypertensionExisting ='Hypertension Existing'";
                }
                else if (data.statusid.Value.ToString() == "6")
                {
                    sqlcondition = "IsNewDiabeticStatus=1";
                }
                else if (data.statusid.Value.ToString() == "7")
                {
                    sqlcondition = "IsNewDiabeticStatus=2";
                }
                else if (data.statusid.Value.ToString() == "8")
                {
                    sqlcondition = "IsNewHypertensionStatus=1";
                }
                else if (data.statusid.Value.ToString() == "9")
                {
                    sqlcondition = "IsNewHypertensionStatus=2";
                }
                // The condition string is passed as a plain VarChar parameter, and the procedure
                // alone decides how it is applied.
                _ds = await clConnObj.getDataSetAsync("[sExamination].[pLSDDashboardGridGet]", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, data.typeid.Value.ToString()),
                   clConnObj.GetSqlParam("@rtyp", SqlDbType.Int, data.typ.Value),
                   clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, data.PageIndex.Value),
                   clConnObj.GetSqlParam("@rsqlcondition", SqlDbType.VarChar, sqlcondition),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                // The procedure must return two tables. The rows come from table 0, and table 1 is
                // serialized with Newtonsoft, so count reaches the client as a JSON string that it
                // must parse again.
                return new JsonResult(new { data = clConnObj.DataTableToJSON(_ds.Tables[0]), count = SerializeObject(_ds.Tables[1]) });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Returns chart data for the chosen type between FromDate and ToDate, and records the
        /// search in the audit log.
        /// </summary>
        public async Task<JsonResult> OnPostBindChartANDData([FromBody] object _str)
        {
            try
            {
                dynamic data = JObject.Parse(_str.ToString());

                // FromDate and ToDate are read straight from the posted JSON and bound as DateTime
                // parameters. A value that cannot be converted fails here, and the catch below
                // handles it.
                DataSet _ds = await clConnObj.getDataSetAsync("[sExamination].[pLSDDashboardGraphListGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, data.typeid.Value),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, data.FromDate.Value),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, data.ToDate.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                // Runs only after the query succeeds, so a failed search leaves no audit entry.
                // The handler also waits for the entry to be written before it returns.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)BaseFrameworkBE.MISScreenId.MIS.LSDDashBoard, "LSD Trend Search", 0, "", 3, 2023, false, false, null);

                // Rows are sent as a JSON array built from the first table, with false passed as
                // the converter's second argument.
                return new JsonResult(clConnObj.DataTableToJSONArray(_ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Unlike the other handlers, a failure here returns an empty string rather than
                // null.
                return new JsonResult("");
            }
        }
    }
}
