/*
 * Provides versioned, bearer-authenticated POST endpoints for stock item master data. These cover
 * generating the next item code, filling dropdown lists (main groups, sub groups, categories,
 * issue units, drug dosage frequency and schedule) and saving one or more items. The constructor
 * picks an organization-specific connection string once per request, and every data-access helper
 * property builds a fresh object on it. Dropdown actions return their list as encrypted JSON
 * inside a CommonDataOut, with status 1 on data and 0 when empty or failing. OnSaveStockItem
 * accepts a single object or an array, turns either into a list and hands it to
 * CreateOrUpdateItem, which saves the items, drops cached entries and writes an audit record.
 */
using Asp.Versioning;
using LazyCache;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using System.Linq;
using StockItemDBOld = LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA.StockItemDB;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template addresses each action by its method name under the version segment, so
    /// GetMaxCode is reached at api/v1/StockItem/GetMaxCode.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [DecryptAPIRequest(2, 4, 5)]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockItemController : ControllerBase
    {

        /// <summary>
        /// Set only in the constructor and read by every helper property, so all database work in
        /// one request uses the same organization's connection.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        public StockItemController(IOptions<ConnectionStrings> _strConnectionString,
            IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // A non-empty OrgId header is used only when no session profile exists; when both are
            // present the session's OrgId wins. When the header is empty, the session profile must
            // exist because its OrgId is read directly, and a non-numeric header makes int.Parse
            // throw.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }

            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Each read of this property constructs a new CommonFunction instead of reusing one.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }
        /// <summary>
        /// This StockItemDB comes from the ProcurementDA namespace and serves the dropdown lookups;
        /// a new instance is built on every access.
        /// </summary>
        public StockItemDB _StockItemDB
        {
            get
            {
                return new StockItemDB(strConnectionString);
            }
        }
        /// <summary>
        /// The aliased StockItemDB from InventoryPlanningDA is a different class, used here only
        /// for saving items.
        /// </summary>
        public StockItemDBOld _StockItemDBOld
        {
            get
            {
                return new StockItemDBOld(strConnectionString);
            }
        }

        /// <summary>
        /// Every access yields a new clConn, so GetMaxCode below works with separate instances for
        /// the scalar call and for each parameter it builds.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        [HttpPost]
        public async Task<string> GetMaxCode()
        {
            string ReturnCode = "";
            try
            {
                // Adds one to the highest Code for the organization and location and left-pads it
                // to eight characters, so a maximum of 42 gives '00000000'+'43', cut by RIGHT to
                // '00000043'. With no rows, max is null, the whole expression becomes null and
                // ISNULL returns '20000001'.
                string query = """
select isnull(RIGHT ('00000000'+CAST(max(Code)+1  as Varchar) ,8),'20000001') as Code  from [dbo].[StockItemMaster] where OrgId=@rOrgId and LocationId=@rLocationId
""";
                // Organization and location both come from the session profile, not the request,
                // so this action needs a logged-in session.
                var _Code = await clConnObj.ExecuteSQLScalarAsync(query, CommandType.Text, new SqlParameter[]{ clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()) });
                // The scalar result is normalized through CheckNullString, which the caller
                // receives as its string.
                ReturnCode = Common.CheckNullString(_Code);
            }
            catch (Exception e)
            {
                // On any failure the error is logged and the caller gets the empty string set at
                // the start.
                Serilog.Log.Error(e, e.Message);
            }
            return ReturnCode;
        }

        [HttpPost]
        public async Task<CommonDataOut> BindMainGroupDropDownList()
        {
            try
            {
                string jsonData ;
                // The body is read to the end and the reader then disposes the request stream, so
                // it can be consumed only once.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                // The body must be a flat JSON object with string values. A missing "orgId" key
                // throws KeyNotFoundException and ends in the "Please try again" response.
                var jsonMain = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                var orgId = Convert.ToInt32(jsonMain["orgId"]);

                // The organization comes from the request body here, not from the session used by
                // GetMaxCode.
                var data = await _StockItemDB.BindMainGroupDropDownList(orgId);
                // Both a null result and an empty list lead to status 0 with "No record found!!!".
                if (data != null && data.Count > 0)
                {
                    // The list is serialized to JSON and then encrypted with
                    // EncryptAPIData_unicode, so the client must decrypt Data before parsing it.
                    return new()
                    {
                        Data = JsonConvert.SerializeObject(data).EncryptAPIData_unicode(),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception e)
            {
                 Serilog.Log.Error(e, e.Message);
            }
            // Reached only when an exception was caught and logged above.
            return new()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindSubGroupDropDownList()
        {
            try
            {

                string jsonData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var jsonMain = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                // Sub groups are filtered by both the chosen main group and the organization, and
                // both keys must be present in the body.
                var GroupId = Convert.ToInt32(jsonMain["mainGroupId"]);
                var orgId = Convert.ToInt32(jsonMain["orgId"]);

                var data = await _StockItemDB.BindSubGroupDropDownList(GroupId, orgId);
                if (data != null && data.Count > 0)
                {
                    return new()
                    {
                        Data = JsonConvert.SerializeObject(data).EncryptAPIData_unicode(),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception e)
            {
                 Serilog.Log.Error(e, e.Message);
            }
            return new()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindCategoryDropDownList()
        {
            try
            {
                string jsonData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var jsonMain = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                var orgId = Convert.ToInt32(jsonMain["orgId"]);
                // Same flow as the main group list: the body supplies only the organization id.
                var data = await _StockItemDB.BindCategoryDropDownList(orgId);
                if (data != null && data.Count > 0)
                {
                    return new()
                    {
                        Data = JsonConvert.SerializeObject(data).EncryptAPIData_unicode(),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception e)
            {
                 Serilog.Log.Error(e, e.Message);
            }
            return new()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindIssueUOMDropDownList()
        {
            try
            {
                string jsonData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var jsonMain = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                var orgId = Convert.ToInt32(jsonMain["orgId"]);

                // Issue units of measure are looked up per organization taken from the body.
                var data = await _StockItemDB.BindIssueUOMDropDownList(orgId);

                if (data != null && data.Count > 0)
                {
                    return new()
                    {
                        Data = JsonConvert.SerializeObject(data).EncryptAPIData_unicode(),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception e)
            {
                 Serilog.Log.Error(e, e.Message);
            }
            return new()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindDrugDosageFrequencyDropDownList()
        {
            try
            {
                // No request body is read here; the lookup takes no arguments.
                var data = await _StockItemDB.BindDrugDosageFrequencyDropDownList();

                if (data != null && data.Count > 0)
                {
                    return new()
                    {
                        Data = JsonConvert.SerializeObject(data).EncryptAPIData_unicode(),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception e)
            {
                 Serilog.Log.Error(e, e.Message);
            }
            return new()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindDrugDosageScheduleDropDownList()
        {
            try
            {
                // Like the frequency list, this lookup reads no body and takes no arguments.
                var data = await _StockItemDB.BindDrugDosageScheduleDropDownList();
                if (data != null && data.Count > 0)
                {
                    return new()
                    {
                        Data = JsonConvert.SerializeObject(data).EncryptAPIData_unicode(),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    }; ;
                }
                return new()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception e)
            {
                 Serilog.Log.Error(e, e.Message);
            }
            return new()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

       
        /// <summary>
        /// Bound by the framework from a JSON array body, and also called directly by
        /// OnSaveStockItem with an already built list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateItem([FromBody] List<LordeFen.Core.Business.MaterialManagementBE.StockItem> stockItems)
        {
           
            // A null or empty list is rejected before any database call.
            if (stockItems == null || !stockItems.Any())
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Invalid Stock Item data."
                };
            }

            try
            {
                // A positive result means the save succeeded; the negative values handled below
                // identify specific rejections.
                var result = await _StockItemDBOld.CreateStockItemMaster(stockItems);

                if (result > 0)
                {
                    // Removes the code and title entries so later reads rebuild them. The
                    // org-scoped key uses the OrgId followed by "||", and only that exact key text
                    // is removed.
                    IAppCache cache = new CachingService();
                    cache.Remove("Ip.StockItemMasterCode");
                    cache.Remove("Ip.StockItemMasterCode|" + SecuritySession.UserProfile?.OrgId + "||");
                    cache.Remove("InventoryPlanning.ItemTitleAll");
                    // Create versus Update is decided from the first item alone: an Id of 0 means
                    // Create, so a list mixing new and existing items is logged by its first
                    // entry.
                    string processType = stockItems.First().Id == 0 ? "Create" : "Update";
                    // The audit entry carries the session's organization, user and session ids
                    // with the first item's code and name.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.StockItemMaster, processType, 0,
                    "Code-" + stockItems.First().Code + ", Name-" + stockItems.First().Title, 3, 2023);
                    return new CommonDataOut
                    {
                        StatusCode = 1,
                        StatusMessage = "Saved SuccessFully."
                    };
                }

                // The switch has no default arm, so a result of 0 or any unlisted negative throws
                // a SwitchExpressionException and ends in the catch below with status 0.
                return result switch
                {
                    -102 => new CommonDataOut { StatusCode = -102, StatusMessage = "Code Already Exists" },
                    -103 => new CommonDataOut { StatusCode = -103, StatusMessage = "Name Already Exists" },
                    -101 => new CommonDataOut { StatusCode = -101, StatusMessage = "Error occurred during processing." },

                };
            }
            catch (Exception ex)
            {
                 // Exceptions from the save, cache clearing, auditing or the unmatched switch all
                 // end here.
                 Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "An error occurred. Please try again."
                };
            }


        }


        /// <summary>
        /// Reads the raw body itself so that either a single item object or an array of items can
        /// be posted to one endpoint.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OnSaveStockItem()
        {
            try
            {
                
                string requestBody;
                using (var reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                }
               
                List<LordeFen.Core.Business.MaterialManagementBE.StockItem> stockItems;

                // Whitespace is trimmed before the check, so a body starting with spaces and then
                // '[' is still read as a list.
                if (requestBody.Trim().StartsWith("["))
                {
                    stockItems = JsonConvert.DeserializeObject<List<LordeFen.Core.Business.MaterialManagementBE.StockItem>>(requestBody);
                }
                else
                {
                    // An empty or "null" body deserializes to null here, and the next line then
                    // throws into the catch below.
                    var singleItem = JsonConvert.DeserializeObject<LordeFen.Core.Business.MaterialManagementBE.StockItem>(requestBody);
                    // Only the single-object path passes these numeric fields through
                    // Convert.ToDecimal; items in an array are saved as deserialized.
                    singleItem.StandardPrice = Convert.ToDecimal(singleItem.StandardPrice);
                    singleItem.DrawSize = Convert.ToDecimal(singleItem.DrawSize);
                    singleItem.DurgDosageQty = Convert.ToDecimal(singleItem.DurgDosageQty);

                    singleItem.LastPurchasePrice = Convert.ToDecimal(singleItem.LastPurchasePrice);
                    singleItem.WeightedAverage = Convert.ToDecimal(singleItem.WeightedAverage);
                    singleItem.MaximumInventory = Convert.ToDecimal(singleItem.MaximumInventory);
                    singleItem.ReOrderPoint = Convert.ToDecimal(singleItem.ReOrderPoint);
                    singleItem.SafetyStock = Convert.ToDecimal(singleItem.SafetyStock);


                    singleItem.ReOrderQuantity = Convert.ToDecimal(singleItem.ReOrderQuantity);
                    singleItem.DispenseQuantityAlertLimit = Convert.ToDecimal(singleItem.DispenseQuantityAlertLimit);

                    // Wrapping the single item in a list lets both paths share one save call.
                    stockItems = new List<LordeFen.Core.Business.MaterialManagementBE.StockItem> { singleItem };
                }


                // Catches a "null" or "[]" array payload, which deserializes to null or an empty
                // list.
                if (stockItems == null || !stockItems.Any())
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Invalid request payload."
                    };
                }


                // A direct method call, not a new HTTP request, so the already-read body is not
                // needed again.
                var dataResult = await CreateOrUpdateItem(stockItems);

                // Because of the OR, every non-null result is copied through, including negative
                // codes such as -102 for a duplicate code.
                if (dataResult != null || dataResult.StatusCode > 0)
                {
                    return new CommonDataOut
                    {
                        StatusCode = dataResult.StatusCode,
                        StatusMessage = dataResult.StatusMessage
                    };
                }

                // Reached only when the condition above is false.
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            catch (Exception e)
            {
                 // Parse failures, a null single item and errors from the save path all return the
                 // same generic message.
                 Serilog.Log.Error(e, e.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

    }

    
}
