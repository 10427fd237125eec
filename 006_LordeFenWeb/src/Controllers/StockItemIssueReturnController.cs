/*
 * Exposes POST endpoints for stock issue returns: a cached reason list, issue-number search,
 * loading issues and returns, saving a return, and building its report link. Each action reads the
 * raw request body itself, deserializes it with Newtonsoft.Json, calls a data-access object built
 * on the organisation's connection settings, and returns a CommonDataOut. Data usually holds the
 * result's JSON passed through Common.EncryptAPIData_unicode. An exception is logged and becomes
 * status 0 with "Please try again". Reports go ViewReport, GetReportDetail, GetParameters, then
 * CommonFunction.GetReportDetail, which yields the URL.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Serilog;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Portal.Portal.Entity;
using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Http;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using EmployeeBE = LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Helper;
using System.Collections.Generic;
using LordeFen.Core.Business.MaterialManagementBE;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// All actions require a Bearer token and are POST-only. The route template builds the path
    /// from the API version, the controller name and the action method's name.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockItemIssueReturnController : ControllerBase
    {
        /// <summary>
        /// Resolved once per controller instance in the constructor, so every service object
        /// created during a request uses the same organisation's settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSetting;
        /// <summary>
        /// Injected cache that outlives the request; GetReasonDropDownList puts the OrgId in its
        /// key so organisations do not share entries.
        /// </summary>
        private readonly ICache Cache;
        public StockItemIssueReturnController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IHttpContextAccessor context, IConfiguration Configuration, ICache cache)
        {
            _Configuration = Configuration;
            // The signed-in user's OrgId takes priority; only without a user profile is the OrgId
            // request header used. A missing or non-numeric header makes int.Parse throw, so the
            // request fails before any action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSetting = options;
            Cache = cache;
        }
        /// <summary>
        /// Each read of these properties creates a new service object; every action reads the one
        /// it needs only once.
        /// </summary>
        public StockIssueReturnDB stockIssueReturnService { get { return new StockIssueReturnDB(strConnectionString); } }
        public CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }
        /// <summary>
        /// Unlike the other two, this one receives the app settings rather than IConfiguration.
        /// </summary>
        private StockStatusDB StockStatusServiceClient { get { return new StockStatusDB(strConnectionString, appSetting); } }
        [HttpPost]
        public async Task<CommonDataOut> GetReasonDropDownList()
        {
            // The key is built from the organisation, so OrgId 7 reads and writes
            // "GetReasonDropDownList_7" and never sees another organisation's list.
            try
            {
                // The lookup runs only when the cache has nothing under this organisation's key.
                // Later calls get the cached list without touching the database.
                var list = await Cache.GetOrAddAsync("GetReasonDropDownList_" + strConnectionString.Value.OrgId, async () =>
                {
                    // Runs only inside the cache factory, so an exception here surfaces from
                    // GetOrAddAsync and is caught below.
                    var result = await stockIssueReturnService.GetReasonsDropDownList();
                    return result;
                });
                // Success is reported with a fixed status of 1, whatever the list contains.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                // Every action follows this shape: log the exception and fall through to the
                // generic status 0 response after the catch.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> SearchIssueNo()
        {
            // The status fields are filled from the search response rather than fixed, so the
            // caller sees the search's own success or failure code.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            FreezeEmployeeList.BindCommonSearchQueryString BindCommonSearchQueryStringdata = new FreezeEmployeeList.BindCommonSearchQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    // The body is read by hand rather than bound by the framework, so a JSON body
                    // of null leaves this variable null.
                    BindCommonSearchQueryStringdata = JsonConvert.DeserializeObject<FreezeEmployeeList.BindCommonSearchQueryString>(requestBody);
                }
                var commonSearchListResponse = await StockStatusServiceClient.BindCommonSearch(BindCommonSearchQueryStringdata);
                commonDataOutObj.StatusCode = commonSearchListResponse.StatusCode;
                commonDataOutObj.StatusMessage = commonSearchListResponse.StatusMessage;
                // The whole search response, including its status fields, is also serialized into
                // Data, so the status appears both outside and inside the encrypted payload.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(commonSearchListResponse));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> Search_Button()
        {
            EmployeeBE.stockissuereturn stockInward = new EmployeeBE.stockissuereturn();
            FreezeEmployeeList.BindCommonSearchQueryString BindCommonSearchQueryStringdata = new FreezeEmployeeList.BindCommonSearchQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    // Search and save take the EmployeeBE.stockissuereturn shape, while
                    // SelectButton and the two text-changed actions take StockIssueReturn.
                    stockInward = JsonConvert.DeserializeObject<EmployeeBE.stockissuereturn>(requestBody);
                }
                // A DataSet is serialized by Newtonsoft.Json as an object with one array of row
                // objects per table name.
                DataSet ds = await stockIssueReturnService.Search_Button(stockInward);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> StockIssueReturnAdd()
        {
            try
            {
                EmployeeBE.stockissuereturn stockInward;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    stockInward = JsonConvert.DeserializeObject<EmployeeBE.stockissuereturn>(requestBody);
                }
                // Item1 is the status code and Item2 the message reported back; Item3 carries
                // whatever object the save returns.
                Tuple<int, string, object> AddResult = await stockIssueReturnService.StockIssueReturnAdd(stockInward);
                // Data here is the plain JSON of the whole tuple, not passed through
                // EncryptAPIData_unicode, unlike the other actions.
                return new CommonDataOut()
                {
                    Data = JsonConvert.SerializeObject(AddResult),
                    StatusCode = AddResult.Item1,
                    StatusMessage = AddResult.Item2
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> SelectButton()
        {
            try
            {
                ReportDetail reportDetailData = new ReportDetail();
                StockIssueReturn stockInward;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    stockInward = JsonConvert.DeserializeObject<StockIssueReturn>(requestBody);
                }
                //get the data
                var dt = await stockIssueReturnService.GetStockIssueReturn(stockInward);
                // Status is always 1 when no exception occurs, even if the lookup finds no rows.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                EmployeeBE.stockissuereturn stockInward;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    stockInward = JsonConvert.DeserializeObject<EmployeeBE.stockissuereturn>(requestBody);
                }
                // Fills the report identity, the current user's fields and the stored procedure
                // call before the view mode is chosen.
                GetReportDetail(ReportDetailData, stockInward);
                // The user configuration decides whether the report is forced to PDF or shown on
                // screen.
                bool _reportinpdfonly = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (_reportinpdfonly)
                    ReportDetailData.ViewMode = "PDF";
                else
                    ReportDetailData.ViewMode = "Screen";
                //Get the reporturl
                var reportURL = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                // An empty or null URL gives status 0 with "Error On Loading" and null Data,
                // distinct from the "Please try again" returned after an exception.
                return new CommonDataOut()
                {
                    Data = !string.IsNullOrEmpty(reportURL) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(reportURL)) : null,
                    StatusCode = !string.IsNullOrEmpty(reportURL) ? 1 : 0,
                    StatusMessage = !string.IsNullOrEmpty(reportURL) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        //Get ReportDetails
        private void GetReportDetail(ReportDetail reportDetailData, EmployeeBE.stockissuereturn stockInward)
        {
            // This Id is also passed as the second argument to CommonFunction.GetReportDetail in
            // ViewReport.
            reportDetailData.Id = 10234;
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            // Reads SecuritySession.UserProfile without a null check, so a request without a user
            // profile throws here and ViewReport returns "Please try again".
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            var _reportDetailData = new ReportSProc();
            reportDetailData.DataSetName = "StockIssueReturn";
            // The report data comes from this one stored procedure; its result fills the table
            // named on the next line inside the DataSet named above.
            _reportDetailData.Name = "[sProcurement].[pRptStockIssueReturn]";
            _reportDetailData.TableName = "pRptStockIssueReturn";
            _reportDetailData.Parameters = GetParameters(stockInward);
            reportDetailData.SProc.Add(_reportDetailData);
            // Typed dataset that the stored procedure's result is loaded into for rendering.
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockIssueReturn);
        }
        private List<ReportParameter> GetParameters(EmployeeBE.stockissuereturn stockInward)
        {
            // Holds at most one parameter, @rId; when both numbers are missing the list is empty
            // and the procedure runs with no parameters.
            List<ReportParameter> _reportParam = new List<ReportParameter>();
            ReportParameter _rptParam = null;
            //Id
            _rptParam = new ReportParameter();
            // A return number wins over an issue number; "0" counts as no return number. For
            // IssueReturnNo "15" and IssueNo "42", @rId is "15".
            if (!string.IsNullOrEmpty(stockInward.IssueReturnNo) && stockInward.IssueReturnNo != "0")
            {
                _rptParam.Name = "@rId";
                _rptParam.Value = stockInward.IssueReturnNo;
                _rptParam.Type = DbType.String;
                _reportParam.Add(_rptParam);
            }
            else if (stockInward.IssueNo != null && stockInward.IssueNo != "")
            {
                // Used only when the return number is empty or "0": IssueReturnNo "0" with IssueNo
                // "42" gives @rId 42 as an int. A non-numeric IssueNo makes Convert.ToInt32 throw,
                // which ViewReport catches.
                _rptParam.Name = "@rId";
                _rptParam.Value = Convert.ToInt32(stockInward.IssueNo);
                _rptParam.Type = DbType.String;
                _reportParam.Add(_rptParam);
            }

            // Returned list is attached to the single ReportSProc entry by GetReportDetail.
            return _reportParam;
        }
        [HttpPost]
        public async Task<CommonDataOut> IssueNoTextBox_TextChanged()
        {
            try
            {
                ReportDetail reportDetailData = new ReportDetail();
                StockIssueReturn stockInward;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    stockInward = JsonConvert.DeserializeObject<StockIssueReturn>(requestBody);
                }
                // Looks up by the issue number entered by the user; the result is returned
                // encrypted with status 1 whether or not a match exists.
                var dt = await stockIssueReturnService.GetStockIssueDataByNumber(stockInward);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> IssueReturnNoTextBox_TextChanged()
        {
            try
            {
                ReportDetail reportDetailData = new ReportDetail();
                StockIssueReturn stockInward;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    stockInward = JsonConvert.DeserializeObject<StockIssueReturn>(requestBody);
                }
                // Loads by the return number entered, through a different service method from
                // SelectButton though both take the same request type.
                var ds = await stockIssueReturnService.GetStockIssueReturns(stockInward);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
