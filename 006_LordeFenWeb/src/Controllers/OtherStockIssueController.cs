/*
 * Serves the "other stock issue" screen through POST endpoints: the screen's dropdown lists, item
 * and batch lookups, and the save, search, select and add-to-list actions. Most actions read a
 * JSON body into an OtherStockentity and pass it to OtherStockIssueDB. The result is serialized
 * with Newtonsoft, encrypted with Common.EncryptAPIData_unicode and wrapped in a CommonDataOut,
 * where StatusCode is 1 for success and 0 otherwise. The database connection is picked per request
 * from the OrgId header. Exceptions are logged through Serilog and answered with StatusCode 0 and
 * "Please try again" instead of an HTTP error.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes follow api/v{version}/OtherStockIssue/{method name} with API version 1.0, so renaming
    /// an action changes its URL. Every action needs a Bearer token, and DecryptAPIRequest is
    /// applied with the arguments shown.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class OtherStockIssueController : ControllerBase
    {
        /// <summary>
        /// Holds the connection strings for the organization named in the OrgId header. It is set
        /// once in the constructor and shared by both data-access properties.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed on to every OtherStockIssueDB that the controller creates.
        /// </summary>
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Kept because Common.GetConnectionStringByOrgId needs it to resolve the organization's
        /// connection string.
        /// </summary>
        private readonly IConfiguration _Configuration;

        public OtherStockIssueController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options, IHttpContextAccessor context, IConfiguration Configuration, IWebHostEnvironment hostingEnvironment)
        {
            _Configuration = Configuration;
            // This runs for each request, because ASP.NET Core creates a new controller per
            // request. A missing OrgId header casts to null and int.Parse throws, and a
            // non-numeric value throws FormatException. Both happen outside any action's
            // try/catch, so the request fails before reaching an action. With "OrgId: 3",
            // organization 3's connection strings are used.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            this.options = options;
        }

        /// <summary>
        /// Each read of this property builds a fresh OtherStockIssueDB, so no state carries over
        /// from one service call to the next.
        /// </summary>
        public OtherStockIssueDB otherStockIssueService { get { return new OtherStockIssueDB(strConnectionString, options); } }
        /// <summary>
        /// Used by the item and batch actions to look up whether an item is tracked batch-wise, by
        /// StockItemId.
        /// </summary>
        public StockIssueDB _stockIssueDB { get { return new StockIssueDB(strConnectionString); } }

        [HttpPost]
        public async Task<CommonDataOut> DiseaseSystemDropdown()
        {
            try
            {
                // Takes no request body. An empty list gives StatusCode 0 with "No record
                // found!!!", but Data still holds the encrypted empty array.
                List<DDlRoundDropDownList> roundList = await otherStockIssueService.DiseaseSystemDropdown();
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Logs the full exception. The client only receives the generic message below.
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, because every successful path returns inside the
            // try block.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> FrequencyDropdown()
        {
            try
            {
                // Works like DiseaseSystemDropdown: there is no input, and StatusCode depends on
                // whether the list has any entries.
                List<DDlRoundDropDownList> roundList = await otherStockIssueService.FrequencyDropdown();
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ScheduleDropdown()
        {
            try
            {
                // Follows the same no-input pattern, with StatusCode 1 only when at least one
                // entry comes back.
                List<DDlRoundDropDownList> roundList = await otherStockIssueService.ScheduleDropdown();
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> DetailFirstAidDropDownList_SelectedIndexChanged()
        {
            try
            {
                OtherStockentity otherStock;
                // The body is read by hand instead of through model binding. An empty body makes
                // JsonConvert return null, and that null goes to the service unchanged.
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // The list is filtered by whatever fields of otherStock the service reads. An
                // empty result is reported as "No record found!!!", not as an error.
                List<DDlRoundDropDownList> roundList = await otherStockIssueService.DetailFirstAidDropDownList_SelectedIndexChanged(otherStock);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> DiseaseSystemDropDownList_SelectedIndexChange()
        {
            try
            {
                // Parses the body the same way as the first-aid handler. Fields missing from the
                // JSON keep their default values.
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                List<DDlRoundDropDownList> roundList = await otherStockIssueService.DiseaseSystemDropDownList_SelectedIndexChange(otherStock);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> DetailDropDownList_SelectedIndexChangedofItemName()
        {
            try
            {
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // The action name ends in "ofItemName", but it calls the service method
                // DetailDropDownList_SelectedIndexChanged, so the route and the service name
                // differ.
                List<DDlRoundDropDownList> roundList = await otherStockIssueService.DetailDropDownList_SelectedIndexChanged(otherStock);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> ItemNameAutoCompleteControl_TextChanged()
        {
            try
            {
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // Unlike the list actions, this one reports StatusCode 1 whatever the DataSet
                // holds. If the body is null, otherStock.StockItemId throws, and the catch turns
                // that into "Please try again".
                DataSet roundList = await otherStockIssueService.ItemNameAutoCompleteControl_TextChanged(otherStock);
                var ds = await _stockIssueDB.GetIsBatchWiseTracking(otherStock.StockItemId);
                // After serialization the client gets an object with the keys "roundList" and
                // "GetIsBatchWiseTracking", so those property names are part of the response
                // contract.
                var ss = new
                {
                    roundList = roundList,
                    GetIsBatchWiseTracking = ds
                };
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ss)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> BatchDropDownListChanged()
        {
            try
            {
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // Success depends only on the first table. If the DataSet has no tables, Tables[0]
                // throws, and the result is the generic failure rather than "No record found!!!".
                DataSet roundList = await otherStockIssueService.BatchDropDownListChanged(otherStock);
                var ds = await _stockIssueDB.GetIsBatchWiseTracking(otherStock.StockItemId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> SaveButton_Click()
        {
            try
            {
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // The whole service response is encrypted into Data, even on failure. Any
                // StatusCode of 0 or below is reported to the client as a stock shortage, whatever
                // the actual cause.
                var response = await otherStockIssueService.SaveButton_Click(otherStock);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response)),
                    StatusCode = response.StatusCode > 0 ? 1 : 0,
                    StatusMessage = response.StatusCode > 0 ? "Success" : "Please check Item Stock. Stock is not Avaliable."
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> SearchDetailButton_Click()
        {
            try
            {
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // Always returns StatusCode 1, so an empty search looks like a success. The client
                // has to inspect the decrypted tables to find out whether anything matched.
                DataSet roundList = await otherStockIssueService.SearchDetailButton_Click(otherStock);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> SelectLinkButton_Click()
        {
            try
            {
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // Like BatchDropDownListChanged, the outcome depends on the row count of
                // Tables[0]. Zero rows gives StatusCode 0, and a missing table falls through to
                // the catch.
                DataSet roundList = await otherStockIssueService.SelectLinkButton_Click(otherStock);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> AddToListButton_Click()
        {
            try
            {
                OtherStockentity otherStock;
                var body = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    otherStock = JsonConvert.DeserializeObject<OtherStockentity>(body);
                }
                // Shares the first-table rule. When the rows come back empty, "No record found!!!"
                // is sent along with the encrypted, still-empty DataSet.
                DataSet roundList = await otherStockIssueService.AddToListButton_Click(otherStock);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                // Any failure is logged here, including a deserialization error, a service
                // exception or a missing table. The caller cannot tell these apart from the
                // response.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
