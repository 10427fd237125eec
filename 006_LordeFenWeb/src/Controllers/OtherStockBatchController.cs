/*
 * Exposes versioned, bearer-authenticated POST endpoints for a stock batch screen: department and
 * item-group dropdowns, stock status searches, near-expiry lists, stock inward requests and batch
 * issue-returns. The constructor picks an organisation's connection settings from an OrgId header
 * or from the session user profile. Every data-access object is built from those settings, either
 * on each property access or inside the action. Most actions read the raw request body as JSON,
 * call the data layer, and wrap the result in a response whose StatusCode is 1 for success and 0
 * otherwise. Caught exceptions are logged with Serilog and turned into a status 0 response rather
 * than propagated.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using System.Net;
using AppSettings = LordeFen.Core.AppSettings;
using ConnectionStrings = LordeFen.Core.ConnectionStrings;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using static LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using StockEnquiryDetailList = LordeFen.Core.Business.ClinicalInformationBE.StockEnquiryDetailList;
using StockStatusQueryString = LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList.StockStatusQueryString;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The versioned route gives paths such as api/v1/OtherStockBatch/LoadDepartmentDropDownList,
    /// and each action requires a Bearer token.
    /// </summary>
    [ApiController, Asp.Versioning.ApiVersion("1.0"), Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [Portal.Portal.Entity.DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class OtherStockBatchController : ControllerBase
    {

        /// <summary>
        /// Connection settings for the caller's organisation, chosen once in the constructor and
        /// handed to every data-access object this controller creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        public OtherStockBatchController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment,IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The OrgId header is used only when no session profile exists; once a profile is
            // present, its OrgId wins even if the header is also sent. The header value goes
            // through Int32.Parse, so a non-numeric value throws here, during construction, before
            // any action's try block can catch it.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
                strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            else
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            this.options = options;
            this.httpContextAccessor = httpContextAccessor;
            this.Environment = webHostEnvironment;
        }

        /// <summary>
        /// Expression-bodied, so each read builds a fresh OtherStockBatchDB. The bulk issue-return
        /// loop therefore gets a new instance on every iteration; the instances share only the
        /// connection settings.
        /// </summary>
        public OtherStockBatchDB _otherStockBatchDB => new OtherStockBatchDB(strConnectionString);
        private StockStatusDB _stockStatusService => new StockStatusDB(strConnectionString, options);
        /// <summary>
        /// Builds a new CommonController on each access, passing this controller's connection
        /// settings, accessor, configuration and environment; ItemCodeTitlePopup uses it for the
        /// shared search.
        /// </summary>
        public Controllers.CommonController commonFunction { get { return new CommonController(strConnectionString, httpContextAccessor, _Configuration, Environment); } }

        


        /// <summary>
        /// A null or empty department list gives StatusCode 0 with "No record found!!!". Only a
        /// non-empty list is serialized and passed through Common.EncryptAPIData_unicode into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDepartmentDropDownList()
        {
            try
            {
                var lst = await _otherStockBatchDB.LoadDepartmentDropDownList();
                if (lst != null && lst.Count > 0)
                {
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lst)), StatusCode = 1, StatusMessage = "Success" };
                }
                return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
            }
            catch (Exception ex)
            {
                // Errors are logged and fall through to the retry response below the catch.
                // Callers get StatusCode 0 both for no data and for a failure, and can tell them
                // apart only by StatusMessage.
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Unlike the other dropdowns, this one loads a DataSet and serializes it whole, so the
        /// client receives every table in it, not a single list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMainGroupDropDownList()
        {
            try
            {
                var lst = await _otherStockBatchDB.LoadDropDownList();
                if (lst != null && lst.Tables.Count > 0)
                {
                    var statusCode = 0;
                    string statusMessage = "";
                    // Success needs rows in the first or the second table. For example, 0 rows in
                    // table 0 and 3 in table 1 gives StatusCode 1, "Success", and both tables in
                    // Data; 0 and 0 gives StatusCode 0 and "No record found!!!".
                    if(lst.Tables[0].Rows.Count > 0)
                    {
                        statusCode = 1;
                        statusMessage = "Success";
                    }
                    else
                    {
                        statusCode = lst.Tables[1].Rows.Count > 0 ? 1 : 0;
                        statusMessage = lst.Tables[1].Rows.Count > 0 ? "Success" : "No record found!!!";
                    }
                    
                    // This condition repeats the status checks above, so Data is null exactly when
                    // StatusCode is 0.
                    return new CommonDataOut { Data = lst.Tables[0].Rows.Count > 0 || lst.Tables[1].Rows.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lst)) :null , StatusCode = statusCode, StatusMessage = statusMessage };
                }
                return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Expects a JSON object of string values with a mainGroupId key, whose value is passed to
        /// LoadSubGroupDropDownList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSubGroupDropDownList()
        {
            try
            {
                Dictionary<string, string> req;
                // The body is read by hand rather than bound by MVC, so it becomes one string
                // before JSON parsing. Disposing the StreamReader also disposes Request.Body, so
                // the body cannot be read again in this request.
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(reqbody.ToString());
                }
                // A missing key throws KeyNotFoundException and ends in the retry message, and a
                // present but null value converts to 0. For example, "12" becomes 12, while "abc"
                // throws FormatException.
                long mainGroupId = Convert.ToInt64(req["mainGroupId"]);
                var lst = await _otherStockBatchDB.LoadSubGroupDropDownList(mainGroupId);
                if (lst != null && lst.Count > 0)
                {
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lst)), StatusCode = 1, StatusMessage = "Success" };
                }
                return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadDetailDropDownList()
        {
            try
            {
                Dictionary<string, string> req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(reqbody.ToString());
                }
                // firstAid is converted to a 32-bit integer, unlike mainGroupId above, and follows
                // the same missing-key and null rules.
                int firstAid = Convert.ToInt32(req["firstAid"]);
                var lst = await _otherStockBatchDB.LoadDetailDropDownList(firstAid);
                if (lst != null && lst.Count > 0)
                {
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lst)), StatusCode = 1, StatusMessage = "Success" };
                }
                return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the service's StockEnquiryDetailList directly, without wrapping it in
        /// CommonDataOut or passing it through Common.EncryptAPIData_unicode.
        /// </summary>
        [HttpPost]
        public async Task<StockEnquiryDetailList> DDLFilterChanged()
        {
            try
            {
                StockStatusQueryString req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<StockStatusQueryString>(reqbody.ToString());
                }
                // GetSearchLists catches its own service errors, so the catch below only sees
                // failures while reading or parsing the body.
                return await GetSearchLists(req);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new StockEnquiryDetailList { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns "Success" even when the search yields an empty list, unlike the dropdown
        /// actions, which report "No record found!!!" for empty results.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FilterChangedGridBindData()
        {
            List<StockStatus> StockEnquiry = new List<StockStatus>();
            try
            {
                StockStatus req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<StockStatus>(reqbody.ToString());
                }
                var _stockEnquiryDB = new StockEnquiryDB(strConnectionString);
                // The organisation id comes from the session profile and is passed alongside the
                // deserialized StockStatus filter.
                var data = await _stockEnquiryDB.GetStockStatusSearch(SecuritySession.UserProfile.OrgId, req);
                StockEnquiry = data;
            
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(StockEnquiry)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Creates a stock inward request from the posted StockInwardRequest under the session's
        /// organisation. The result goes back as plain JSON, without Common.EncryptAPIData_unicode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GenerateRequestClicked()
        {
            List<StockStatus> StockStatusForExpire = new List<StockStatus>();
            try
            {
                StockInwardRequest req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<StockInwardRequest>(reqbody.ToString());
                }
                var SIRDB = new StockInwardReturnDB(strConnectionString);
                var data = await SIRDB.CreatedStockInwardRequest(SecuritySession.UserProfile.OrgId,req);
                return new CommonDataOut { Data = Newtonsoft.Json.JsonConvert.SerializeObject(data), StatusCode = 1, StatusMessage = "Success" };
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
                // An exception whose message is exactly "5000" maps to the missing-prefix message,
                // and every other failure gets "Error on loading page". Both paths return from
                // inside the catch, so there is no fallback return after it.
                if (ex.Message == "5000")
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Prefix For Stock Inward Request has not beed created" };
                }
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Error on loading page" };
            }
        }

        /// <summary>
        /// Takes the same input shape and organisation id as FilterChangedGridBindData, but returns
        /// the expiry data as plain serialized JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockStatusForExpireData()
        {
            List<StockStatus> StockStatusForExpire = new List<StockStatus>();
            try
            {
                StockStatus req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<StockStatus>(reqbody.ToString());
                }
                var _stockEnquiryDB = new StockEnquiryDB(strConnectionString);
                var data = await _stockEnquiryDB.GetStockStatusForExpireData(SecuritySession.UserProfile.OrgId, req);
                return new CommonDataOut { Data = Newtonsoft.Json.JsonConvert.SerializeObject(data), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Needs DeptId, ItemCode and ItemName keys. DeptId is converted to int, while ItemCode and
        /// ItemName are passed on as given, including null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockEnquiryDetailList()
        {
            List<StockStatus> StockStatusForExpire = new List<StockStatus>();
            try
            {
                Dictionary<string, string> req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(reqbody.ToString());
                }
                int DeptId = Convert.ToInt32(req["DeptId"]);
                string ItemCode = req["ItemCode"];
                string ItemName = req["ItemName"];
                var _stockEnquiryDB = new StockEnquiryDB(strConnectionString);
                var data = await _stockEnquiryDB.GetStockEnquiryDetailList(SecuritySession.UserProfile.OrgId, DeptId, ItemCode, ItemName);

                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Issues a return for one batch described by six keys in the body. All four ids must
        /// convert to int, and batch and ReturnQuantity pass through unchanged as strings.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> IssueReturnClicked()
        {
            List<StockStatus> StockStatusForExpire = new List<StockStatus>();
            try
            {
                Dictionary<string, string> req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(reqbody.ToString());
                }
                int storeLocationId = Convert.ToInt32(req["storeLocationId"]);
                int stockItemId = Convert.ToInt32(req["stockItemId"]);
                int otherLocationSourceTypeId = Convert.ToInt32(req["otherLocationSourceTypeId"]);
                int otherLocationSourceId = Convert.ToInt32(req["otherLocationSourceId"]);
                string batch = req["batch"];
                string ReturnQuantity = req["ReturnQuantity"];

                // IssueReturn yields a three-part tuple, and the whole tuple is serialized into
                // Data, so the client reads its parts as Item1, Item2 and Item3.
                Tuple<object, bool, int> objResult = null;
                objResult = await _otherStockBatchDB.IssueReturn(storeLocationId, stockItemId, otherLocationSourceTypeId, otherLocationSourceId, batch, ReturnQuantity);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objResult)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Accepts a JSON array of StockStatus rows and issues a return only for rows with
        /// IssueReturn set. The store location comes from the session profile rather than from each
        /// row.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> IssueReturnBulkClicked()
        {
            List<StockStatus> StockStatusForExpire = new List<StockStatus>();
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    StockStatusForExpire = Newtonsoft.Json.JsonConvert.DeserializeObject<List<StockStatus>>(reqbody.ToString());
                }
                List<Tuple<object, bool, int>> listtuples = new List<Tuple<object, bool, int>>();

                Tuple<object, bool, int> objResult = null;
                // Calls run one after another in list order, and each result is appended in that
                // order; an empty array returns "Success" with an empty list. If any call throws,
                // the response becomes the retry message, and the results of calls already made
                // are not returned, although those calls have run.
                foreach (var item in StockStatusForExpire)
                {
                    if (item.IssueReturn)
                    {
                        // OtherLocationSourceTypeId is cast to int and Quantity is turned into its
                        // string form to match IssueReturn's parameters.
                        objResult = await _otherStockBatchDB.IssueReturn(SecuritySession.UserProfile.StoreLocationId, item.StockItemId, (int)item.OtherLocationSourceTypeId,item.OtherLocationSourceId,item.BatchName, item.Quantity.ToString() );    
                        listtuples.Add(objResult);
                    
                    }
                }
 

                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(listtuples)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Shared by DDLFilterChanged and LoadExportNearExpiryItems. Passes the query straight to
        /// StockStatusDB and turns any exception into a StatusCode 0 list with the retry message.
        /// </summary>
        private async Task<StockEnquiryDetailList> GetSearchLists(StockStatusQueryString StockStatusData)
        {
            try
            {
                return await _stockStatusService.GetStockEnquiryDetailList(StockStatusData);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new StockEnquiryDetailList { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Only a filter value of 4 reaches the search. For example, FilterValue 2 skips the search
        /// and returns StatusCode 0 with "Please Select Near Expiry In Filter".
        /// </summary>
        [HttpPost]
        public async Task<StockEnquiryDetailList> LoadExportNearExpiryItems()
        {
            StockEnquiryDetailList commonDataOut = new StockEnquiryDetailList();
            try
            {
                StockStatusQueryString req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<StockStatusQueryString>(reqbody);
                }
                if (req != null && req.FilterValue == 4)
                {
                    return await GetSearchLists(req);
                }
                commonDataOut.StatusCode = req.FilterValue == 4 ? 1 : 0;
                commonDataOut.StatusMessage = req.FilterValue != 4 ? "Please Select Near Expiry In Filter" : "No record found!!!";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
            return new StockEnquiryDetailList { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Forwards the posted search object to CommonController.BindCommonSearch and returns its
        /// output without Common.EncryptAPIData_unicode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ItemCodeTitlePopup()
        {
            try
            {
                object req;
                using (var sr = new StreamReader(Request.Body))
                {
                    var reqbody = await sr.ReadToEndAsync();
                    req = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(reqbody);
                }
                JsonResult result = await commonFunction.BindCommonSearch(req);
                if (result != null)
                {
                    // result.Value is turned into a string, parsed as JSON and serialized again.
                    // It must therefore already hold JSON text; anything else throws and ends in
                    // the retry message.
                    dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result.Value.ToString());
                    return new CommonDataOut { Data = Newtonsoft.Json.JsonConvert.SerializeObject(data), StatusCode = 1, StatusMessage = "Success" };
                }
                return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, messageTemplate: ex.Message);
            }
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
