/*
 * Serves bearer-authenticated POST endpoints for stock discards: looking up one discard with its
 * detail rows by adjustment number, listing discards up to a date, loading drop-down data, saving
 * a discard, and building a report request. Each action reads the raw request body as JSON. It
 * then calls a StockDiscardDB or CommonFunction built from the connection settings chosen in the
 * constructor. The result comes back in a CommonDataOut whose Data is JSON passed through
 * Common.EncryptAPIData_unicode. An exception is logged with Serilog and becomes status 0 with
 * "Please try again".
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Asp.Versioning;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core;
using LordeFen.Report.Datasets.MaterialManagement.Procurement;
 
namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockDiscardController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the organisation resolved at construction; both accessor
        /// properties below pass them on.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor? _context;
        private readonly IConfiguration? _Configuration;
 
        public StockDiscardController(IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            // The connection string is picked per request from the signed-in user's org, or else the
            // OrgId header. Without a session, a missing or non-numeric header makes Int32.Parse throw,
            // so the controller is not built and no action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
 
        /// <summary>
        /// Builds a new StockDiscardDB on every access, so each action call works with its own
        /// instance over the same connection settings.
        /// </summary>
        public StockDiscardDB _stockDiscardDB { get { return new StockDiscardDB(strConnectionString); } }
        /// <summary>
        /// Also built fresh on each access, and handed the configuration as well as the connection
        /// settings.
        /// </summary>
        public CommonFunction _commonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }
 
        /// <summary>
        /// The response dictionary holds up to two data sets, keyed StockDiscardGet and
        /// StockDiscardDetailsGet. The first row of the header set supplies the Id that drives the
        /// detail query, and a detail set with no rows leaves its key out.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StockDiscardNoChanged()
        {
            try
            {
                Dictionary<string, object> data;
 
                // Disposing the reader also disposes Request.Body, so the body is read once per
                // action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, object>>(value);
                }
 
                // A missing AdjustmentNumber key throws KeyNotFoundException and a JSON null
                // throws on ToString; both end in the generic failure. An empty number skips the
                // lookup, and the parsed request dictionary itself is then serialized as Data with
                // status 1.
                var no = data["AdjustmentNumber"].ToString();
 
                if (!string.IsNullOrEmpty(no))
                {
                    // The request dictionary is replaced here so the response carries only the
                    // looked-up data sets.
                    data = new Dictionary<string, object>();
 
                    var ds = await _stockDiscardDB.StockDiscardGet(no);
                    int Id = 0;
                    // No header row means the number matched nothing, so status 0 "Discard No Not
                    // Proper" is returned before any detail query.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        data.Add("StockDiscardGet", ds);
                        // An empty Id cell leaves Id at 0, and the detail query below still runs
                        // with 0.
                        if (ds.Tables[0].Rows[0]["Id"].ToString() != "")
                        {
                            Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
                        }
                    }
                    else
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = "Discard No Not Proper" };
                    }
 
                    // Details are fetched by the numeric Id from the header row, not by the
                    // adjustment number.
                    var childList = await _stockDiscardDB.StockDiscardDetailsGet(Id);
                    if (childList.Tables[0].Rows.Count > 0)
                    {
                        data.Add("StockDiscardDetailsGet", childList);
                    }
                }
 
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            // Reached only after an exception has been logged.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
 
        /// <summary>
        /// ToDate must be text that Convert.ToDateTime accepts under the current culture; a missing
        /// key or bad text throws and ends in the generic failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadStockDiscardDetail()
        {
            try
            {
                Dictionary<string, string> data;
 
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                }
 
                DateTime todate = Convert.ToDateTime(data["ToDate"]);
                // 01/01/0001 midnight is the default DateTime value, so a client sending it gets
                // DateTime.Now as the end date instead.
                todate = (todate == Convert.ToDateTime("01/01/0001 12:00:00 AM")) ? DateTime.Now : todate;
 
                var ds = await _stockDiscardDB.LoadStockDiscardDetail(todate);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
 
        /// <summary>
        /// Takes no body and returns the drop-down data set as loaded.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownList()
        {
            try
            {
                var ds = await _stockDiscardDB.LoadDropDownList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
 
        /// <summary>
        /// StringDepartmentXml is handed to the database layer as text, unchanged, and whatever
        /// data set SaveDetails returns is sent back encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveDetails()
        {
            try
            {
                Dictionary<string, object> formData;
 
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    formData = JsonConvert.DeserializeObject<Dictionary<string, object>>(value);
                }
 
                // A missing key or a JSON null for Remarks or StringDepartmentXml throws here.
                // Convert.ToInt32 turns a null ReasonId into 0 and also accepts an Int64 or
                // numeric string from the JSON.
                var Remarks = formData["Remarks"].ToString();
                var StringDepartmentXml = formData["StringDepartmentXml"].ToString();
                var ReasonId = Convert.ToInt32(formData["ReasonId"]);

               
                var ds = await _stockDiscardDB.SaveDetails(Remarks, StringDepartmentXml, ReasonId);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
 
        /// <summary>
        /// Builds a ReportDetail for one discard and asks CommonFunction.GetReportDetail for the
        /// result. The user setting sCommon.IsShowReportInPDF picks the view mode: true gives
        /// "PDF", false gives "Screen".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
 
                Dictionary<string, string> data;
 
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(value.ToString());
                }
 
                // Null converts to 0 and non-integer text throws; with StockDiscardIDHiddenField
                // at 0 the report gets no @rId parameter.
                int StockDiscardNoTextBox = Convert.ToInt32(data["StockDiscardNoTextBox"]);
                int StockDiscardIDHiddenField = Convert.ToInt32(data["StockDiscardIDHiddenField"]);
 
                GetReportDetail(ReportDetailData, StockDiscardNoTextBox, StockDiscardIDHiddenField);
 
                bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
 
                if (IsShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
 
                // ReportDetailData.Id, set to 20468 in GetReportDetail, is also passed as the
                // second argument.
                var ReportDetailDataResult = await _commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
 
                // A null or empty result gives Data null with status 0 "Error On Loading".
                // Otherwise the result string is serialized again as a JSON string before
                // encryption, so it reaches the client quoted.
                return new CommonDataOut
                {
                    Data = !string.IsNullOrEmpty(ReportDetailDataResult) ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ReportDetailDataResult)) : null,
                    StatusCode = !string.IsNullOrEmpty(ReportDetailDataResult) ? 1 : 0,
                    StatusMessage = !string.IsNullOrEmpty(ReportDetailDataResult) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
 
        /// <summary>
        /// Fills the report request in place with one stored procedure,
        /// [sProcurement].[pRptStockDiscard], whose result table is pRptStockDiscard. It also sets
        /// the StockDiscard data set type, portrait layout, and the printing user's id and login
        /// title. A request with no user profile throws a NullReferenceException here and ends in
        /// the generic failure.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int StockDiscardNoTextBox, int StockDiscardIDHiddenField)
        {
            reportDetailData.Id = 20468;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
 
            ReportSProc sProc = new ReportSProc();
            reportDetailData.DataSetName = "StockDiscard";
            sProc.Name = "[sProcurement].[pRptStockDiscard]";
            sProc.TableName = "pRptStockDiscard";
            sProc.Parameters = GetParameters(StockDiscardIDHiddenField);
 
            reportDetailData.SProc.Add(sProc);
            reportDetailData.DataSetType = typeof(StockDiscard);
            reportDetailData.ReportType = ReportType.Report;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
 
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.LoginTitle = SecuritySession.UserProfile.LoginTitle;
        }
 
        private List<ReportParameter> GetParameters(int StockDiscardIDHiddenField)
        {
            List<ReportParameter> parameterS = new List<ReportParameter>();
            ReportParameter parameter = new ReportParameter();
 
            if (StockDiscardIDHiddenField > 0)
            {
                parameter.Name = "@rId";
                parameter.Value = StockDiscardIDHiddenField;
                parameter.Type = DbType.String;
                parameterS.Add(parameter);
            }
 
 
            // A fresh instance is needed because the first may already be in the list, and reusing
            // it would overwrite @rId.
            parameter = new ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = SecuritySession.UserProfile.StoreLocationId;
            parameter.Type = DbType.String;
            parameterS.Add(parameter);
 
            return parameterS;
        }
    }
}
