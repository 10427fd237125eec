/*
 * Backs a Razor page for entering canteen inspection details and printing their reports. The
 * constructor sets up the connection strings, the screen title and the create permission, in that
 * order. OnGet picks the report view mode from user configuration and prepares a report. Most Ajax
 * handlers pass the request to a new CommonCanteenInspectionDetail, log any exception with Serilog
 * and return an empty JSON string instead. For reports, GetReportDetail fills a ReportDetail using
 * GetParameters and CheckingParameterItemGet, and commonFunction.GetReportDetail turns it into a
 * file name for the client.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public class CreateModel : MasterPageModel
    {

        #region "ENUM"
        /// <summary>
        /// Holds the report id that OnGet puts into the bound ReportId property as the page's
        /// default report.
        /// </summary>
        private static class CanteenInspectionCls
        {
            public enum Report
            {
                CanteenInspectionDetailBlankReport = 20625
            }
        }
        #endregion ENUM

        #region SCREEN PROPERTIES
        public string ScreenName { get; set; }

        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options, and passed to every helper the properties below create.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionStrings;
        private readonly IConfiguration configuration;




        #endregion

        #region "Screen Permission"
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #endregion

        #region BIND VARIABLES FROM UI
        [BindProperty]
        public int canteenID { get; set; }

        public int CanteenInspectionID { get; set; }

        [BindProperty]
        public string ViewMode { get; set; }

        [BindProperty]
        public int ReportId { get; set; }

        [BindProperty]
        public int ddlCanteenInspectionStatus { get; set; }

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
        public string InspectionDateData { get; set; }

        public int ParameterCount { get; set; }

        public List<SelectListItem> ddlCanteenInspectionStatusList { get; set; }
        #endregion

        #region CONST
        /// <summary>
        /// Builds a new clConn on every read, so each use in one handler (query, each GetSqlParam,
        /// the JSON conversion) works on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionStrings);
            }
        }
        /// <summary>
        /// Creates a new helper on every access, so no state carries over from one Ajax handler
        /// call to the next.
        /// </summary>
        public CommonCanteenInspectionDetail _common
        {
            get
            {
                return new CommonCanteenInspectionDetail(strConnectionStrings, configuration);
            }
        }
        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// strConnectionStrings must be assigned before SetScreenTitle, which receives it.
        /// GetPermission runs last and sets only AllowCreate.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {

            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.CanteenScreenId.Master.CanteenInspectionDetail, strConnectionStrings);
            this.configuration = configuration;
            GetPermission();
        }
        #endregion

        #region Page DECLARATION
        public Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new Pages.Common.CommonFunction(strConnectionStrings,configuration);
            }
        }
        #endregion

        #region "GET Method"

        #region Get Screen Permission
        /// <summary>
        /// Checks only the Create permission, so AllowEdit and AllowDelete keep their default of
        /// false.
        /// </summary>
        private void GetPermission()
        {
            #region Security Implementation
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.CanteenScreenId.Master.CanteenInspectionDetail, BaseFrameworkBE.PermissionType.Create);

            #endregion
        }

        #endregion


        /// <summary>
        /// Sets up the page on first load: the default report id, the view mode the client will
        /// send back, and a report prepared in advance.
        /// </summary>
        public async Task OnGet()
        {
            ReportId = Convert.ToInt32(CanteenInspectionCls.Report.CanteenInspectionDetailBlankReport);
            ReportDetail Obj = new ReportDetail();
            Obj.Id = (int)CanteenInspectionCls.Report.CanteenInspectionDetailBlankReport;
            // The configured value must convert to a Boolean; true selects PDF output, and any
            // other result selects on-screen viewing.
            bool isShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));

            string strReportDownload_FileName;

            if (isShowReportInPDF)
            {
                Obj.ViewMode = Convert.ToString(BaseFrameworkBE.ReportViewType.PDF);
            }
            else
            {
                Obj.ViewMode = Convert.ToString(BaseFrameworkBE.ReportViewType.Screen);

            }

            // Stored in the bound ViewMode so the page, and later report requests that send it
            // back, use the same mode.
            ViewMode = Obj.ViewMode;


            // Builds report 20566 with inspection id 0, which GetParameters passes as @rCanteenId
            // 0. The returned file name is kept only in a local variable.
            ReportDetail ReportDetailData = new ReportDetail();
            await GetReportDetail(0, 20566, ReportDetailData);
            ReportDetailData.ViewMode = ViewMode;
            string strFileName = await commonFunction.GetReportDetail(ReportDetailData, 20566);
            strReportDownload_FileName = strFileName;

            return;


        }
        #endregion

        #region "Ajax Call"
        /// <summary>
        /// Same wrapper pattern as the handlers below: any exception is logged and the client
        /// receives an empty JSON string instead of an error status.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            try
            {
                return _common.OnPostGetOrgId();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Reads the raw body as JSON and expects Code and Title properties. The store location
        /// comes from the session, not from the client. Exceptions here are not caught, so they
        /// reach the framework's error handling.
        /// </summary>
        public async Task<JsonResult> OnPostGetCanteenData([FromBody] Object Obj)
        {

            dynamic data = JObject.Parse(Obj.ToString());
            DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[ptPentryMasterGet]", CommandType.StoredProcedure,
                                                                                                         clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, data.Code.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, data.Title.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));


            // Only the second result set of the procedure is returned, so the procedure must
            // return at least two tables or this indexing throws.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[1]));

        }

        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            try
            {
                return await _common.OnPostLoadDropDowns();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostCheckingParameterItemBind()
        {
            try
            {
                return await _common.OnPostCheckingParameterItemBind();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }


        public async Task<IActionResult> OnPostInspectionDateListGet([FromBody] Object Obj)
        {
            try
            {
                return await _common.OnPostInspectionDateListGet(Obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostBindEmployees([FromBody] Object Obj)
        {
            try
            {
                return await _common.OnPostBindEmployees(Obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostInsertCanteenInspection([FromBody] Object Obj)
        {
            try
            {
                return await _common.OnPostInsertCanteenInspection(Obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostCanteenInspectionEmployeeAdd([FromBody] Object Obj)
        {
            try
            {
                return await _common.OnPostCanteenInspectionEmployeeAdd(Obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }



        public async Task<IActionResult> OnPostInsertCanteenInspectionDetail([FromBody] Object Obj)
        {
            try
            {
                // The audit entry is written before the insert, so the save attempt is recorded
                // even if the insert then throws.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.CanteenScreenId.Master.CanteenInspectionDetail, nameof(OperationType.Save), 0, "", 3, 2023);
                return await _common.InsertCanteenInspectionDetail(Obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// GET handler whose arguments come from the query string. They share their names with
        /// bound page properties but are read only as method parameters. It returns the generated
        /// report file name as JSON, or an empty string on failure.
        /// </summary>
        public async Task<IActionResult> OnGetReportProcessRequest(int CanteenInspectionID, int ReportId, string ViewMode)
        {
            try
            {

                ReportDetail ReportDetailData = new ReportDetail();
                await GetReportDetail(CanteenInspectionID, ReportId, ReportDetailData);
                ReportDetailData.ViewMode = ViewMode;
                string strFileName = await commonFunction.GetReportDetail(ReportDetailData, ReportId);

                string jsonSerializeObject = strFileName;

                return new JsonResult(jsonSerializeObject);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        /// <summary>
        /// Fills the ReportDetail passed in by the caller, which then hands it to
        /// commonFunction.GetReportDetail. The main data comes from one stored procedure, added to
        /// a new SProc list at the end. The second dataset is fetched immediately through
        /// CheckingParameterItemGet.
        /// </summary>
        private async Task GetReportDetail(int CanteenInspectionID, int ReportId, ReportDetail reportDetailData)
        {
            ReportSProc ReportSProcData = new ReportSProc();


            reportDetailData.DataSetName = "CanteenInspectionDetailBlank";
            ReportSProcData.Name = "[sCanteen].[pCanteenInspectionDetailsBlankReportGet]";
            ReportSProcData.TableName = "pCanteenInspectionDetailsBlankReportGet";
            // Parameter values are fixed here, when the report is built, using the current
            // session's organisation.
            ReportSProcData.Parameters = GetParameters(CanteenInspectionID);


            reportDetailData.SProc = new List<ReportSProc>();
            reportDetailData.Id = ReportId;


            reportDetailData.DataSetName2 = "CheckingParameterItem";
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Canteen.CheckingParameterItem);

            // Runs a database query for the same inspection id before the report is rendered, so
            // each report request makes this extra call.
            reportDetailData.DataSet2 = await CheckingParameterItemGet(CanteenInspectionID);


            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Canteen.CanteenInspectionDetailBlank);

            reportDetailData.ReportType = BaseFrameworkBE.ReportType.QlikView;
            reportDetailData.ReportOrientation = BaseFrameworkBE.ReportOrientation.Landscape;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc.Add(ReportSProcData);
        }
        private List<ReportParameter> GetParameters(int canteenInspectionID)
        {
            List<ReportParameter> lst = new List<ReportParameter>();
            ReportParameter reportParameterData = new ReportParameter();

            reportParameterData.Name = "@rCanteenId";

            // Ids of zero or less are sent as 0. For example, -5 and 0 both become 0, while 12
            // stays 12, so the page's initial load with id 0 asks for the blank form.
            if (canteenInspectionID <= 0)
            {
                reportParameterData.Value = 0;
            }
            else {

                reportParameterData.Value = canteenInspectionID;
            }

            reportParameterData.Type = System.Data.DbType.Int32;
            lst.Add(reportParameterData);


            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rOrgId";
            reportParameterData.Value = SecuritySession.UserProfile.OrgId;
            // The organisation id goes to the report as DbType.String, unlike the Int typing used
            // for the same value in CheckingParameterItemGet.
            reportParameterData.Type = System.Data.DbType.String;
            lst.Add(reportParameterData);

            return lst;
        }
        /// <summary>
        /// Returns the whole DataSet from the checking-parameter procedure, filtered by the session
        /// organisation and the given inspection id. It is used as the report's second dataset.
        /// </summary>
        public async Task<DataSet> CheckingParameterItemGet(int CanteenInspectionID)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pRptCheckingParameterReportGetNew]", System.Data.CommandType.StoredProcedure,
																 clConnObj.GetSqlParam("@rOrgID", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
																	 clConnObj.GetSqlParam("@rCanteenId", System.Data.SqlDbType.Int, CanteenInspectionID));
            return ds;
        }

        #endregion
    }
}
