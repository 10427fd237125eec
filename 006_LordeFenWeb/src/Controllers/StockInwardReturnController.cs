/*
 * Serves the stock inward return screen through POST actions that require a bearer token and a
 * version segment in the route. Each action reads the raw JSON body, passes it to
 * StockInwardReturnDB or StockIssueReturnDB, and wraps the outcome in a CommonDataOut: StatusCode
 * 1 means success, and 0 means no data or failure. Query results are serialised with
 * Newtonsoft.Json and passed through Common.EncryptAPIData_unicode before they are returned. The
 * save result and the report output are serialised but not encrypted. The connection string is
 * chosen once per controller instance from the organisation id, and every data-access helper is
 * built from it. ViewReport fills a ReportDetail through ProcessRequest and GetParameters, then
 * asks CommonFunction to render it.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data;
using StockInwardReturnReport = LordeFen.Report.Datasets.MaterialManagement.Procurement.StockInwardReturn;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{

    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockInwardReturnController : ControllerBase
    {
        /// <summary>
        /// Connection settings resolved in the constructor for the caller's organisation; every DB
        /// helper below is constructed from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        public StockInwardReturnController(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // A non-empty OrgId header is used only when there is no session profile; otherwise
            // the session profile's OrgId is used. A non-numeric header makes int.Parse throw
            // here, during construction, before any action's try block could turn it into a
            // CommonDataOut.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }

        }
        /// <summary>
        /// Expression-bodied properties: each access creates a new helper instance, so calls share
        /// nothing beyond the connection string and configuration.
        /// </summary>
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, _Configuration);
        private StockInwardReturnDB _stockInwardReturnDB => new StockInwardReturnDB(strConnectionString);
        public StockIssueReturnDB stockIssueReturnService => new StockIssueReturnDB(strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> InwardReturnNoChanged()
        {
            CommonDataOut objCommonDataOut;

            try
            {
                string json;
                StockInwardReturn stockInwardReturnBE;

                // The body is read by hand instead of through model binding, and the StreamReader
                // disposes the request stream when the block ends.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    stockInwardReturnBE = JsonConvert.DeserializeObject<StockInwardReturn>(json);
                }
                DataSet? ds = await _stockInwardReturnDB.GetStockInwardReturn(stockInwardReturnBE);
                // Common.CheckDsIsNull decides success. When it returns true, the whole DataSet is
                // serialised and encrypted; otherwise the client gets StatusCode 0 with no Data.
                if (Common.CheckDsIsNull(ds))
                {
                    objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

                }

            }
            catch (Exception ex)
            {
                // Any exception, including malformed JSON or a failed query, is logged and
                // replaced by a generic StatusCode 0 reply, so exception details are not sent back
                // to the client.
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return objCommonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> InwardNoChanged()
        {
            CommonDataOut objCommonDataOut;

            try
            {
                string json;
                Dictionary<string, string> jsonObject;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    // Deserialize the JSON object into a dictionary
                    jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                // Both keys must be present. A missing key throws KeyNotFoundException and a
                // non-numeric InwardId throws from Convert.ToInt64; both end in the generic error
                // reply.
                long InwardId = Convert.ToInt64(jsonObject["InwardId"]);
                string InwardNo = jsonObject["InwardNo"];

                // The store location comes from the session profile, not from the request body.
                var dsr = await _stockInwardReturnDB.GetStockInwardDataByNumber(InwardId, SecuritySession.UserProfile.StoreLocationId, InwardNo);
                // Success needs a non-null result with at least one item.
                if (dsr != null && dsr.Count > 0)
                {
                    objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsr)), StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveClicked()
        {
            CommonDataOut objCommonDataOut;

            try
            {
                string json;
                StockInwardReturn stockInwardReturnBE;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    stockInwardReturnBE = JsonConvert.DeserializeObject<StockInwardReturn>(json);
                }
                // SaveClicked returns a pair: its first item becomes StatusCode and its second the
                // message. The whole pair is also serialised into Data without the encryption used
                // by the lookup actions, so the client sees the DB layer's status as it is.
                var saved = await _stockInwardReturnDB.SaveClicked(stockInwardReturnBE);
                objCommonDataOut = new CommonDataOut() { Data = JsonConvert.SerializeObject(saved), StatusCode = saved.Item1, StatusMessage = saved.Item2 };


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return objCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> SearchClicked()
        {
            CommonDataOut objCommonDataOut;

            try
            {
                string json;
                Dictionary<string, string> jsonObject;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    // Deserialize the JSON object into a dictionary
                    jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                string Number = jsonObject["Number"];
                // Convert.ToDateTime turns a JSON null into DateTime.MinValue, which is the value
                // the two lines below test for.
                DateTime dtpTodate = Convert.ToDateTime(jsonObject["ToDate"]);
                DateTime dtpFromDate = Convert.ToDateTime(jsonObject["FromDate"]);
                // An unset From date widens to 1 January 1900 and an unset To date to the current
                // time. For example, {FromDate: null, ToDate: null} searches from 1900-01-01 up to
                // now, while a date that is set passes through unchanged.
                dtpFromDate = dtpFromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : dtpFromDate;
                dtpTodate = dtpTodate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? DateTime.Now : dtpTodate;
                // Arguments go in the order number, to-date, from-date; keep this order in step
                // with StockInwardReturnDB.SearchClicked.
                DataSet? ds = await _stockInwardReturnDB.SearchClicked(Number, dtpTodate, dtpFromDate);
                if (Common.CheckDsIsNull(ds))
                {
                    objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            CommonDataOut objCommonDataOut;

            try
            {
                string json;
                Dictionary<string, string> jsonObject;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    // Deserialize the JSON object into a dictionary
                    jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }

                // Either number may be empty; GetParameters decides which one filters the report.
                string InwardReturnNo = jsonObject["InwardReturnNo"];
                string InwardNo = jsonObject["InwardNo"];

                var reportDetailData = new ReportDetail();
                ProcessRequest(reportDetailData, InwardReturnNo, InwardNo);

                // This per-user setting picks the output format. Convert.ToBoolean accepts "True"
                // or "False" in any letter case and reads a null as false, which gives Screen; any
                // other text throws and ends in the generic error reply.
                var IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));

                if (IsShowReportInPDF)
                {
                    reportDetailData.ViewMode = "PDF";
                }
                else
                {
                    reportDetailData.ViewMode = "Screen";
                }

                // The render call uses the fixed report Id set in ProcessRequest. An empty or null
                // result string is reported as StatusCode 0 with "Error On Loading" and no Data.
                var ReportViewData = await commonFunction.GetReportDetail(reportDetailData, reportDetailData.Id);
                objCommonDataOut = new CommonDataOut() { Data = !String.IsNullOrEmpty(ReportViewData) ? JsonConvert.SerializeObject(ReportViewData) : null, StatusCode = !String.IsNullOrEmpty(ReportViewData) ? 1 : 0, StatusMessage = !String.IsNullOrEmpty(ReportViewData) ? "Success" : "Error On Loading" };


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }
        /// <summary>
        /// Fills the report request in place: the stored procedure, its result table name, the
        /// typed dataset and layout, plus the store location and printing user taken from the
        /// session profile.
        /// </summary>
        private void ProcessRequest(ReportDetail reportDetailData, string InwardReturnNo, string InwardNo)
        {
            reportDetailData.Id = 1173;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            // One stored procedure feeds the report, so this list ends up with exactly one entry.
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc reportSProc = new ReportSProc();
            reportDetailData.DataSetName = "StockInwardReturn";
            reportSProc.Name = "[sProcurement].[pRptStockInwardReturn]";
            reportSProc.TableName = "pRptStockInwardReturn";
            reportSProc.Parameters = GetParameters(InwardReturnNo, InwardNo);
            reportDetailData.SProc.Add(reportSProc);
            reportDetailData.DataSetType = typeof(StockInwardReturnReport);
            reportDetailData.ReportType = ReportType.Tabular;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }

        private List<ReportParameter> GetParameters(string InwardReturnNo, string InwardNo)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter sp = null!;

            if (!string.IsNullOrEmpty(InwardReturnNo))
            {


                sp = new ReportParameter();
                sp.Name = "@rId";
                sp.Value = InwardReturnNo;
                sp.Type = System.Data.DbType.String;
                parameters.Add(sp);

            }

            else if (!string.IsNullOrEmpty(InwardNo))
            {
                sp = new ReportParameter();
                sp.Name = "@rId";
                sp.Value = InwardNo;
                sp.Type = System.Data.DbType.String;
                parameters.Add(sp);
            }
            return parameters;
        }

        /// <summary>
        /// Reads no request body; the reason list comes from StockIssueReturnDB rather than
        /// StockInwardReturnDB.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetReasonDropDownList()
        {
            CommonDataOut objCommonDataOut;

            try
            {

                List<DDlRoundDropDownList> obj = new List<DDlRoundDropDownList>();
                obj = await stockIssueReturnService.GetReasonDropDownList();

                // An empty list returns StatusCode 0 with null Data rather than an encrypted empty
                // array.
                objCommonDataOut = new CommonDataOut()
                {
                    Data = obj.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)) : null,
                    StatusCode = obj.Count > 0 ? 1 : 0,
                    StatusMessage = obj.Count > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }
    }

}
