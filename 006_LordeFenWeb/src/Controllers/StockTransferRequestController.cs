/*
 * Exposes a versioned, JWT-protected set of POST actions behind the stock transfer request screen:
 * item lookup, destination location lists, search, add, save and a printable report. Each action
 * reads the raw request body as JSON, calls a StockTransferRequestDB built on the organisation's
 * connection string, and wraps the result in a CommonDataOut whose StatusCode is 1 for a result
 * and 0 for none. Exceptions are logged through Serilog and answered with "Please try again". The
 * connection string is chosen once in the constructor, and every helper property reuses it.
 * ViewReport passes through ProcessRequest and GetParameters before handing the filled
 * ReportDetail to CommonFunction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Common = LordeFen.Core.Common;
using UserSession = LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// StockTransferRequestController class
    /// </summary>


    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(new object[] { 2, 5, 4 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockTransferRequestController : ControllerBase
    {
        /// <summary>
        /// ConnectionStrings object
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        // Kept so that each new CommonController receives the same accessor this controller was
        // given.
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// StockTransferRequestController constructor
        /// </summary>
        public StockTransferRequestController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options,
            IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {

            // The connection string must be set before any action runs, because every data-access
            // helper below is built from it. With an OrgId header and no session profile, the
            // header value is parsed as the organisation id; int.Parse throws on a non-numeric
            // header. In every other case the session profile's OrgId is used.
            _context = context;
            _Configuration = configuration;


            // Connection string from the OrgId header, else from the session's organisation
            if (httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString() != "" && SessionHelper.SecuritySession.UserProfile == null)
                strConnectionString = global::LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse((string)httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _Configuration);
            else
                strConnectionString = global::LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);

            // Passed on to CommonController through _CommonController.
            this.Environment = webHostEnvironment;
        }

        /// <summary>
        /// _stockTransferRequestDB property
        /// </summary>
        private global::LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB _stockTransferRequestDB { get { return new global::LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB(this.strConnectionString); } }

        // A new CommonController is built on every access, sharing this controller's connection
        // string, accessor, configuration and environment.
        public CommonController _CommonController { get { return new CommonController(this.strConnectionString, this._context, this._Configuration, Environment); } }

        // Like the properties above, this builds a fresh CommonFunction on each read, bound to the
        // resolved connection string.
        public global::LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction { get { return new global::LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, _Configuration); } }

        /// <summary>
        /// AutoComplete
        /// Method used for to get autocomplete names from different tables
        /// </summary>
        /// <returns>
        /// CommonDataOut Response.
        /// </returns>
        [HttpPost]
        public async Task<CommonDataOut> AutoComplete()
        {
            try
            {
                // The body is kept as an untyped object so that CommonController.GetNames can read
                // whatever lookup fields the client sends.
                object AutoCompleteData;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    AutoCompleteData = JsonConvert.DeserializeObject<object>(body);
                }

                // The JsonResult is serialized whole and then encrypted, so the client receives
                // the result wrapper, not only the list of names.
                JsonResult VendorData = await _CommonController.GetNames(AutoCompleteData);
                if (!string.IsNullOrEmpty(VendorData.ToString()))
                    return new CommonDataOut() { Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(VendorData)), StatusCode = 1, StatusMessage = "Success" };
                else
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
            }
            catch (Exception CSCEX)
            {
                Log.Error(CSCEX, CSCEX.Message);
            }

            // Reached only after an exception has been logged; both normal branches return
            // earlier.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadToLocationDropDownLists()
        {
            try
            {
                // Takes no request body; the list depends only on the connection string chosen in
                // the constructor.
                List<CommonIDTitle<int, string>> locationList = await _stockTransferRequestDB.LoadToLocationDropDownLists();
               // StatusCode and the message follow the list size, so an empty list still returns
               // an encrypted empty array, with StatusCode 0.
               return new CommonDataOut() { Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(locationList)), StatusCode = locationList.Count > 0 ? 1 : 0, StatusMessage = locationList.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }

        [HttpPost]
        public async Task<CommonDataOut> ItemCodeTitleChanged()
        {
            try
            {
                // Only ItemCode and ItemTitle of the posted detail are read.
                StockTransferRequestDetail stockTransferRequestDetail;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    stockTransferRequestDetail = JsonConvert.DeserializeObject<StockTransferRequestDetail>(body);
                }

                // The code takes precedence: when both are sent, the title is ignored.
                if (!string.IsNullOrEmpty(stockTransferRequestDetail.ItemCode))
                {
                    // The title argument is passed as "" so the lookup is by code alone, scoped to
                    // the session's organisation, store location and location.
                    StockTransferRequestDetail stockTransferRequestDetail1 = await _stockTransferRequestDB.FetchStockTransferRequestDetailItemData(UserSession.UserProfile.OrgId, stockTransferRequestDetail.ItemCode.Trim(), "", UserSession.UserProfile.StoreLocationId, UserSession.UserProfile.LocationId);
                    if (stockTransferRequestDetail1 != null)
                        return new CommonDataOut() { Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(stockTransferRequestDetail1)), StatusCode = 1, StatusMessage = "Success" };
                    else
                        return new CommonDataOut() { StatusCode = 0, StatusMessage = $"Entered Item Code {stockTransferRequestDetail.ItemCode.Trim()} is not valid" };
                }
                else if (!string.IsNullOrEmpty(stockTransferRequestDetail.ItemTitle))
                {
                    // This mirrors the code lookup with the code blank, for when only a title was
                    // typed.
                    StockTransferRequestDetail stockTransferRequestDetail2 = await _stockTransferRequestDB.FetchStockTransferRequestDetailItemData(UserSession.UserProfile.OrgId, "", stockTransferRequestDetail.ItemTitle.Trim(), UserSession.UserProfile.StoreLocationId, UserSession.UserProfile.LocationId);
                    if (stockTransferRequestDetail2 != null)
                        return new CommonDataOut() { Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(stockTransferRequestDetail2)), StatusCode = 1, StatusMessage = "Success" };
                    else
                        return new CommonDataOut() { StatusCode = 0, StatusMessage = $"Entered Item Title {stockTransferRequestDetail.ItemTitle.Trim()} is not valid" };
                }
            }
            catch (Exception CSCEX)
            {
                Log.Error(CSCEX, CSCEX.Message);
            }

            // Reached when both code and title are empty or whitespace, or after a logged
            // exception.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> SearchDatas()
        {
            try
            {
                StockTransferRequest stockTransferRequestDetail;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    stockTransferRequestDetail = JsonConvert.DeserializeObject<StockTransferRequest>(body);
                }

                // An unset FromDate deserializes as DateTime.MinValue and is widened to 1 Jan
                // 1900, which leaves the lower bound open. The string comparison relies on the
                // current culture parsing the date as January 1, year 1.
                stockTransferRequestDetail.FromDate = stockTransferRequestDetail.FromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : stockTransferRequestDetail.FromDate;
                // An unset ToDate becomes the current server time, so an empty filter searches
                // from 1900 up to now.
                stockTransferRequestDetail.ToDate = stockTransferRequestDetail.ToDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? DateTime.Now : stockTransferRequestDetail.ToDate;


                List<StockTransferRequest> stockTransferRequestList = await _stockTransferRequestDB.SearchDatas(stockTransferRequestDetail);
                // Only null counts as no result; an empty list is still returned with StatusCode
                // 1.
                if (stockTransferRequestList != null)
                  return new CommonDataOut() { Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(stockTransferRequestList)), StatusCode = 1, StatusMessage = "Success" };
                else
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
            }
            catch (Exception CSCEX)
            {
                Log.Error(CSCEX, CSCEX.Message);
            }

            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// AddButtonClicked
        /// Method used for AddButtonClicked
        /// </summary>
        /// <returns>
        /// CommonDataOut Response.
        /// </returns>
        [HttpPost]
        public async Task<CommonDataOut> AddButtonClicked()
        {
            try
            {
                StockTransferRequest stockTransferRequestDetail;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    stockTransferRequestDetail = JsonConvert.DeserializeObject<StockTransferRequest>(body);
                }

                // The data layer reports its outcome as keyed messages rather than by a status
                // code.
                Dictionary<string, string> stockTransferRequestData = await _stockTransferRequestDB.AddButtonClicked(stockTransferRequestDetail);

                if (stockTransferRequestData.Count > 0)
                {
                    // The first entry whose key is either "Success" or "ExistsRecord1" decides the
                    // response; other keys are skipped.
                    foreach (KeyValuePair<string, string> keyValuePair in stockTransferRequestData)
                    {
                        if (keyValuePair.Key == "Success")
                        {
                            // Data here is JSON-serialized but not passed through
                            // EncryptAPIData_unicode, unlike the other actions.
                            return new CommonDataOut() { Data = JsonConvert.SerializeObject(keyValuePair.Value), StatusCode = 1, StatusMessage = "Success" };
                        }
                        else if (keyValuePair.Key == "ExistsRecord1")
                        {
                            // For an existing record the message text goes into StatusMessage as a
                            // JSON string, quotes included.
                            return new CommonDataOut() { StatusCode = 0, StatusMessage = JsonConvert.SerializeObject(keyValuePair.Value) };
                        }
                    }
                }
                else
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception CSCEX)
            {
                Log.Error(CSCEX, CSCEX.Message);
            }

            // Besides exceptions, this is reached when the dictionary holds entries but none has a
            // recognised key.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }

        [HttpPost]
        public async Task<CommonDataOut> SaveButtonClicked()
        {
            try
            {
                // Detail lines are indexed by their Id for the data layer. Dictionary.Add throws
                // on a repeated Id, so two lines sharing an Id (for example two new lines both
                // with Id 0) end in the catch block and return "Please try again".
                Dictionary<int, StockTransferRequestDetail> stockTransferRequestDetailDictionary =new Dictionary<int, StockTransferRequestDetail> ();
                StockTransferRequest stockTransferRequest;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    stockTransferRequest = JsonConvert.DeserializeObject<StockTransferRequest>(body);
                }

                // A null StockTransferRequestDetails list throws here, and that also ends in the
                // catch block.
                foreach (StockTransferRequestDetail StockTransferRequestDetail in stockTransferRequest.StockTransferRequestDetails)
                {
                   
                    stockTransferRequestDetailDictionary.Add(StockTransferRequestDetail.Id, StockTransferRequestDetail);
                }

                // With no detail lines, the request's own StockTransferRequestDetailDictionary is
                // left as it came from the body.
                if (stockTransferRequestDetailDictionary.Count > 0)
                    stockTransferRequest.StockTransferRequestDetailDictionary = stockTransferRequestDetailDictionary;

                // The creator is always the signed-in user, overriding any CreatedUserId sent in
                // the body.
                stockTransferRequest.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;

                // Returns a pair: Item1 is the saved data and Item2 is a status code from the data
                // layer.
                var dataSetTable = await _stockTransferRequestDB.CreatedStockTransferRequest(UserSession.UserProfile.OrgId, stockTransferRequest);

                // -105 is the one status code checked here, and it is passed to the client
                // unchanged.
                if(dataSetTable.Item2 == -105)
                {
                    return new CommonDataOut() { StatusCode = -105, StatusMessage = "Stock transfer request already exists." };
                }

                // A null Item1 is still serialized and encrypted (as "null"), with StatusCode 0.
                return new CommonDataOut() { Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetTable.Item1)), StatusCode = dataSetTable.Item1 != null ? 1 :0 , StatusMessage = dataSetTable.Item1 != null ? "Success" :"No record found!!!" };
            }
            catch (Exception CSCEX)
            {
                Log.Error(CSCEX, CSCEX.Message);
            }

            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Builds the stock transfer request report.
        /// </summary>
        /// <returns>
        /// CommonDataOut Response.
        /// </returns>
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    // The body must be a flat JSON object of strings. A missing "RequestNumber" or
                    // "StoreLocationId" key throws KeyNotFoundException, and a non-numeric store
                    // location throws in Convert.ToInt32; both are caught below.
                    var ReceiveData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());

                    string RequestNumber = Convert.ToString(ReceiveData["RequestNumber"]);
                    int StoreLocationId = Convert.ToInt32(ReceiveData["StoreLocationId"]);
                    // Fills ReportDetailData in place: report id, stored procedure, parameters and
                    // the printing user.
                    await ProcessRequest(ReportDetailData, RequestNumber, StoreLocationId);
                }

                // A per-user setting picks PDF or on-screen output; Convert.ToBoolean throws on a
                // value other than "True" or "False", which is caught below.
                var isReportInPdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                ReportDetailData.ViewMode = isReportInPdf ? "PDF" : "Screen";
               

                // The report id set in ProcessRequest is passed again as the second argument.
                string ReportHTML = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);

                // The HTML is JSON-serialized without encryption; an empty or null result gives
                // StatusCode 0 with "Error On Loading".
                return new CommonDataOut()
                {
                    Data = !string.IsNullOrEmpty(ReportHTML) ? JsonConvert.SerializeObject(ReportHTML) : null,
                    StatusCode = !string.IsNullOrEmpty(ReportHTML) ? 1 : 0,
                    StatusMessage = !string.IsNullOrEmpty(ReportHTML) ? "Success" : "Error On Loading",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// ProcessRequest method used to process request
        /// </summary>
        /// <param name="reportDetailData">reportDetailData</param>
        /// <param name="RequestNumber">Request Number</param>
        /// <param name="StoreLocationId">Store ID</param>
        private async Task ProcessRequest(ReportDetail reportDetailData, string RequestNumber, int StoreLocationId)
        {
            // The fixed report id 10236 is the one this request uses when CommonFunction resolves
            // the report.
            reportDetailData.Id = 10236;
            reportDetailData.StoreLocationId = StoreLocationId;

            // Exactly one stored procedure feeds the report, and its TableName and the DataSetName
            // must match what the typed dataset below expects.
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            reportDetailData.DataSetName = "StockTranferRequest";
            ReportSProcData.Name = "[sProcurement].[pRptStockTranferRequest]";
            ReportSProcData.TableName = "pRptStockTranferRequest";
            // The request number is turned into the request's numeric id here, through a database
            // lookup.
            ReportSProcData.Parameters = await GetParameters(RequestNumber, StoreLocationId);
            reportDetailData.SProc.Add(ReportSProcData);
            // The typed dataset class that the stored procedure's rows are loaded into.
            reportDetailData.DataSetType = typeof(global::LordeFen.Report.Datasets.MaterialManagement.Procurement.StockTranferRequest);
            reportDetailData.ReportType = ReportType.Print;
            reportDetailData.ReportOrientation = ReportOrientation.Landscape;
            // Records the signed-in user as the report's printer.
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }

        /// <summary>
        /// GetParameters method used to get parameters
        /// </summary>
        /// <param name="RequestNumber">Request Number</param>
        /// <param name="StoreLocationId">Store ID</param>
        /// <returns>Report parameter list.</returns>
        private async Task<List<ReportParameter>> GetParameters(string RequestNumber, int StoreLocationId)
        {
            // Builds the single parameter the report procedure takes.
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rId";
            // The number is trimmed before lookup and scoped to the session organisation and the
            // given store location. The returned id is stored as the parameter value as-is.
            ReportParameterData.Value = await _stockTransferRequestDB.FetchStockTransferRequestId(SessionHelper.SecuritySession.UserProfile.OrgId, RequestNumber.Trim(), StoreLocationId);
            // Declared as Int64 to match the procedure's @rId parameter.
            ReportParameterData.Type = DbType.Int64;
            ReportParameterDataList.Add(ReportParameterData);
            return ReportParameterDataList;
        }
    }
}
