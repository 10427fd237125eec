/*
 * Serves the stock weighted-average-cost screens: searching an item's cost history, updating one
 * item's cost, looking up items and their batch-tracking information, and bulk-importing new costs
 * from an uploaded spreadsheet. Each action reads the raw request body as a JSON string dictionary
 * and passes its values to a StockWacUpdateDB built on the organisation's connection string. It
 * then wraps the result in a CommonDataOut whose Data is the JSON result passed through
 * Common.EncryptAPIData_unicode. The connection string is fixed in the constructor, so every
 * action in a request runs against the organisation chosen there. Exceptions, including missing
 * dictionary keys, are logged and turned into a status 0 "Please try again" reply.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class StockWacUpdateController : ControllerBase
    {
        /// <summary>
        /// Resolved once in the constructor from the caller's organisation; every StockWacUpdateDB
        /// and Common instance this controller creates is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Builds a new data-access object on every access, so each use gets its own instance bound
        /// to the same connection string.
        /// </summary>
        private StockWacUpdateDB _stockWacUpdateDB { get { return new StockWacUpdateDB(strConnectionString); } }

        /// <summary>
        /// Picks the organisation database before any action runs. A non-empty OrgId header is used
        /// only when there is no session profile; in every other case the session profile's OrgId
        /// decides.
        /// </summary>
        public StockWacUpdateController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {

                strConnectionString = Common.GetConnectionStringByOrgId(Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Returns WAC history for an item code between two dates. The body must contain ItemCode,
        /// FromDate and ToDate keys, because a missing key throws and ends in the generic failure
        /// reply. Blank dates widen the range: FromDate falls back to 1900/01/01 and ToDate to the
        /// current time, so {"ItemCode":"A1","FromDate":"","ToDate":""} searches all history up to
        /// now.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            Dictionary<string, string> data = new Dictionary<string, string>();

            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                string code = !string.IsNullOrEmpty(data["ItemCode"].ToString()) ? data["ItemCode"].ToString() : "";
                DateTime fromdate = (data["FromDate"] != null && data["FromDate"] != "" ? Convert.ToDateTime(data["FromDate"]) : Convert.ToDateTime("1900/01/01"));
                DateTime todate = ((data["ToDate"]) != null && (data["ToDate"]) != "" ? Convert.ToDateTime(data["ToDate"]) : System.DateTime.Now);
                DataSet dt = await _stockWacUpdateDB.SearchClicked(code, fromdate, todate);
                // Success needs at least one row in the first table. An empty result is still
                // serialized and encrypted into Data, but with status 0 and a "No record found"
                // message.
                if (dt != null && dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Writes a new weighted average cost for one item in one sublocation, passing the batch
        /// number, batch-tracking flag and stock item id through as strings. All six body keys must
        /// be present, and txtWeightedAverageNewCost must convert to a decimal; otherwise the call
        /// ends in the generic failure reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            Dictionary<string, string> data = new Dictionary<string, string>();

            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                string subloc = !string.IsNullOrEmpty(data["ddlSublocationName"].ToString()) ? data["ddlSublocationName"].ToString() : "";
                string itemcode = !string.IsNullOrEmpty(data["txtcode"].ToString()) ? data["txtcode"].ToString() : "";
                decimal wavgprice = Convert.ToDecimal(data["txtWeightedAverageNewCost"].ToString());
                string batchNo = data["txtBatchNo"].ToString();
                string isbatchwisetracking = data["IsBatchWiseTracking"].ToString();
                string stockItemId = data["StockItemId"].ToString();
                int dt = await _stockWacUpdateDB.UpdateWacDetails(subloc, itemcode, wavgprice, batchNo, isbatchwisetracking, stockItemId);
                // Only a database result of exactly 1 counts as success. Any other value, such as
                // 0, is returned with status -101 and the raw number serialized into Data.
                if (dt == 1)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Bulk-updates costs from the first uploaded form file. The steps are: check the
        /// extension, save the file under the web root's Content/{OrgId} folder, and read it back
        /// as a DataSet. It then enforces 1 to 500 data rows, validates the columns against the
        /// definition from the database, sanitizes the cells, and passes the table to
        /// ImportClickValidate, whose result keys decide the reply. An invalid extension, or a
        /// validation result with no recognised key, falls through to the closing "Please try
        /// again" reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImportClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                string OrgId = SecuritySession.UserProfile.OrgId.ToString();
                string WebRootPath = Environment.WebRootPath;
                string strPath = System.IO.Path.Combine(WebRootPath + "/Content/", OrgId);
                var file = Request.Form.Files[0];
                // Backslashes become forward slashes before GetFileName, so any client-side
                // directory part is dropped on every platform: "C:\data\wac.xlsx" becomes
                // "wac.xlsx". The file is saved and later reopened under this bare name.
                string uploadFileName = System.IO.Path.GetFileName((file.FileName ?? string.Empty).Replace('\\', '/'));
                if (Common.ValidateDefaultExtension(uploadFileName))
                {
                    Common common = new Common(strConnectionString, null);
                    await common.UploadImage(uploadFileName, file, strPath);

                    if (!string.IsNullOrEmpty(uploadFileName))
                    {
                        string strResult = "";
                        // Rebuilds the path the upload was written to, so the existence check
                        // confirms the save before the file is parsed.
                        string fileName = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + uploadFileName;
                        bool exists = System.IO.File.Exists(fileName);
                        if (exists)
                        {
                            if (fileName != null)
                            {
                                DataSet dtExcelData = ExportToExcelCommon.ReadExcelDataSet(fileName);
                                string ValidatedColumn = string.Empty;

                                // Only the first table is checked. Zero data rows stops the import
                                // before any database call.
                                if (dtExcelData.Tables[0].Rows.Count < 1)
                                {
                                    return new CommonDataOut()
                                    {
                                        StatusCode = 0,
                                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("File Data not found")),
                                        StatusMessage = "File Data not found"

                                    };
                                }
                                // Caps an import at 500 rows. A sheet with 501 rows is rejected
                                // whole, before any database work.
                                if (dtExcelData.Tables[0].Rows.Count > 500)
                                {
                                    return new CommonDataOut()
                                    {
                                        StatusCode = 0,
                                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(string.Format("More than {0} records cannot be imported", 500))),
                                        StatusMessage = string.Format("More than {0} records cannot be imported", 500)

                                    };
                                }

                                // Fetches the expected import fields from the database and
                                // compares them with the sheet. Those messages are joined with the
                                // cell checks below, so both kinds of problem are reported in one
                                // reply.
                                DataSet dsImportHeaderFileFields = await _stockWacUpdateDB.ImportClicked();
                                strResult = ExportToExcelCommon.ValidateImportFields(dsImportHeaderFileFields, dtExcelData);
                                // Columns listed here keep a leading minus sign during sanitizing.
                                // A negative cost such as "-5" therefore survives, while "-abc" in
                                // any other column becomes "abc".
                                string[] IntColumns = new string[] { "WeightedAverageNewCost" };
                                // Must run before ImportClickValidate because it rewrites cells of
                                // dtExcelData in place. The database validation therefore receives
                                // the encoded, prefix-stripped values.
                                strResult = strResult + ValidateImportFile(dtExcelData.Tables[0], IntColumns);

                                if (string.IsNullOrEmpty(strResult))
                                {
                                    Dictionary<string, object> ResultJson = await _stockWacUpdateDB.ImportClickValidate(dtExcelData, strConnectionString);

                                    if (ResultJson.Count > 0)
                                    {
                                        // Returns on the first key, in the dictionary's
                                        // enumeration order, that matches one of the six known
                                        // keys. "Success" gives status 1 and each error key gives
                                        // -1, with the value serialized into both Data and
                                        // StatusMessage.
                                        foreach (var item in ResultJson)
                                        {
                                            if (item.Key == "Success")
                                            {
                                                return new CommonDataOut()
                                                {
                                                    StatusCode = 1,
                                                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                                    StatusMessage = JsonConvert.SerializeObject(item.Value)
                                                };

                                            }
                                            if (item.Key == "blankentry")
                                            {
                                                return new CommonDataOut()
                                                {
                                                    StatusCode = -1,
                                                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                                    StatusMessage = JsonConvert.SerializeObject(item.Value)
                                                };

                                            }
                                            if (item.Key == "ValidateValidBatch")
                                            {
                                                return new CommonDataOut()
                                                {
                                                    StatusCode = -1,
                                                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                                    StatusMessage = JsonConvert.SerializeObject(item.Value)
                                                };

                                            }
                                            if (item.Key == "ValidateWACAverageEnter")
                                            {
                                                return new CommonDataOut()
                                                {
                                                    StatusCode = -1,
                                                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                                    StatusMessage = JsonConvert.SerializeObject(item.Value)
                                                };

                                            }
                                            if (item.Key == "ValidateWACAverageInt")
                                            {
                                                return new CommonDataOut()
                                                {
                                                    StatusCode = -1,
                                                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                                    StatusMessage = JsonConvert.SerializeObject(item.Value)
                                                };

                                            }
                                            if (item.Key == "ValidateCode")
                                            {
                                                return new CommonDataOut()
                                                {
                                                    StatusCode = -1,
                                                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(item.Value)),
                                                    StatusMessage = JsonConvert.SerializeObject(item.Value)
                                                };

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The collected messages are returned as plain text in
                                    // StatusMessage, each entry prefixed with "</br>".
                                    return new CommonDataOut()
                                    {
                                        StatusCode = -1,
                                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strResult)),
                                        StatusMessage = strResult
                                    };
                                }
                            }
                        }
                        else
                        {
                            // Reached when the saved file cannot be found after the upload step.
                            return new CommonDataOut()
                            {
                                StatusCode = 0,
                                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("Please Import file")),
                                StatusMessage = "Please Import file"
                            };
                        }
                    }
                }               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("Please try again")),
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Looks up stock items by code, title or both. The body must contain both "code" and
        /// "title" keys. When both values are empty, no query runs and the method falls through to
        /// the generic reply. When nothing matches, the reply has status 0 and no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockItemByCodeTitle()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            Dictionary<string, string> data = new Dictionary<string, string>();

            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                string code = !string.IsNullOrEmpty(data["code"].ToString()) ? data["code"].ToString() : "";
                string title = !string.IsNullOrEmpty(data["title"].ToString()) ? data["title"].ToString() : "";
                if (!string.IsNullOrEmpty(code) || !string.IsNullOrEmpty(title))
                {
                    DataSet dt = await _stockWacUpdateDB.GetStockItem(code, title);
                    if (dt != null && dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
                    {
                        commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                        commonDataOut.StatusCode = 1;
                        commonDataOut.StatusMessage = "Success";
                    }
                    else
                    {
                        commonDataOut.StatusCode = 0;
                        commonDataOut.StatusMessage = "No record found!!!";
                    }
                    return commonDataOut;

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Fetches batch-tracking information for one item code. An empty code skips the query and
        /// yields the generic failure reply. When nothing matches, the reply has status 0 and no
        /// Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> IsBatchWiseTracking()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            Dictionary<string, string> data = new Dictionary<string, string>();

            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                string code = !string.IsNullOrEmpty(data["code"].ToString()) ? data["code"].ToString() : "";
                if (!string.IsNullOrEmpty(code))
                {
                    DataSet dt = await _stockWacUpdateDB.IsBatchWiseTracking(code);
                    if (dt != null && dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
                    {
                        commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                        commonDataOut.StatusCode = 1;
                        commonDataOut.StatusMessage = "Success";
                    }
                    else
                    {
                        commonDataOut.StatusCode = 0;
                        commonDataOut.StatusMessage = "No record found!!!";
                    }
                    return commonDataOut;

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Walks every cell of the imported table. It records a message for each markup fragment
        /// from FilterArray that a cell contains, HTML-encodes cell values, and strips one leading
        /// formula-trigger character. dt is changed in place, and the return value is the joined
        /// messages, or an empty string when nothing was flagged.
        /// </summary>
        private static string ValidateImportFile(DataTable dt, string[] IntColumns)
        {
            string[] FilterArray = new string[]{"<script",
                "<img","<?","</","?>","alert(",
                "<html","<applet","<body","<embed","<frame","<frameset","<style","<layer","<link","<ilayer","<meta","<object","</html","</applet","</body","</embed","</frame","</frameset","</style","</layer","</link","</ilayer","</meta","</object"};

            string strResult = "";
            string[] CheckArray = { "=", "+", "-", "@", "%", "|" };
            System.Data.DataColumnCollection columns = dt.Columns;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < columns.Count; j++)
                {
                    string strColumnName = columns[j].ColumnName;
                    string strColumnValue = dt.Rows[i][strColumnName].ToString();
                    // For each fragment the cell does not contain, the original value is
                    // HTML-encoded and written back. strColumnValue is not changed inside this
                    // loop, so the cell ends up holding a single encoding of the original text. A
                    // cell matching several fragments gets one message per fragment.
                    for (int j1 = 0; j1 < FilterArray.Length; j1++)
                    {
                        if (strColumnValue.Contains(FilterArray[j1]))
                        {
                            // Rows are reported as index plus two, so the first data row of the
                            // table appears as row 2.
                            strResult = strResult + "</br>" + strColumnName + " In Excel ( " + (i + 2).ToString() + " ) contains html tags";
                        }
                        else
                        {
                            var value = new StringBuilder(System.Web.HttpUtility.HtmlEncode(strColumnValue));
                            // After encoding, opening <b> and <i> tags are turned back into markup
                            // and their encoded closing tags are removed.
                            value.Replace("&lt;b&gt;", "<b>");
                            value.Replace("&lt;/b&gt;", "");
                            value.Replace("&lt;i&gt;", "<i>");
                            value.Replace("&lt;/i&gt;", "");

                            if (dt.Rows[i][strColumnName].ToString() != "")
                            {
                                dt.Rows[i][strColumnName] = value.ToString();
                            }
                        }
                    }
                    // Re-reads the cell so the prefix check below works on the encoded value.
                    strColumnValue = dt.Rows[i][strColumnName].ToString();
                    if (!string.IsNullOrEmpty(strColumnValue))
                    {
                        int length = strColumnValue.Length;
                        string o = string.Empty;
                        // Only the first character is examined and at most one character is
                        // removed: "=SUM(A1)" becomes "SUM(A1)" and "+1" becomes "1". A lone "-"
                        // is kept, and a leading "-" in a column listed in IntColumns is kept so
                        // negative numbers survive.
                        string value = strColumnValue.Substring(0, 1);

                        for (int j1 = 0; j1 < CheckArray.Length; j1++)
                        {
                            if (value == CheckArray[j1])
                            {
                                if (CheckArray[j1] == "-" && length > 1)
                                {
                                    if (Array.IndexOf(IntColumns, strColumnName) < 0)
                                    {
                                        o = strColumnValue;
                                        o = o.Remove(0, 1);
                                        dt.Rows[i][strColumnName] = o;
                                    }
                                }
                                else if (CheckArray[j1] != "-")
                                {
                                    o = strColumnValue;
                                    o = o.Remove(0, 1);
                                    dt.Rows[i][strColumnName] = o;
                                }
                            }
                        }
                    }
                }
            }
            return strResult;
        }
    }
}
