/*
 * Backs the canteen report criteria page. On GET it fills the report, canteen, view mode and
 * pantry selectors from the database and the session, and a POST handler returns the inspection
 * dates for a chosen canteen as JSON. When a report is requested, OnGetReportProcessRequest builds
 * a ReportDetail through GetReportDetail, which picks the procedure, dataset names and parameters
 * by report id. It then hands that object to CommonFunction.GetReportDetail and returns the result
 * as JSON. Each database call builds a fresh clConn from the connection strings resolved in the
 * constructor. User, organisation and store location always come from SecuritySession.UserProfile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Canteen.ReportCriteria.CanteenReport
{
    /// <summary>
    /// Screen title and print permission are resolved once in the constructor, so they hold
    /// whatever the session gave when this page model was created.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Module id passed with the user id to GetReportDropDownData to choose which reports the
        /// Report dropdown offers.
        /// </summary>
        private const int CanteenModuleId = 37;
        /// <summary>
        /// Report ids that GetReportDetail and GetParameters compare with the incoming ReportId;
        /// for any other id neither method's branches add a procedure, dataset or parameters.
        /// </summary>
        private const int CanteenInspectionDetailNewReportId = 10232;
        private const int PantryInspectionReportId = 10233;
        /// <summary>
        /// Report id used both as the key for the format group lookup and as the fallback when that
        /// lookup yields a group id of zero or less.
        /// </summary>
        private const short DefaultCanteenInspectionReportId = 20566;

        /// <summary>
        /// Assigned in the constructor from getconnectionstring, so the injected options passed to
        /// the constructor only reach the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        #region Variable  
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public int Canteen { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCanteen { get; set; }

        [BindProperty]
        public int CanteenInspectionDate { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCanteenInspectionDate { get; set; }

        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public List<ListTitle> CheckBoxListPantry { get; private set; }
        #endregion


        /// <summary>
        /// Each read constructs a new clConn, so a statement that touches clConnObj several times
        /// works with separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn((strConnectionString)); }
        }
        public IConfiguration Configuration { get; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            Configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            // Runs after strConnectionString is assigned because the title lookup is given that
            // value.
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CanteenReport, strConnectionString);
            GetPermission();
        }

        public SecurityDB SecurityService
        {
            get { return new SecurityDB(strConnectionString); }
        }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        private void GetPermission()
        {
            // Only print permission is evaluated; AllowEdit and AllowDelete keep their default
            // false.
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed(TaskId.Master.CanteenReport, PermissionType.Print);
        }

        /// <summary>
        /// ddlCanteenInspectionDate is not filled here; dates for a canteen are fetched afterwards
        /// through OnPostLoadCanteenInspectionDateList.
        /// </summary>
        public void OnGet()
        {
            ddlReport = LoadReportDropDownList();
            ddlCanteen = LoadCanteenDropDownList();
            ddlReportViewMode = LoadReportViewModeDropDownList();
            CheckBoxListPantry = LoadCheckBoxListPantry();           
        }

        /// <summary>
        /// To load Report dropdown
        /// </summary>
        /// <returns></returns>
        private List<SelectListItem> LoadReportDropDownList()
        {
            var ddlData = new List<SelectListItem>();

            var lstReportDetail = new List<ReportDetail>();
            // Any exception from the lookup or the conversion is swallowed and the empty ddlData
            // list is returned, so the dropdown then shows no reports.
            try
            {
                lstReportDetail = SecurityService.GetReportDropDownData(SecuritySession.UserProfile.UserId, CanteenModuleId);

                // Each ReportDetail becomes an option with Name as text and Id as value, none
                // preselected.
                var canteenReportList = lstReportDetail.ConvertAll(x => new SelectListItem
                {
                    Text = x.Name.ToString(),
                    Value = x.Id.ToString(),
                    Selected = false
                });

                return canteenReportList;
            }
            catch (Exception)
            {
            }
            return ddlData;
        }

        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();

        }
        private List<SelectListItem> LoadCanteenDropDownList()
        {
            string sProc = StoreProcedureConstants.SP_GetCanteenDropDownList;
            // Blocks on .Result to use the async helper from this synchronous loader, passing
            // false for @rIsObsolete and the user's store location.
            var lstDropDownList = clConnObj.ExecuteSQLAsync<SelectListItem>(sProc,
                CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                ).Result;

            return lstDropDownList.ToList();
        }

        public async Task<IActionResult> OnPostLoadCanteenInspectionDateList([FromBody] object str)
        {
            // Parsing happens before the try, so a malformed body or a missing canteenId throws
            // out of the handler instead of reaching the catch; a body of {"canteenId": 12} yields
            // canteenId 12.
            dynamic jsonObj = JObject.Parse(str.ToString());
            var canteenId = Convert.ToInt64(jsonObj.canteenId.Value.ToString());
            try
            {
                string sProc = StoreProcedureConstants.SP_GetCanteenInspectionDateDropDownList;
                var lstDropDownList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sProc,
                    CommandType.Text,
                    clConnObj.GetSqlParam("@canteenId", SqlDbType.BigInt, canteenId.ToString())
                    );

                return new JsonResult(lstDropDownList);
            }
            catch (Exception ex)
            {
                // On a query failure the error is logged and the client receives a JSON empty
                // string rather than a list.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// To load Pantry(Activity) CheckBox List
        /// </summary>
        /// <returns></returns>
        public List<ListTitle> LoadCheckBoxListPantry()
        {
            // Stays empty when the dataset is null, has no tables, or its first table has no rows.
            List<ListTitle> checkBoxList = new List<ListTitle>();
            var data = clConnObj.getDataSet("[sCanteen].[pPentryMasterGet]",
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));

            if (data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in data.Tables[0].Rows)
                {
                    // Title and Id are read as strings, and only rows of the first table are used.
                    checkBoxList.Add(new ListTitle
                    {
                        Title = dr["Title"].ToString(),
                        Id = dr["Id"].ToString(),
                    });
                }
            }
            // Stores the list on the property as well as returning it, so OnGet's assignment sets
            // the same list again.
            CheckBoxListPantry = checkBoxList;
            return CheckBoxListPantry;
        }


        /// <summary>
        /// To form the ReportDetail object
        /// </summary>
        /// <param name="CanteenId">The selected value of the Canteen dropdown</param>
        /// <param name="PantryList">The selected pantries</param>
        /// <param name="ReportId">The selected value of the Report Dropdown</param>
        /// <param name="ViewMode">The selected report view mode</param>
        /// <param name="CanteenInspectionDate">The selected canteen inspection date</param>
        /// <returns></returns>
        public async Task<JsonResult> OnGetReportProcessRequest(int CanteenId, string PantryList, int ReportId, string ViewMode, string CanteenInspectionDate)
        {
            var ReportDetailData = new ReportDetail();
            // GetReportDetail fills ReportDetailData in place; ViewMode is added afterwards.
            await GetReportDetail(ReportId, CanteenId, PantryList, ReportDetailData, CanteenInspectionDate);
            ReportDetailData.ViewMode = ViewMode;
            // CommonFunction receives the requested ReportId, not the Id that GetReportDetail may
            // have resolved into ReportDetailData.
            var detailData = await commonFunction.GetReportDetail(ReportDetailData, ReportId);
            return new JsonResult(detailData);
        }

        /// <summary>
        /// This method is used to process the report
        /// </summary>
        private async Task GetReportDetail(int ReportId, int CanteenId, string PantryList, ReportDetail reportDetailData, string CanteenInspectionDate)
        {
            ReportSProc ReportSProcData = new ReportSProc();
            // Defaults to the requested report; only the inspection branch replaces it.
            reportDetailData.Id = ReportId;

            if (ReportId == CanteenInspectionDetailNewReportId)
            {
                // The format group is looked up under the default report id, not the requested
                // one.
                reportDetailData.Id = DefaultCanteenInspectionReportId;
                DataSet dataSetReportFormat = await clConnObj.getDataSetAsync(StoreProcedureConstants.SP_GetReportFormatGroupId,
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 4, reportDetailData.Id.ToString()));
                // Reads the first row of the first table, so an empty result or a non-numeric
                // value throws here.
                short reportFormatGroupId = short.Parse(dataSetReportFormat.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());

                var reportFormatGroup = new ReportFormatGroupMaster();
                reportFormatGroup.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
                reportFormatGroup.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
                // With a positive group id the report id comes from GetReportId for the user's
                // location and store location; with group id 0 both the group and the report id
                // become 20566.
                reportFormatGroup.ReportFormatGroupId = reportFormatGroupId > 0 ? reportFormatGroupId : DefaultCanteenInspectionReportId;
                reportDetailData.Id = reportFormatGroupId > 0 ? await commonFunction.GetReportId(reportFormatGroup) : DefaultCanteenInspectionReportId;

                reportDetailData.DataSetName = "CanteenInspectionDetailNew";
                ReportSProcData.Name = "[sCanteen].[pCanteenInspectionDetailsReportGetNew]";
                ReportSProcData.TableName = "pCanteenInspectionDetailsReportGetNew";
                // Built from the resolved reportDetailData.Id; the assignment after the if/else
                // replaces it with parameters for the requested ReportId.
                ReportSProcData.Parameters = GetParameters(reportDetailData.Id, CanteenId, PantryList, CanteenInspectionDate);
                reportDetailData.SProc = new List<ReportSProc>();

                //For CheckParameter
                reportDetailData.DataSetName2 = "CheckingParameterItemDetail";
                // DataSetType is overwritten a few lines below, so after this branch it holds
                // CanteenInspectionDetailNew.
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Canteen.CheckingParameterItem);
                // Checking parameter data for the selected canteen and date is supplied as the
                // second dataset.
                reportDetailData.DataSet2 = await CheckingParameterItemGet(CanteenId, CanteenInspectionDate);

                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Canteen.CanteenInspectionDetailNew);
            }
            else if (ReportId == PantryInspectionReportId)
            {
                // The pantry report keeps the requested ReportId as its report Id and adds no
                // second dataset.
                reportDetailData.SProc = new List<ReportSProc>();
                reportDetailData.DataSetName = "PantryInspection";
                ReportSProcData.Name = "[sCanteen].[pRptPantryInspectionGet]";
                ReportSProcData.TableName = "pRptPantryInspectionGet";
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Canteen.PantryInspection);
            }



            // Uses the requested ReportId so GetParameters picks the branch that matches the
            // chosen report.
            ReportSProcData.Parameters = GetParameters(ReportId, CanteenId, PantryList, CanteenInspectionDate);
            // The single procedure is appended to the list created in the matching branch.
            reportDetailData.SProc.Add(ReportSProcData);
            // Every report from this page is produced as a portrait PDF, stamped with the user,
            // organisation and store location from the session.
            reportDetailData.ReportType = ReportType.Pdf;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
        }

        /// <summary>
        /// To Get CheckingParameterItem from database
        /// </summary>
        /// <param name="CanteenInspectionID"></param>
        /// <param name="CanteenInspectionDate"></param>
        /// <returns></returns>
        public async Task<DataSet> CheckingParameterItemGet(int CanteenInspectionID, string CanteenInspectionDate)
        {
            // A null CanteenInspectionDate is passed as an empty string below, which means all
            // records.
            DataSet dataSsetCheckingParameterItem = await clConnObj.getDataSetAsync("[sCanteen].[pRptCheckingParameterReportGet]",
                CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, CanteenInspectionID),
                 clConnObj.GetSqlParam("@rCanteenInspectionDate", SqlDbType.NVarChar, CanteenInspectionDate ?? "")
                );

            // The CanteenInspectionID argument receives the canteen id and is sent as @rCanteenId,
            // and the dataset is returned as fetched, with no check for empty tables.
            return dataSsetCheckingParameterItem;
        }

        /// <summary>
        /// To form the parameter list as expected by the reports
        /// </summary>
        /// <param name="ReportId"></param>
        /// <param name="CanteenId"></param>
        /// <returns></returns>
        private List<ReportParameter> GetParameters(int ReportId, int CanteenId, string PantryList, string CanteenInspectionDate)
        {
            // Only the two known report ids produce parameters; any other id gets an empty list.
            var parameters = new List<ReportParameter>();

            ReportParameter parameter = null;
            if (ReportId == CanteenInspectionDetailNewReportId)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rCanteenId";
                // Example: CanteenId -3 is sent as 0, while CanteenId 7 stays 7.
                if (CanteenId <= 0)// if there is no any CanteenId passed pass it as 0 means get all records.
                {
                    parameter.Value = 0;
                }
                else
                {
                    parameter.Value = CanteenId;
                }
                parameter.Type = DbType.Int32;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rCanteenInspectionDate";
                // A null date does not equal "", so it takes the else branch and is sent as null;
                // any other string is sent unchanged.
                if (CanteenInspectionDate == "")// if there is no any CanteenInspectionDate passed pass it as empty string means get all records.
                {
                    parameter.Value = "";
                }
                else
                {
                    parameter.Value = CanteenInspectionDate;
                }
                parameter.Type = DbType.String;
                parameters.Add(parameter);
            }

            else if (ReportId == PantryInspectionReportId)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rPantryList";
                // PantryList is passed on exactly as the client sent it, with no splitting or
                // checking.
                parameter.Value = PantryList;
                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rStoreLocationId";
                parameter.Value = SecuritySession.UserProfile.StoreLocationId;
                parameter.Type = DbType.Int32;
                parameters.Add(parameter);
            }
            // Both known reports end with @rOrgId, giving the order canteen, date, org for the
            // inspection report and pantry list, store location, org for the pantry report.
            if (ReportId == CanteenInspectionDetailNewReportId || ReportId == PantryInspectionReportId)

            {
                parameter = new ReportParameter();
                parameter.Name = "@rOrgId";
                    parameter.Value = SecuritySession.UserProfile.OrgId;
                parameter.Type = DbType.String;
                parameters.Add(parameter);
            }
            return parameters;
        }
    }
}
