/*
 * Page model for a doctor schedule report criteria screen. OnGet fills three lists: the report
 * list for the current user, the view-mode list and the doctor list for the user's store location.
 * GetReportDetail turns a chosen report id into a stored procedure, result table name and dataset
 * type. GetParameters builds that procedure's arguments from the bound Doctor, the session
 * organisation and optional date strings. The constructor sets up the connection string, screen
 * title, department groups and navigation id, and logs any exception instead of throwing it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Resources.Resourcefiles;
using Microsoft.Extensions.Localization;
using LordeFen.Core;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using LordeFen.Portal;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using static LordeFen.Web.Pages.Pages.FrontOffice.ConsultantWorkBench.ReportCriteria.DoctorScheduleReportCriteria.IndexModel;


namespace LordeFen.Web.Pages.Pages.FrontOffice.ConsultantWorkBench.ReportCriteria.DoctorScheduleReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options. Every helper property below reads it, so it must be set before any of
        /// them is touched.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private IOptions<AppSettings> _AppSetting;
        public string ScreenName { get; set; }

        /// <summary>
        /// Nullable, so an empty date field binds as null rather than failing binding. Displayed
        /// and edited as day/month/year.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public string Report { get; set; }

        [BindProperty]
        public String ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDoctor { get; set; }

        [BindProperty]
        public int Doctor { get; set; }
        /// <summary>
        /// Private setter, so the value comes only from the query string read in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ClinicalResource> _localizer { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each access builds a new clConn from the current connection string.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB SecurityServiceClient => new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString);

        private ExaminationService ExaminationServiceClient => new ExaminationService(strConnectionString);
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB DataAccessObjectExam => new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, _AppSetting);

        /// <summary>
        /// The enum values are the report ids that GetReportDetail compares against the selected
        /// report.
        /// </summary>
        private static class DoctorSchedule
        {
            public enum Report
            {
                ActivitySetup = 10068,
                AbsentSetup = 10069,
            }
        }

        /// <summary>
        /// Order matters here. The connection string is resolved first because SetScreenTitle and
        /// commonFunction use it, and Configuration is assigned before commonFunction reads it at
        /// the drop-down call. An exception at any step skips all later assignments, leaving those
        /// members unset.
        /// </summary>
        public IndexModel(IStringLocalizer<ClinicalResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(FrontOfficeScreenId.ConsultantWorkBench.DoctorSchedule, strConnectionString);
                this.Configuration = configuration;
                // .Result blocks the constructor until the asynchronous load completes.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // A missing hdnNavId query value is a null string, which Convert.ToInt32 turns
                // into 0. A non-numeric value throws and is caught below.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper objStaticDataHelper = new StaticDataHelper();
            return objStaticDataHelper.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Fills the caller's ReportDetail in place. For example, Report 10069 selects
        /// [sCwb].[pRptDoctorAbsent] with the AbsentSetup dataset. An id matching neither enum
        /// value leaves Id, SProc and DataSetType untouched, but the trailing type, orientation and
        /// session fields are still set.
        /// </summary>
        private void GetReportDetail(int Report, String ViewMode, String FromDate, String ToDate, ReportDetail reportDetailData)
        {
            if (Report == (int)DoctorSchedule.Report.ActivitySetup)
            {
                reportDetailData.Id = 10068;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc SProc = new ReportSProc();
                SProc.Name = "[sCwb].[pRptDoctorActivity]";
                SProc.TableName = "pRptDoctorActivity";
                SProc.Parameters = GetParameters(Report, ViewMode, FromDate, ToDate, reportDetailData);
                reportDetailData.SProc.Add(SProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.ReportDatasets.FrontOffice.ConsultantWorkBench.ActivitySetup);
            }
            else if (Report == (int)DoctorSchedule.Report.AbsentSetup)
            {
                reportDetailData.Id = 10069;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc SProc = new ReportSProc();
                SProc.Name = "[sCwb].[pRptDoctorAbsent]";
                SProc.TableName = "pRptDoctorAbsent";
                SProc.Parameters = GetParameters(Report, ViewMode, FromDate, ToDate, reportDetailData);
                reportDetailData.SProc.Add(SProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.ReportDatasets.FrontOffice.ConsultantWorkBench.AbsentSetup);
            }

            // default(...) gives each enum its zero value.
            reportDetailData.ReportType = default(ReportType);
            reportDetailData.ReportOrientation = default(ReportOrientation);
            // The printer, organisation and store location come from the signed-in user's session
            // profile, not from the form.
            reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            reportDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
        }

        /// <summary>
        /// Builds parameters in a fixed order: doctor, organisation, then the optional from and to
        /// dates. Date parameters are appended only when their string is non-null, so a report run
        /// without dates gets just the first two.
        /// </summary>
        public List<ReportParameter> GetParameters(int Report, String ViewMode, String FromDate, String ToDate, ReportDetail reportDetailData)
        {
            List<ReportParameter> RParameters = new List<ReportParameter>();
            ReportParameter RParameter = null;

            RParameter = new ReportParameter();
            RParameter.Name = "@rDoctorId";
            // A negative Doctor leaves Value at the ReportParameter default while the parameter is
            // still added.
            if (this.Doctor >= 0) { RParameter.Value = this.Doctor; }
            RParameter.Type = System.Data.DbType.String;
            RParameters.Add(RParameter);

            RParameter = new ReportParameter();
            RParameter.Name = "@rOrgId";
            RParameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            RParameter.Type = System.Data.DbType.String;
            RParameters.Add(RParameter);

            if (FromDate != null)
            {
                RParameter = new ReportParameter();
                RParameter.Name = "@rFromDate";
                // The string is parsed with Convert.ToDateTime, which uses the current culture,
                // and passed on as year/month/day text even though Type is DateTime. An
                // unparseable string throws here.
                RParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                RParameter.Type = System.Data.DbType.DateTime;
                RParameters.Add(RParameter);
            }

            if (ToDate != null)
            {
                RParameter = new ReportParameter();
                RParameter.Name = "@rToDate";
                RParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                RParameter.Type = System.Data.DbType.DateTime;
                RParameters.Add(RParameter);
            }
            return RParameters;
        }

        /// <summary>
        /// Maps the procedure's ReportId and ReportTitle columns onto SelectListItem Value and
        /// Text. Any error is logged and an empty list is returned, so the page still renders.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            System.Collections.Generic.Dictionary<string, string> keyValuePairs = new System.Collections.Generic.Dictionary<string, string>();
            try
            {

                keyValuePairs.Add("ReportId", "Value");
                keyValuePairs.Add("ReportTitle", "Text");
                clConnObj.customMapper<SelectListItem>(keyValuePairs);
                // Both ids are passed as strings to GetSqlParam, which is declared with
                // SqlDbType.Int.
                selectListItems = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", System.Data.CommandType.StoredProcedure,
                new SqlParameter[]
                 {
                            clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, UserId .ToString()),
                            clConnObj.GetSqlParam("@rReportGroupId",System.Data.SqlDbType.Int,ReportGroupId.ToString())
                 })).ToList();
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return selectListItems;
        }


        /// <summary>
        /// Loads all three drop-downs for the first render, asking for reports in group 13 for the
        /// current user.
        /// </summary>
        public async Task OnGet()
        {
            ddlReport = await GetReportDropDownData(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 13);
            ddlReportViewMode = LoadReportViewModeDropDownList();
            ddlDoctor = await LoadDoctorDropDown();
        }

        /// <summary>
        /// Runs the text query Queries.Availableconsultants with the session store location as a
        /// size-4 Int parameter. Unlike the report list, this call has no try/catch, so a database
        /// error propagates out of OnGet.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDoctorDropDown()
        {
            string selectquery = Queries.Availableconsultants;
            var intailresult = await clConnObj.ExecuteSQLAsync<SelectListItem>(selectquery, System.Data.CommandType.Text,
                                        new SqlParameter[] { clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int, 4,SecuritySession.UserProfile.StoreLocationId.ToString()) }
                               );
            return intailresult.ToList();
        }
    }
}
