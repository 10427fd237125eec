/*
 * Serves the stock issue screens as a versioned Web API that requires a bearer token. Most POST
 * actions read a JSON body straight from the request stream and pass it to a data-access object.
 * They wrap the result in a CommonDataOut whose Data holds the encrypted JSON of that result.
 * StatusCode is 1 on success and 0 when there is no data or an exception was caught and logged.
 * The constructor picks the tenant connection string once per request, and every data-access or
 * helper object is then built from it. Besides lookups and saves, the controller builds an Excel
 * import template with per-item batch dropdowns, imports a filled-in template, and prepares the
 * stock issue report.
 */
using System.Data;
using Asp.Versioning;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Quartz;
using Serilog.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
using LordeFen.Core;
using SortOrder = LordeFen.Core.Framework.BaseFrameworkBE.SortOrder;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each action is reached by POST at a route such as api/v1.0/StockIssue/SaveClicked, formed
    /// from the version, the controller name and the action name. Only callers authenticated by the
    /// Bearer scheme get through, and request bodies pass through the DecryptAPIRequest filter
    /// before an action reads them.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(new object[] { 2, 5, 4 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockIssueController : ControllerBase
    {
        // Tenant connection string chosen in the constructor. It is the only source of connection
        // details for every data-access and helper object this controller creates.
        readonly IOptions<ConnectionStrings> strConnectionString;
        // Supplies WebRootPath, which locates the Excel template and the folder that receives
        // uploaded import files.
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        // Runs once per request, so the connection string always matches the organisation of the
        // current caller.
        public StockIssueController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options/*common parameters*/, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The OrgId request header wins only when it is non-empty and no user profile is in
            // session. In every other case the session profile's OrgId is used, so that branch
            // needs a profile to be present.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // The header text must parse as an integer. For example, a header value of "12"
                // selects the connection for organisation 12, while a non-numeric value makes
                // int.Parse throw during construction.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            Environment = webHostEnvironment;
        }

        // Each read of this property builds a new CommonFunction bound to the tenant connection.
        // No instance is shared between calls, even within one action.
        public LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get { return new Web.Pages.Pages.Common.CommonFunction(strConnectionString, _Configuration); }
        }
        // Like commonFunction, each access creates a new StockIssueDB on the tenant connection
        // string, so the data-access object holds no state from one call to the next.
        public StockIssueDB _stockIssueDB
        {
            get { return new StockIssueDB(strConnectionString); }
        }

        
        // Looks up a stock item either by code or by title for the item entry field. A non-empty
        // Code takes priority, and Title is used only when Code is empty. When both are empty, the
        // caller gets the generic "Please try again" response.
        [HttpPost]
        public async Task<CommonDataOut> ItemCodeTitleChanged()
        {
            try
            {
                Dictionary<string, string> jObject;
                int StockItemId;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }

                // Indexing the dictionary throws if the body lacks any of the keys Code, Title or
                // StockItemId. The catch block then turns that into the generic failure response.
                string Code = jObject["Code"];
                string Title = jObject["Title"];
                // A JSON null for StockItemId converts to 0, because Convert.ToInt32 maps a null
                // string to zero.
                StockItemId = Convert.ToInt32(jObject["StockItemId"]);

                if (!string.IsNullOrEmpty(Code))
                {
                    // The empty second argument tells the data layer to match on code alone. The
                    // title branch below does the reverse.
                    var dsChanged = await _stockIssueDB.StockItemCodechanged(Code.Trim(), "", StockItemId);

                    if (dsChanged != null && dsChanged.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                    {
                        // The trimmed code is echoed back so the user can see which entry was
                        // rejected, for example "Entered Item Code ABC is not valid".
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = $"Entered Item Code {Code.Trim()} is not valid"
                        };
                    }
                }
                else if (!string.IsNullOrEmpty(Title))
                {
                    var dsChanged = await _stockIssueDB.StockItemCodechanged("", Title.Trim(), StockItemId);

                    if (dsChanged != null && dsChanged.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = $"Entered Item Title {Title.Trim()} is not valid"
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed here, so the client never sees exception
                // details from this action, only the response below.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Fills the two dropdowns of the issue screen: destination departments and issue types.
        // Both lists go back in one encrypted dictionary keyed "ToDeptList" and "IssueTypeList".
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDowns()
        {
            try
            {
                var ToDeptList = await commonFunction.LoadDepartmentMasterDropDown();
                // The filter is built as text from the session organisation. For OrgId 7 it
                // becomes "IsObsolete = 0 AND OrgId = 7", which keeps only non-obsolete issue
                // types of that organisation, sorted ascending by title.
                var IssueTypeList = await LoadDropDownListValues("sProcurement.tSstockIssueTypeMaster", "Id", "Title", "IsObsolete = 0 AND OrgId = " + SessionHelper.SecuritySession.UserProfile.OrgId.ToString(), 0, SortOrder.Ascending, false);
                var temp = new Dictionary<string, object>();
                temp.Add("ToDeptList", ToDeptList);
                temp.Add("IssueTypeList", IssueTypeList);

                if (temp.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(temp)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Packs the table, key column, display column, filter, included id, sort order and the
        // "All" option into one LoadDropDown request. It returns whatever list
        // CommonFunction.LoadDropDownList produces.
        private async Task<List<SelectListItem>> LoadDropDownListValues(string TableName, string KeyFieldName, string FieldName, string Condition, int IncludeId, SortOrder SortOrderObj, bool ShowAll)
        {

            LoadDropDown _loadDropDown = new LoadDropDown();
            _loadDropDown.TableName = TableName;
            _loadDropDown.KeyFieldName = KeyFieldName;
            _loadDropDown.FieldName = FieldName;
            _loadDropDown.Condition = Condition;
            _loadDropDown.IncludeId = IncludeId;
            _loadDropDown.SortOrderObject = SortOrderObj;
            _loadDropDown.DisplayDefaultTextAsAll = ShowAll;
            var List = await commonFunction.LoadDropDownList(_loadDropDown);

            return List;
        }
        // Fetches the data tied to the chosen first-aid entry. CheckDsIsNull decides between the
        // success response and "No record found!!!".
        [HttpPost]
        public async Task<CommonDataOut> FirstAidDropDownChanged()
        {
            try
            {
                Dictionary<string, string> jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                // The body must carry "firstAidId" with an integer value, or the conversion throws
                // and the generic failure is returned.
                var firstAidId = Convert.ToInt32(jObject["firstAidId"]);
                var ds = await _stockIssueDB.FirstAidDropDownChanged(firstAidId);
                if (CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Returns issue-return data for the criteria in the IssueReturn body. This action reports
        // Success whenever the data layer returns without throwing, even if the result is null or
        // empty.
        [HttpPost]
        public async Task<CommonDataOut> GetIssueReturn()
        {
            try
            {
                IssueReturn jObject;
                // get object value using Input streaming
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<IssueReturn>(json);
                }
                var result = await _stockIssueDB.GetIssueReturn(jObject);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Loads batch details for a stock item when the batch dropdown changes. It asks the goods
        // receipt data layer, not StockIssueDB, and scopes the lookup to the session organisation.
        [HttpPost]
        public async Task<CommonDataOut> BatchDropDownChanged()
        {
            try
            {
                StockBatchDetails jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockBatchDetails>(json);
                }
                GoodsReceiptNoteDB grnDB = new GoodsReceiptNoteDB(strConnectionString);
                var dsChanged = await grnDB.GetStockBatchData(SecuritySession.UserProfile.OrgId, jObject);
                // An empty list is treated the same as null and reported as "No record found!!!".
                if (dsChanged!=null && dsChanged.Count>0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Despite the name, this sends no file. It runs the stock status search for the posted
        // StockStatus filter and returns the rows as encrypted JSON; the client does any export
        // itself.
        [HttpPost]
        public async Task<CommonDataOut> ExportStockItemClicked()
        {
            try
            {
                StockStatus jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockStatus>(json);
                }

                var _StockEnquiryDB = new LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockEnquiryDB(strConnectionString);
                var dsChanged = await _StockEnquiryDB.GetStockStatusSearchData(SecuritySession.UserProfile.OrgId, jObject);


                if (dsChanged != null && dsChanged.Count > 0)
                {

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Builds the Excel import template from the Stock_Issue.xlsx file under wwwroot. The
        // template gets one row per posted item, and batch-tracked items get a dropdown of their
        // batches. The workbook is returned as Base64 in a plain JsonResult, not in the encrypted
        // CommonDataOut used elsewhere.
        [HttpPost]
        public async Task<IActionResult> StockIssueTemplateGet()
        {
            try
            {
                DataTable dt = new System.Data.DataTable();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    // The body is expected to be a JSON array of rows with ItemCode, ItemName and
                    // IsBatchWise fields. Each row becomes one worksheet row.
                    dt = JsonConvert.DeserializeObject<DataTable>(body);
                }
                string SrcFolderPath = Path.Combine(Environment.WebRootPath, "ContentTemplates", "Template", "Stock_Issue.xlsx");
                var workbook = new XLWorkbook(SrcFolderPath);

                byte[] bytes = new byte[10];

                using (workbook)
                {
                    // Get the first worksheet in the workbook
                    var worksheet = workbook.Worksheet(1); // Worksheet index starts from 1
                    // Row 1 holds the headers. Every row from 2 to the last used row is removed,
                    // so leftover sample data never reaches the user.
                    int rowsCount = worksheet.LastRowUsed().RowNumber();

                    // Check if the number of rows exceeds the default (1)
                    if (rowsCount > 1)
                    {
                        // Remove rows starting from row index 2 (row index starts from 1)
                        worksheet.Rows(2, rowsCount).Delete();
                    }
                    // Inserting a column before column 1 shifts every existing template column one
                    // place right. The new column A then takes the item code, and the template's
                    // first column moves to B.
                    worksheet.Column(1).InsertColumnsBefore(1);
                    // The new header cells copy the style of B1 so they look like the template's
                    // own headers.
                    worksheet.Cell("A1").Style = worksheet.Cell("B1").Style; // Assuming B1 is the header cell
                    worksheet.Cell("A1").Value = "StockItemCode";
                    worksheet.Cell("E1").Style = worksheet.Cell("B1").Style; // Assuming B1 is the header cell
                    worksheet.Cell("E1").Value = "IsBatchWise";
                    // Widths are set explicitly because the inserted column A has no width from
                    // the template.
                    worksheet.Column("A").Width = 18.897; // Set the width of the Item Code column
                    worksheet.Column("B").Width = 22.677; // Set the width of item title
                    worksheet.Column("E").Width = 18.897; // Set the width of IsBatch wise column

                    // Add data from the DataTable to the worksheet
                    if (dt.Rows.Count > 0)
                    {
                        // Create the hidden sheet for batch names
                        var hiddenSheet = workbook.AddWorksheet("HiddenSheet");
                        // Tracks the next free row in the hidden sheet's column A. Each
                        // batch-tracked item gets its own block there.
                        int hiddenStartRow = 1; // Start writing batches from row 1 in the hidden sheet

                        // Data starts at row 2 because row 1 keeps the headers.
                        int currentRow = 2; // Start from the second row to preserve headers

                        foreach (DataRow row in dt.Rows)
                        {
                            worksheet.Cell(currentRow, 1).Value = row["ItemCode"]?.ToString();
                            worksheet.Cell(currentRow, 2).Value = row["ItemName"]?.ToString(); // Ensure column name matches DataTable
                            // Only the exact text "Yes" counts as batch-wise. Any other value,
                            // including an empty cell, gets no dropdown.
                            if (row["IsBatchWise"]?.ToString() == "Yes")
                            {
                                // Fetch batch names and populate the dropdown
                                var batches = await _stockIssueDB.GetBatches(row["ItemCode"]?.ToString());
                                // An item marked batch-wise that has no batches gets no dropdown,
                                // and hiddenStartRow stays unchanged.
                                if (batches.Count > 0)
                                {
                                    // Store batch names in the hidden sheet
                                    int startRow = hiddenStartRow;
                                    int column = 1; // Store batch names in the first column of the hidden sheet
                                    for (int i = 0; i < batches.Count; i++)
                                    {
                                        hiddenSheet.Cell(startRow + i, column).Value = batches[i];
                                    }

                                    // Reference the range of batches in the hidden sheet
                                    string rangeRef = $"HiddenSheet!${ "A"}${startRow}:${ "A"}${startRow + batches.Count - 1}";

                                    // Set up the data validation for the dropdown in the main worksheet
                                    var cell = worksheet.Cell(currentRow, 4);
                                    // Column D of the main sheet holds the batch choice, so the
                                    // list validation goes on that cell of the current row.
                                    cell.CreateDataValidation();

                                    var validation = cell.GetDataValidation();
                                    validation.List(rangeRef);
                                    validation.IgnoreBlanks = true;
                                    validation.ShowInputMessage = true;
                                    validation.InputTitle = "Select an item";
                                    validation.InputMessage = "Choose from the list";
                                    // Update the hidden start row for the next item
                                    hiddenStartRow += batches.Count + 1; // Add 1 for space between batch ranges
                                }
                            }
                            // VeryHidden keeps the batch lists out of view and cannot be undone
                            // from Excel's own unhide menu, yet the dropdown references still
                            // resolve.
                            hiddenSheet.Visibility = XLWorksheetVisibility.VeryHidden;
                            // Column E carries the IsBatchWise text back in the file, for use when
                            // the filled template is imported.
                            worksheet.Cell(currentRow, 5).Value = row["IsBatchWise"]?.ToString(); // Ensure column name matches DataTable
                            currentRow++;
                        }
                    }

                    using (var memoryStream = new MemoryStream())
                    {
                        // Save the workbook to the memoryStream
                        workbook.SaveAs(memoryStream); // Save as is, keeps formatting

                        // Copy the saved workbook into the byte array
                        bytes = memoryStream.ToArray();
                    }
                }

                // The JsonResult is serialized with Newtonsoft, which nests the anonymous object
                // under "Value". The two fields are read back from there and returned unchanged in
                // a new JsonResult, so ErrorList is always empty on success.
                var json = new JsonResult(new { ExcelBase64 = Convert.ToBase64String(bytes), ErrorList = "" });
                string resp = JsonConvert.SerializeObject(json);
                dynamic Tempdata = Newtonsoft.Json.Linq.JObject.Parse(resp);
                string ErrorList = Tempdata.Value.ErrorList.ToString();
                string result = Tempdata.Value.ExcelBase64.ToString();
                return new JsonResult(new { ExcelBase64 = result, ErrorList = ErrorList });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Failures use a different shape, Status and Message, which carries the exception
                // text. Clients have to tell the two response shapes apart.
                return new JsonResult(new { Status = 0, Message = ex.Message + ", Please try again" });
            }
        }
        // Loads stock issue data for the posted StockIssue. Any non-null DataSet with at least one
        // table counts as success, even if every table is empty.
        [HttpPost]
        public async Task<CommonDataOut> GetStockIssueData()
        {
            try
            {
                StockIssue jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockIssue>(json);
                }
                var dsChanged = await _stockIssueDB.GetStockIssue(jObject);

                if (dsChanged != null && dsChanged.Tables.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Runs the stock issue search for the posted StockIssue criteria. As in GetStockIssueData,
        // success only requires a non-null DataSet that contains at least one table.
        [HttpPost]
        public async Task<CommonDataOut> Search_Data()
        {
            try
            {
                StockIssue jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockIssue>(json);
                }
                var dsChanged = await _stockIssueDB.Search_Data(jObject);

                if (dsChanged != null && dsChanged.Tables.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Loads pending stock issue requests matching the posted filter. Any non-null result,
        // empty or not, is returned as Success.
        [HttpPost]
        public async Task<CommonDataOut> GetStockIssueRequest()
        {
            try
            {
                StockIssueRequest jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockIssueRequest>(json);
                }
                var dsChanged = await _stockIssueDB.GetStockIssueRequests(jObject);

                if (dsChanged != null)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Loads the line detail of one stock issue. Only a null result produces "No record
        // found!!!".
        [HttpPost]
        public async Task<CommonDataOut> GetStockIssueDetail()
        {
            try
            {
                StockIssue jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockIssue>(json);
                }
                var dsChanged = await _stockIssueDB.GetStockIssueDetail(jObject);

                if (dsChanged != null)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsChanged)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Gathers what the item row needs once an item is picked: available quantity from the
        // goods receipt data layer and the batch-wise flag for the item. Both go back in one
        // encrypted dictionary.
        [HttpPost]
        public async Task<CommonDataOut> SetItemDetails()
        {
            try
            {
                StockItemDetails jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockItemDetails>(json);
                }
                GoodsReceiptNoteDB grnDB = new GoodsReceiptNoteDB(strConnectionString);
                // This call is made without await, and its return value is placed in the response
                // as it is.
                var StockIssueRequestData = grnDB.GetStockDetailsAvailableQuantity(SecuritySession.UserProfile.OrgId, jObject);
                var isBatchWise = await _stockIssueDB.GetIsBatchWiseTracking(jObject.StockItemId);
                var temp = new Dictionary<string, object>();
                // The client reads the results by these two key names, so renaming them breaks the
                // screen.
                temp.Add("StockIssueRequestData", StockIssueRequestData);
                temp.Add("GetIsBatchWiseTracking", isBatchWise);

                if (temp != null)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(temp)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Saves the posted stock issue. The data layer returns a tuple whose first item becomes
        // StatusCode and whose second item becomes StatusMessage. The whole tuple is also sent
        // encrypted in Data, so the client gets the save outcome both ways.
        [HttpPost]
        public async Task<CommonDataOut> SaveClicked()
        {
            try
            {
                StockIssue jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<StockIssue>(json);
                }
                var resp = await _stockIssueDB.SaveClicked(jObject);

                if (resp != null)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resp)),
                        StatusCode = resp.Item1,
                        StatusMessage = resp.Item2
                    };
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Imports a filled-in stock issue Excel file sent as multipart form data. Only the first
        // uploaded file is read. The steps are save, read the first sheet, check against reference
        // data, then import. Status -1 means a file problem, 0 means validation messages, and
        // otherwise the data layer's own code is returned.
        [HttpPost]
        public async Task<CommonDataOut> LoadImport()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            String filePath = string.Empty;
            try
            {

                DataSet ds = new DataSet();
                DataTable dt = new DataTable();

                if (Request.Form.Files.Count > 0)
                {
                    // Uploaded files go to a folder under wwwroot whose path comes from
                    // CommonUploadDirectory.
                    var directoryPath = CommonUploadDirectory();

                    string webRootPath = Environment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, directoryPath);
                    var file = Request.Form.Files[0];

                    // A file whose extension fails ValidateDefaultExtension is never saved or
                    // read, so dt stays empty and the caller gets "File data not found".
                    if (ValidateDefaultExtension(file.FileName))
                    {
                        LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(strConnectionString, null);
                        await common.UploadImage(Path.GetFileName(file.FileName), file, newPath);
                        // The name used to read the file back comes from the Content-Disposition
                        // header with its quotes removed. It is reduced to the bare file name, as
                        // it was when saving.
                        string filename = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                        string FILENAME = Path.Combine(newPath, filename);
                        bool isExist = System.IO.File.Exists(FILENAME);

                        if (isExist)
                        {
                            ds = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(FILENAME);
                            // Only the first table of the workbook's DataSet becomes dt. The whole
                            // DataSet is still kept for validation and import.
                            dt = ds.Tables[0];
                        }

                    }
                }
                // One check covers a missing upload, a rejected extension, a file not found after
                // saving, and a sheet with no data rows.
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }

                var strerValidate = string.Empty;

                if (ds.Tables.Count > 0)
                {
                    // Reference data from the database is checked against the sheet first, and
                    // then the sheet's own rows are checked. The messages from both checks are
                    // joined into one string.
                    DataSet _getvaliddata = await _stockIssueDB.GetValidData();
                    strerValidate = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(_getvaliddata, ds);
                    strerValidate += LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                    return commonDataOutObj;
                }

                // An empty validation string is the only condition for importing. Any text at all
                // sends the messages back with StatusCode 0 and nothing is imported.
                if (strerValidate == "")
                {
                    dt = ds.Tables[0];
                    // The import gets both the first table and the whole DataSet, and its tuple
                    // supplies the returned status and message.
                    var resp = await _stockIssueDB.Import(dt, ds);
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resp)),
                        StatusCode = resp.Item1,
                        StatusMessage = resp.Item2
                    };
                }
                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = strerValidate;
                    return commonDataOutObj;
                }

            }
            catch (Exception ex)
            {
                // Every exception in this action produces the sheet-name message, whatever
                // actually failed. The real cause is only in the log.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
                Serilog.Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        // Returns the batch data for an item that is not tracked batch-wise, keyed by the posted
        // StockItemId. CheckDsIsNull decides between the success response and "No record
        // found!!!".
        [HttpPost]
        public async Task<CommonDataOut> GetNonBatchWiseBatch()
        {
            try
            {
                Dictionary<string, string> jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                var StockItemId = Convert.ToInt32(jObject["StockItemId"]);
                var ds = await _stockIssueDB.GetNonBatchWiseBatch(StockItemId);
                if (CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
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
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        // Produces a report link for one stock issue. The link is returned as plain JSON in Data
        // rather than encrypted, and StatusCode 1 requires a non-empty link.
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                Dictionary<string, string> jObject;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    jObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                var id = Convert.ToInt32(jObject["IssueId"]);
                ReportDetail reportDetailData = new ReportDetail();
                // ProcessRequest fills reportDetailData in place with the template id, stored
                // procedure and parameters before the view mode is set.
                ProcessRequest(reportDetailData, id);
                //Dowload PDF Report
                var IsEnableDownladPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsEnableDownladPDF)
                {
                    reportDetailData.ViewMode = "PDF";
                }
                else
                {
                    reportDetailData.ViewMode = "Screen";
                }
                // The Id set by ProcessRequest is passed again as the second argument, so the
                // report template chosen there is the one rendered.
                var link = await commonFunction.GetReportDetail(reportDetailData, reportDetailData.Id);
                return new CommonDataOut
                {
                    Data = !string.IsNullOrEmpty(link) ? JsonConvert.SerializeObject(link) : null,
                    StatusCode = !string.IsNullOrEmpty(link) ? 1 : 0,
                    StatusMessage = !string.IsNullOrEmpty(link) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Fills the report request for a stock issue. It chooses the template for the user's
        // location and store location, falling back to the default StockIssue format. It then
        // registers one stored procedure as the data source, using portrait layout and the current
        // user as printer.
        private void ProcessRequest(ReportDetail reportDetailData, int IssueId)
        {
            var clsReportFormatGroupMasterBE = new ReportFormatGroupMaster();
            // The session values are turned to text and parsed back, so each must render as a
            // plain integer or int.Parse throws.
            clsReportFormatGroupMasterBE.LocationId = int.Parse(SessionHelper.SecuritySession.UserProfile.LocationId.ToString());
            clsReportFormatGroupMasterBE.StoreLocationId = int.Parse(SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString());
            clsReportFormatGroupMasterBE.ReportFormatGroupId = (short)Common.ReportFormatGroup.StockIssue;
            // Result blocks this thread until the template lookup finishes, because this method is
            // synchronous.
            var templateId = commonFunction.GetReportId(clsReportFormatGroupMasterBE).Result;
            // A lookup result of 0 or less means no location-specific template. The StockIssue
            // enum value is then used as the report id, for example when GetReportId returns 0.
            reportDetailData.Id = (templateId <= 0) ? (int)Common.ReportFormatGroup.StockIssue : templateId;
            reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc _pRptStockIssue = new ReportSProc();
            reportDetailData.DataSetName = "StockIssue";
            _pRptStockIssue.Name = "[sProcurement].[pRptStockIssue]";
            // The table name and the DataSetName "StockIssue" tie the procedure's output to the
            // typed StockIssue report dataset set below.
            _pRptStockIssue.TableName = "pRptStockIssue";
            _pRptStockIssue.Parameters = GetParameters(IssueId);
            reportDetailData.SProc.Add(_pRptStockIssue);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockIssue);
            reportDetailData.ReportType = ReportType.Report;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
        }
        // Builds the stored-procedure arguments: @rId first when present, then @rStoreLocationId
        // from the session. Both are declared as DbType.String although their values are integers.
        private List<ReportParameter> GetParameters(int IssueId)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter parameter = null;
            // The text of an int is never empty, so only IssueId > 0 decides here. For an IssueId
            // of 0 or less, @rId is left out and only @rStoreLocationId is sent.
            if (!string.IsNullOrEmpty(IssueId.ToString()) && IssueId > 0)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rId";
                parameter.Value = IssueId;
                parameter.Type = System.Data.DbType.String;
                parameters.Add(parameter);
            }
            // The store location parameter is always added, so the report is always limited to the
            // user's current store location.
            parameter = new ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            parameter.Type = System.Data.DbType.String;
            parameters.Add(parameter);

            return parameters;
        }
    }
}
