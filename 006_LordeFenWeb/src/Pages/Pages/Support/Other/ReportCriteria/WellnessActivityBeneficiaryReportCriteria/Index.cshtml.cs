/*
 * Backs a report criteria page for the wellness activity beneficiary report, with two outputs. A
 * GET handler turns the chosen date range and detail flag into a report request (one stored
 * procedure plus its parameters) and hands it to CommonFunction, which returns the result sent
 * back as JSON. A POST handler runs a second stored procedure directly and streams the rows back
 * as an .xls download. Both paths write an audit entry, and both read the store location and user
 * from SecuritySession.UserProfile, so a signed-in profile must exist.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Text;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Support.Other.ReportCriteria.WellnessActivityBeneficiaryReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        #region Properties
        /// <summary>
        /// Filled once in the constructor by SetScreenTitle for this screen's id, using the
        /// connection options read from configuration.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Bound on post and read by OnPostExport; shown and edited as dd/MM/yyyy.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public int TitleID { get; set; }

        /// <summary>
        /// Filled only by OnGet, so a POST that ends in Page() renders without reloading it.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public bool IsDetail { get; set; }

        /// <summary>
        /// Get-only and set last in the constructor; commonFunction passes it on, so it must be
        /// assigned before any handler uses that property.
        /// </summary>
        public IConfiguration Configuration { get; }
        #endregion

        #region Declaration
        string hi;
        string my;
        /// <summary>
        /// Taken from getconnectionstring(configuration), not from the injected options, which go
        /// only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read builds a new clConn, so every call in OnPostExport uses a fresh instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public ExportToExcelCommon ExportExcel
        {
            get { return new ExportToExcelCommon(strConnectionString); }
        }
        /// <summary>
        /// Shared by stringbuilder and GetParameters on the same instance: the first appends the
        /// filter text, the second reads it as a report parameter.
        /// </summary>
        private readonly StringBuilder builder1 = new StringBuilder();
        #endregion

        #region Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run before SetScreenTitle, which needs the connection options. Any
                // exception is only logged, so the model can still be built with ScreenName or
                // Configuration unset.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.Other.WellnessActivityBeneficiary, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region PageLoad
        public void OnGet()
        {
            // Both dates default to the current moment, including the time of day.
            ddlReportViewMode = LoadReportViewModeDropDownList();
            FromDate = DateTime.Now;
            ToDate = DateTime.Now;
        }
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper sdh = new StaticDataHelper();
            return sdh.FillReportViewModeDropDownList();
        }
        #endregion
        #region Ajax

        /// <summary>
        /// Razor Pages maps this to a GET with handler=ProcessRequest. Its arguments come from the
        /// query string and hide the bound properties of the same names. The report request is
        /// built, ViewMode added, and ReportId picks the report in CommonFunction.GetReportDetail;
        /// the audit entry is written only after that call returns.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportId, string ViewMode, string Title, bool isDetail)
        {

            ReportDetail reportDetailData = new ReportDetail();
            // GetReportDetail logs and swallows its own errors, so a partly filled request can
            // still be sent on.
            GetReportDetail(reportDetailData, FromDate, ToDate, Title, isDetail);
            reportDetailData.ViewMode = ViewMode;
            string Result = await commonFunction.GetReportDetail(reportDetailData, ReportId);
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.Other.WellnessActivityBeneficiary, "View Report", 0, "View Report");
            return new JsonResult(Result);
        }
        #endregion

        #region Custom Functions

        /// <summary>
        /// Fills in one stored procedure with its result table name, the typed dataset class, and
        /// PDF portrait output. Store location, organisation and printed-by user all come from the
        /// session profile.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string FromDate, string ToDate, string Title,bool isDetail)
        {
            try
            {
                reportDetailData.Id = 10222;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();
                reportDetailData.DataSetName = "WellnessActivityBeneficiary";
                sProc.Name = "[sSupport].[pRptWellnessBeneficiaryActivity]";
                sProc.TableName = "pRptWellnessBeneficiaryActivity";
                reportDetailData.DataSetType = typeof(Report.Datasets.Support.Other.WellnessActivityBeneficiary);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                sProc.Parameters = GetParameters(FromDate, ToDate,Title,isDetail);
                reportDetailData.SProc.Add(sProc);
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds the parameters in this order: store location, title, from date, to date, detail
        /// flag, filter text.
        /// </summary>
        private List<ReportParameter> GetParameters(string FromDate, string ToDate,string Title,bool isDetail)
        {
            List<ReportParameter> lstParameter = new List<ReportParameter>();
            ReportParameter reportParameter = null;

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = DbType.Int32;
            lstParameter.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rTitle";
            reportParameter.Value = "";
            reportParameter.Type = DbType.String;
            lstParameter.Add(reportParameter);

            // A given date is parsed with Convert.ToDateTime and sent as a "yyyy/MM/dd" string, so
            // any time of day is dropped. An empty date becomes the SQL datetime minimum, leaving
            // the range open at the start.
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rFromDate";
            if (!string.IsNullOrEmpty(FromDate))
            {
                reportParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
            }
            else
            {
                reportParameter.Value = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            }
            reportParameter.Type = DbType.DateTime;
            lstParameter.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rToDate";
            // An empty to date becomes DateTime.MaxValue, leaving the range open at the end. A
            // given date such as "2:30 PM" on some day keeps only its day, sent as "yyyy/MM/dd".
            if (!string.IsNullOrEmpty(ToDate))
            {
                reportParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
            }
            else
            {
                reportParameter.Value = DateTime.MaxValue;
            }
            reportParameter.Type = DbType.DateTime;
            lstParameter.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rIsDetail";
            reportParameter.Value = isDetail;
            reportParameter.Type = DbType.Boolean;
            lstParameter.Add(reportParameter);



            // Must run before builder1 is read two lines below, so the filter text is already in
            // it; the returned builder is the same object as builder1.
            StringBuilder sbFilter = stringbuilder(FromDate, ToDate);
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rBuilder1";
            reportParameter.Value = builder1.ToString();
            reportParameter.Type = DbType.String;
            lstParameter.Add(reportParameter);

            return lstParameter;
        }

        /// <summary>
        /// Appends a line for each date that is neither null nor equal to the current culture's
        /// text of DateTime.MinValue or MaxValue. The raw strings are used as passed, so with both
        /// dates given the text reads "From Date :&lt;from&gt;; To Date :&lt;to&gt;; ".
        /// </summary>
        private StringBuilder stringbuilder(string FromDate, string ToDate)
        {
            if ((null != FromDate) && (null != FromDate && FromDate != DateTime.MinValue.ToString()))
            { builder1.Append("From Date :" + FromDate + "; "); }
            if ((null != ToDate) && (null != ToDate && ToDate != DateTime.MaxValue.ToString()))
            { builder1.Append("To Date :" + ToDate + "; "); }

            return builder1;
        }
        #endregion


        #region SubmitData
        //Buttons
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                // Only the audit call is guarded. The parameter list below still reads
                // UserProfile, so a null profile throws there and the outer catch redirects with
                // an error.
                if (SecuritySession.UserProfile != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.Other.WellnessActivityBeneficiary, "Export", 0, "");
                }
                // Uses a different procedure from the on-screen report and sends no detail flag. A
                // null bound date turns into an empty string through Nullable.ToString(), which
                // selects the SQL datetime minimum or the MaxValue bound.
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pWellnessBeneficiaryActivityGet]",
                                    CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, string.IsNullOrEmpty((FromDate).ToString()) ? System.Data.SqlTypes.SqlDateTime.MinValue.Value.ToString("yyyy-MM-dd") : Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd")),
                                   clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, string.IsNullOrEmpty((ToDate).ToString()) ? DateTime.MaxValue.ToShortDateString() : Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd")),
                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,""));
                // Continues to the export when CheckDsIsNull returns true. Otherwise it redirects
                // back with "No Records Found".
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    byte[] byteData;
                    // Errors while turning the data into bytes are handled here. Errors from the
                    // query itself reach the outer catch, and both redirect with the same message.
                    try
                    {
                        byteData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        // A file is returned only when the bytes are non-null, non-empty and pass
                        // CheckNullString. Otherwise control falls through to Page().
                        if ((byteData != null) && (LordeFen.Core.Common.Common.CheckNullString(byteData) != "") && (byteData.Length > 0))
                        {
                            // The name uses a 12-hour clock (hh), so a download at 3 PM gets "03"
                            // in the hour slot, the same as one at 3 AM.
                            return File(byteData, "application/text", "WellnessActivityReport-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
                // Reached only when data came back but produced no usable bytes, which redisplays
                // the current page.
                return Page();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
        #endregion
    }
}
