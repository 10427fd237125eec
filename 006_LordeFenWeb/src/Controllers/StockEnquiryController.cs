/*
 * Serves bearer-authenticated POST endpoints for stock enquiry: checking an item by code or title,
 * searching and exporting stock enquiry rows, and listing stock details for a department and item.
 * Each action reads the raw JSON body and calls a PurchaseOrderDB or StockEnquiryDB created on
 * each access from the connection settings picked in the constructor. It passes the session's
 * OrgId, plus location ids for the item check. When Common.CheckDsIsNull returns true for the data
 * set, it is returned encrypted with status 1; otherwise status 0 carries a not-valid or not-found
 * message. Exceptions are logged and answered with status 0 "Please try again".
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Asp.Versioning;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Portal.Portal.Entity;
 
namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockEnquiryController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the organisation resolved at construction, shared by both
        /// accessor properties.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Kept so the constructor can read the OrgId header when there is no signed-in profile.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
 
        public StockEnquiryController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // Without a signed-in session, the OrgId header must parse as an integer, or construction
            // throws before any action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
 
        /// <summary>
        /// Each access builds a new StockEnquiryDB, and the property below a new PurchaseOrderDB,
        /// so no database object is shared between calls.
        /// </summary>
        private StockEnquiryDB _stockEnquiryDB { get { return new StockEnquiryDB(strConnectionString); } }
        private PurchaseOrderDB _purchaseOrderDB { get { return new PurchaseOrderDB(strConnectionString); } }
 
        /// <summary>
        /// Code wins when both Code and Title are given, and the other field goes to
        /// FetchPurchaseItemData as an empty string. Values are trimmed first, so code " A1 " is
        /// looked up as "A1", and a miss reports "Entered Item Code A1 is not valid".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ItemCodeTitleChanged()
        {
            try
            {
                PurchaseItem purchaseItemBE;
 
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    purchaseItemBE = JsonConvert.DeserializeObject<PurchaseItem>(value);
                }
 
                // A body of JSON null gives a null PurchaseItem, which throws here and ends in the
                // generic failure.
                if (!string.IsNullOrEmpty(purchaseItemBE.Code))
                {
                    // OrgId, LocationId and StoreLocationId come from the session, so a request
                    // that reached the constructor through the OrgId header alone throws here.
                    DataSet dtPurchaseItemData = await _purchaseOrderDB.FetchPurchaseItemData(SecuritySession.UserProfile.OrgId, purchaseItemBE.Code.Trim(), string.Empty, SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.StoreLocationId);
 
                    if (Common.CheckDsIsNull(dtPurchaseItemData))
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dtPurchaseItemData)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = string.Format("Entered Item Code {0} is not valid", purchaseItemBE.Code.Trim())
                        };
                    }
                }
                else if (!string.IsNullOrEmpty(purchaseItemBE.Title))
                {
                    DataSet dtPurchaseItemData = await _purchaseOrderDB.FetchPurchaseItemData(SecuritySession.UserProfile.OrgId, string.Empty, purchaseItemBE.Title.Trim(), SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.StoreLocationId);
 
                    if (Common.CheckDsIsNull(dtPurchaseItemData))
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dtPurchaseItemData)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = string.Format("Entered Item Title {0} is not valid", purchaseItemBE.Title.Trim())
                        };
                    }
                }
 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            // Also returned when Code and Title are both null or empty, since neither branch runs.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
 
 
        /// <summary>
        /// The whole deserialized StockEnquiry object is passed through as the filter; an empty
        /// result gives "No record found!!!" rather than an error.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockEnquirySearchData()
        {
            try
            {
                StockEnquiry stockEnquiryBE;
 
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    stockEnquiryBE = JsonConvert.DeserializeObject<StockEnquiry>(value);
                }
 
                // UserProfile is read without the null-conditional used in the constructor, so a
                // header-only request throws here and gets the generic failure.
                DataSet dtStockEnquiryData = await _stockEnquiryDB.GetStockEnquirySearchData(SecuritySession.UserProfile.OrgId, stockEnquiryBE);
 
                if (Common.CheckDsIsNull(dtStockEnquiryData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dtStockEnquiryData)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
 
        /// <summary>
        /// Follows the search action step for step; only the StockEnquiryDB method called differs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockEnquiryExportData()
        {
            try
            {
                StockEnquiry stockEnquiryBE;
 
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    stockEnquiryBE = JsonConvert.DeserializeObject<StockEnquiry>(value);
                }
 
                DataSet dtStockEnquiryData = await _stockEnquiryDB.GetStockEnquiryExportData(SecuritySession.UserProfile.OrgId, stockEnquiryBE);
 
                if (Common.CheckDsIsNull(dtStockEnquiryData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dtStockEnquiryData)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
 
        /// <summary>
        /// Reads a flat string dictionary, and all three keys must be present or
        /// KeyNotFoundException ends in the generic failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockEnquiryDetailList()
        {
            try
            {
                Dictionary<string, string> data;
 
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                }
 
                // A null DepartmentId converts to 0 and non-integer text throws FormatException;
                // ItemCode and ItemName go on as sent, null included.
                int DepartmentId = Convert.ToInt32(data["DepartmentId"]);
                string ItemCode = data["ItemCode"];
                string ItemName = data["ItemName"];
                
 
                // Results are limited to the session's OrgId, and a set for which CheckDsIsNull is
                // false yields "No record found!!!".
                DataSet dtStockEnquiryData = await _stockEnquiryDB.GetStockEnquiryDetailList(SecuritySession.UserProfile.OrgId, DepartmentId,ItemCode, ItemName);
 
                if (Common.CheckDsIsNull(dtStockEnquiryData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dtStockEnquiryData)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
 
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
