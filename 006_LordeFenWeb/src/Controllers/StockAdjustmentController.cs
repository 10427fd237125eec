/*
 * Serves the stock adjustment screen as a versioned, bearer-authenticated JSON API. Most POST
 * actions read their input from the raw request body, or from a multipart form for import, call a
 * database helper, and wrap the outcome in a CommonDataOut. Its Data is the JSON result passed
 * through EncryptAPIData_unicode, and its StatusCode is 1 for success and 0 otherwise. The
 * constructor fixes one organisation's connection settings, and every helper property builds a
 * fresh database object from them on each access. Reason lists are cached per organisation and
 * shared between the reason dropdown and the Excel template builder. Imports run in a fixed order:
 * save the upload, read it into a DataSet, check row counts, validate, save, then turn the keyed
 * outcome into a message sorted by ExtractLineNumber.
 */
using Asp.Versioning;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{

    /// <summary>
    /// Each public action is a POST reached through the route template, so SearchDatas under
    /// version 1.0 answers POST api/v1/StockAdjustment/SearchDatas, and callers must present a
    /// bearer token.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(new object[] { 2, 5, 4 })]
    public class StockAdjustmentController : ControllerBase
    {
        #region Global Variables        
        // Connection settings chosen for one organisation in the constructor. All database helpers
        // below and the reason cache key read from them, so they must be set before any action
        // runs.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        // Used by the constructor to read the OrgId request header.
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        // Shared cache holding reason lists under keys built from the organisation id, so each
        // organisation gets its own entry.
        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;
        // Expression-bodied, so each read of this property constructs a new StockEnquiryDB over
        // the current connection settings and no state carries between calls; the same holds for
        // every helper property below.
        private StockEnquiryDB _stockEnquiryDB => new StockEnquiryDB(strConnectionString);

        #region Object & Services
        public StockTakeCycleDB _stockTakeCycleDB => new StockTakeCycleDB(strConnectionString);
       
        private StockAdjustmentDB _stockAdjustmentDB => new StockAdjustmentDB(strConnectionString);
        public StockIssueDB _stockIssueDB => new StockIssueDB(strConnectionString);
        // Unlike the other helpers it also takes the configuration; it serves the location list
        // and report rendering.
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, _Configuration);
        #endregion

        #endregion

        #region Constructor
        // Picks the organisation whose database serves this request. When the OrgId header is
        // non-empty and the session has no user profile, the header is parsed as an int and used;
        // otherwise the session profile's OrgId is used. For example, header OrgId 12 with no
        // profile selects organisation 12, while a logged-in user's own organisation wins even
        // when the header is present. A non-numeric header makes int.Parse throw during
        // construction.
        public StockAdjustmentController(IOptions<ConnectionStrings> _strConnectionString, IOptions<Core.AppSettings> options, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment,
                                        IHttpContextAccessor context, IConfiguration configuration, Core.Framework.BaseFrameworkBE.ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            Cache = cache;
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            // Kept for resolving the web root when saving uploads and loading the Excel template.
            Environment = webHostEnvironment;
           
        }
        #endregion

        #region Function

        // Expects a JSON object of string values with a StoreLocationId key and passes that
        // location with the session organisation to GetLocationFreezeVerification. Any count above
        // zero is returned encrypted with status 1, while zero gives status 0 and no data.
        [HttpPost]
        public async Task<CommonDataOut?> LoadSearchLists()
        {
            try
            {
                Dictionary<string, string> dynData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    dynData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                // A missing key throws KeyNotFoundException and a non-numeric value throws
                // FormatException; both are caught below and answered with the retry reply.
                int intLocation = Convert.ToInt32(dynData["StoreLocationId"]);
                int resultFrom = await _stockTakeCycleDB.GetLocationFreezeVerification(SecuritySession.UserProfile.OrgId, intLocation);

                var ds = resultFrom;
                // For example, a count of 3 is sent as the encrypted JSON text 3 with status 1 and
                // Success.
                return new CommonDataOut
                {
                    Data = ds > 0 ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds > 0 ? 1 : 0,
                    StatusMessage = ds > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Every failure, bad input included, ends in the same generic reply after logging,
                // so the caller cannot tell parse errors from database errors; the other actions
                // follow the same pattern.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        // Takes no input. The list is fetched with the fixed argument 1, and an empty list is
        // reported as no record rather than as an error.
        [HttpPost]
        public async Task<CommonDataOut?> LoadLocationDropdownLists()
        {
            try
            {
                int intStore = 1;
                var lstLocationDropdownList = await commonFunction.GetLocationDropDownList(intStore);
                var result = lstLocationDropdownList;
                return new CommonDataOut
                {
                    Data = result.Count > 0 ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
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

        [HttpPost]
        public async Task<CommonDataOut?> LoadReasonDropdownLists()
        {
            try
            {
                // The key joins the prefix with the organisation id, e.g.
                // LoadReasonDropdownLists_7 for organisation 7, and the factory supplies the list
                // from the database when the cache needs it. StockAdjustmentTemplateGet uses the
                // same key, so either action can fill the entry for the other.
                var lstReasonDropdownList = await Cache.GetOrAddAsync("LoadReasonDropdownLists_" + strConnectionString.Value.OrgId, async () =>
                {
                    var lstReasonDropdownList = await _stockAdjustmentDB.LoadReasonDropdownLists();
                    return lstReasonDropdownList;
                });

                var result = lstReasonDropdownList;
                if (result != null || result.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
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

        // Looks up an item by code and/or name within the session user's store location, not a
        // location from the body. A null code or name becomes an empty string, and when both are
        // empty no lookup happens and the method falls through to the retry reply.
        [HttpPost]
        public async Task<CommonDataOut?> ItemCodeTitleChanged()
        {
            try
            {
                StockAdjustmentDetail obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<StockAdjustmentDetail>(body);
                }

                var LocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                var Code = !string.IsNullOrEmpty(obj.Code) ? obj.Code : "";
                var Title = !string.IsNullOrEmpty(obj.Name) ? obj.Name : "";

                if (!string.IsNullOrEmpty(Code) || !string.IsNullOrEmpty(Title))
                {

                    // Reached when at least one of code or name is non-empty; both are passed as
                    // they are, blanks included.
                    var resultFrom = await _stockAdjustmentDB.ItemCodeTitleChanged(LocationId, Code, Title);

                    var result = resultFrom;
                    // Only a null result counts as no record here; unlike the list endpoints there
                    // is no count check.
                    if (result != null)
                    {
                        return new CommonDataOut
                        {
                            Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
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

        // Reads a StockAdjustmentDetail and fetches details for the chosen batch.
        // CodeIDHiddenField is converted with Convert.ToInt32 before the call.
        [HttpPost]
        public async Task<CommonDataOut?> BatchNoChangeDropDownList()
        {
            try
            {

                StockAdjustmentDetail obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<StockAdjustmentDetail>(body);
                }


                // The location comes from the request body here, whereas ItemCodeTitleChanged uses
                // the session's store location.
                var resultFrom = await _stockAdjustmentDB.BatchNoDropDownListChanged(obj.BatchNoId, obj.LocationId, Convert.ToInt32(obj.CodeIDHiddenField), obj.BatchNo, obj.BatchNoId);

                var result = resultFrom;
                if (result != null)
                {
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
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

        // Accepts PhysicalQty, ReasonId and ReasonTitle as strings in a JSON object and calls the
        // database only when the physical quantity is zero.
        [HttpPost]
        public async Task<CommonDataOut?> ExpiredMedicineClicked()
        {
            try
            {
                Dictionary<string, string> obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                string PhysicalQty = obj["PhysicalQty"].ToString();
                // ReasonId is converted before the quantity check, so a missing or non-numeric
                // ReasonId fails the whole call even when the quantity itself would be rejected.
                var ReasonId = Convert.ToInt32(obj["ReasonId"]);
                string ReasonTitle = obj["ReasonTitle"].ToString();

                // The quantity must parse to exactly zero. "0" and "0.00" pass; "2" or an empty
                // string get the message that it must be 0; text that is not a number makes
                // decimal.Parse throw, so the retry reply is sent.
                if (!string.IsNullOrEmpty(PhysicalQty) && (decimal.Parse(PhysicalQty) == Convert.ToDecimal(0)))
                {
                    var resultFrom = await _stockAdjustmentDB.ExpiredMedicineClicked(Convert.ToDecimal(PhysicalQty), ReasonId, ReasonTitle);
                    
                    var result = resultFrom;
                    // An empty list is treated as no record here, unlike the null-only checks in
                    // the neighbouring lookups.
                    if (result != null && result.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage =  "No record found!!!"
                        };
                    }
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Physical Quantity must be 0"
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

        // Loads a saved adjustment by the AdjustmentNumber in the body; only a null result is
        // reported as no record.
        [HttpPost]
        public async Task<CommonDataOut?> AdjustmentNoChanged()
        {
            try
            {

                StockAdjustment obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<StockAdjustment>(body);
                }
                var resultFrom = await _stockAdjustmentDB.AdjustmentNoChanged(obj.AdjustmentNumber);
                
                var result = resultFrom;
                if (result != null)
                {
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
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

        // Searches adjustments with the filter fields of a StockAdjustment read from the body,
        // after filling in open date bounds.
        [HttpPost]
        public async Task<CommonDataOut?> SearchDatas()
        {
            try
            {

                StockAdjustment obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<StockAdjustment>(body);
                }

                // A date the client leaves out deserializes to DateTime's default, midnight on 1
                // January of year 1. FromDate then becomes 1 January 1900 and ToDate the current
                // local time, so omitting both searches from 1900 up to now, while supplied dates
                // are kept. Day and month in the literal are both 01, so culture-specific parsing
                // order does not change it.
                obj.FromDate = obj.FromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : obj.FromDate;
                obj.ToDate = obj.ToDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? DateTime.Now : obj.ToDate;

                var resultFrom = await _stockAdjustmentDB.SearchDatas(obj);
                
                var result = resultFrom;
                if (result != null)
                {
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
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

        // Saves the adjustment described by the body and reads the first row of the first returned
        // table. Column 0 is a status code, and on status 1 columns 1 and 2 carry the adjustment
        // id and number sent back to the client.
        [HttpPost]
        public async Task<CommonDataOut?> AdjustClicked()
        {
            try
            {
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                StockAdjustment obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<StockAdjustment>(body);
                }

                // Tables[0] is read directly below, so a DataSet without tables throws and the
                // retry reply is sent.
                var resultFrom = await _stockAdjustmentDB.AdjustClicked(obj);
               
                var result = resultFrom;
                // Status 1 is success. For example, a row of 1, 57 and an empty third column
                // returns only StockAdjustmentIDHiddenField = 57, because blank values are left
                // out of the dictionary.
                if (result.Tables[0] != null && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0][0].ToString() == "1")
                {
                    if (result.Tables[0].Rows[0][1].ToString() != null && result.Tables[0].Rows[0][1].ToString() != "")
                    {
                        keyValuePairs.Add("StockAdjustmentIDHiddenField", result.Tables[0].Rows[0][1].ToString());
                    }

                    if (result.Tables[0].Rows[0][2].ToString() != null && result.Tables[0].Rows[0][2].ToString() != "")
                    {
                        keyValuePairs.Add("AdjustmentNumber", result.Tables[0].Rows[0][2].ToString());
                    }

                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(keyValuePairs)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else if(result.Tables[0] != null && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0][0].ToString() == "-300")
                {
                    // Status -300 gets the missing-prefix message; any other status, or a table
                    // with no rows, gets the general adjust error.
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Prefix For Stock Adjustment has not beed created"
                    };
                }
                else 
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Error on adjust Stock"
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

        // Runs the stock status search for the session organisation with filters from the body. It
        // reshapes the result into one DataTable with eight fixed display-named columns, which is
        // serialized as a DataSet and encrypted.
        [HttpPost]
        public async Task<CommonDataOut?> LoadExport()
        {
            try
            {
                StockStatus obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<StockStatus>(body);
                }

                string strResult = string.Empty;
                var loData = await _stockEnquiryDB.GetStockStatusSearchData(SecuritySession.UserProfile.OrgId, obj);
                var lstData = loData;
                // Serializing the DataSet wrapper produces a JSON object keyed by table name, not
                // a bare array.
                DataSet dataSet = new DataSet();
                // A null or empty search result skips the table entirely and falls through to the
                // retry reply, not a no-record message.
                if (lstData != null && lstData.Count > 0)
                {
                    DataTable dataTable = new DataTable();
                    dataTable.Columns.Add("Sub Location");
                    dataTable.Columns.Add("Item Code");
                    dataTable.Columns.Add("Item Name");
                    dataTable.Columns.Add("UOM");
                    dataTable.Columns.Add("Maximum Inventory");
                    dataTable.Columns.Add("Re Order Point");
                    dataTable.Columns.Add("Safety Stock");
                    dataTable.Columns.Add("Quantity");

                    // Values in Rows.Add follow the header order above: location name, code, name,
                    // UOM, maximum inventory, reorder point, safety stock, quantity.
                    foreach (StockStatus item in lstData)
                    {
                        dataTable.Rows.Add(item.StoreLocationName, item.StockItemCode, item.StockItemName
                            , item.UOM, item.MaximumInventory, item.ReOrderPoint, item.SafetyStock, item.Quantity);
                    }

                    dataSet.Tables.Add(dataTable);

                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)),
                            StatusCode = dataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                            StatusMessage = dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                        };
                    }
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

        // Imports adjustment lines from a spreadsheet sent as multipart form data with
        // AdjustmentNo, StockAdjustmentIDHiddenField and Remarks form fields. Only the first file
        // is used, and a request with no file goes straight to the retry reply.
        [HttpPost]
        public async Task<CommonDataOut?> LoadImport()
        {
            try
            {
                Dictionary<string, string> Result = new Dictionary<string, string>();
                DataSet dtExcelData = new DataSet();
                string strError;
                DataSet ds = new DataSet();
                if (Request.Form.Files.Count > 0)
                {
                    //Get form data
                    string AdjustmentNo = Request.Form["AdjustmentNo"].ToString();
                    string FileName = Request.Form["FileName"].ToString();
                    string StockAdjustmentIDHiddenField = Request.Form["StockAdjustmentIDHiddenField"].ToString();
                    string Remarks = Request.Form["Remarks"].ToString();
                    //Upload file
                    string subPath = LordeFen.Core.Common.Common.CommonUploadDirectory();
                    var webRootPath = Environment.WebRootPath;
                    // Files are stored under the web root in the folder named by
                    // CommonUploadDirectory.
                    string newPath = Path.Combine(webRootPath, subPath);
                    var file = Request.Form.Files[0];
                    // Only files whose extension passes ValidateDefaultExtension are saved and
                    // read. Otherwise dtExcelData stays a DataSet with no tables, so the Tables[0]
                    // check below throws and the catch sends the retry reply.
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(file.FileName))
                    {
                        LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(strConnectionString);
                        await common.UploadImage(file.FileName, file, newPath);

                        //Get file name
                        var assumedImgName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                        //Get Complete file path & name
                        string strAssumedImgPath = Path.Combine(newPath, Path.GetFileName(assumedImgName));
                        //Check if file is exist or not - if exist then only pass to read
                        bool basePathExists = System.IO.File.Exists(strAssumedImgPath);
                        // The saved file is looked up by the name in the part's
                        // Content-Disposition header, cut to its last segment by Path.GetFileName.
                        // Reading therefore depends on UploadImage storing the file under that
                        // same name in newPath; if no file is found there, nothing is read.
                        if (basePathExists)
                        {
                            // ReadExcelDataSet fills the DataSet; only its first table is checked
                            // and validated below.
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(strAssumedImgPath);
                        }
                    }

                    //Check the excel is not having an data
                    if (dtExcelData.Tables[0].Rows.Count < 1)
                    {
                        // A sheet with no data rows is rejected before any validation or database
                        // work.
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "File Data not found"
                        };
                    }

                    //Check the excel is not having an data greater than 500
                    if (dtExcelData.Tables[0].Rows.Count > 500)
                    {
                        // At most 500 rows are accepted: 500 passes, while 501 is refused with a
                        // message naming the limit.
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = $"More than {500} records cannot be imported"
                        };
                    }

                    // LoadDataset supplies the expected column layout. Field validation against it
                    // and content validation of the first table both append text to strError, and
                    // only an empty result lets the save run.
                    var ldsColumns = await _stockAdjustmentDB.LoadDataset();
                    var ddColumns = ldsColumns;
                    strError = ExportToExcelCommon.ValidateImportFields(ddColumns, dtExcelData);
                    strError += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                    if (strError == "")
                    {
                        // The save result is iterated as string-to-object pairs, and each value
                        // may hold several messages joined by <br>.
                        var saveResult = await _stockAdjustmentDB.LoadImport(dtExcelData, AdjustmentNo, 
                            StockAdjustmentIDHiddenField, Remarks);
                        var hashtable = saveResult;
                        foreach (KeyValuePair<string, object> item in hashtable)
                        {
                            string errLineNos = "";
                            if (item.Value != null && item.Value.ToString() != "")
                            {
                                var messages = item.Value.ToString().Split(new[] { "<br>" }, StringSplitOptions.RemoveEmptyEntries)
                                                .Select(line => line.Trim())
                                                .Select(line => new
                                                {
                                                    Text = line,
                                                    LineNumber = ExtractLineNumber(line)
                                                })
                                                .OrderBy(x => x.LineNumber)
                                                .Select(x => x.Text)
                                                .ToList();


                                // The sorted text is sent only for the NoRecord and ReasonBlank
                                // keys, although it is built for every entry with a value.
                                errLineNos += string.Join("<br>\n", messages);
                            }

                            //if Success
                            if (item.Key == "Success")
                            {
                                // The first entry with a recognised key decides the reply. Entries
                                // with other keys are skipped, and if none match, the loop ends
                                // and the retry reply is sent.
                                return new CommonDataOut
                                {
                                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                StatusCode = 1,
                                    StatusMessage = "Success"
                                  
                                   
                                };
                            }
                            else if (item.Key == "NoRecord")
                            {
                                return new CommonDataOut
                                {
                                    StatusCode = 0,
                                    StatusMessage = errLineNos
                                };
                            }
                            else if (item.Key == "InValid1")
                            {
                                // InValid1 and InValid2 produce the same message, and both return
                                // the entry's value as encrypted data.
                                return new CommonDataOut
                                {
                                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                    StatusCode = 0,
                                    StatusMessage = "InValid File"
                                };
                            }
                            else if (item.Key == "ExistRecord")
                            {
                                // ExistRecord is reported with the blank sheet message and its
                                // value as data.
                                return new CommonDataOut
                                {
                                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                    StatusCode = 0,
                                    StatusMessage = "Blank Sheet Found !!!"
                                };
                            }
                            else if (item.Key == "ReasonBlank")
                            {
                                return new CommonDataOut
                                {
                                    StatusCode = 0,
                                    StatusMessage = errLineNos
                                };
                            }
                            else if (item.Key == "InValid2")
                            {
                                return new CommonDataOut
                                {
                                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                    StatusCode = 0,
                                    StatusMessage = "InValid File"
                                };
                            }
                        }
                    }
                    else
                    {
                        // Validation errors are returned as text exactly as the two validators
                        // produced them.
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = strError
                        };
                    }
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

        // Builds a filled copy of the Stock_Adjustment.xlsx template for the items in the body.
        // The body is a JSON array deserialized to a DataTable with ItemCode, ItemName and
        // IsBatchWise columns, and the workbook is returned as base64 in a plain JSON result
        // rather than an encrypted CommonDataOut.
        [HttpPost]
        public async Task<IActionResult?> StockAdjustmentTemplateGet()
        {
            try
            {
                DataTable dataTable = new DataTable();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    dataTable = JsonConvert.DeserializeObject<DataTable>(body);
                }

                // Load the template file
                string templatePath = System.IO.Path.Combine(Environment.WebRootPath, "ContentTemplates", "Template", "Stock_Adjustment.xlsx");
                var workbook = new XLWorkbook(templatePath);
                // Placeholder only; it is replaced by the saved workbook bytes before the response
                // is built.
                byte[] buffer = new byte[10];
                using (workbook)
                {
                    var worksheet = workbook.Worksheet(1);

                    // Remove all rows except the header
                    var lastRow = worksheet.LastRowUsed().RowNumber();
                    // Clears every row below the header so only the template's first row survives;
                    // a template with just the header is left alone.
                    if (lastRow > 1)
                    {
                        worksheet.Rows(2, lastRow).Delete();
                    }

                    // Inserting one column before column 1 shifts every template column right by
                    // one. The new column A holds the item code and the template's own headers
                    // start at B; A1 and F1 copy B1's style so the added headers match.
                    worksheet.Column(1).InsertColumnsBefore(1);
                    worksheet.Cell("A1").Style = worksheet.Cell("B1").Style;
                    worksheet.Cell("A1").Value = "StockItemCode";

                    worksheet.Cell("F1").Style = worksheet.Cell("B1").Style;
                    worksheet.Cell("F1").Value = "IsBatchWise";


                    worksheet.Column("A").Width = 18.897;
                    worksheet.Column("B").Width = 22.677;
                    worksheet.Column("F").Width = 18.897;

                    // Add data
                    if (dataTable.Rows.Count > 0)
                    {
                        // Each body row fills A with code, B with name and F with the IsBatchWise
                        // text, plus dropdowns in C and E.
                        int currentRow = 2; // Start from the second row (first row is the header)
                        List<string> Reasons = new List<string>();

                        // Same per-organisation cache entry as LoadReasonDropdownLists; the reason
                        // titles become the choices offered in column E.
                        var lstReasonDropdownList = await Cache.GetOrAddAsync("LoadReasonDropdownLists_" + strConnectionString.Value.OrgId, async () =>
                        {
                            var lstReasonDropdownList = await _stockAdjustmentDB.LoadReasonDropdownLists();
                            return lstReasonDropdownList;
                        });

                        if (lstReasonDropdownList != null && lstReasonDropdownList.Count > 0)
                        {
                            Reasons.AddRange(lstReasonDropdownList.Select(r => r.Title));
                        }

                        // Two added sheets hold the dropdown source lists: HiddenSheet for batch
                        // numbers and HiddenSheet2 for reasons. Both are created only when there
                        // are items.
                        var hiddenSheet = workbook.AddWorksheet("HiddenSheet");
                        int hiddenStartRow = 1;

                        var hiddenSheet2 = workbook.AddWorksheet("HiddenSheet2");
                        int hiddenStartRow2 = 1;

                        foreach (DataRow row in dataTable.Rows)
                        {
                            worksheet.Cell(currentRow, 1).Value = row["ItemCode"]?.ToString();
                            worksheet.Cell(currentRow, 2).Value = row["ItemName"]?.ToString();

                            // Only rows whose IsBatchWise text is exactly Yes get a batch list;
                            // any other value, lowercase yes included, leaves column C without a
                            // dropdown.
                            if (row["IsBatchWise"]?.ToString() == "Yes")
                            {
                                // Batches are looked up by item code, and an item with no batches
                                // gets no dropdown.
                                var batches = await _stockIssueDB.GetBatches(row["ItemCode"]?.ToString());

                                if (batches.Count > 0)
                                {
                                    // Write the list to hidden column (A) starting from row hiddenStartRow
                                    int listStart = hiddenStartRow;
                                    int colIndex = 1;
                                    for (int i = 0; i < batches.Count; i++)
                                    {
                                        hiddenSheet.Cell(listStart + i, colIndex).Value = batches[i];
                                    }

                                    // Each item's batches occupy their own block in HiddenSheet
                                    // column A, and the cell's list validation points at exactly
                                    // that block through an absolute range. For example, a first
                                    // item with 3 batches uses rows 1 to 3 ($A$1:$A$3) and moves
                                    // hiddenStartRow to 5, leaving one blank row before the next
                                    // item's block.
                                    string range = $"HiddenSheet!$A${listStart}:$A${listStart + batches.Count - 1}";

                                    var targetCell = worksheet.Cell(currentRow, 3);
                                    // Validation is attached to column C of the current row only.
                                    targetCell.CreateDataValidation();

                                    var validation = targetCell.GetDataValidation();
                                    validation.List(range);
                                    validation.IgnoreBlanks = true;
                                    validation.ShowInputMessage = true;
                                    validation.InputTitle = "Select an item";
                                    validation.InputMessage = "Choose from the list";

                                    // Update for next batch
                                    hiddenStartRow += batches.Count + 1;

                                }
                            }

                            // hiddenStartRow2 is never advanced, so every row rewrites the same
                            // reason titles into rows 1 to n of HiddenSheet2 and points its column
                            // E dropdown at the same range; with 4 reasons each row uses
                            // $A$1:$A$4.
                            if (Reasons.Count > 0)
                            {
                                // Write the list to hidden column (A) starting from row hiddenStartRow
                                int listStart2 = hiddenStartRow2;
                                int colIndex2 = 1;
                                for (int i = 0; i < Reasons.Count; i++)
                                {
                                    hiddenSheet2.Cell(listStart2 + i, colIndex2).Value = Reasons[i];
                                }

                                string range = $"HiddenSheet2!$A${listStart2}:$A${listStart2 + Reasons.Count - 1}";

                                var targetCell = worksheet.Cell(currentRow, 5);
                                targetCell.CreateDataValidation();

                                var validation = targetCell.GetDataValidation();
                                validation.List(range);
                                validation.IgnoreBlanks = true;
                                validation.ShowInputMessage = true;
                                validation.InputTitle = "Select an item";
                                validation.InputMessage = "Choose from the list";

                            }

                            worksheet.Cell(currentRow, 6).Value = row["IsBatchWise"]?.ToString();
                            currentRow++;
                        }

                        // The lists must stay in the workbook for the validations to resolve, so
                        // the sheets are hidden rather than removed.
                        hiddenSheet.Visibility = XLWorksheetVisibility.VeryHidden; // makes it completely unavailable in UI
                        hiddenSheet2.Visibility = XLWorksheetVisibility.VeryHidden; // makes it completely unavailable in UI 
                    }

                    // Save workbook to memory stream
                    using (MemoryStream memoryStream = new MemoryStream())
                    {

                        // Saving inside the using block, before the workbook is disposed, yields
                        // the complete file bytes.
                        workbook.SaveAs(memoryStream);
                        buffer = memoryStream.ToArray();
                    }
                }

                // ErrorList is always empty here. The response object is serialized with
                // Newtonsoft and parsed back, and the two strings are read from its Value property
                // to build a returned result of the same shape.
                var jsonResponse = new JsonResult(new { ExcelBase64 = Convert.ToBase64String(buffer), ErrorList = "" });

                var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(jsonResponse);
                dynamic output = Newtonsoft.Json.Linq.JObject.Parse(jsonString);

                string strErrorList = output.Value.ErrorList.ToString();
                string strBuffer = output.Value.ExcelBase64.ToString();
                return new JsonResult(new { ExcelBase64 = strBuffer, ErrorList = strErrorList });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other actions, this error reply is a JsonResult carrying StatusCode
                // and StatusMessage, with the exception text, instead of ExcelBase64 and
                // ErrorList.
                return new JsonResult (new
                {
                    StatusCode = 0,
                    StatusMessage = ex.Message + ", Please try again"
                });
            }

        }

        // Renders the stock adjustment report for the id in StockAdjustmentIDHiddenField.
        // ProcessRequest fills in the report definition, a user configuration setting chooses PDF
        // or Screen mode, and the rendered string is returned encrypted under the key Result.
        [HttpPost]
        public async Task<CommonDataOut?> ViewReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                
                Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
                Dictionary<string, string> obj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());

                }
                string strResult = "";

                // A missing key or a non-numeric id ends in the retry reply through the catch.
                int StockAdjustmentIDHiddenField = Convert.ToInt32(obj["StockAdjustmentIDHiddenField"]);
                // Must run before GetReportDetail, which reads the Id and procedure list that this
                // call sets.
                ProcessRequest(ReportDetailData, StockAdjustmentIDHiddenField);

                bool isShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                var sResult = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                strResult = sResult;
                keyValuePair.Add("Result", strResult);

                // Data is sent even when the result is empty, so only StatusCode and StatusMessage
                // show the failure; an empty string gives status 0 with Error On Loading.
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(keyValuePair)),
                    StatusCode =  !string.IsNullOrEmpty(strResult) ? 1 : 0,
                    StatusMessage = !string.IsNullOrEmpty(strResult) ? "Success" : "Error On Loading"            
                };
                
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

        // Fills the passed ReportDetail in place with the fixed report id, the session user's
        // store location, one stored procedure with its output table name, the typed dataset class
        // for binding, no report type or orientation, and the current user as printer.
        private void ProcessRequest(ReportDetail reportDetailData, int StockAdjustmentIDHiddenField)
        {
            reportDetailData.Id = 41;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();

            ReportSProc objProcStockAdjustment = new ReportSProc();
            reportDetailData.DataSetName = "StockAdjustment";

            objProcStockAdjustment.Name = "[sProcurement].[pRptStockAudjustment]";
            objProcStockAdjustment.TableName = "pRptStockAudjustment";
            // The procedure's only input comes from GetParameters, keyed to the adjustment id.
            objProcStockAdjustment.Parameters = GetParameters(StockAdjustmentIDHiddenField);
            reportDetailData.SProc.Add(objProcStockAdjustment);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockAdjustment);
            reportDetailData.ReportType = ReportType.None;
            reportDetailData.ReportOrientation = ReportOrientation.None;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }

        // Builds the single parameter the report procedure receives, @rId, carrying the adjustment
        // id with DbType.String.
        private List<ReportParameter> GetParameters(int StockAdjustmentIDHiddenField)
        {
            List<ReportParameter> lstReportParams = new List<ReportParameter>();
            ReportParameter reportParam = null;

            reportParam = new ReportParameter();
            reportParam.Name = "@rId";
            reportParam.Value = StockAdjustmentIDHiddenField;
            reportParam.Type = DbType.String;
            lstReportParams.Add(reportParam);

            return lstReportParams;
        }

        internal static int ExtractLineNumber(string line)
        {
            var match = Regex.Match(line, @"line(?: no)? (\d+)");
            return match.Success ? int.Parse(match.Groups[1].Value) : int.MaxValue;
        }

        #endregion
    }
}
