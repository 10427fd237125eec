/*
 * Backs a stock transaction report criteria page. OnGet sets both dates to today and fills the
 * report, view mode, sub group, item category, filter and tag box lists that the page renders. The
 * browser then posts its chosen criteria as JSON to OnPostProcessRequest. That handler turns the
 * loose date and time strings into a period, builds nineteen SQL parameters and runs the report
 * stored procedure. It stamps every returned row with print details and sends the rows back as
 * JSON. Each data-access property builds a new object from the connection options set in the
 * constructor, and most failures are logged and swallowed rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Portal.Portal;
using LordeFen.Portal.Portal.Service;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using LordeFen.SessionHelper;


namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor and handed to CommonFunction whenever commonFunction is
        /// read.
        /// </summary>
        public IConfiguration Configuration;
        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor, not from the injected
        /// options; every data-access property below reads it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed as it stands to ExaminationDB when DataAccessObjectExam is read.
        /// </summary>
        private IOptions<AppSettings> _AppSetting;
        public string ItemCodeAutoComplete { get; set; }

        [BindProperty]
        public string Viewmode { get; set; }

        [BindProperty]
        public string ItemCode { get; set; }

        [BindProperty]
        public string Filter { get; set; }

        [BindProperty]
        public string ItemName { get; set; }

        [BindProperty]
        public string MainGroup { get; set; }

        [BindProperty]
        public string ScreenName { get; set; }


        /// <summary>
        /// Numeric report id bound from the form; the JSON handler reads the report choice from its
        /// own body instead.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }

        [BindProperty]
        public string SubGroup { get; set; }

        [BindProperty]
        public string StockItemCategory { get; set; }

        [BindProperty]
        public string ItemNameAutoComplete { get; set; }

        [BindProperty]
        public int hdnDepartment { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public string TagBox { get; set; }

        [BindProperty]
        public string TextTranscationNo { get; set; }

        [BindProperty]
        public string TranscationNo { get; set; }

        [BindProperty]
        public string Tag { get; set; }

        [BindProperty]
        public string ItemMainCategory { get; set; }

        [BindProperty]
        public string Detail { get; set; }


        [BindProperty]
        public string SubLocation { get; set; }

        [BindProperty]
        public string reportDetailData { get; set; }

        [BindProperty]
        public string ItemNameLike { get; set; }



        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStockItemCategory { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }


        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSubGroup { get; set; }

        
        [BindProperty]
        public List<SelectListItem> ddlItemMainCategory { get; set; }

        [BindProperty]
        public string NameLike { get; set; }

        [BindProperty]
        public string CodeLike { get; set; }







        [BindProperty]
        public List<SelectListItem> ddlTagBox { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlMainType { get; set; }

        /// <summary>
        /// Unlike ToDate it has no BindProperty, so only OnGet sets it; the display format renders
        /// day/month/year.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        public string Rolename
        {
            get; set;
        }

        /// <summary>
        /// Each read returns a fresh clConn built from strConnectionString, so two reads in one
        /// statement use two separate objects.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Built per read with both the connection options and Configuration, so it needs the
        /// constructor to have finished first.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// New SecurityDB per read; OnPostProcessRequest uses it once per returned row.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        private ExaminationService ExaminationServiceClient
        {
            get { return new ExaminationService(strConnectionString); }
        }

        public StockTransferRequestDB stockTransferRequestDB
        {
            get { return new StockTransferRequestDB(strConnectionString); }
        }

        public ExaminationDB DataAccessObjectExam
        {
            get { return new ExaminationDB(strConnectionString, _AppSetting); }
        }




        readonly StringBuilder builder1 = new StringBuilder();
        readonly StringBuilder builder2 = new StringBuilder();
        /// <summary>
        /// The base class gets the injected options, while this class keeps options resolved from
        /// configuration; any exception is logged and leaves the fields unset.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // Must follow the connection string assignment, because the title lookup is given
                // strConnectionString.
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }

       

        /// <summary>
        /// Builds a fresh StaticDataHelper on each call and returns its view mode items.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticData = new StaticDataHelper();
            return staticData.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Runs [sSecurity].[pReportGet] for a user and report group and returns the rows as list
        /// items; on any exception it logs and returns an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            var listReport = new List<SelectListItem>();
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            try
            {
                // Maps the procedure's ReportId column onto Value and ReportTitle onto Text, so
                // each report row becomes a dropdown option.
                keyValuePairs.Add("ReportId", "Value");
                keyValuePairs.Add("ReportTitle", "Text");
                clConnObj.customMapper<SelectListItem>(keyValuePairs);

                listReport = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", System.Data.CommandType.StoredProcedure,

            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
             clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString()))).ToList();



            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }



            return listReport;
        }

        /// <summary>
        /// Has no try/catch, so a failed query propagates to the caller; OnGet's catch then logs
        /// it.
        /// </summary>
        public async Task<List<SelectListItem>> LoadTagBoxData()
        {

            // The query comes from the shared SQLs holder; it receives IsObsolete as false plus
            // the session user's organisation and location.
            string strSQL = SQLs.GetsLTagBoxQuery;

            IEnumerable<SelectListItem> records = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,

                                                                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                                                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()));



            return records.ToList();



        }


        /// <summary>
        /// Fills the lists in sequence; if one step throws, the later lists stay null. For example,
        /// a failure loading sub groups leaves the item category, filter and tag box lists unset.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;
                // Report group 15 selects which reports the user sees in the report dropdown.
                ddlReport = await GetReportDropDownData(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 15);
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlSubGroup = await StockSubGroupDropDowns();
                ddlStockItemCategory = await StockMainItemCategoryDropDowns();
                ddlFilter = await FilterDropDowns();
                ddlTagBox = await LoadTagBoxData();

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Reads criteria from a dynamic JSON body, so a missing member or a wrong type fails at
        /// runtime and ends in the catch below.
        /// </summary>
        public async Task<JsonResult> OnPostProcessRequest([FromBody] dynamic fromdata)
        {
            // The period bounds and times default to the current moment, so an empty date or time
            // leaves that part at now.
            var PeriodFrom = DateTime.Now;
            var PeriodFromTime = DateTime.Now;
            var PeriodTo = DateTime.Now;
            var PeriodToTime = DateTime.Now;
            int year;
            int Month;
            int Day;
            List<vmReport> records = new List<vmReport>();
            string xmlTagBox = "";
            try
            {
                // ItemsObj is serialized to JSON text; that text, not XML, is what goes into the
                // @rXmlDoc parameter.
                string xmlItems = JsonSerializer.Serialize(fromdata.ItemsObj);


                // An empty FromDate falls back to FromDate1 without checking whether FromDate1 has
                // a value.
                if (fromdata.FromDate == "")
                {
                    fromdata.FromDate = fromdata.FromDate1;
                }
                if (!String.IsNullOrEmpty(fromdata.FromDate))

                {
                    // A value holding 0001-01-01, the date of DateTime.MinValue, is treated as
                    // unset and replaced by today.
                    if (!fromdata.FromDate.Contains("0001-01-01"))
                        PeriodFrom = Convert.ToDateTime(fromdata.FromDate);
                    else
                        PeriodFrom = Convert.ToDateTime(DateTime.Today);
                }
                if (fromdata.Time != "")
                    PeriodFromTime = Convert.ToDateTime(fromdata.Time);
                // ToDate only falls back to ToDate1 when ToDate1 is non-empty, which differs from
                // the FromDate rule.
                if (fromdata.ToDate == "" && fromdata.ToDate1 != "")
                {
                    fromdata.ToDate = fromdata.ToDate1;
                }

                if (!String.IsNullOrEmpty(fromdata.ToDate))
                {
                    if (!fromdata.ToDate.Contains("0001-01-01"))
                        PeriodTo = Convert.ToDateTime(fromdata.ToDate);
                    else
                        PeriodTo = Convert.ToDateTime(DateTime.Today);
                }


                // Time1 supplies the time of day for the end of the period, just as Time does for
                // the start.
                if (fromdata.Time1 != "")
                    PeriodToTime = Convert.ToDateTime(fromdata.Time1);


                // The array holds exactly nineteen entries; index order follows the list below,
                // and all indexes from 0 to 18 are filled.
                SqlParameter[] @params = new SqlParameter[19];
                @params[0] = clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, 4, SecuritySession.UserProfile.EmployeeId.ToString());
                @params[1] = clConnObj.GetSqlParam("@rFilter", SqlDbType.Int, 4, fromdata.Filter);
                @params[2] = clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, 4, fromdata.MainGroup.ToString());
                // The date part of PeriodFrom and the time part of PeriodFromTime are joined as
                // current-culture short strings. A start date with a 14:30 time becomes that short
                // date, a space, then 2:30 PM under en-US, and clConn then parses the result as
                // DateTime.
                @params[3] = clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, PeriodFrom.ToShortDateString() + ' ' + PeriodFromTime.ToShortTimeString());
                @params[4] = clConnObj.GetSqlParam("@rItemCode", SqlDbType.NVarChar, 200, fromdata.ItemCode);
                @params[5] = clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, 200, fromdata.ItemName);
                @params[6] = clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, PeriodTo.ToShortDateString() + ' ' + PeriodToTime.ToShortTimeString());
                @params[7] = clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, 4, fromdata.SubGroup.ToString());
                @params[8] = clConnObj.GetSqlParam("@rReportType", SqlDbType.NVarChar, 200, fromdata.Report);
                @params[9] = clConnObj.GetSqlParam("@rViewMode", SqlDbType.NVarChar, 200, fromdata.Viewmode);
                // The stock item category selection is sent as the location id parameter.
                @params[10] = clConnObj.GetSqlParam("@rStockItemLocationId", SqlDbType.NVarChar, 200, fromdata.StockItemCategory);
                // The ItemType member of the body supplies the item main category.
                @params[11] = clConnObj.GetSqlParam("@rItemMainCategory", SqlDbType.NVarChar, 200, fromdata.ItemType);
                @params[12] = clConnObj.GetSqlParam("@rDetail", SqlDbType.VarChar, 200, fromdata.Detail);
                @params[13] = clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, 200, fromdata.EmployeeCode);
                @params[14] = clConnObj.GetSqlParam("@rTranscationNo", SqlDbType.VarChar, 200, fromdata.TranscationNo);
                @params[15] = clConnObj.GetSqlParam("@rTextTranscationNo", SqlDbType.VarChar, 200, fromdata.TextTranscationNo);
                @params[16] = clConnObj.GetSqlParam("@rDepartment", SqlDbType.Int, 4, fromdata.Department);
                // A null ItemsObj sends an empty string; otherwise the serialized JSON from above
                // is sent.
                @params[17] = clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.Xml, -1, fromdata.ItemsObj == null ? "" : xmlItems);
                @params[18] = clConnObj.GetSqlParam("@rTagBox", SqlDbType.Xml, -1, fromdata.TagBox == null ? "" : xmlTagBox);

                // The report procedure returns rows that map onto vmReport; the list is replaced
                // only if the call succeeds.
                records = (await clConnObj.ExecuteSQLAsync<vmReport>("[rBilling].[pReportCriteriaGet]", CommandType.StoredProcedure, @params)).ToList();


                // Every row gets the same print metadata, but the server time and organisation
                // details are fetched again for each row, costing two awaited calls per row.
                for (int i = 0; i < records.Count; i++)
                {
                    records[i].PrintedTime = await this.GetServerDateTimeFormate(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.DateFormat, 1);
                    records[i].PeriodFrom = PeriodFrom.ToString("dd/MM/yyyy");
                    records[i].PrintedBy = Rolename;
                    records[i].PeriodTo = PeriodTo.ToString("dd/MM/yyyy");
                    // The organisation details call gets today twice, plus the raw ToDate and
                    // FromDate strings after their fallbacks; the session logging message is
                    // appended to its result.
                    records[i].OrgDetailsXML = await SecurityServiceClient.GetOrganizationDetailsXML(DateTime.Today, DateTime.Today, fromdata.ToDate, fromdata.FromDate, SecuritySession.UserProfile.LocationId, records[i].PrintedTime, SecuritySession.UserProfile.OrgId) + SecuritySession.UserLoggingMessage;

                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            // On an exception this returns whatever the list held by then: empty if the query
            // failed, or rows only partly stamped if the loop failed.
            return new JsonResult(records);
        }

    }

}
