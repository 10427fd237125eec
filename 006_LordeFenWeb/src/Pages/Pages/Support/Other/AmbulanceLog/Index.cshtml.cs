/*
 * Loads ambulance log entries for one ambulance (or ambulance id 0) and a date range, limited to
 * the signed-in user's organisation and store location. It also builds a report request for the
 * same filter. The constructor resolves the connection string, screen title, create/edit/delete
 * permissions and the hdnNavId query value. OnGet defaults both dates to today, while OnPost
 * reuses the bound filter values; both fill the ambulance dropdown and call
 * GetAvailableAmbulanceDetails. OnGetProcessRequest is a separate handler taking the filter as
 * strings. It fills a ReportDetail through GetReportDetail, GetParameters and stringbuilder, then
 * returns CommonFunction's result as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Starts null and is replaced in the constructor by getconnectionstring; the three helper
        /// properties below read it whenever they are accessed.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString = null;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        
        [BindProperty]
        public int Ambulance { get; set; }
        
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem> ddlAmbulance { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersList { get; set; }

        /// <summary>
        /// Expression-bodied, so each access builds a new instance from the current
        /// strConnectionString and Configuration values rather than caching one.
        /// </summary>
        private AmbulanceLogCommon ambulanceLogCommon => new AmbulanceLogCommon(strConnectionString, Configuration);
        private AmbulanceLogDB ambulanceLogDB => new AmbulanceLogDB(strConnectionString);
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString,
            Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor,
             IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any setup exception is only logged, so the page still constructs with whatever was
            // set before the failure; for example, the Allow flags stay false if the permission
            // lookup throws.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.AmbulanceLog, strConnectionString);
                // The deconstruction creates locals that shadow the properties of the same names,
                // which is why the assignments below use this. to copy them across.
                var (AllowCreate, AllowEdit, AllowDelete) = ambulanceLogCommon.GetPermission(TaskId.Support.AmbulanceLog);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.AllowCreate = AllowCreate; ;
                this.AllowEdit = AllowEdit;
                this.AllowDelete = AllowDelete;
                // Assigned after the permission lookup above, so the AmbulanceLogCommon created
                // for that lookup received Configuration before it was set.
                Configuration = configuration;
            }
            catch (Exception ee)
            {
                Serilog.Log.Error(ee, ee.Message);
            }
        }

        public async Task OnGet()
        {
            // Both dates default to today's date at midnight, so the first load queries a single
            // day.
            FromDate = DateTime.Now.Date;
            ToDate =DateTime.Now.Date;
            // Result blocks until the dropdown task finishes instead of awaiting it.
            ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;
            await GetAvailableAmbulanceDetails();
        }

        public async Task OnPost()
        {
            // The bound Ambulance, FromDate and ToDate posted by the form drive this query; the
            // dropdown list is rebuilt on every post.
            await GetAvailableAmbulanceDetails();
            ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;
        }
       
        private async Task GetAvailableAmbulanceDetails()
        {
            
            LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceMaster = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
            // Both branches end with AmbulanceId equal to Ambulance, so a value of 0 reaches the
            // query unchanged.
            if (Ambulance == 0)
            {
                ambulanceMaster.AmbulanceId = 0;
            }
            else
            {
                ambulanceMaster.AmbulanceId = Ambulance;
            }
            // A missing date falls back to 1 January 1900, parsed from text with the current
            // culture; that date reads the same whether the culture is day-first or month-first.
            DateTime FromDates = FromDate.HasValue ? FromDate.GetValueOrDefault() : Convert.ToDateTime("01/01/1900");
            DateTime ToDates = ToDate.HasValue? ToDate.GetValueOrDefault() : Convert.ToDateTime("01/01/1900");
            ambulanceMaster.FromDate = FromDates;
            ambulanceMaster.ToDate = ToDates;
            // The organisation and store location come from the session profile, not from the
            // request.
            ambulanceMaster.OrgId = SecuritySession.UserProfile.OrgId;
            ambulanceMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            ambulanceMastersList = await ambulanceLogDB.GetAmbulanceLogList(ambulanceMaster);
        }

        /// <summary>
        /// The dates arrive as raw strings: they are parsed for the procedure parameters and also
        /// copied verbatim into the header text. ViewMode is not read, because the configuration
        /// setting below decides it.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate,string ToDate, int Ambulance,int ReportId, string ViewMode)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, FromDate,ToDate, Ambulance);
            // The setting text goes through Convert.ToBoolean, so a value that is not a boolean
            // string throws here.
            var IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));

            if (IsShowReportInPDF)
            {
                reportDetailData.ViewMode = "PDF";
            }
            else
            {
                reportDetailData.ViewMode = "Screen";
            }

            string url;
            // Whatever string CommonFunction returns is sent to the client unchanged as the JSON
            // body.
            string htmlString = await commonFunction.GetReportDetail(reportDetailData,ReportId);
            url = htmlString;
            return new JsonResult(url);

        }

        private void GetReportDetail(ReportDetail reportDetailData,string FromDate,string ToDate, int Ambulance)
        {
            // A failure here is logged and swallowed, and the caller continues with a partly
            // filled reportDetailData.
            try {
                reportDetailData.Id = 1191;

                // ReportType is always PDF, even when ViewMode is set to Screen.
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Landscape;

                //For Printed by
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                //Parameter Details
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();
                // The parameter names built in GetParameters must match this procedure's
                // parameters; TableName and DataSetName label its result for the typed dataset
                // below.
                reportSProc.Name = "[sSupport].[pAmbulanceLogGet]";
                reportDetailData.DataSetName = "AmbulanceLog";
                reportSProc.TableName = "pAmbulanceLogGet";
                reportSProc.Parameters = GetParameters(FromDate,ToDate, Ambulance);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Support.Other.Ambulancelog);
            }
            catch(Exception ee) {
                Serilog.Log.Error(ee, ee.Message);
            }
        }

        private List<ReportParameter> GetParameters(string FromDate, string ToDate, int Ambulance)
        {
            // One parameter list is built in a fixed order: id, ambulance, store location,
            // organisation, from date, to date, and two header strings.
            List<ReportParameter> rptParam = new List<ReportParameter>();
            ReportParameter reportParam = null;

            reportParam = new ReportParameter();
            reportParam.Name = "@rId";
            // Always sent as the string "0".
            reportParam.Value = "0";
            reportParam.Type = DbType.String;
            rptParam.Add(reportParam);


            reportParam = new ReportParameter();
            reportParam.Name = "@rAmbulanceId";
            // Any value of 0 or less is sent as 0; for example, -3 becomes 0.
            if(Ambulance > 0)
            {
                reportParam.Value = Ambulance;
            }
            else
            {
                reportParam.Value = 0;
            }
          
            reportParam.Type = DbType.Int32;
            rptParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rStoreLocationId";
            reportParam.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParam.Type = DbType.Int32;
            rptParam.Add(reportParam);


            reportParam = new ReportParameter();
            reportParam.Name = "@rOrgId";
            reportParam.Value = SecuritySession.UserProfile.OrgId;
            reportParam.Type = DbType.Int32;
            rptParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rFromDate";
            // Convert.ToDateTime parses with the current culture: a null string gives
            // DateTime.MinValue, while an empty or unparseable string throws. The date is then
            // sent as yyyy/MM/dd text even though the type is Date.
            reportParam.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
            reportParam.Type = DbType.Date;
            rptParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rToDate";
            reportParam.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
            reportParam.Type = DbType.Date;
            rptParam.Add(reportParam);

            // The two builders hold the filter description lines that the report prints;
            // stringbuilder fills them.
            StringBuilder builder1, builder2;
            stringbuilder(FromDate, ToDate, Ambulance, out builder1, out builder2);

            reportParam = new ReportParameter();
            reportParam.Name = "@rBuilder1";
            reportParam.Value = builder1.ToString();
            reportParam.Type = DbType.String;
            rptParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rBuilder2";
            reportParam.Value = builder2.ToString();
            reportParam.Type = DbType.String;
            rptParam.Add(reportParam);
            return rptParam;
        }

        /// <summary>
        /// Spreads up to three filter labels between two lines by a running count: odd counts go to
        /// builder1 and even counts to builder2. With Ambulance 5 and both dates, the ambulance
        /// label (1) and To Date (3) go to builder1, and From Date (2) goes to builder2. With
        /// Ambulance 0, From Date goes to builder1 and To Date to builder2.
        /// </summary>
        private void stringbuilder(string FromDate, string ToDate, int Ambulance, out StringBuilder builder1, out StringBuilder builder2)
        {
            int total = 0;
            builder1 = new StringBuilder();
            builder2 = new StringBuilder();
            if (Ambulance > 0)
            {
                total = total + 1;
                if ((total % 2) != 0)
                    builder1.Append("Ambulance :" + Ambulance.ToString() + " ");
                else
                    builder2.Append("Ambulance :" + Ambulance.ToString() + " ");
            }
            // The date strings are checked only for null or empty, and then printed exactly as the
            // client sent them.
            if (!string.IsNullOrEmpty(FromDate))
            {
                total = total + 1;
                if ((total % 2) != 0)
                    builder1.Append("From Date : " + FromDate + "");
                else
                    builder2.Append("From Date : " + FromDate + "");
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                total = total + 1;
                if ((total % 2) != 0)
                    builder1.Append("To Date : " + ToDate + "");
                else
                    builder2.Append("To Date : " + ToDate + "");
            }
        }
    }
}
