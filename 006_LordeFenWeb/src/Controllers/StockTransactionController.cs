/*
 * Serves the stock transaction screen's JSON endpoints: item lookup by code or title, drop-down
 * data, a filtered search and report generation. Each action reads the raw request body as JSON
 * and pulls required keys out of a string dictionary. It then calls a data-access or helper object
 * built on the organization's connection string. It returns a CommonDataOut whose Data is the JSON
 * result passed through Common.EncryptAPIData_unicode, with StatusCode 1 on success and 0
 * otherwise; exceptions are logged and become a "Please try again" response instead of an HTTP
 * error. ViewReport hands its request to GetReportDetail, which calls GetParameters, which in turn
 * calls stringbuilder for the report's HTML filter header.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation;
using LordeFen.Report.Datasets.MaterialManagement.Procurement;
namespace LordeFen.Web.Controllers;
/// <summary>
/// Every action is a POST under api/v1/StockTransaction/{action}, requires a Bearer token and is
/// subject to the DecryptAPIRequest attribute applied to the whole class.
/// </summary>
[ApiController]
[ApiVersion("1.0")]
[Authorize(AuthenticationSchemes = "Bearer")]

[DecryptAPIRequest(2, 5, 4)]
[Route("api/v{version:apiVersion}/[controller]/[action]")]
public class StockTransactionController : ControllerBase
{

    /// <summary>
    /// Resolved once in the constructor and handed to every helper property below, so all database
    /// calls made by one controller instance use the same organization's connection string.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private readonly IWebHostEnvironment Environment;
    public readonly IHttpContextAccessor _context;
    private readonly IConfiguration _Configuration;

    /// <summary>
    /// ASP.NET Core creates a controller per request by default, so the connection string lookup in
    /// this constructor runs for each request.
    /// </summary>
    public StockTransactionController(IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
    {
        Environment = webHostEnvironment;
        this._context = context;
        this._Configuration = configuration;

        // The organization comes from the signed-in session profile; only when there is no profile
        // is the OrgId request header used, and int.Parse then throws if that header is absent or
        // not an integer, failing construction before any action's catch block can run.
        strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(this._context.HttpContext.Request.Headers["OrgId"]), this._Configuration);
    }
    /// <summary>
    /// Each of these four properties builds a new helper on every access, so no helper state
    /// carries over between calls, even within one action.
    /// </summary>
    public CommonController _CommonController => new(strConnectionString, _context, _Configuration, Environment);
    public StockTransactionDB _stockTransactionDB => new(strConnectionString);
    public StockTransferRequestDB _stockTransferRequestDB => new(strConnectionString);
    public CommonFunction _commonFunction => new(strConnectionString, _Configuration);

    /// <summary>
    /// Passes the request body, deserialized without a target type, straight to
    /// CommonController.GetNames and returns its result encrypted.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> AutoComplete()
    {
        object? data;
        string jsonstring;
        try
        {
            using (StreamReader sr = new StreamReader(Request.Body))
            {
                string body = await sr.ReadToEndAsync();
                jsonstring = body;
                // Without a target type Newtonsoft yields a generic JToken tree, or null for an
                // empty body, which GetNames receives as a plain object.
                data = JsonConvert.DeserializeObject(jsonstring);
            }
            JsonResult result = await _CommonController.GetNames(data);
            if (!string.IsNullOrEmpty(result.ToString()))
            {
                CommonDataOut output = new CommonDataOut();
                // The whole JsonResult is serialized, so the client receives the names under its
                // Value property alongside the result's other public properties such as
                // ContentType and StatusCode.
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                output.StatusCode = 1;
                output.StatusMessage = "Success";
                return output;
            }
            else
            {
                CommonDataOut output1 = new CommonDataOut();
                output1.StatusCode = 0;
                output1.StatusMessage = "No record found!!!";
                return output1;
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // Every action ends with this same fallback after logging, so a caller sees StatusCode 0,
        // no Data and no exception detail.
        CommonDataOut output2 = new CommonDataOut();
        output2.StatusCode = 0;
        output2.StatusMessage = "Please try again";
        return output2;
    }

    /// <summary>
    /// Looks up one stock item for the session user's store location and location, by code if one
    /// is given, otherwise by title.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ItemCodeTitleChanged()
    {
        Dictionary<string, string> data;
        try
        {
            using (StreamReader sr = new StreamReader(Request.Body))
            {
                string body = await sr.ReadToEndAsync();
                string jsonstring = body;
                // Values are deserialized as strings, so numeric JSON values arrive as text; both
                // Code and Title keys must be present, since a missing key throws
                // KeyNotFoundException and ends in the retry response.
                data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonstring);
            }
            #region Properties 

            string Code = data["Code"];
            string Title = data["Title"];
            #endregion
            // Code takes precedence when both are supplied and the unused search field is passed
            // as an empty string; for example Code " A1 " with Title "Bolt" searches code "A1"
            // only.
            if (!string.IsNullOrEmpty(Code))
            {
                // Reading SecuritySession.UserProfile here requires a signed-in session; a null
                // profile raises an exception that the catch below logs.
                StockTransferRequestDetail? Stocksdata = await _stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, Code.Trim(), "", SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                if (Stocksdata is not null)
                {
                    CommonDataOut output = new CommonDataOut();
                    output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Stocksdata));
                    output.StatusCode = 1;
                    output.StatusMessage = "Success";
                    return output;
                }
                else
                {
                    CommonDataOut output = new CommonDataOut();
                    output.StatusCode = 0;
                    output.StatusMessage = $"Entered Item Code {Code.Trim()} is not valid";
                    return output;
                }
            }
            else if (!string.IsNullOrEmpty(Title))
            {
                StockTransferRequestDetail? Stocksdata = await _stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, "", Title.Trim(), SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                if (Stocksdata is not null)
                {
                    CommonDataOut output = new CommonDataOut();
                    output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Stocksdata));
                    output.StatusCode = 1;
                    output.StatusMessage = "Success";
                    return output;
                }
                else
                {
                    CommonDataOut output = new CommonDataOut();
                    output.StatusCode = 0;
                    output.StatusMessage = $"Entered Item Title {Title.Trim()} is not valid";
                    return output;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // Also reached without any exception when both Code and Title are null or empty, because
        // neither branch above returns in that case.
        CommonDataOut output2 = new CommonDataOut();
        output2.StatusCode = 0;
        output2.StatusMessage = "Please try again";
        return output2;
    }

    /// <summary>
    /// Takes no body and returns whatever DataSet the data layer loads; Newtonsoft writes a DataSet
    /// as an object keyed by table name, each holding an array of row objects, and that is the
    /// shape the client decrypts.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> LoadDropDownList()
    {
        try
        {

            DataSet data = await _stockTransactionDB.LoadDropDownList();
            CommonDataOut output = new CommonDataOut();
            output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data));
            output.StatusCode = 1;
            output.StatusMessage = "Success";
            return output;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        CommonDataOut output2 = new CommonDataOut();
        output2.StatusCode = 0;
        output2.StatusMessage = "Please try again";
        return output2;
    }

    [HttpPost]
    public async Task<CommonDataOut> MainGroupDropDownChanged()
    {
        try
        {
            Dictionary<string, string> data;
            using (StreamReader sr = new StreamReader(Request.Body))
            {
                string body = await sr.ReadToEndAsync();
                string jsonstring = body;
                data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonstring.ToString());
            }
            // Convert.ToInt32 turns a JSON null into 0 but throws FormatException on non-numeric
            // text such as "abc", which ends in the retry response.
            int MainGroupId = Convert.ToInt32(data["MainGroupId"]);
            DataSet output = await _stockTransactionDB.MainGroupDropDownChanged(MainGroupId);
            CommonDataOut output1 = new CommonDataOut();
            output1.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            output1.StatusCode = 1;
            output1.StatusMessage = "Success";
            return output1;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        CommonDataOut output2 = new CommonDataOut();
        output2.StatusCode = 0;
        output2.StatusMessage = "Please try again";
        return output2;
    }


    /// <summary>
    /// Needs no request body; it returns the DataSet from ReportDropDownChanged in the same
    /// encrypted form as the other drop-down actions.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ReportDropDownChanged()
    {
        try
        {
            DataSet output = await _stockTransactionDB.ReportDropDownChanged();
            CommonDataOut output1 = new CommonDataOut();
            output1.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            output1.StatusCode = 1;
            output1.StatusMessage = "Success";
            return output1;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        CommonDataOut output2 = new CommonDataOut();
        output2.StatusCode = 0;
        output2.StatusMessage = "Please try again";
        return output2;
    }


    /// <summary>
    /// Every key read below must exist in the body; the values are passed positionally to
    /// StockTransactionDB.SearchDatas, so their order here must match that method's parameter list.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> SearchDatas()
    {
        try
        {
            Dictionary<string, string> data;
            using (StreamReader sr = new StreamReader(Request.Body))
            {
                string body = await sr.ReadToEndAsync();
                string jsonstring = body;
                data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonstring.ToString());
            }
            int MainGroupId = Convert.ToInt32(data["MainGroupId"]);
            int SubGroupId = Convert.ToInt32(data["SubGroupId"]);
            int ReportId = Convert.ToInt32(data["ReportId"]);
            int FilterId = Convert.ToInt32(data["FilterId"]);
            int SubLocationId = Convert.ToInt32(data["SubLocationId"]);
            int ItemCodeId = Convert.ToInt32(data["ItemCodeId"]);
            string Code = data["Code"];
            string Title = data["Title"];
            string TitleLike = data["TitleLike"];
            // Convert.ToDateTime returns DateTime.MinValue for a JSON null, while an empty string
            // throws FormatException and ends in the retry response.
            DateTime FromDate = Convert.ToDateTime(data["FromDate"]);
            DateTime ToDate = Convert.ToDateTime(data["ToDate"]);
            // An unset date (MinValue, 01/01/0001 midnight) widens the range: a missing FromDate
            // becomes 1900-01-01 and a missing ToDate becomes the current server time, so with
            // both null the search runs from 1900 to now.
            FromDate = FromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : FromDate;
            ToDate = ToDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? DateTime.Now : ToDate;

            DataSet output = await _stockTransactionDB.SearchDatas(MainGroupId, SubGroupId, ReportId, FilterId, SubLocationId, ItemCodeId, Code, Title, TitleLike, FromDate, ToDate);
            CommonDataOut output1 = new CommonDataOut();
            output1.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            output1.StatusCode = 1;
            output1.StatusMessage = "Success";
            return output1;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        CommonDataOut output2 = new CommonDataOut();
        output2.StatusCode = 0;
        output2.StatusMessage = "Please try again";
        return output2;
    }
    /// <summary>
    /// Builds a report request from the body and returns whatever string
    /// CommonFunction.GetReportDetail produces for it; all sixteen keys read below are required,
    /// and numeric or date fields go through Convert, so null becomes 0 or MinValue and malformed
    /// text ends in the retry response.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ViewReport()
    {
        try
        {
            ReportDetail ReportDetailData = new ReportDetail();
            CommonReportParameter Getparameter = new();
            Dictionary<string, string> data;
            using (StreamReader sr = new StreamReader(Request.Body))
            {
                string body = await sr.ReadToEndAsync();
                string jsonstring = body;
                data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonstring.ToString());
            }
            Getparameter.SelectedReportTitle = data["SelectedReportTitle"];
            Getparameter.Itemlike = data["Itemlike"];
            Getparameter.FilterName = data["FilterName"];
            Getparameter.MainGroupTitle = data["MainGroupTitle"];
            Getparameter.SubGroupTitle = data["SubGroupTitle"];
            Getparameter.Itemcode = data["Itemcode"];
            Getparameter.ItemName = data["ItemName"];
            Getparameter.SelectedReportId = Convert.ToInt32(data["SelectedReportId"]);
            Getparameter.ItemId = Convert.ToInt32(data["ItemId"]);
            Getparameter.MainGroupId = Convert.ToInt32(data["MainGroupId"]);
            Getparameter.SubGroupId = Convert.ToInt32(data["SubGroupId"]);
            Getparameter.FilterId = Convert.ToInt32(data["FilterId"]);
            Getparameter.FromDate = Convert.ToDateTime(data["FromDate"]);
            Getparameter.ToDate = Convert.ToDateTime(data["ToDate"]);
            Getparameter.SubLocationId = Convert.ToInt32(data["SubLocationId"]);
            Getparameter.ViewMode = Convert.ToInt32(data["ViewMode"]);
            // Has to run before the CommonFunction call below because it sets ReportDetailData.Id,
            // which that call also receives as its second argument.
            GetReportDetail(ReportDetailData, Getparameter);
            Boolean IsPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            // ViewMode 0 asks for PDF output; any other number, including negatives, asks for
            // on-screen display.
            if (Getparameter.ViewMode == 0)
            {
                ReportDetailData.ViewMode = "PDF";
            }
            else
            {
                ReportDetailData.ViewMode = "Screen";
            }
            string selectedreport = await _commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
            // The returned string is serialized again before encryption, so the client gets it as
            // a quoted JSON string; a null or empty result gives StatusCode 0 with "Error On
            // Loading".
            var result = !string.IsNullOrEmpty(selectedreport) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(selectedreport)) : null;
            int status = !string.IsNullOrEmpty(selectedreport) ? 1 : 0;
            string message = !string.IsNullOrEmpty(selectedreport) ? "Success" : "Error On Loading";
            return new CommonDataOut { Data = result, StatusCode = status, StatusMessage = message };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        CommonDataOut output2 = new CommonDataOut();
        output2.StatusCode = 0;
        output2.StatusMessage = "Please try again";
        return output2;
    }

    /// <summary>
    /// Fills reportDetailData in place; the exact SelectedReportTitle text picks the procedure and
    /// typed dataset: "Stock Debit Report" uses the debit procedure with the fixed Id shown, "Stock
    /// Summary" uses the summary procedure, and any other title, null included, falls back to the
    /// item-wise transaction report, the last two keeping the caller's SelectedReportId.
    /// </summary>
    private void GetReportDetail(ReportDetail reportDetailData, CommonReportParameter reportParameterData)
    {
        reportDetailData.SProc = new List<ReportSProc>();
        ReportSProc rSproc;
        if (reportParameterData.SelectedReportTitle == "Stock Debit Report")
        {
            rSproc = new ReportSProc();
            reportDetailData.Id = 20471;
            // DataSetName comes from nameof on the same type assigned to DataSetType, so renaming
            // that type keeps both in step; TableName is the procedure name without its schema.
            reportDetailData.DataSetName = nameof(ItemWiseTransactionDebit);
            rSproc.Name = "[sProcurement].[pRptStockItemWiseTransactionDebit]";
            rSproc.TableName = "pRptStockItemWiseTransactionDebit";
            reportDetailData.DataSetType = typeof(ItemWiseTransactionDebit);
        }
        else if (reportParameterData.SelectedReportTitle == "Stock Summary")
        {
            rSproc = new ReportSProc();
            reportDetailData.Id = reportParameterData.SelectedReportId;
            reportDetailData.DataSetName = nameof(StockItemWiseTransaction_SummaryWise);
            rSproc.Name = "sProcurement.pRptStockItemWiseTransaction_SummaryWise";
            rSproc.TableName = "pRptStockItemWiseTransaction_SummaryWise";
            reportDetailData.DataSetType = typeof(StockItemWiseTransaction_SummaryWise);
        }
        else
        {
            rSproc = new ReportSProc();
            reportDetailData.Id = reportParameterData.SelectedReportId;
            reportDetailData.DataSetName = nameof(ItemWiseTransaction);
            rSproc.Name = "sProcurement.pRptStockItemWiseTransaction";
            rSproc.TableName = "pRptStockItemWiseTransaction";
            reportDetailData.DataSetType = typeof(ItemWiseTransaction);
        }
        // The report's StoreLocationId always comes from the session, whereas the
        // @rStoreLocationId procedure parameter built in GetParameters comes from the request's
        // SubLocationId.
        reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
        // Exactly one procedure is registered per report, and it receives the full parameter list
        // built from the same request values.
        rSproc.Parameters = GetParameters(reportParameterData);
        reportDetailData.SProc.Add(rSproc);
        // ReportType and orientation are fixed for all three reports; the PDF-or-screen choice
        // travels separately in ViewMode, which ViewReport sets after this method returns.
        reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.PDF;
        reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Landscape;
        reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
    }
    private List<ReportParameter> GetParameters(CommonReportParameter getParameter)
    {
        List<ReportParameter> reportParameterData = new List<ReportParameter>();
        ReportParameter reportParameter = null;
        if (getParameter.SelectedReportId > 0)
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rReportId";
            reportParameter.Value = getParameter.SelectedReportId;
            reportParameter.Type = DbType.Int32;
            reportParameterData.Add(reportParameter);
        }

        #region Filter Parameter

        reportParameter = new ReportParameter();
        reportParameter.Name = "@rFilterId";
        // Any non-positive filter id, for example -1, is sent as 0.
        if (getParameter.FilterId > 0)
        {
            reportParameter.Value = getParameter.FilterId;
        }
        else
        {
            reportParameter.Value = 0;
        }
        reportParameter.Type = DbType.Int32;
        reportParameterData.Add(reportParameter);

        #endregion
        #region Business From Parameter

        reportParameter = new ReportParameter();
        reportParameter.Name = "@rOrgId";
        // The organization always comes from the session, never from the request body.
        reportParameter.Value = SecuritySession.UserProfile.OrgId;
        reportParameter.Type = DbType.Int32;
        reportParameterData.Add(reportParameter);


        #endregion
        #region Patient Parameter


        if (!string.IsNullOrEmpty(getParameter.FromDate.ToString()))
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rFromDate";
            // Dates go to the procedure as yyyy-MM-dd text typed DbType.Date, so any time of day
            // in the request is dropped.
            reportParameter.Value = Convert.ToDateTime(getParameter.FromDate).ToString("yyyy-MM-dd");
            reportParameter.Value = getParameter.FromDate.ToString("yyyy-MM-dd");
            reportParameter.Type = DbType.Date;
            reportParameterData.Add(reportParameter);
        }
        if (!string.IsNullOrEmpty(getParameter.ToDate.ToString()))
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rToDate";
            reportParameter.Value = Convert.ToDateTime(getParameter.ToDate).ToString("yyyy-MM-dd");
            reportParameter.Type = DbType.Date;
            reportParameterData.Add(reportParameter);
        }
        reportParameter = new ReportParameter();
        reportParameter.Name = "@rStoreLocationId";
        // Carries the request's SubLocationId, not the session store location used on the report
        // itself; non-positive ids are sent as 0.
        if (getParameter.SubLocationId > 0)
        {
            reportParameter.Value = getParameter.SubLocationId;
        }
        else
        {
            reportParameter.Value = 0;
        }
        reportParameter.Type = DbType.Int32;
        reportParameterData.Add(reportParameter);
        reportParameter = new ReportParameter();
        reportParameter.Name = "@rId";
        // ItemId is sent only when an item code was supplied; with no code @rId is 0 even if
        // ItemId is set.
        if (!string.IsNullOrEmpty(getParameter.Itemcode))
        {

            reportParameter.Value = getParameter.ItemId;
        }
        else { reportParameter.Value = 0; }


        reportParameter.Type = DbType.String;
        reportParameterData.Add(reportParameter);
        // Name precedence is a non-blank Itemlike, then ItemName, else an empty string, so
        // @rItemName is added exactly once; Itemlike must not be null because Trim is called on it
        // directly, and a whitespace-only value such as "  " falls through to ItemName.
        if (getParameter.Itemlike.Trim().Length > 0)
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rItemName";
            reportParameter.Value = getParameter.Itemlike;
            reportParameter.Type = DbType.String;
            reportParameterData.Add(reportParameter);
        }
        else if (!string.IsNullOrEmpty(getParameter.ItemName))
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rItemName";
            reportParameter.Value = getParameter.ItemName;
            reportParameter.Type = DbType.String;
            reportParameterData.Add(reportParameter);
        }
        else
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rItemName";
            reportParameter.Value = string.Empty;
            reportParameter.Type = DbType.String;
            reportParameterData.Add(reportParameter);
        }
        // @rItemCode is always added, holding the code or an empty string, and pairs with the @rId
        // rule above.
        if (!string.IsNullOrEmpty(getParameter.Itemcode))
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rItemCode";
            reportParameter.Value = getParameter.Itemcode;
            reportParameter.Type = DbType.String;
            reportParameterData.Add(reportParameter);
        }
        else
        {
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rItemCode";
            reportParameter.Value = string.Empty;
            reportParameter.Type = DbType.String;
            reportParameterData.Add(reportParameter);

        }
        // Main and sub group ids follow the filter's rule: any non-positive value is sent as 0.
        reportParameter = new ReportParameter();
        reportParameter.Name = "@rMainGroupId";
        if (getParameter.MainGroupId > 0)
        {
            reportParameter.Value = getParameter.MainGroupId;
        }
        else
        {
            reportParameter.Value = 0;
        }
        reportParameter.Type = DbType.Int32;
        reportParameterData.Add(reportParameter);
        reportParameter = new ReportParameter();
        reportParameter.Name = "@rSubGroupId";
        if (getParameter.SubGroupId > 0)
        {
            reportParameter.Value = getParameter.SubGroupId;
        }
        else
        {
            reportParameter.Value = 0;
        }
        reportParameter.Type = DbType.String;
        reportParameterData.Add(reportParameter);


        #endregion
        // The two header columns are built last from the same request values and appended as
        // @rBuilder1 and @rBuilder2 at the end of the list.
        stringbuilder(getParameter, out StringBuilder builder1, out StringBuilder builder2);

        reportParameter = new ReportParameter();
        reportParameter.Name = "@rBuilder1";
        reportParameter.Value = builder1 != null ? builder1.ToString() : "";
        reportParameter.Type = DbType.String;
        reportParameterData.Add(reportParameter);
        reportParameter = new ReportParameter();
        reportParameter.Name = "@rBuilder2";
        reportParameter.Value = builder2 != null ? builder2.ToString() : "";
        reportParameter.Type = DbType.String;
        reportParameterData.Add(reportParameter);

        return reportParameterData;
    }
    /// <summary>
    /// Splits the report's filter summary into two HTML columns; each criterion that is set
    /// increments a shared counter, with odd counts going to the first builder and even counts to
    /// the second, in the fixed order Filter, From Date, To Date, Item Main Group, Item Sub Group,
    /// Item Code, Item Name. For example, with a filter set and both date entries written, Filter
    /// (1) goes to builder1, From Date (2) to builder2, To Date (3) to builder1 and a main group
    /// (4) to builder2.
    /// </summary>
    private void stringbuilder(CommonReportParameter BuilderParameter, out StringBuilder _builder1, out StringBuilder _builder2)
    {
        StringBuilder builder1 = new StringBuilder();
        StringBuilder builder2 = new StringBuilder();
        int Odd_Even = 0;
        if (BuilderParameter.FilterId > 0)
        {
            Odd_Even++;
            if (Odd_Even % 2 != 0)
            {
                // User-supplied titles are HTML-encoded before going into the markup, so a name
                // containing "<" appears as "&lt;"; each entry ends with <br> so entries stack
                // within a column.
                builder1.Append("<b>Filter : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.FilterName) + "<br>");
            }
            else
            {
                builder2.Append("<b>Filter : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.FilterName) + "<br>");
            }
        }
        if (!string.IsNullOrEmpty(BuilderParameter.FromDate.ToString()))
        {
            Odd_Even++;
            if (Odd_Even % 2 != 0)
            {
                // The header shows dates as dd/MM/yyyy, unlike the yyyy-MM-dd text sent to the
                // procedure; formatted dates carry no markup characters, so they are appended
                // without encoding.
                builder1.Append("<b>From Date : </b>" + BuilderParameter.FromDate.ToString("dd/MM/yyyy") + "<br>");
            }
            else
            {
                builder2.Append("<b>From Date : </b>" + BuilderParameter.FromDate.ToString("dd/MM/yyyy") + "<br>");
            }
        }
        if (!string.IsNullOrEmpty(BuilderParameter.ToDate.ToString()))
        {
            Odd_Even++;
            if (Odd_Even % 2 != 0)
            {
                builder1.Append("<b>To Date : </b>" + BuilderParameter.ToDate.ToString("dd/MM/yyyy") + "<br>");
            }
            else
            {
                builder2.Append("<b>To Date : </b>" + BuilderParameter.ToDate.ToString("dd/MM/yyyy") + "<br>");
            }
        }
        if (BuilderParameter.MainGroupId > 0)
        {
            Odd_Even++;
            if (Odd_Even % 2 != 0)
            {
                builder1.Append("<b>Item Main Group : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.MainGroupTitle) + "<br>");
            }
            else
            {
                builder2.Append("<b>Item Main Group : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.MainGroupTitle) + "<br>");
            }
        }
        if (BuilderParameter.SubGroupId > 0)
        {
            Odd_Even++;
            if (Odd_Even % 2 != 0)
            {
                builder1.Append("<b>Item Sub Group : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.SubGroupTitle) + "<br>");
            }
            else
            {
                builder2.Append("<b>Item Sub Group : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.SubGroupTitle) + "<br>");
            }
        }
        if (!string.IsNullOrEmpty(BuilderParameter.Itemcode))
        {
            Odd_Even++;
            if (Odd_Even % 2 != 0)
            {
                builder1.Append("<b>Item Code : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.Itemcode) + "<br>");
            }
            else
            {
                builder2.Append("<b>Item Code : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.Itemcode) + "<br>");
            }
        }
        // The header shows ItemName, not Itemlike, even when GetParameters sent Itemlike as
        // @rItemName.
        if (!string.IsNullOrEmpty(BuilderParameter.ItemName))
        {
            Odd_Even++;
            if (Odd_Even % 2 != 0)
            {
                builder1.Append("<b>Item Name : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.ItemName) + "<br>");
            }
            else
            {
                builder2.Append("<b>Item Name : </b>" + System.Net.WebUtility.HtmlEncode(BuilderParameter.ItemName) + "<br>");
            }
        }
        // Both builders are always assigned, possibly empty, so GetParameters receives empty text
        // rather than null when no criterion is set.
        _builder1 = builder1;
        _builder2 = builder2;
    }
}
