/*
 * Serves POST endpoints for stock batch and stock enquiry screens. Most actions read a JSON body
 * and pass it to a database helper built on the connection string for the caller's organisation.
 * Each wraps the outcome in a CommonDataOut: on success, Data holds the encrypted JSON of the
 * result and StatusCode is 1; otherwise StatusCode is 0 with a message. The connection string is
 * resolved once in the constructor from the session's OrgId and is shared by the three helper
 * properties. Search results are filtered in memory by FilterId after loading, and every action
 * logs exceptions and replies "Please try again" instead of throwing.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using LordeFen.Portal.Portal.Entity;
using System.Data;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using static LordeFen.Core.Common.Common;
using Serilog;
using Asp.Versioning;
namespace LordeFen.Web.Controllers
{


    /// <summary>
    /// Actions are routed as api/v{version}/StockBatch/{ActionName}, declared as version 1.0,
    /// accept only POST, and require a Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]

    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockBatchController : ControllerBase
    {
        /// <summary>
        /// Organisation-specific connection strings; set once per controller instance and read by
        /// every helper property below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockBatchController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            // Relies on SecuritySession.UserProfile already being populated when the controller is
            // constructed, because the OrgId is read here rather than per action.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, configuration);
        }
        /// <summary>
        /// Expression-bodied property, so every access constructs a fresh StockBatchDB; no helper
        /// state carries from one call to the next.
        /// </summary>
        public StockBatchDB _stockBatchDB => new StockBatchDB(strConnectionString);
        private PurchaseOrderDB _purchaseOrderDB => new PurchaseOrderDB(strConnectionString);

        private StockEnquiryDB _stockEnquiryDB => new StockEnquiryDB(strConnectionString);
        /// <summary>
        /// Takes no request body; success only needs the DataSet to contain at least one table,
        /// even if that table has no rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownLists()
        {
            CommonDataOut responseResult = new CommonDataOut();

            try
            {
                DataSet result = await _stockBatchDB.LoadDropDownLists();
                if (result != null && result.Tables.Count > 0)
                {
                    responseResult.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                    responseResult.StatusCode = 1;
                    responseResult.StatusMessage = "Success";
                }
                else
                {
                    responseResult.StatusCode = 0;
                    responseResult.StatusMessage = "No record found!!!";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseResult = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return responseResult;
        }

        [HttpPost]
        public async Task<CommonDataOut> MainGroupDropDownChanged()
        {
            CommonDataOut responseResult = new CommonDataOut();

            try
            {
                StockBatch stockBatch;
                // The whole body is read and deserialised in one step; disposing the reader also
                // closes the request body stream, so it cannot be read again later in the action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string post_data = await sr.ReadToEndAsync();
                    stockBatch = JsonConvert.DeserializeObject<StockBatch>(post_data);
                }
                DataSet result = await _stockBatchDB.MainGroupDropDownChanged(stockBatch);
                // The success branch is taken when CheckDsIsNull returns true, which the other
                // actions also treat as "data found".
                if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                {
                    responseResult.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                    responseResult.StatusCode = 1;
                    responseResult.StatusMessage = "Success";
                }
                else
                {
                    responseResult.StatusCode = 0;
                    responseResult.StatusMessage = "No record found!!!";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseResult = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return responseResult;
        }


        /// <summary>
        /// Looks up one purchase item by code or by title. Code wins when both are sent, and the
        /// unused field goes to FetchPurchaseItemData as an empty string, together with the
        /// session's org, location and store location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ItemCodeTitleChanged()
        {
            try
            {
                PurchaseItem purchaseItem;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string post_data = await sr.ReadToEndAsync();
                    purchaseItem = JsonConvert.DeserializeObject<PurchaseItem>(post_data);
                }
                if (!string.IsNullOrEmpty(purchaseItem.Code))
                {
                    var result = await _purchaseOrderDB.FetchPurchaseItemData(SecuritySession.UserProfile.OrgId, purchaseItem.Code.Trim(), "", SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.StoreLocationId);
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                    {
                        return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = 1, StatusMessage = "Success" };
                    }
                    // Echoes the trimmed input back: a Code of " A12 " produces "Entered Item Code
                    // A12 is not valid".
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = string.Format("Entered Item Code {0} is not valid", purchaseItem.Code.Trim()) };
                }
                else if (!string.IsNullOrEmpty(purchaseItem.Title))
                {
                    var result = await _purchaseOrderDB.FetchPurchaseItemData(SecuritySession.UserProfile.OrgId, "", purchaseItem.Title.Trim(), SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.StoreLocationId);
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                    {
                        return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = 1, StatusMessage = "Success" };
                    }
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = string.Format("Entered Item Title {0} is not valid", purchaseItem.Title.Trim()) };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a caught exception and also when both Code and Title are null or
            // empty, so the client cannot tell those two cases apart.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Validates a list of items in one call and returns either the batch details for all of
        /// them or an error naming the invalid ones; there is no partial result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadBatchFromTitle()
        {
            CommonDataOut responseResult = new CommonDataOut();
            try
            {
                List<PurchaseItem> PurchaseItem;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string post_data = await sr.ReadToEndAsync();
                    PurchaseItem = JsonConvert.DeserializeObject<List<PurchaseItem>>(post_data);
                }
                var ErrorItems = "Entered Item is not valid - ";
                var ErrorItemCodes = string.Empty;
                // GetBatchList returns a tuple list whose first entry carries the invalid-codes
                // string and whose second carries the List<StockBatchDetails>; the casts below
                // depend on that order.
                var outList = await _stockBatchDB.GetBatchList(PurchaseItem);
                ErrorItemCodes = outList[0].Item2.ToString();
                List<StockBatchDetails> ResultValues = (List<StockBatchDetails>)outList[1].Item2;
                if (!string.IsNullOrEmpty(ErrorItemCodes))
                {
                    // Drops the last two characters of the joined codes; for example "X1, X2, "
                    // becomes "X1, X2", giving "Entered Item is not valid - X1, X2".
                    ErrorItemCodes = ErrorItemCodes.Remove(ErrorItemCodes.Length - 2);
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = string.Format(ErrorItems + ErrorItemCodes), Data = null };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultValues)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseResult = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return responseResult;
        }

        /// <summary>
        /// Loads stock rows for the organisation, then narrows them in memory according to FilterId
        /// before encrypting the list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockSearchData()
        {
            CommonDataOut responseResult = new CommonDataOut();
            try
            {
                StockStatus StockStatus;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string post_data = await sr.ReadToEndAsync();
                    StockStatus = JsonConvert.DeserializeObject<StockStatus>(post_data);
                }
                // A date equal to the year-1 default, which is what an omitted date deserialises
                // to, is swapped for 1 January 1900 before it reaches the query.
                StockStatus.ExpiryDate = StockStatus.ExpiryDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : StockStatus.ExpiryDate;
                List<StockStatus> ResultValues;
                // Filters 4 and 5 concern expiry, so they load from the expiry query; every other
                // FilterId uses the general search.
                if (StockStatus.FilterId == 5 || StockStatus.FilterId == 4)
                {
                    ResultValues = await _stockEnquiryDB.GetStockStatusForExpireData(SecuritySession.UserProfile.OrgId, StockStatus);
                }
                else
                {
                    ResultValues = await _stockEnquiryDB.GetStockSearchData(SecuritySession.UserProfile.OrgId, StockStatus);
                }
                // 1 keeps items above maximum inventory, 2 those below the reorder point, and 3
                // those below safety stock. Comparisons are strict, so a quantity equal to the
                // threshold is dropped, and an unknown FilterId leaves the list unfiltered.
                if (StockStatus.FilterId == 1)
                {
                    ResultValues = ResultValues.FindAll(x => x.Quantity > x.MaximumInventory);
                }
                else if (StockStatus.FilterId == 2)
                {
                    ResultValues = ResultValues.FindAll(x => x.Quantity < x.ReOrderPoint);
                }
                else if (StockStatus.FilterId == 3)
                {
                    ResultValues = ResultValues.FindAll(x => x.Quantity < x.SafetyStock);
                }
                else if (StockStatus.FilterId == 4)
                {
                    int Days = StockStatus.Days;
                    // The cutoff is today's date plus Days. With Days = 30, anything expiring
                    // within the next 30 days qualifies, including items already expired; a
                    // negative Days moves the cutoff into the past.
                    DateTime date = DateTime.Now.Date.AddDays(Days);
                    ResultValues = ResultValues.FindAll(x => x.ExpiryDate <= date);
                }
                else if (StockStatus.FilterId == 5)
                {
                    // Comparing against today's date at midnight keeps items that expire today out
                    // of the expired set. The second pass then also removes rows whose ExpireDays
                    // is 0.
                    ResultValues = ResultValues.FindAll(x => x.ExpiryDate < DateTime.Now.Date);
                    ResultValues = ResultValues.FindAll(x => x.ExpireDays != 0);
                }
                // The null test covers the unfiltered path; with filters 1 to 5, a null list would
                // already have thrown inside FindAll and been caught below.
                if (ResultValues != null && ResultValues.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultValues)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    responseResult.StatusCode = 0;
                    responseResult.StatusMessage = "No record found!!!";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseResult = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return responseResult;
        }


        /// <summary>
        /// Saves a stock row. An existing row (StockItemId &gt; 0) is checked first, and a new row
        /// goes straight to the update.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateStockData()
        {
            CommonDataOut responseResult = new CommonDataOut();
            try
            {
                StockStatus StockStatus;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string post_data = await sr.ReadToEndAsync();
                    StockStatus = JsonConvert.DeserializeObject<StockStatus>(post_data);
                }
                DataSet result;
                if (StockStatus.StockItemId > 0)
                {
                    var Validate = await _stockEnquiryDB.Validate(StockStatus);
                    // A first cell of the first Validate table greater than zero blocks the save.
                    // A DBNull or non-numeric cell makes Convert.ToInt16 throw, which ends in the
                    // generic retry reply.
                    if (Validate != null && Validate.Tables.Count > 0 && Validate.Tables[0].Rows.Count > 0 && Convert.ToInt16(Validate.Tables[0].Rows[0][0]) > 0)
                    {
                        return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please change batch number as well since expiry date is changed" };
                    }
                }
                // Success requires at least one row in the first returned table, not just a table.
                result = await _stockEnquiryDB.UpdateStockData(StockStatus);
                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    responseResult.StatusCode = 0;
                    responseResult.StatusMessage = "No record found!!!";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseResult = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return responseResult;
        }

        /// <summary>
        /// Passes the deserialised row straight to DeleteStockData with no validation step; success
        /// again means at least one row in the first table, and that DataSet is returned encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteStockData()
        {
            CommonDataOut responseResult = new CommonDataOut();
            try
            {
                StockStatus StockStatus;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string post_data = await sr.ReadToEndAsync();
                    StockStatus = JsonConvert.DeserializeObject<StockStatus>(post_data);
                }
                DataSet result;
                result = await _stockEnquiryDB.DeleteStockData(StockStatus);
                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    responseResult.StatusCode = 0;
                    responseResult.StatusMessage = "No record found!!!";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseResult = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return responseResult;
        }
    }

    
}
