/*
 * Serves authenticated POST endpoints for stock status enquiry, lookup dropdowns, a stock export
 * and stock inward requests. Each action reads and deserializes a JSON body by hand, calls a
 * freshly built StockStatusDB and wraps the outcome in a response whose payload is serialized and
 * passed through Common.EncryptAPIData_unicode. The three grid endpoints turn DataTables paging,
 * sorting and search fields into StockStatusQueryString values and answer with draw and record
 * counts; the rest return CommonDataOut with a status code and message.
 * CreatedStockInwardRequestWithMail takes the longest path: it saves the request, then
 * SendMailData fills a PDF report description through ProcessRequest and GetParameters and hands
 * it to CommonFunction.GetReportDetail, once for the whole request and once per vendor, raising an
 * alert after each vendor mail that returns a non-empty result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;

using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using DecryptAPIRequest = LordeFen.Portal.Portal.Entity.DecryptAPIRequest;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using static LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.MaterialManagementBE;
using System.Linq;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using StockInwardRequestList = LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList.StockInwardRequestList;
using StockInwardQueryString = LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockInwardQueryString;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a Bearer token. Its URL is built from the API version, the controller
    /// name and the action's method name, so renaming a method changes its route. Actions take no
    /// bound parameters and read Request.Body themselves, so each body must match the JSON shape
    /// that its action deserializes.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    public class StockStatusController : ControllerBase
    {
        /// <summary>
        /// Connection string and app settings options, kept only to hand to each service or helper
        /// object that the properties below create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Configuration passed to CommonFunction and to AlertNotification when they are
        /// constructed.
        /// </summary>
        private readonly IConfiguration _Configuration;
        public readonly IHttpContextAccessor _context;

        /// <summary>
        /// Stores the options and configuration that the service properties pass on; nothing is
        /// opened or queried here.
        /// </summary>
        public StockStatusController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            _Configuration = configuration;
        }

        /// <summary>
        /// Builds a new StockStatusDB on every read, so two uses in one action are two separate
        /// instances; no connection or cache is shared through this property.
        /// </summary>
        private StockStatusDB StockStatusServiceClient
        {
            get { return new StockStatusDB(strConnectionString, appSettingsProperties); }
        }
        /// <summary>
        /// Like the other properties, this builds a new CommonFunction on each access; in this
        /// class only SendMailData uses it, to produce the report and mail result.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, _Configuration); }
        }
        /// <summary>
        /// Separate from StockStatusServiceClient because the report parameter lookup in
        /// GetParameters is on StockInwardDB.
        /// </summary>
        private StockInwardDB _stockInwardService
        {
            get { return new StockInwardDB(strConnectionString, appSettingsProperties); }
        }

        /// <summary>
        /// Serves the paged stock enquiry grid and, unlike the two similar listing actions, can
        /// narrow the returned rows by FilterValue after the database call.
        /// </summary>
        [HttpPost]
        public async Task<object> GetStockEnquirySearchListing()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                // The body is read to a string and deserialized by hand. An empty or literal null
                // body leaves stockStatusQueryString null, so the next property access throws into
                // the catch, which returns null to the caller.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }

                // When AjaxPostModel is present, the request comes from a DataTables grid, and its
                // draw, start, length, order, columns and search fields replace any paging values
                // in the body. Without it, the body's own PageNumber, PageSize and GlobalSearch
                // are used as sent.
                if (stockStatusQueryString.AjaxPostModel != null)
                {
                    string orderDir = stockStatusQueryString.AjaxPostModel.order[0].dir;
                    // The sort column is found through the index in the first order entry. The
                    // order list must have at least one element and that index must fall inside
                    // columns; otherwise the exception ends in the catch.
                    string sortColumnName = stockStatusQueryString.AjaxPostModel.columns[stockStatusQueryString.AjaxPostModel.order[0].column].name;
                    if (orderDir != null && sortColumnName != null)
                    {
                        stockStatusQueryString.SortColumnName = Convert.ToString(sortColumnName);
                    }
                    // Only an exact "asc" sets ascending order; "desc" or any other value leaves
                    // IsAscendingOrder as the body supplied it.
                    if (orderDir == "asc")
                    {
                        stockStatusQueryString.IsAscendingOrder = true;
                    }
                    stockStatusQueryString.PageSize = Convert.ToInt32(stockStatusQueryString.AjaxPostModel.length);
                    // DataTables sends a zero-based row offset, while PageNumber is one-based.
                    // Example: start 20 with length 10 gives 20 / 10 + 1 = 3, and start 0 maps
                    // straight to page 1.
                    if (stockStatusQueryString.AjaxPostModel.start == 0)
                    {
                        stockStatusQueryString.PageNumber = 1;
                    }
                    else
                    {
                        stockStatusQueryString.PageNumber = Convert.ToInt32(stockStatusQueryString.AjaxPostModel.start / stockStatusQueryString.AjaxPostModel.length + 1);
                    }
                    // The grid's search box text replaces any GlobalSearch sent in the body.
                    stockStatusQueryString.GlobalSearch = stockStatusQueryString.AjaxPostModel.search.value;
                }
                else
                {
                    stockStatusQueryString.GlobalSearch = stockStatusQueryString.GlobalSearch;
                }
                var result = await StockStatusServiceClient.GetStockEnquirySearchListing(stockStatusQueryString);
                // Filters run in memory on the page already returned by the service: 1 keeps rows
                // above MaximumInventory, 2 keeps rows below ReOrderPoint, 3 keeps rows below
                // SafetyStock and 6 keeps rows with zero quantity. Any other value keeps every
                // row. Example: with ReOrderPoint 10, a row with Quantity 4 survives filter 2 and
                // a row with Quantity 10 does not.
                if (stockStatusQueryString.FilterValue == 1)
                {
                    result.StockStatusListOut = result.StockStatusListOut.FindAll(x => x.Quantity > x.MaximumInventory);
                }
                else if(stockStatusQueryString.FilterValue == 2)
                {
                    result.StockStatusListOut = result.StockStatusListOut.FindAll(x => x.Quantity < x.ReOrderPoint);
                }
                else if (stockStatusQueryString.FilterValue == 3)
                {
                    result.StockStatusListOut = result.StockStatusListOut.FindAll(x => x.Quantity < x.SafetyStock);
                } else if (stockStatusQueryString.FilterValue == 6)
                {
                    result.StockStatusListOut = result.StockStatusListOut.FindAll(x => x.Quantity == 0);
                }
                // The total is read from RecordCount on the first row, not from the list length,
                // so after filtering it is whatever the first remaining row carries. An empty list
                // gives 0.
                long recordCount = result.StockStatusListOut.Count > 0 ? result.StockStatusListOut[0].RecordCount : 0;
                if(stockStatusQueryString.AjaxPostModel != null)
                {
                   // draw is echoed back so the grid can match this reply to its request, and
                   // recordsTotal and recordsFiltered both receive the same count.
                   return new
                    {
                        draw = stockStatusQueryString.AjaxPostModel.draw,
                        recordsTotal = recordCount,
                        recordsFiltered = recordCount,
                        data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }
                else
                {
                    // Callers that send no grid model get only the encoded result, with no draw or
                    // totals.
                    return new {
                        data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),

                    };
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a malformed body or a service exception, is logged and
                // answered with null rather than a status object.
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Uses the same body parsing, paging translation and response shape as
        /// GetStockEnquirySearchListing, but takes its rows from the service's GetLoadLivedata and
        /// applies no FilterValue narrowing.
        /// </summary>
        [HttpPost]
        public async Task<object> GetLoadLivedata()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }

                if (stockStatusQueryString.AjaxPostModel != null)
                {
                    string orderDir = stockStatusQueryString.AjaxPostModel.order[0].dir;
                    string sortColumnName = stockStatusQueryString.AjaxPostModel.columns[stockStatusQueryString.AjaxPostModel.order[0].column].name;
                    if (orderDir != null && sortColumnName != null)
                    {
                        stockStatusQueryString.SortColumnName = Convert.ToString(sortColumnName);
                    }
                    if (orderDir == "asc")
                    {
                        stockStatusQueryString.IsAscendingOrder = true;
                    }
                    stockStatusQueryString.PageSize = Convert.ToInt32(stockStatusQueryString.AjaxPostModel.length);
                    if (stockStatusQueryString.AjaxPostModel.start == 0)
                    {
                        stockStatusQueryString.PageNumber = 1;
                    }
                    else
                    {
                        stockStatusQueryString.PageNumber = Convert.ToInt32(stockStatusQueryString.AjaxPostModel.start / stockStatusQueryString.AjaxPostModel.length + 1);
                    }
                    stockStatusQueryString.GlobalSearch = stockStatusQueryString.AjaxPostModel.search.value;
                }
                else
                {
                    stockStatusQueryString.GlobalSearch = stockStatusQueryString.GlobalSearch;
                }
                var result = await StockStatusServiceClient.GetLoadLivedata(stockStatusQueryString);
                // As in the other grid actions, the total is the first row's RecordCount, or 0
                // when no rows come back.
                long recordCount = result.StockStatusListOut.Count > 0 ? result.StockStatusListOut[0].RecordCount : 0;
                if (stockStatusQueryString.AjaxPostModel != null)
                {
                    return new
                    {
                        draw = stockStatusQueryString.AjaxPostModel.draw,
                        recordsTotal = recordCount,
                        recordsFiltered = recordCount,
                        data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }
                else
                {
                    return new
                    {
                        data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),

                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }    

        /// <summary>
        /// Identical in flow to GetLoadLivedata, but the rows come from the service's
        /// GetStockEnquirySearchList.
        /// </summary>
        [HttpPost]
        public async Task<object> GetStockEnquirySearchList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }

                if (stockStatusQueryString.AjaxPostModel != null)
                {
                    string orderDir = stockStatusQueryString.AjaxPostModel.order[0].dir;
                    string sortColumnName = stockStatusQueryString.AjaxPostModel.columns[stockStatusQueryString.AjaxPostModel.order[0].column].name;
                    if (orderDir != null && sortColumnName != null)
                    {
                        stockStatusQueryString.SortColumnName = Convert.ToString(sortColumnName);
                    }
                    if (orderDir == "asc")
                    {
                        stockStatusQueryString.IsAscendingOrder = true;
                    }
                    stockStatusQueryString.PageSize = Convert.ToInt32(stockStatusQueryString.AjaxPostModel.length);
                    if (stockStatusQueryString.AjaxPostModel.start == 0)
                    {
                        stockStatusQueryString.PageNumber = 1;
                    }
                    else
                    {
                        stockStatusQueryString.PageNumber = Convert.ToInt32(stockStatusQueryString.AjaxPostModel.start / stockStatusQueryString.AjaxPostModel.length + 1);
                    }
                    stockStatusQueryString.GlobalSearch = stockStatusQueryString.AjaxPostModel.search.value;
                }
                else
                {
                    stockStatusQueryString.GlobalSearch = stockStatusQueryString.GlobalSearch;
                }
                var result = await StockStatusServiceClient.GetStockEnquirySearchList(stockStatusQueryString);
                long recordCount = result.StockStatusListOut.Count > 0 ? result.StockStatusListOut[0].RecordCount : 0;
                if (stockStatusQueryString.AjaxPostModel != null)
                {
                    return new
                    {
                        draw = stockStatusQueryString.AjaxPostModel.draw,
                        recordsTotal = recordCount,
                        recordsFiltered = recordCount,
                        data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }
                else
                {
                    return new
                    {
                        data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),

                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Passes the query straight to the service without any paging translation, copies the
        /// service's status code and message, and serializes the whole result into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockEnquiryDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }
                var result = await StockStatusServiceClient.GetStockEnquiryDetailList(stockStatusQueryString);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after the try block has thrown, because every success path returns
            // inside it.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Only ItemMasterListOut is serialized into Data, so the client receives the bare list
        /// while the status code and message travel in their own fields.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMainGroupDropdown()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }
                var result = await StockStatusServiceClient.LoadMainGroupDropdown(stockStatusQueryString);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.ItemMasterListOut));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Unlike the dropdown loaders, this serializes the whole service result, status fields
        /// included, into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadTagList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }
                var result = await StockStatusServiceClient.LoadTagList(stockStatusQueryString);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Follows the same pattern as LoadMainGroupDropdown: only ItemMasterListOut goes into
        /// Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadStockItemCategoryDropDown()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }
                var result = await StockStatusServiceClient.LoadStockItemCategoryDropDown(stockStatusQueryString);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.ItemMasterListOut));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// The action name differs from the service method it calls,
        /// LoadSearchServiceSubGroupDropDownList; clients address it by the action name.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSearchServiceSubGroupDropDown()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockStatusQueryString stockStatusQueryString = new StockStatusQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockStatusQueryString = JsonConvert.DeserializeObject<StockStatusQueryString>(body);
                }
                var result = await StockStatusServiceClient.LoadSearchServiceSubGroupDropDownList(stockStatusQueryString);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deserializes a BindCommonSearchQueryString instead of the stock query type and returns
        /// the full service result along with its status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindCommonSearch()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            BindCommonSearchQueryString getServices = new BindCommonSearchQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    getServices = JsonConvert.DeserializeObject<BindCommonSearchQueryString>(body);
                }
                var result = await StockStatusServiceClient.BindCommonSearch(getServices);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Status 1 and "Success" are fixed here rather than read from the result, so any outcome
        /// the service returns without throwing is reported as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeSearchOtherType()
        {
            BindCommonSearchQueryString getServices = new BindCommonSearchQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    getServices = JsonConvert.DeserializeObject<BindCommonSearchQueryString>(body);
                }
                var result = await StockStatusServiceClient.EmployeeSearchOtherType(getServices);
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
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

        /// <summary>
        /// Only CommonSearchListOut.Value is serialized. If CommonSearchListOut is null, that
        /// access throws and the fallback response is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetNames()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GetNamesQueryString getNamesQueryString = new GetNamesQueryString();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    getNamesQueryString = JsonConvert.DeserializeObject<GetNamesQueryString>(body);
                }
                var result = await StockStatusServiceClient.GetNames(getNamesQueryString);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.CommonSearchListOut.Value));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Only StockTransferRequestDetailOut is serialized into Data; the status code and message
        /// come from the service result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FetchPurchaseItemData()
        {
            PurchaseItemQueryString obj = new PurchaseItemQueryString();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<PurchaseItemQueryString>(body);
                }
                var result = await StockStatusServiceClient.FetchPurchaseItemData(obj);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.StockTransferRequestDetailOut));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Saves the request through the service without sending any mail or alert;
        /// CreatedStockInwardRequestWithMail is the variant that follows up with mails and alerts.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatedStockInwardRequest()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockInwardRequestEntity stockInwardRequestEntityeObj = new StockInwardRequestEntity();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockInwardRequestEntityeObj = JsonConvert.DeserializeObject<StockInwardRequestEntity>(body);
                }
                var result = await StockStatusServiceClient.CreatedStockInwardRequest(stockInwardRequestEntityeObj);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Ignores the request body and asks the service for all export rows, then flattens them
        /// into one DataTable so that the client receives a table-shaped JSON dataset.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExportStockItemData()
        {
            var finalResult = new CommonDataOut();
            StockStatusList stockStatusList = new StockStatusList();
            byte[] documentData = new byte[0];
            try
            {
                StockStatusQueryString obj = new StockStatusQueryString();
                var result = await StockStatusServiceClient.ExportStockItemData();
                stockStatusList = result;
                DataSet dataSet = new DataSet();
                DataTable dt = new DataTable();

                // Columns are added without a type, so each is stored as string. These header
                // names are what the client sees, and SubLocation carries StoreLocationName.
                dt.Columns.Add("SubLocation");
                dt.Columns.Add("ItemCode");
                dt.Columns.Add("ItemName");
                dt.Columns.Add("UOM");
                dt.Columns.Add("MaximumInventory");
                dt.Columns.Add("ReOrderPoint");
                dt.Columns.Add("SafetyStock");
                dt.Columns.Add("Quantity");
                dt.Columns.Add("IsBatchWise");

                // A null list still produces an empty table, which the row check below turns into
                // the no-record response.
                if (stockStatusList.StockStatusListOut != null)
                {
                    foreach (var item in stockStatusList.StockStatusListOut)
                    {
                        // Values must follow the column order above exactly; IsBatchWiseTracking
                        // becomes "Yes" or "No" rather than true or false.
                        dt.Rows.Add(item.StoreLocationName, item.StockItemCode, item.StockItemName, item.UOM, item.MaximumInventory, item.ReOrderPoint, item.SafetyStock, item.Quantity, item.IsBatchWiseTracking?"Yes":"No");
                    }
                }
                dataSet.Tables.Add(dt);

                // Only a table with at least one row is serialized. Zero rows give status 0 with a
                // no-record message and no Data.
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    finalResult.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet));
                    finalResult.StatusCode = 1;
                    finalResult.StatusMessage = "Success";
                }
                else
                {
                    finalResult.StatusCode = 0;
                    finalResult.StatusMessage = "No record found!!!";
                }
                return finalResult;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// The body is a bare JSON number such as 15, not an object, and anything that does not
        /// parse as an int throws and falls through to the fallback response. Success is reported
        /// as status 1 whatever the service returns.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetLocation()
        {
            try
            {
                int locationId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    locationId = JsonConvert.DeserializeObject<int>(body);
                }
                var resultData = await StockStatusServiceClient.GetLocationAsync(locationId);
                var result = resultData;
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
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
        /// <summary>
        /// Saves the request, sends one report mail covering the whole request, then one per
        /// vendor, and raises an alert for each vendor whose mail step returned a non-empty result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatedStockInwardRequestWithMail()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StockInwardRequestEntity stockInwardRequestEntityeObj = new StockInwardRequestEntity();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    stockInwardRequestEntityeObj = JsonConvert.DeserializeObject<StockInwardRequestEntity>(body);
                }
                var StockInwardRequestListObj = await StockStatusServiceClient.CreatedStockInwardRequestWithMail(stockInwardRequestEntityeObj);
                // The combined mail is attempted only when the save returned at least one request.
                // Its result is stored on that first request, so it is serialized back to the
                // client with the rest.
                if (StockInwardRequestListObj.StockInwardRequestOut?.Any() == true)
                {
                    var StockInwardRequestObj = StockInwardRequestListObj.StockInwardRequestOut[0];
                    var mailSendUrl = await SendMailData(StockInwardRequestListObj, stockInwardRequestEntityeObj.OrgId);
                    StockInwardRequestObj.mailSendUrl = mailSendUrl;
                }
                var CheckedStockEnquiryDataList = new List<StockInwardRequestDetail>();
                // Details come from the first returned request only. Lines without a positive
                // VendorId are skipped, and a missing request or dictionary yields no groups, so
                // no vendor mails or alerts follow. Example: lines for vendors 7, 7 and 9 form two
                // groups, one with two lines and one with one.
                var vendorGroups = (StockInwardRequestListObj.StockInwardRequestOut?.FirstOrDefault()?.StockInwardRequestDetailDictionary?.Values ?? Enumerable.Empty<StockInwardRequestDetail>())
                    .Where(detail => detail.VendorId > 0)
                    .GroupBy(detail => detail.VendorId);

                foreach (var vendorGroup in vendorGroups)
                {
                    long vendorId = vendorGroup.Key;
                    // Keys are detail Ids, so two lines with the same Id in one vendor group make
                    // ToDictionary throw. That turns the whole call into the fallback response
                    // even though the save above has already completed.
                    var stockInwardRequestDetailDictionary = vendorGroup.ToDictionary(detail => detail.Id, detail => detail);
                    // Copies Number, FromStoreLocationId and Email, the fields that SendMailData
                    // reads, and attaches this vendor's lines as the detail dictionary.
                    var modifiedStockInwardRequestObj = new StockInwardRequest
                    {
                        Number = StockInwardRequestListObj.StockInwardRequestOut[0].Number,
                        FromStoreLocationId = StockInwardRequestListObj.StockInwardRequestOut[0].FromStoreLocationId,
                        Email = StockInwardRequestListObj.StockInwardRequestOut[0].Email,
                        StockInwardRequestDetailDictionary = stockInwardRequestDetailDictionary
                    };
                    var modifiedStockInwardRequestList = new StockInwardRequestList
                    {
                        StockInwardRequestOut = new List<StockInwardRequest> { modifiedStockInwardRequestObj }
                    };
                    var MailsendUrl = await SendMailData(modifiedStockInwardRequestList, stockInwardRequestEntityeObj.OrgId);
                    // SendMailData returns an empty string on failure or when there is no request,
                    // so only a non-empty result counts as sent and leads to the alert.
                    if (!string.IsNullOrEmpty(MailsendUrl))
                    {
                        CheckedStockEnquiryDataList.AddRange(vendorGroup);
                        // The alert payload carries the first line's Id in FirstAppointmentId, the
                        // requester's name, the organisation (0 when OrgId is null) and the vendor
                        // id narrowed from long to int.
                        var obj = new SMSPredefine()
                        {
                            FirstAppointmentId = vendorGroup.First().Id,
                            ScriptType = "StoredProcedure",
                            Username = stockInwardRequestEntityeObj.RequestedByName,
                            OrgId = stockInwardRequestEntityeObj.OrgId ?? 0,
                            VendorId = (int)vendorId
                        };
                        AlertNotification alertNotification = new AlertNotification(strConnectionString, _Configuration, appSettingsProperties);
                        // Alert number 57 is passed as is, with the same organisation fallback and
                        // the requesting employee's id; a new AlertNotification is built for each
                        // vendor.
                        await alertNotification.SendAlert(57, obj, stockInwardRequestEntityeObj.OrgId ?? 0, stockInwardRequestEntityeObj.EmployeeId);
                    }
                }
                // The status code comes from the save, but the message is fixed and claims mails
                // were sent whether or not any mail or alert actually went out.
                commonDataOutObj.StatusCode = StockInwardRequestListObj.StatusCode;
                commonDataOutObj.StatusMessage = "Stock Inward Request Generated and mail(s) sent successfully";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardRequestListObj));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Builds a report description for the first request in the list, fills it through
        /// ProcessRequest, then asks CommonFunction.GetReportDetail to produce it and returns
        /// whatever string that call gives. A null StockInwardRequestOut or any exception yields an
        /// empty string, which callers treat as no mail sent.
        /// </summary>
        public async Task<string> SendMailData(StockInwardRequestList StockInwardRequestListObj, int? OrgId)
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                StockInwardQueryString stockInwardQueryString = new StockInwardQueryString();
                if (StockInwardRequestListObj.StockInwardRequestOut != null)
                {
                    // Number fills both InwardNo and StockInwardRequestNumber on the query string
                    // that GetParameters later hands to FetchStockInwardRequestId. A null OrgId
                    // becomes 0 through Convert.ToInt32.
                    stockInwardQueryString.InwardNo = StockInwardRequestListObj.StockInwardRequestOut[0].Number;
                    stockInwardQueryString.StockInwardRequestNumber = StockInwardRequestListObj.StockInwardRequestOut[0].Number;
                    stockInwardQueryString.StoreLocationId = StockInwardRequestListObj.StockInwardRequestOut[0].FromStoreLocationId;
                    stockInwardQueryString.OrgId = Convert.ToInt32(OrgId);
                    // A non-empty Email gets ",StockInwardRequest" appended, so a value M becomes
                    // "M,StockInwardRequest", and issendmail is set to true. An empty Email leaves
                    // the field empty and issendmail false. A null Email does not equal "", so it
                    // produces just the suffix, with issendmail true.
                    ReportDetailData.HealthCardCompanyEmail = StockInwardRequestListObj.StockInwardRequestOut[0].Email == "" ? "" : StockInwardRequestListObj.StockInwardRequestOut[0].Email + ",StockInwardRequest";
                    ReportDetailData.issendmail = ReportDetailData.HealthCardCompanyEmail == "" ? false : true;
                    ReportDetailData.PrintMode = "PDF";
                    // ProcessRequest must run before GetReportDetail, because it sets the report
                    // id, stored procedure, dataset type and output format that the description
                    // carries into that call. ViewMode is set afterwards and ProcessRequest does
                    // not touch it.
                    await ProcessRequest(ReportDetailData, stockInwardQueryString);
                    ReportDetailData.ViewMode = "0";
                    var mailSendUrl = await commonFunction.GetReportDetail(ReportDetailData, 0);
                    return mailSendUrl;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Fills the given ReportDetail in place: report Id 10124, one stored procedure entry with
        /// its parameters, the StockInwardRequest dataset type, PDF output in portrait and the
        /// printing user. StoreLocationId and PrintedBy come from SecuritySession.UserProfile
        /// rather than from the request, so this step depends on a user profile being available in
        /// the session.
        /// </summary>
        private async Task ProcessRequest(ReportDetail reportDetailData, StockInwardQueryString stockInwardQueryString)
        {
            reportDetailData.Id = 10124;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // SProc is replaced with a fresh list, so the description holds exactly the one entry
            // added below.
            reportDetailData.SProc = new List<ReportSProc>();
            var ReportSProcData = new ReportSProc();
            reportDetailData.DataSetName = "StockInwardRequest";
            ReportSProcData.Name = "[sProcurement].[pRptStockInwardRequest]";
            ReportSProcData.TableName = "pRptStockInwardRequest";
            // The id lookup is awaited before the entry is added, so the parameter list is
            // complete by the time the report is requested.
            ReportSProcData.Parameters = await GetParameters(stockInwardQueryString);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockInwardRequest);
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }

        private async Task<List<ReportParameter>> GetParameters(StockInwardQueryString stockInwardQueryString)
        {
            var ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rId";
            var result = await _stockInwardService.FetchStockInwardRequestId(stockInwardQueryString);
            ReportParameterData.Value = result.StockInwardRequestId;
            ReportParameterData.Type = System.Data.DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            
            return ReportParameterDataList;
        }
    }
}
