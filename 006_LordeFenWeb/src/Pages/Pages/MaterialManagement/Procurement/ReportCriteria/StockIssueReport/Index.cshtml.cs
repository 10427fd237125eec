/*
 * A Razor Pages model that collects filter criteria for a stock issue report and returns the
 * report result as JSON. OnGet fills the report, view-mode and tag lists and sets both dates to
 * today. Client-side calls then reach the named handlers: ChangeFirstAidDropDown loads a dependent
 * list, ItemCode looks up one item, and ProcessRequest turns the criteria into a ReportDetail.
 * ProcessRequest does this through GetReportDetail, GetParameters and stringbuilder, passes the
 * detail to CommonFunction, writes an audit entry, and returns the result. The builder1 field is
 * shared state: stringbuilder appends the criteria header to it and GetParameters then reads it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockIssueReport
{
    /// <summary>
    /// Most members catch exceptions, log them through Serilog and carry on with a fallback value,
    /// so a failure shows up as an empty list, a zero or an empty string rather than an error page.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Properties

        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options. Every data helper below is built from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        /// <summary>
        /// Selected report id. It is posted back with the form, but OnGetProcessRequest reads its
        /// own query parameters of the same names instead.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public string? ItemNameLike { get; set; }

        [BindProperty]
        public string? ItemCode { get; set; }
        [BindProperty]
        public string? ItemName { get; set; }

        /// <summary>
        /// The display format is day-month-year. The handlers receive the dates as strings and
        /// parse them with Convert.ToDateTime, which follows the server's current culture.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public string? TagBox { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTagBox { get; set; }

        [BindProperty]
        public int FirstAid { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFirstAid { get; set; }

        [BindProperty]
        public int Detail { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDetail { get; set; }

        [BindProperty]
        public string? IsObsolete { get; set; }

        #region Business Tier
        /// <summary>
        /// Expression-bodied, so every access builds a new StockTransferRequestDB from the current
        /// connection string.
        /// </summary>
        public StockTransferRequestDB stockTransferRequestDB => new StockTransferRequestDB(strConnectionString);
        #endregion Business Tier

        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each access creates a separate clConn, so calls made through clConnObj in one method do
        /// not share an instance.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Built on each access from strConnectionString and Configuration. If the constructor
        /// failed before Configuration was set, that argument is null here.
        /// </summary>
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        /// <summary>
        /// Holds the HTML criteria header. It is only appended to and never cleared, so it keeps
        /// everything added by earlier calls on the same page-model instance.
        /// </summary>
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        #endregion

        #region Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,
                          IHttpContextAccessor httpContextAccessor,
                          IConfiguration configuration
            ) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Replaces the injected connection options with ones read from configuration.
                // SetScreenTitle on the next line uses these.
                this.strConnectionString = getconnectionstring(configuration);

                // Configuration is assigned only after this call. If SetScreenTitle throws, the
                // catch logs the error, and Configuration and the connection-based helpers are
                // left with null inputs.
                ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.MaterialManagementScreenId.Procurement.StockIssueReport, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #endregion Constructor

        #region Dropdown Database

        /// <summary>
        /// Runs the report lookup procedure for a user and report group. On any exception it logs
        /// the error and returns an empty list, so the dropdown renders with no items.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            Dictionary<string, string> custommapper = new Dictionary<string, string>();
            try
            {
                // These entries map the procedure's ReportId and ReportTitle columns onto
                // SelectListItem.Value and Text, so each row becomes one dropdown option.
                custommapper.Add("ReportId", "Value");
                custommapper.Add("ReportTitle", "Text");

                clConnObj.customMapper<SelectListItem>(custommapper);
                // Both ids are sent as Int parameters, although UserId is a long. They are passed
                // as strings through GetSqlParam.
                result = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                            clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return result;
        }
        /// <summary>
        /// The view-mode options come from StaticDataHelper with no database call.
        /// </summary>
        List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper StaticData = new StaticDataHelper();
            return StaticData.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Runs a text SQL script with the non-obsolete flag and the session's organisation and
        /// location ids, and returns the rows as dropdown items. There is no try/catch here, so
        /// errors propagate to OnGet, whose catch then stops the rest of its setup.
        /// </summary>
        public async Task<List<SelectListItem>> LoadTagBoxData()
        {
            var _Script = mr.auzu.s;
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(_Script, CommandType.Text,

                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString())
                );
            return result.ToList();
        }
        #endregion Dropdown Database

        #region Event
        /// <summary>
        /// Fills the three lists and defaults both dates to today. Because LoadTagBoxData runs
        /// before the date assignments, a failure there leaves FromDate and ToDate null.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // The user id limits the reports listed to those the lookup returns for this user
                // within report group 36.
                ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 36);
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlTagBox = await LoadTagBoxData();
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Named GET handler reached with handler=ProcessRequest. All criteria arrive as
        /// query-string values, which hide the bound properties of the same names. It fills a
        /// ReportDetail, sets the view mode, asks CommonFunction for the report, logs a "View
        /// Report" audit entry, and returns the result as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, string FromDate, string ToDate, string TagBox, string ItemName, string ItemCode, string ItemNameLike,
                                                          string FirstAid, string ddlDetail, string IsObsolete, string FirstAidName, string DetailName)
        {
            ReportDetail _ReportDetailData = new ReportDetail();
            GetReportDetail(_ReportDetailData, Report, ViewMode, FromDate, ToDate, TagBox, ItemName, ItemCode, ItemNameLike, FirstAid, ddlDetail, IsObsolete, FirstAidName, DetailName);
            // ViewMode is set after GetReportDetail, so it is present even when GetReportDetail
            // stops early on an exception.
            _ReportDetailData.ViewMode = ViewMode;
            // The report id is passed as well as the detail. The detail still goes out when
            // GetReportDetail added no stored procedure, for example when the id is unknown.
            var Result = await commonFunction.GetReportDetail(_ReportDetailData, Report);
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.Procurement.StockIssueReport, "View Report", 0, "View Report", 3, 2023, false, false);

            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills reportDetailData in place. Id, StoreLocationId and an empty SProc list are always
        /// set. The procedure, dataset type, PDF output, portrait orientation and printer id are
        /// added only for the stock issue report id (10225).
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, string ViewMode, string FromDate, string ToDate, string TagBox,
                                     string ItemName, string ItemCode, string ItemNameLike, string FirstAid, string ddlDetail, string IsObsolete,
                                     string FirstAidName, string DetailName)
        {
            try
            {
                reportDetailData.Id = Report;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                var _sp = new ReportSProc();
                // Any other report id leaves SProc empty and DataSetName unset.
                if (Report == (int)StockReportCriteria.Report.StockIssueReport)
                {
                    reportDetailData.DataSetName = "StockIssueReport";
                    _sp.Name = "[sSupport].[pRptStockIssueReport]";
                    _sp.TableName = "pRptStockIssueReport";
                    // Convert.ToInt32 turns a null FirstAid into 0. A non-numeric value throws,
                    // and the catch logs it before _sp is added, so SProc stays empty.
                    _sp.Parameters = GetParameters(Report, ViewMode, FromDate, ToDate, TagBox, ItemName, ItemCode, ItemNameLike, Convert.ToInt32(FirstAid), ddlDetail, IsObsolete, FirstAidName, DetailName);
                    reportDetailData.SProc.Add(_sp);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockIssueReport);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private List<ReportParameter> GetParameters(int Report, string ViewMode, string FromDate, string ToDate, string TagBox, string ItemName,
                                                    string ItemCode, string ItemNameLike, int FirstAid, string ddlDetail, string IsObsolete,
                                                    string FirstAidName, string DetailName)
        {
            List<ReportParameter> _results = new List<ReportParameter>();
            try
            {
                ReportParameter pInfo = null;
                pInfo = new ReportParameter();
                pInfo.Name = "@rStoreLocationId";
                pInfo.Value = SecuritySession.UserProfile.StoreLocationId;
                pInfo.Type = DbType.String;
                _results.Add(pInfo);

                // @rTitle uses ItemName first, then ItemNameLike, and falls back to an empty
                // string, so the parameter is present in every case.
                if (ItemName != null)
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rTitle";
                    pInfo.Value = ItemName;
                    pInfo.Type = DbType.String;
                    _results.Add(pInfo);
                }
                else if (ItemNameLike != null)
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rTitle";
                    pInfo.Value = ItemNameLike;
                    pInfo.Type = DbType.String;
                    _results.Add(pInfo);
                }
                else
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rTitle";
                    pInfo.Value = "";
                    pInfo.Type = DbType.String;
                    _results.Add(pInfo);
                }
                pInfo = new ReportParameter();
                pInfo.Name = "@rIsDetail";

                // @rIsDetail is true only when IsObsolete is exactly the lowercase string "true".
                // "True", "1" or null all give false.
                if (IsObsolete == "true")
                {
                    pInfo.Value = true;
                }
                else
                {
                    pInfo.Value = false;
                }
                pInfo.Type = DbType.Boolean;
                _results.Add(pInfo);
                // The FirstAid choice is translated to a fixed value: 1 sends 120, 2 sends 121, 3
                // sends 122, and any other value, including zero or negative, sends 0.
                if (FirstAid > 0)
                {
                    if (FirstAid == 1)
                    {
                        pInfo = new ReportParameter();
                        pInfo.Name = "@rFirstAid";
                        pInfo.Value = 120;
                        pInfo.Type = DbType.Int64;
                        _results.Add(pInfo);
                    }
                    else if (FirstAid == 2)
                    {
                        pInfo = new ReportParameter();
                        pInfo.Name = "@rFirstAid";
                        pInfo.Value = 121;
                        pInfo.Type = DbType.Int64;
                        _results.Add(pInfo);
                    }
                    else if (FirstAid == 3)
                    {
                        pInfo = new ReportParameter();
                        pInfo.Name = "@rFirstAid";
                        pInfo.Value = 122;
                        pInfo.Type = DbType.Int64;
                        _results.Add(pInfo);
                    }
                    else
                    {
                        pInfo = new ReportParameter();
                        pInfo.Name = "@rFirstAid";
                        pInfo.Value = 0;
                        pInfo.Type = DbType.Int64;
                        _results.Add(pInfo);
                    }
                }
                else
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rFirstAid";
                    pInfo.Value = 0;
                    pInfo.Type = DbType.Int64;
                    _results.Add(pInfo);
                }
                // Convert.ToInt64 treats a null ddlDetail as 0, which sends 0. A non-numeric
                // string throws, and the catch returns only the parameters added up to this point.
                // A positive value is sent as the original string.
                if (Convert.ToInt64(ddlDetail) > 0)
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rFirstDetails";
                    pInfo.Value = ddlDetail;
                    pInfo.Type = DbType.Int64;
                    _results.Add(pInfo);
                }
                else
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rFirstDetails";
                    pInfo.Value = 0;
                    pInfo.Type = DbType.Int64;
                    _results.Add(pInfo);
                }

                // stringbuilder appends to the builder1 field and returns that same object, so
                // reading builder1 on the next line gives the header just built. For example,
                // ItemName "Bolt" with FirstAid 1 and FirstAidName "X" yields "<b>Item Name :
                // </b>Bolt<br><b>First Aid : </b>X<br>".
                StringBuilder Build = stringbuilder(ItemCode, ItemName, ItemNameLike, FromDate, ToDate, FirstAid, ddlDetail, TagBox, FirstAidName, DetailName);

                pInfo = new ReportParameter();
                pInfo.Name = "@rBuilder1";
                pInfo.Value = builder1.ToString();
                pInfo.Type = DbType.String;
                _results.Add(pInfo);


                if (!string.IsNullOrEmpty(FromDate))
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rFromDate";
                    if (!string.IsNullOrEmpty(FromDate))
                    {
                        // The input is parsed by the current culture, then re-sent as a
                        // "yyyy/MM/dd" string even though the parameter type is Date. Unparsable
                        // text throws and ends the list here.
                        pInfo.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                    }
                    else
                    {
                        pInfo.Value = DateTime.MinValue;
                    }
                    pInfo.Type = DbType.Date;
                    _results.Add(pInfo);
                }
                if (!string.IsNullOrEmpty(ToDate))
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rToDate";
                    if (!string.IsNullOrEmpty(ToDate))
                    {
                        pInfo.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                    }
                    else
                    {
                        pInfo.Value = DateTime.MaxValue;
                    }
                    pInfo.Type = DbType.Date;
                    _results.Add(pInfo);
                }

                // @rTagIds is always added, with an empty string when no tags were chosen. The
                // TagBox value is passed through unchanged.
                if (!string.IsNullOrEmpty(TagBox))
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rTagIds";
                    pInfo.Value = TagBox;
                    pInfo.Type = DbType.String;
                    _results.Add(pInfo);
                }
                else
                {
                    pInfo = new ReportParameter();
                    pInfo.Name = "@rTagIds";
                    pInfo.Value = "";
                    pInfo.Type = DbType.String;
                    _results.Add(pInfo);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return _results;
        }

        /// <summary>
        /// Appends one bold label and HTML-encoded value per filled criterion, each ending in
        /// &lt;br&gt;, in the order code, name, from date, to date, first aid and detail. Item name
        /// takes ItemName over ItemNameLike. First aid and detail print their display names only
        /// when their ids are positive.
        /// </summary>
        StringBuilder stringbuilder(string ItemCode, string ItemName, string ItemNameLike, string FromDate, string ToDate, int FirstAid, string ddlDetail, string Detail, string FirstAidName, string DetailName)
        {
            if (!string.IsNullOrEmpty(ItemCode))
            {
                // User text is HTML-encoded because the header is markup; "A&B" is written as
                // "A&amp;B".
                builder1.Append("<b>Item Code : </b>" + WebUtility.HtmlEncode(ItemCode) + "<br>");
            }
            if (!string.IsNullOrEmpty(ItemName))
            {
                builder1.Append("<b>Item Name : </b>" + WebUtility.HtmlEncode(ItemName) + "<br>");
            }
            else if (!string.IsNullOrEmpty(ItemNameLike))
            {
                builder1.Append("<b>Item Name : </b>" + WebUtility.HtmlEncode(ItemNameLike) + "<br>");
            }
            if (!string.IsNullOrEmpty(FromDate))
            {
                builder1.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                builder1.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
            }
            if (FirstAid > 0)
            {
                builder1.Append("<b>First Aid : </b>" + WebUtility.HtmlEncode(FirstAidName) + "<br>");
            }
            // Convert.ToInt32 gives 0 for a null ddlDetail and throws on non-numeric text. That
            // exception reaches GetParameters' catch.
            if (Convert.ToInt32(ddlDetail) > 0)
            {
                builder1.Append("<b>Detail : </b>" + WebUtility.HtmlEncode(DetailName) + "<br>");
            }
            return builder1;
        }

        /// <summary>
        /// Named POST handler whose JSON body must carry a FirstAid value. Values "1", "2" and "3"
        /// each select a different SQL script, which runs with the non-obsolete flag and the
        /// session's store location and user ids. Any other value, or an error during the query,
        /// returns an empty string as JSON.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFirstAidDropDown([FromBody] object Obj)
        {
            // The body is parsed outside the try block, so malformed JSON makes the handler throw
            // instead of returning the empty-string fallback.
            dynamic json = JObject.Parse(Obj.ToString());
            try
            {
                // The dynamic JToken is compared with the string, so the numeric 1 would not
                // match, only the string "1".
                if (json.FirstAid == "1")
                {
                    var Script = mr.auko.s;
                    IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Script, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                                                                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                                                                                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                    return new JsonResult(result);
                }
                else if (json.FirstAid == "2")
                {
                    var Script = mr.auim.s;
                    IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Script, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                                                                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                                                                                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                    return new JsonResult(result);
                }
                else if (json.FirstAid == "3")
                {
                    var Script = mr.auid.s;
                    IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Script, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                                                                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                                                                                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
         }

        /// <summary>
        /// Named GET handler that looks up an item by code or title for the session's organisation,
        /// store location and location. It returns JSON 0 when both inputs are null, when no item
        /// is found, or when an error occurs. Otherwise it returns an object with itemId, itemCode
        /// and itemTitle.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(string ItemCode, string ItemTitle)
        {
            try
            {
                // Only the case where both values are null is short-circuited. Empty strings still
                // go to the database lookup.
                if (ItemCode == null && ItemTitle == null)
                {
                    return new JsonResult(0);
                }
                else
                {
                    StockTransferRequestDetail _TempStockTransferRequestDetailData = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId,
                                                                                                                                                             ItemCode, ItemTitle,
                                                                                                                                                             SecuritySession.UserProfile.StoreLocationId,
                                                                                                                                                             SecuritySession.UserProfile.LocationId);


                    if (_TempStockTransferRequestDetailData != null)
                    {
                        return new JsonResult(new { itemId = _TempStockTransferRequestDetailData.Id, itemCode = _TempStockTransferRequestDetailData.ItemCode, itemTitle = _TempStockTransferRequestDetailData.ItemTitle });
                    }
                    else
                    {
                        return new JsonResult(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
        #endregion Event

        /// <summary>
        /// Holds the only report id that GetReportDetail knows how to configure.
        /// </summary>
        private static class StockReportCriteria
        {
            public enum Report
            {
                StockIssueReport = 10225
            }
        }
    }
}
