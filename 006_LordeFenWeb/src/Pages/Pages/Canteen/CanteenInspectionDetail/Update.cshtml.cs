/*
 * Serves the edit screen for one canteen inspection, scoped to the signed-in user's organisation.
 * OnGet reads the inspection row through a stored procedure and copies its columns into properties
 * for the page to render. The POST handlers answer AJAX calls: most hand the request to
 * CommonCanteenInspectionDetail, and a few run stored procedures through clConn directly. Update
 * and delete handlers check permission flags that the constructor computes. The report handler
 * builds a ReportDetail with a main dataset and a checking-parameter dataset, then passes it to
 * CommonFunction. Every handler catches exceptions, logs them, and returns an empty JSON string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    /// <summary>
    /// Page model for the update view; it inherits session and connection handling from
    /// MasterPageModel through the base constructor.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; } = string.Empty;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// The constructor assigns this from getconnectionstring(configuration), not from the
        /// injected options, which go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString = null;
        private readonly IConfiguration configuration = null;
        /// <summary>
        /// The expression-bodied property builds a new clConn on every access, so each handler call
        /// below works with its own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Also created fresh on every access, so no state carries over between delegated calls.
        /// </summary>
        public CommonCanteenInspectionDetail _common => new CommonCanteenInspectionDetail(strConnectionString, configuration);

        /// <summary>
        /// This is a common function from LordeFenWeb.Pages.Common for getting data
        /// </summary>

        public CommonFunction commonFunction => new CommonFunction(strConnectionString, configuration);

        /// <summary>
        /// [BindProperty] without SupportsGet binds only on POST; on GET these properties are
        /// filled by OnGet from the database for the page to render.
        /// </summary>
        [BindProperty]
        public int ddlCanteenInspectionStatus { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCanteenInspectionStatusList { get; set; }

        [BindProperty]
        public int canteenID { get; set; }
        [BindProperty]
        public string ViewMode { get; set; }
        [BindProperty]
        public int ReportId { get; set; }

        [BindProperty]
        public int CanteenInspectionID { get; set; }

        [BindProperty]
        public SelectListItem InspectionDateList { get; set; }

        [BindProperty]
        public int InspectionDate { get; set; }

        [BindProperty]
        public string InspectionDateData { get; set; }

        [BindProperty]
        public int EmployeeHygieneTotalMark { get; set; }

        [BindProperty]
        public decimal EmployeeHygienePercentage { get; set; }

        [BindProperty]
        public int PlaceHygieneTotalMark { get; set; }

        [BindProperty]
        public decimal PlaceHygienePercentage { get; set; }

        [BindProperty]
        public string EmployeeHygieneRemark { get; set; }

        [BindProperty]
        public string PlaceHygieneRemark { get; set; }
        [BindProperty]
        public int CanteenInspectionStatus { get; set; }

        [BindProperty]
        public int EmployeeHygieneObtainMark { get; set; }

        [BindProperty]
        public int PlaceHygieneObtainMark { get; set; }

        [BindProperty]
        public string EmployeeListCanteen { get; set; }

        [BindProperty]
        public string EmployeeList { get; set; }

        [BindProperty]
        public string NoColName { get; set; }

        [BindProperty]
        public int ParameterCount { get; set; }

        private static class CanteenInspectionCls
        {
            /// <summary>
            /// The enum value is converted to int in OnGet to give ReportId 20566.
            /// </summary>
            public enum Report { CanteenInspectionDetailReport = 20566 }
        }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The configuration is stored after the connection string because the lazily built
            // helpers above need both.
            this.strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            // SetScreenTitle is given the connection string resolved on the previous line, so the
            // order of these two statements matters.
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CanteenInspectionDetail, strConnectionString);
            // Runs once per constructed page model, so every handler sees flags computed for the
            // current session's user.
            GetPermissions();
        }
        private void GetPermissions()
        {
            // Only Update and Delete permissions are checked; the insert handlers below are gated
            // by AllowEdit as well.
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Master.CanteenInspectionDetail, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Master.CanteenInspectionDetail, PermissionType.Delete);
        }


        public async Task OnGet(int Id)
        {
            ReportId = Convert.ToInt32(CanteenInspectionCls.Report.CanteenInspectionDetailReport);
            ReportDetail ReportData = new ReportDetail();
            ReportData.Id = 20566;
            // The configured setting is converted to bool and picks between the "PDF" and "Screen"
            // view modes.
            bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (IsShowReportInPDF)
                ReportData.ViewMode = "PDF";
            else
                ReportData.ViewMode = "Screen";
            // The chosen mode is kept in a bound property so the page can send it back as the
            // ViewMode argument of OnGetReportProcessRequest.
            ViewMode = ReportData.ViewMode;
            // The procedure is given both the requested Id and the session OrgId, so a row is
            // returned only within the user's organisation.
            DataSet Data = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenInspectionDetailsGetById]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rCanteenInspectionID", SqlDbType.Int, Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            // Precondition: the first table must have at least one row, or Rows[0] throws; numeric
            // columns must also be non-null, because Convert on DBNull throws, while text columns
            // read through ToString become empty strings.
            CanteenInspectionID = Convert.ToInt32(Data.Tables[0].Rows[0]["CanteenInspectionID"]);
            EmployeeHygieneRemark = Data.Tables[0].Rows[0]["EmployeeHygieneRemark"].ToString();
            EmployeeHygieneObtainMark = Convert.ToInt32(Data.Tables[0].Rows[0]["EmployeeHygieneObtainMark"]);
            EmployeeHygienePercentage = Convert.ToDecimal(Data.Tables[0].Rows[0]["EmployeeHygienePercentage"]);
            PlaceHygieneObtainMark = Convert.ToInt32(Data.Tables[0].Rows[0]["PlaceHygieneObtainMark"]);
            PlaceHygieneTotalMark = Convert.ToInt32(Data.Tables[0].Rows[0]["PlaceHygieneTotalMark"]);
            PlaceHygienePercentage = Convert.ToDecimal(Data.Tables[0].Rows[0]["PlaceHygienePercentage"]);
            PlaceHygieneRemark = Data.Tables[0].Rows[0]["PlaceHygieneRemark"].ToString();
            InspectionDateData = Data.Tables[0].Rows[0]["InspectionDate"].ToString();
            EmployeeListCanteen = Data.Tables[0].Rows[0]["EmployeeListCanteen"].ToString();
            EmployeeHygieneTotalMark = Convert.ToInt32(Data.Tables[0].Rows[0]["EmployeeHygieneTotalMark"]);
            ParameterCount = Convert.ToInt32(Data.Tables[0].Rows[0]["ParameterCount"]);
            CanteenInspectionStatus = Convert.ToInt32(Data.Tables[0].Rows[0]["CanteenInspectionStatusId"]);
        }

        /// <summary>
        /// Like the other delegating handlers, this passes the result of the common class straight
        /// through and converts any exception into an empty JSON string for the client.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            try
            {
                return _common.OnPostGetOrgId();
            }
            catch (Exception Ex)
            {
                // Here the message is the log template and the exception is a template argument,
                // while the handlers from OnPostInspectionDateListGet onward use the overload that
                // takes the exception first.
                Serilog.Log.Error(Ex.Message, Ex);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostLoadDropDowns()
        {

            try
            {
                return await _common.OnPostLoadDropDowns();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex.Message, Ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Runs the same procedure as OnGet but returns the whole first table as a JSON array for
        /// client-side use.
        /// </summary>
        public async Task<JsonResult> OnPostCanteenInspectionDetailsGetById([FromBody] object Obj)
        {
            try
            {
                // The body is re-parsed from its string form; a missing CanteenInspectionID key
                // makes the indexer return null, the forgiven ToString throws, and the catch
                // returns "".
                JObject JsonData = JObject.Parse(Obj.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenInspectionDetailsGetById]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCanteenInspectionID", SqlDbType.Int, JsonData["CanteenInspectionID"]!.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex.Message, Ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Loads the checking parameter items already stored for this inspection, scoped to the
        /// session organisation.
        /// </summary>
        public async Task<JsonResult> OnPostCheckingParameterItemBindEdit([FromBody] object Obj)
        {
            try
            {
                JObject JsonData = JObject.Parse(Obj.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pCheckingParameterItemListBindEdit]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCanteenInspectionID", SqlDbType.Int, JsonData["CanteenInspectionID"]!.ToString()) ,
                    clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex.Message, Ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostInspectionDateListGet([FromBody] object Obj)
        {
            try
            {
                return await _common.OnPostInspectionDateListGet(Obj);

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostBindEmployees([FromBody] object Obj)
        {
            try
            {
                return await _common.OnPostBindEmployees(Obj);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Without update permission the handler returns Forbid() before touching the common class,
        /// so the client gets a forbid response instead of JSON.
        /// </summary>
        public async Task<IActionResult> OnPostCanteenInspectionEmployeeAdd([FromBody] object Obj)
        {
            if (!AllowEdit)
                return Forbid();
            try
            {
                return await _common.OnPostCanteenInspectionEmployeeAdd(Obj);

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Inserting is gated by AllowEdit, not AllowCreate, because only AllowEdit and AllowDelete
        /// are assigned in GetPermissions.
        /// </summary>
        public async Task<IActionResult> OnPostInsertCanteenInspection([FromBody] object Obj)
        {
            if (!AllowEdit)
                return Forbid();
            try
            {
                return await _common.OnPostInsertCanteenInspection(Obj);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Calls InsertCanteenInspectionDetail on the common class; the handler name differs from
        /// the method it calls.
        /// </summary>
        public async Task<IActionResult> OnPostInsertCanteenInspectionDetail([FromBody] object Obj)
        {
            if (!AllowEdit)
                return Forbid();
            try
            {
                return await _common.InsertCanteenInspectionDetail(Obj);

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostGetCanteenInspectionDetail([FromBody] object Obj)
        {
            try
            {
                return await _common.OnPostGetCanteenInspectionDetail(Obj);

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostCheckingParameterItemBind()
        {

            try
            {
                return await _common.OnPostCheckingParameterItemBind();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex.Message, Ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Lacking delete permission returns the same empty JSON string as a failure, so the client
        /// cannot tell the two cases apart.
        /// </summary>
        public async Task<JsonResult> OnPostDeleteInspectionDetailsById([FromBody] object Obj)
        {
            if (!AllowDelete)
                return new JsonResult("");
            try
            {
                JObject JsonData = JObject.Parse(Obj.ToString());
                // The delete procedure runs before the audit entry is written, so if auditing
                // throws, the row is already deleted but the client still receives "".
                DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pDeleteInspectionDetailsById]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCanteenInspectionID", SqlDbType.Int, JsonData["CanteenInspectionID"]!.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20404, "Delete", 0, "",
              (int)DataLogging2.Delete, 2023, false, false);
                // The first table returned by the delete procedure is sent back as a JSON array.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex.Message, Ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// GET handler whose arguments come from the query string, normally the ReportId and
        /// ViewMode values that OnGet put on the page.
        /// </summary>
        public async Task<IActionResult> OnGetReportProcessRequest(int CanteenInspectionID, int ReportId, string ViewMode)
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                // Fills the dataset, procedure and user fields first; ViewMode is set afterwards
                // from the caller, so the value chosen in OnGet travels through the client.
                await GetReportDetail(CanteenInspectionID, ReportId, ReportDetailData);
                ReportDetailData.ViewMode = ViewMode;
                // CommonFunction produces the report output from the filled ReportDetail, and its
                // response is returned unchanged as JSON.
                var response = await commonFunction.GetReportDetail(ReportDetailData, ReportId);

                return new JsonResult(response);
            }
            catch (Exception Ex)
            {

                Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }

        }


        /// <summary>
        /// Fills reportDetailData in place: a main procedure with its dataset name, a second
        /// dataset loaded now from CheckingParameterItemGet, and the printing user, organisation
        /// and store location from the session.
        /// </summary>
        private async Task GetReportDetail(int CanteenInspectionID, int ReportId, ReportDetail reportDetailData)
        {


            ReportSProc ReportSProcData = new ReportSProc();

            reportDetailData.DataSetName = "CanteenInspectionDetailNew";
            ReportSProcData.Name = "[sCanteen].[pCanteenInspectionDetailsReportGetNew]";
            ReportSProcData.TableName = "pCanteenInspectionDetailsReportGetNew";
            // The procedure's parameters come from GetParameters, which clamps the inspection id.
            ReportSProcData.Parameters = GetParameters(CanteenInspectionID);

            // A new list replaces any existing one, so after the Add below it holds exactly one
            // procedure.
            reportDetailData.SProc = new List<ReportSProc>();
            reportDetailData.Id = ReportId;
            //Checking Parameter Item
            reportDetailData.DataSetName2 = "CheckingParameterItem";
            reportDetailData.DataSetType = typeof(Report.Datasets.Canteen.CheckingParameterItem);
            // This second dataset is loaded eagerly here rather than described by a procedure, so
            // its query runs before the report is rendered.
            reportDetailData.DataSet2 = await CheckingParameterItemGet(CanteenInspectionID);

            // This assignment replaces the one made for the checking-parameter dataset, so the
            // type passed on is CanteenInspectionDetailNew.
            reportDetailData.DataSetType = typeof(Report.Datasets.Canteen.CanteenInspectionDetailNew);
            reportDetailData.ReportType = ReportType.Report;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc.Add(ReportSProcData);

        }
        /// <summary>
        /// Builds the two named parameters for the report procedure, in the order inspection id
        /// then organisation id.
        /// </summary>
        private List<ReportParameter> GetParameters(int canteenInspectionID)
        {
            List<ReportParameter> Parameters = new List<ReportParameter>();
            ReportParameter ParameterData = new ReportParameter();
            ParameterData.Name = "@rCanteenInspectionId";
            // Non-positive ids are normalised to 0; for example, -5 or 0 both become 0, and 12
            // passes through as 12.
            if (canteenInspectionID <= 0)
            {
                ParameterData.Value = 0;
            }
            else
            {
                ParameterData.Value = canteenInspectionID;
            }
            ParameterData.Type = DbType.Int32;
            Parameters.Add(ParameterData);

            ParameterData = new ReportParameter();
            ParameterData.Name = "@rOrgId";
            ParameterData.Value = SecuritySession.UserProfile.OrgId;
            // The organisation id is declared as DbType.String even though the value is the
            // integer OrgId from the session.
            ParameterData.Type = DbType.String;
            Parameters.Add(ParameterData);

            return Parameters;
        }

        public async Task<DataSet> CheckingParameterItemGet(int CanteenInspectionID)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pRptCheckingParameterReportGetNew]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
             clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, CanteenInspectionID));
            return ds;
        }
    }
}
