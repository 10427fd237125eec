/*
 * Serves the stock issue request screens: saving a request, searching, loading one request by a
 * resolved id, item detail and stock status lookups, and building its printable report. Each
 * action reads its JSON body into a request type, calls a fresh StockIssueRequestDB built on a
 * connection string chosen per organisation, and returns a CommonDataOut whose Data is usually the
 * encrypted JSON of the result. Any exception is logged and turned into status 0 with "Please try
 * again". ViewReport differs: it fills a ReportDetail through SetStockInwardDetail and
 * GetStockInwardParameters, hands it to CommonFunction, and returns the report text serialized
 * without encryption.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached as api/v1/StockIssueRequest/{action name} and need a Bearer token.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockIssueRequestController : ControllerBase
    {
        readonly IOptions<ConnectionStrings>? strConnectionString;
        readonly IConfiguration _Configuration;
        public StockIssueRequestController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options, IHttpContextAccessor context, IConfiguration Configuration, IWebHostEnvironment hostingEnvironment)
        {
            _Configuration = Configuration;
            // The organisation comes from the session profile when one exists, otherwise from the
            // OrgId request header; with no profile and no header, int.Parse receives null and
            // throws while the controller is being constructed.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), Configuration);
        }

        /// <summary>
        /// A new StockIssueRequestDB is created on every access, all bound to the organisation's
        /// connection string picked in the constructor.
        /// </summary>
        public StockIssueRequestDB stockIssueRequestDB { get { return new StockIssueRequestDB(strConnectionString); } }

        /// <summary>
        /// Built fresh on each use, like stockIssueRequestDB, and only used by ViewReport to render
        /// the report.
        /// </summary>
        public CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }

        [HttpPost]
        public async Task<CommonDataOut> SaveData()
        {
            try
            {
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }
                Dictionary<int, StockIssueRequestDetail> StockIssueRequestDetailDictionary = new Dictionary<int, StockIssueRequestDetail>();
                StockIssueRequest StockIssueRequestData = JsonConvert.DeserializeObject<StockIssueRequest>(req);

                // Keys are the detail Ids, so two details with the same Id make Add throw
                // ArgumentException, and a null detail list throws too; both end in "Please try
                // again".
                foreach (var item in StockIssueRequestData.StockIssueRequestDetail)
                {
                    StockIssueRequestDetailDictionary.Add(item.Id,item);
                }

                // The dictionary is attached only when at least one detail was posted; with none,
                // the property keeps whatever value came from deserialization.
                if(StockIssueRequestDetailDictionary.Count>0)
                {
                    StockIssueRequestData.StockIssueRequestDetailDictionary = StockIssueRequestDetailDictionary;
                }

                DataSet ds = await stockIssueRequestDB.CreatedStockIssueRequest(StockIssueRequestData);
                // Status depends only on whether a DataSet came back, not on how many tables or
                // rows it holds.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds!=null ? 1 : 0, StatusMessage = ds != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> SearchList()
        {
            try
            {
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }
                StockIssueRequest StockIssueRequestData = JsonConvert.DeserializeObject<StockIssueRequest>(req);
                var res = await stockIssueRequestDB.serachList(StockIssueRequestData);
                // Status 1 needs at least one result item; an empty list is still encrypted and
                // sent with status 0.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res)), StatusCode = res.Count>0 ? 1 : 0, StatusMessage = res.Count>0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> SelectButtonDataRedirect()
        {
            try
            {
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }
                var StockIssueRequestData = JsonConvert.DeserializeObject<StockIssueRequest>(req);
                // The Id sent by the client is replaced by the one FetchStockIssueRequestId
                // resolves from the posted data, and only that resolved Id is used to load the
                // request.
                var id = await stockIssueRequestDB.FetchStockIssueRequestId(StockIssueRequestData);

                StockIssueRequestData.Id = id;

                DataSet ds = new DataSet();
                // An Id of zero or less means nothing matched, so the action returns status 0 at
                // once without loading or encrypting anything.
                if (StockIssueRequestData.Id > 0)
                {
                     ds = await stockIssueRequestDB.GetStockIssueRequests(StockIssueRequestData);
                }
                else
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
                // Success needs a non-null DataSet with at least one table; zero tables still
                // sends encrypted Data but with status 0.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = (ds!=null && ds.Tables.Count>0) ? 1:0, StatusMessage = (ds != null && ds.Tables.Count>0) ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> FetchStockIssueRequestDetailItemData()
        {
            try
            {
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }
                StockIssueRequest StockIssueRequestData = JsonConvert.DeserializeObject<StockIssueRequest>(req);
                var res = await stockIssueRequestDB.FetchStockIssueRequestDetailItemData(StockIssueRequestData);
                // Status reflects only whether the result is non-null.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res)), StatusCode = res != null ? 1 : 0, StatusMessage = res != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                #region Declarations
                ReportDetail ReportDetailData = new ReportDetail();
                #endregion


                #region Data Validations
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }

                var StockIssueRequestData = JsonConvert.DeserializeObject<StockIssueRequest>(req.ToString());

                #endregion

                // Must run before GetReportDetail, because it fills the report Id, the stored
                // procedure and its parameters that the report call reads.
                await SetStockInwardDetail(ReportDetailData, StockIssueRequestData);
                // Convert.ToBoolean treats a null value as false and accepts "true"/"false" in any
                // case; any other text throws FormatException, which is caught below.
                bool IsReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));

                if (IsReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // The report Id passed here is the one SetStockInwardDetail just assigned to
                // ReportDetailData.
                string ReportData = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                // Unlike the other actions, the report text is JSON-serialized but not encrypted,
                // and an empty result gives status 0 with "Error On Loading" and null Data.
                return new CommonDataOut() { Data = !string.IsNullOrEmpty(ReportData) ?JsonConvert.SerializeObject(ReportData) : null, StatusCode = !string.IsNullOrEmpty(ReportData) ? 1 : 0, StatusMessage = !string.IsNullOrEmpty(ReportData) ? "Success" : "Error On Loading" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetStockStatusForStockIssueRequest()
        {
            try
            {
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }
                var data = JsonConvert.DeserializeObject<StockStatusForStockIssueRequestSearch>(req);
                var searchResult = await stockIssueRequestDB.GetStockStatusForStockIssueRequest(data);
                // As in FetchStockIssueRequestDetailItemData, any non-null result counts as
                // success whatever it contains.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(searchResult)), StatusCode = (searchResult != null) ? 1 : 0, StatusMessage = (searchResult != null) ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Fills the report description for one stock issue request: fixed report settings, the
        /// printing user and store from the session, and a single stored procedure whose result
        /// fills the StockIssueRequest typed dataset. It needs SecuritySession.UserProfile to be
        /// set; a null profile throws here and ViewReport answers "Please try again".
        /// </summary>
        private async Task SetStockInwardDetail(ReportDetail reportDetailData, StockIssueRequest stockIssueRequest)
        {
            reportDetailData.Id = 10212;
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();

            // DataSetName and the procedure's TableName name where the procedure output goes in
            // the typed dataset set below.
            reportDetailData.DataSetName = "StockIssueRequest";
            ReportSProcData.Name = "[sProcurement].[pRptStockIssueRequest]";
            ReportSProcData.TableName = "pRptStockIssueRequest";

            // Awaiting the parameters runs a database lookup, so the report can only be built once
            // the request's Id has been resolved.
            ReportSProcData.Parameters = await GetStockInwardParameters(stockIssueRequest);

            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(global::LordeFen.Report.Datasets.MaterialManagement.Procurement.StockIssueRequest);
        }

        private async Task<List<ReportParameter>> GetStockInwardParameters(StockIssueRequest stockIssueRequest)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rId";
            // The value is stored even when the lookup finds no match, so the report procedure
            // then receives whatever non-positive Id the lookup returned.
            ReportParameterData.Value = await stockIssueRequestDB.FetchStockIssueRequestId(stockIssueRequest);
            ReportParameterData.Type = DbType.Int64;
            ReportParameterDataList.Add(ReportParameterData);


            return ReportParameterDataList;
        }
    }
}
