/*
 * Page model for a biomedical waste dashboard. A form post loads waste records for the store
 * location and organisation in the user's session profile, filtered by vendor and an optional date
 * range. OnGetProcessRequest builds a report request instead: GetReportDetail looks up the report
 * layout in the database, chooses a stored procedure and dataset type for it, and attaches
 * parameters from GetParameters. GetParameters calls stringbuilder for the filter captions. The
 * finished ReportDetail goes to CommonFunction, and its response is returned as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Quartz.Impl.Triggers;
using Serilog;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Support.Other.BioMedicalWasteDashboard
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options. Every helper property below builds its object from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Dates are shown and edited in day/month/year order; a null value means no lower bound is
        /// sent in the post.
        /// </summary>
        [BindProperty, DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}"), DataType(DataType.DateTime)]
        public DateTime? FromDate { get; set; }
        [BindProperty, DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}"), DataType(DataType.DateTime)]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int Vendor { get; set; }
        [BindProperty]
        public string ViewMode { get; set; } 
        [BindProperty]
        public List<SelectListItem> ddlVendor { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste> BioMedicalWasteDataList { get; set; }
        /// <summary>
        /// Each read creates a new clConn, so two reads in one statement use two separate
        /// instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// A new data-access object is created on every access; no instance is kept between calls.
        /// </summary>
        private BioMedicalWasteDB BioMedicalWasteServiceClient
        {
            get
            {
                return new BioMedicalWasteDB(strConnectionString);
            }
        }
        /// <summary>
        /// Reads this.Configuration, so it only works once the constructor has assigned that field.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, this.Configuration);
            }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must come first: the screen title lookup on the next line uses this connection
            // string.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.BioMedicalWaste, strConnectionString);
            Configuration = configuration;
            // Only AllowCreate is set here, from the Create permission for this task.
            GetPermission();
        }
        private void GetPermission()
        {

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Support.BioMedicalWaste, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create);
        }

        public async Task OnGet()
        {
            
        }
        /// <summary>
        /// Runs the query and redisplays the page; an error is logged and the page is still
        /// returned with whatever list was loaded.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {

                await GetBioMedicalWaste();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        private List<SelectListItem>? LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }
        
        /// <summary>
        /// Copies the bound form values into a filter object and replaces BioMedicalWasteDataList
        /// with the service result. Errors are logged and not rethrown, so the list keeps its
        /// previous value.
        /// </summary>
        private async Task GetBioMedicalWaste()
        {
            try
            {
                LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste objBioMedicalWaste = new LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste();
                // Both branches end with AgencyId equal to Vendor; 0 is passed through as the "no
                // vendor" value.
                if (Vendor == 0)
                {
                    objBioMedicalWaste.AgencyId = 0;
                }
                else
                {
                    objBioMedicalWaste.AgencyId = Vendor;
                    
                }
                // Null dates are not set on the filter object, so it keeps its own default for
                // that field.
                if (FromDate != null)
                {
                    objBioMedicalWaste.FromDate = Convert.ToDateTime(FromDate);
                }
                if(ToDate != null)
                {
                    objBioMedicalWaste.ToDate = Convert.ToDateTime(ToDate);
                }
                BioMedicalWasteDataList = await BioMedicalWasteServiceClient.GetBioMedicalWaste(SecuritySession.UserProfile.StoreLocationId,SecuritySession.UserProfile.OrgId, objBioMedicalWaste);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Razor handler reached by a GET with handler=ProcessRequest. Its string and int arguments
        /// come from the query string and hide the bound properties of the same names. ViewMode is
        /// set after GetReportDetail has filled the object. The caller's ReportId is passed on to
        /// CommonFunction.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportId,int Vendor, string ViewMode)
        {
            ReportDetail ReportDetailData = new ReportDetail();
            await GetReportDetail(ReportDetailData,FromDate,ToDate,Vendor);
            ReportDetailData.ViewMode = ViewMode;
            var strResponse = await commonFunction.GetReportDetail(ReportDetailData, ReportId);
            return new JsonResult(strResponse);
        }
        /// <summary>
        /// Fills reportDetailData in place. Any failure is logged and rethrown, so it leaves
        /// OnGetProcessRequest as an unhandled error rather than as JSON.
        /// </summary>
        private async Task GetReportDetail(ReportDetail reportDetailData, string FromDate,string ToDate,int Vendor)
        {
            try
            {

                // The dashboard's own report id is the key for looking up which format group is
                // configured for it.
                var id = (short)ReportId.BioMedicalWasteDashboard;
                var query = SqlHelper.SELECTQUERYReportId;
                DataSet dataSet = await clConnObj.getDataSetAsync(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 4, id.ToString()));
                // Reads the first row only. If there is no row or the value is not a short, the
                // exception is logged below and passed on to the caller.
                short reportFormatGroupId = short.Parse(dataSet.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
                ReportFormatGroupMaster reportFormatGroupM = new ReportFormatGroupMaster();
                reportFormatGroupM.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
                reportFormatGroupM.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
                // A group id of 0 or less falls back to the default report for both the group and
                // the report id. For example, if the lookup returns 0, Id becomes DefaultReport
                // and the pRptBioMedicalWasteGet branch is taken below.
                reportFormatGroupM.ReportFormatGroupId = reportFormatGroupId > 0 ? reportFormatGroupId : Convert.ToInt16(ReportId.DefaultReport);
                // With a positive group id, the final report id comes from CommonFunction. It uses
                // the user's location, store location and that group id.
                reportDetailData.Id = reportFormatGroupId > 0 ? await commonFunction.GetReportId(reportFormatGroupM) : Convert.ToInt16(ReportId.DefaultReport);
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.PDFReport;
                reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;


                var p1proc = new ReportSProc();

                // Dashboard and summary reports use the dashboard procedure and dataset. The
                // default, NTA and PDP reports all share the detail procedure and dataset. For any
                // other id, the entry is still added with its name, table name and dataset type
                // left unset.
                if (reportDetailData.Id == Convert.ToInt16(ReportId.BioMedicalWasteDashboard) || reportDetailData.Id == Convert.ToInt16(ReportId.BioMedicalWasteDashboardSummary))
                {
                    p1proc.Name = "[sSupport].[pBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWaste";
                    p1proc.TableName = "pBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWaste);
                }
                else if(reportDetailData.Id == Convert.ToInt16(ReportId.DefaultReport))
                {
                    p1proc.Name = "[sSupport].[pRptBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWasteDetails";
                    p1proc.TableName = "pRptBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWasteDetails);
                }

                else if(reportDetailData.Id == Convert.ToInt16(ReportId.BioMedicalWasteDashboardNTA))
                {
                    p1proc.Name = "[sSupport].[pRptBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWasteDetails";
                    p1proc.TableName = "pRptBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWasteDetails);
                }
                else if(reportDetailData.Id == Convert.ToInt16(ReportId.BioMedicalWasteDashboardPDP))
                {
                    p1proc.Name = "[sSupport].[pRptBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWasteDetails";
                    p1proc.TableName = "pRptBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWasteDetails);
                }
                // Every branch gets the same parameter list, built from the raw query-string
                // values.
                p1proc.Parameters = this.GetParameters(FromDate,ToDate,Vendor);
                reportDetailData.SProc.Add(p1proc);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds parameters in a fixed order: id, agency, store location, organisation, both
        /// dates, then the two caption strings. A vendor of 0 or less is sent as 0.
        /// </summary>
        private List<ReportParameter> GetParameters(string FromDate, string ToDate, int Vendor)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();

            ReportParameter p1 = null;

            p1 = new ReportParameter();
            p1.Name = "@rId";
            p1.Value = "0";
            p1.Type = DbType.String;
            reportParameters.Add(p1);

            p1 = new ReportParameter();
            p1.Name = "@rAgencyId";
            if(Vendor > 0)
            {
                p1.Value = Vendor;
            }
            else
            {
                p1.Value = 0;
            }
            p1.Type = DbType.Int32;
            reportParameters.Add(p1);

            p1 = new ReportParameter();
            p1.Name = "@rStoreLocationId";
            p1.Value = SecuritySession.UserProfile.StoreLocationId;
            p1.Type = DbType.Int32;
            reportParameters.Add(p1);

            p1 = new ReportParameter();
            p1.Name = "@rOrgId";
            p1.Value = SecuritySession.UserProfile.OrgId;
            p1.Type = DbType.Int32;
            reportParameters.Add(p1);

            p1 = new ReportParameter();
            p1.Name = "@rFromDate";
            // A null date is replaced by 1 January 1900 as a placeholder. Any other string is
            // parsed with Convert.ToDateTime under the current culture, and an empty string throws
            // a FormatException.
            p1.Value = FromDate == null? Convert.ToDateTime("1900/01/01") : Convert.ToDateTime(FromDate);
            p1.Type = DbType.Date;
            reportParameters.Add(p1);

            p1 = new ReportParameter();
            p1.Name = "@rToDate";
            p1.Value = ToDate == null ? Convert.ToDateTime("1900/01/01") : Convert.ToDateTime(ToDate);
            p1.Type = DbType.Date;
            reportParameters.Add(p1);

            StringBuilder builder1, builder2;
            // Produces HTML caption text for the filters in use, split across the two builder
            // parameters.
            stringbuilder(Vendor, FromDate, ToDate, out builder1, out builder2);

            p1 = new ReportParameter();
            p1.Name = "@rBuilder1";
            p1.Value = builder1.ToString();
            p1.Type = DbType.String                  ;
            reportParameters.Add(p1);

            p1 = new ReportParameter();
            p1.Name = "@rBuilder2";
            p1.Value = builder2.ToString();
            p1.Type = DbType.String;
            reportParameters.Add(p1);

            return reportParameters;
        }

        /// <summary>
        /// Spreads the filters in use over two columns in turn. The counter grows only for a filter
        /// that is present: an odd count writes to builder1 and an even count writes to builder2.
        /// With vendor and both dates set, Vendor goes to builder1, From Date to builder2 and To
        /// Date to builder1. With no vendor, From Date goes to builder1 and To Date to builder2.
        /// </summary>
        private void stringbuilder(int Vendor, string FromDate, string ToDate, out StringBuilder builder1, out StringBuilder builder2)
        {
            builder1 = new StringBuilder();
            builder2 = new StringBuilder();

            int count = 0;
            if(Vendor > 0)
            {
                count++;
                if(count % 2 != 0)
                {
                    // The caption shows the numeric vendor id, not a name.
                    builder1.Append("<b>Vendor : </b>" + Vendor.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Vendor : </b>" + Vendor.ToString() + "<br>");
                }
            }
            // Unlike GetParameters, this treats an empty string the same as null and skips the
            // caption.
            if (!string.IsNullOrEmpty(FromDate))
            {
                count++;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + FromDate + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + FromDate + "<br>");
                }
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                count++;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + ToDate + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + ToDate + "<br>");
                }
            }
        }
    }
}
