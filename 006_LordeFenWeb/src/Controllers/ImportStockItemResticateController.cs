/*
 * Serves POST endpoints for importing stock items: lookups for drop-downs, validation of pasted
 * rows, import of an uploaded spreadsheet, and export queries. Every action asks a fresh
 * ImportStockItemResticateDB for data, bound to the connection string the constructor picks from
 * the OrgId header or the session profile. Results are serialized to JSON, encrypted with
 * Common.EncryptAPIData_unicode and wrapped in CommonDataOut, with StatusCode 1 for success and 0
 * otherwise. Three lookups go through the shared cache, keyed by their action name. Any exception
 * is logged and the caller gets the generic "Please try again" reply.
 */
using System.Data;
using System.Runtime.CompilerServices;
using System.Net.Http.Headers;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using static LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities.ImportStockItemResticateDB;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;

namespace LordeFen.Web.Controllers
{

    /// <summary>
    /// Callers need a Bearer token, and the action method's name forms the last segment of the
    /// route, so renaming a method changes its URL. DecryptAPIRequest takes the three numbers as
    /// they stand.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ImportStockItemResticateController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor and handed to every data-access, connection and helper
        /// object the actions create, so all calls in one request use the same organisation's
        /// database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read only by ImportClicked, which uses its WebRootPath as the base folder for uploaded
        /// spreadsheets.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Used by the constructor to read the OrgId header and passed on to each
        /// ImportStockItemResticateDB instance.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        #region Data Access Object
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Holds the results of LoadMainGroupDropDownList, LoadStockItemCategoryList and
        /// LoadStockUomList under keys made with nameof, so renaming one of those methods also
        /// changes its cache key.
        /// </summary>
        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;

        /// <summary>
        /// Re-read from the user configuration on every access and passed to ImportClickValidate by
        /// both import paths. A null value converts to false. A string other than a boolean literal
        /// makes Convert.ToBoolean throw, and the import action then ends in its catch block.
        /// </summary>
        private bool IsNotInStore
        {
            get
            {
                return Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsNotInStoreRequired"));
            }
        }

        /// <summary>
        /// Chooses the organisation whose connection string every later call uses, so nothing else
        /// in the controller works if this choice fails.
        /// </summary>
        public ImportStockItemResticateController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            this.Cache = cache;

            // A missing header reads as an empty string, so the header is used only when it is
            // present and no user profile is in the session. Example: header "12" with no profile
            // selects org 12. A header that is not a whole number makes int.Parse throw while the
            // controller is being built.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                // Reached whenever a session profile exists, even if an OrgId header was also
                // sent, so the profile's organisation wins in that case.
                strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }
            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Builds a new connection helper on each access. It is used only to turn the pasted rows
        /// into a DataSet in ImportValidateClicked.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Each access builds a new instance. Two calls in one action, such as
        /// ImportValidateClicked followed by ImportClickValidate, therefore run on separate objects
        /// and share only what the database itself keeps.
        /// </summary>
        private ImportStockItemResticateDB _importStockItemResticateDB
        {
            get
            {
                return new ImportStockItemResticateDB(strConnectionString, _context);
            }
        }

        /// <summary>
        /// Returns a new CommonFunction built from the same connection string and configuration
        /// each time it is read.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }
        #endregion


        [HttpPost]
        public async Task<CommonDataOut> LoadMainGroupDropDownList()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // The delegate supplies the list from the database when the cache has nothing
                // under this key. Otherwise the cached list is returned without a query.
                var storeEntity = await Cache.GetOrAddAsync<List<Core.Business.FrontOfficeBE.CommonIDTitle<int, string>>>(nameof(LoadMainGroupDropDownList), async () =>
                {
                    var importStockItemResticateDB = await _importStockItemResticateDB.LoadMainGroupDropDownList();
                    return importStockItemResticateDB;
                });

                // An empty list gives status 0 with no Data. A null list would throw here and end
                // in the generic reply.
                if (storeEntity.Count > 0)
                {
                    // The JSON is encrypted before it is sent, so the client must decrypt Data
                    // before it parses it.
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                // The exception is only logged, and control falls through to the generic failure
                // reply below.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadStockItemCategoryList()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // The whole DataSet is cached, and the success check below looks at it after it
                // comes back from the cache.
                var storeEntity = await Cache.GetOrAddAsync<DataSet>(nameof(LoadStockItemCategoryList), async () =>
                {
                    var importStockItemResticateDB = await _importStockItemResticateDB.LoadStockItemCategoryList();
                    return importStockItemResticateDB;
                });

                // Only the first table's row count decides success. Any other tables in the set
                // are sent along but are not checked.
                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadStockUomList()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // Cached in the same way as the category list, under this method's own name.
                var storeEntity = await Cache.GetOrAddAsync<DataSet>(nameof(LoadStockUomList), async () =>
                {
                    var importStockItemResticateDB = await _importStockItemResticateDB.LoadStockUomList();
                    return importStockItemResticateDB;
                });

                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadDrugInstruction()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // Not cached, so every call queries the database.
                var storeEntity = await _importStockItemResticateDB.LoadDrugInstruction();
                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadDrugSchedule()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // Not cached. The same first-table row check decides the status.
                var storeEntity = await _importStockItemResticateDB.LoadDrugSchedule();
                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadDrugDosageFrequency()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // Not cached. The same first-table row check decides the status.
                var storeEntity = await _importStockItemResticateDB.LoadDrugDosageFrequency();
                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Takes pasted rows as JSON, checks them against the import field definitions and a
        /// 200-row limit, and then runs the database validation. It returns both the rows and the
        /// validation result so the client can show them together.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImportValidateClicked()
        {
            var commonDataOut = new CommonDataOut();
            ImportStockItemResticateList resticates = new ImportStockItemResticateList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                string stringInput;

                // The raw body is read as text and must be JSON matching
                // ImportStockItemResticateList. Malformed input throws and ends in the generic
                // reply.
                using (var sr = new StreamReader(Request.Body))
                {
                    var input = await sr.ReadToEndAsync();
                    stringInput = input;
                    resticates = JsonConvert.DeserializeObject<ImportStockItemResticateList>(stringInput.ToString());
                }

                // Converts the detail rows into a DataSet whose first table is what every check
                // below inspects.
                DataSet ds = await clConnObj.ToDataSet(resticates.ImportStockItemResticatesDetail);
                int MainGroupId = resticates.MainGroupId;

                // Supplies the expected import fields. If it returns no rows, none of the checks
                // run and the method returns the generic "Please try again".
                var getfields = await _importStockItemResticateDB.GetImportField();
                if (getfields != null && getfields.Tables.Count > 0 && getfields.Tables[0].Rows.Count > 0)
                {
                    string errorMessage = "";

                    // File-level problems are collected first and kept, even though the row-count
                    // checks below may return before they are reported.
                    errorMessage = (ds != null && ds.Tables.Count > 0) ? ExportToExcelCommon.ValidateImportFile(ds.Tables[0]) : "";

                    // Example: 201 pasted rows are rejected here with the 200-record message,
                    // before any field validation.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 200)
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please Copy and Paste only 200 Records" };
                    }

                    // Field validation continues only when Common.CheckDsIsNull returns true. A
                    // false result ends with the no-data message instead.
                    if (Common.CheckDsIsNull(ds))
                    {
                        errorMessage = errorMessage + ExportToExcelCommon.ValidateImportFields(getfields, ds);
                    }
                    else
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = "No Data Found Please Copy Paste Here" };
                    }

                    // Reaches the database only with no collected errors and between 1 and 200
                    // rows. Otherwise the combined error text becomes the status message.
                    if (string.IsNullOrEmpty(errorMessage) && ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows.Count <= 200)
                    {
                        // Called before ImportClickValidate on its own instance, and its return
                        // value is not used.
                        _importStockItemResticateDB.ImportValidateClicked();

                        // Returns a dictionary of outcome keys to values. It is sent back whole as
                        // pResultDict beside pDs, with status 1 even when it holds error keys, so
                        // the client must inspect pResultDict itself.
                        var validate = await _importStockItemResticateDB.ImportClickValidate(ds, strConnectionString, MainGroupId, IsNotInStore);
                        commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new
                        {
                            pDs = ds,
                            pResultDict = validate
                        }));
                        commonDataOut.StatusCode = 1;
                        commonDataOut.StatusMessage = "Success";
                        return commonDataOut;
                    }
                    else
                    {
                        // Validation messages go back in plain text in StatusMessage, not
                        // encrypted in Data.
                        return new CommonDataOut { StatusCode = 0, StatusMessage = errorMessage };
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

    
        /// <summary>
        /// Looks up stock items by code, by title or by both, taken from a JSON object in the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockItemByCodeTitle()
        {
            var commonDataOut = new CommonDataOut();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                string stringInput;

                using (var sr = new StreamReader(Request.Body))
                {
                    var input = await sr.ReadToEndAsync();
                    stringInput = input;
                    dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(stringInput.ToString());
                }
                // Both "code" and "title" keys must be present. A missing key or a null value
                // throws and ends in the generic reply.
                string code = !string.IsNullOrEmpty(dic["code"].ToString()) ? dic["code"].ToString() : "";
                string title = !string.IsNullOrEmpty(dic["title"].ToString()) ? dic["title"].ToString() : "";
                // Example: {"code":"","title":"abc"} searches with an empty code and title "abc".
                // When both are empty, the method skips the query and returns "Please try again"
                // rather than "No record found!!!".
                if (!string.IsNullOrEmpty(code) || !string.IsNullOrEmpty(title))
                {
                    var storeEntity = await _importStockItemResticateDB.GetStockItem(code, title);
                    if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                    {
                        commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetItemSubGroup()
        {
            var commonDataOut = new CommonDataOut();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                string stringInput;

                using (var sr = new StreamReader(Request.Body))
                {
                    var input = await sr.ReadToEndAsync();
                    stringInput = input;
                    dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(stringInput.ToString());
                }
                // The body must contain "MainGroupId". A non-numeric value makes Convert.ToInt32
                // throw and leads to the generic reply.
                var storeEntity = await _importStockItemResticateDB.GetItemSubGroup(Convert.ToInt32(dic["MainGroupId"]));
                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetMasterData()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // An empty or null result falls through to "Please try again" rather than a
                // no-record message, unlike the table-based lookups.
                var storeEntity = await _importStockItemResticateDB.GetMasterData();
                if (storeEntity != null && storeEntity.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ReturnListOfDataSets()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                // Follows the same rule as GetMasterData: only a non-empty collection counts as
                // success.
                var storeEntity = await _importStockItemResticateDB.ReturnListOfDataSets();
                if (storeEntity != null && storeEntity.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Imports the first file of a multipart form after checking its extension, its row count
        /// (1 to 500) and its fields, then returns the outcome that ImportClickValidate reports.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImportClicked()
        {
            // commonDataOut1 carries replies built from the validation dictionary, while
            // commonDataOut carries the main-group and field-error replies.
            var commonDataOut1 = new CommonDataOut();
            var commonDataOut = new CommonDataOut();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // A request without files returns the generic reply.
                if (Request.Form.Files.Count > 0)
                {
                    var keys = Request.Form.Keys as Array;
                    // The form must carry MainGroupId. An absent field reads as an empty string,
                    // which Convert.ToInt32 rejects by throwing.
                    int MainGroupId = Convert.ToInt32(Request.Form["MainGroupId"].ToString());
                    var storeUploadFolder = Common.CommonUploadDirectory();
                    string webRootPath = Environment.WebRootPath;
                    // The upload folder is resolved under the web root, for example WebRootPath
                    // joined with the folder name from Common.CommonUploadDirectory.
                    var newPath = Path.Combine(webRootPath, storeUploadFolder);
                    IFormFile file = Request.Form.Files[0];
                    // The file name comes from Content-Disposition with its quotes trimmed, and
                    // Path.GetFileName keeps only the last path segment of it.
                    var excelFileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                    // A file whose extension fails this check gets the generic reply.
                    if (Common.ValidateDefaultExtension(excelFileName))
                    {
                        Common common = new Common(strConnectionString, null);
                        // After the upload helper runs, the code reads the spreadsheet from the
                        // folder and file name it passed in. If no file exists there, the method
                        // ends with the generic reply.
                        await common.UploadImage(excelFileName, file, newPath);
                        var xlPath = Path.Combine(newPath, excelFileName);
                        var DoctorFileExists = System.IO.File.Exists(xlPath);
                        if (DoctorFileExists)
                        {
                            string errorMessage = "";
                            // Only the first sheet's table is checked and imported.
                            DataSet ds = ExportToExcelCommon.ReadExcelDataSet(xlPath);
                            DataTable dt = ds.Tables[0];
                            // Zero rows and more than 500 rows are both rejected. Exactly 500 is
                            // allowed, which differs from the 200-row limit on pasted data.
                            if (dt.Rows.Count < 1)
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = "File Data not found" };
                            }
                            else if (dt.Rows.Count > 500)
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = $"More than {500} records cannot be imported" };
                            }
                            else
                            {
                                var getfields = await _importStockItemResticateDB.GetImportField();
                                // Here field errors come before file errors, the reverse of the
                                // order used in ImportValidateClicked. An empty combined string
                                // means both checks passed.
                                errorMessage = ExportToExcelCommon.ValidateImportFields(getfields, ds);
                                errorMessage += ExportToExcelCommon.ValidateImportFile(dt);

                                if (errorMessage == "")
                                {
                                    // The main group must be positive before the database
                                    // validation runs.
                                    if (MainGroupId > 0)
                                    {
                                        var validate = await _importStockItemResticateDB.ImportClickValidate(ds, strConnectionString, MainGroupId, IsNotInStore);
                                        // Entries are walked in the dictionary's enumeration
                                        // order, and the first key that matches decides the reply.
                                        // An empty dictionary, or one with no matching key, falls
                                        // through to "Please try again".
                                        if (validate.Count > 0)
                                        {
                                            foreach (KeyValuePair<string, Object> entry in validate)
                                            {
                                                if (entry.Key == "Success")
                                                {
                                                    // Only "Success" yields status 1, and its value is
                                                    // serialized and encrypted into Data.
                                                    commonDataOut1.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(entry.Value));
                                                    commonDataOut1.StatusCode = 1;
                                                    commonDataOut1.StatusMessage = "Success";
                                                    return commonDataOut1;
                                                }
                                                else if (entry.Key == "InValidMessage")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    // Error values are serialized to JSON and placed
                                                    // unencrypted in StatusMessage. Example: a string
                                                    // value x arrives as "x" with its JSON quotes.
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }
                                                else if (entry.Key == "DataIssue")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }
                                                else if (entry.Key == "-1")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }
                                                else if (entry.Key == "-2")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }
                                                else if (entry.Key == "-3")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }

                                                else if (entry.Key == "-106")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }

                                                else if (entry.Key == "-105")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }

                                                else if (entry.Key == "-108")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }

                                                else if (entry.Key == "-101")
                                                {
                                                    commonDataOut1.StatusCode = 0;
                                                    commonDataOut1.StatusMessage = JsonConvert.SerializeObject(entry.Value);
                                                    return commonDataOut1;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Temporary import rows are cleared before replying when
                                        // no main group was chosen. The call's return value is not
                                        // used.
                                        _importStockItemResticateDB.DeleteTempStockItemImport();
                                        commonDataOut.StatusCode = 0;
                                        commonDataOut.StatusMessage = "Please Select Main Group";
                                        return commonDataOut;
                                    }
                                }
                                else
                                {
                                    // Temporary import rows are also cleared when field or file
                                    // validation fails, before the error text is returned.
                                    _importStockItemResticateDB.DeleteTempStockItemImport();
                                    commonDataOut.StatusCode = 0;
                                    commonDataOut.StatusMessage = errorMessage;
                                    return commonDataOut;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The whole body is deserialized into CommonMaster and passed unchanged to the database
        /// method, which decides what is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EptStockItemCatOREptIssueUOMClicked()
        {
            var commonDataOut = new CommonDataOut();
            CommonMaster masterImportClick = new CommonMaster();
            try
            {
                string stringInput;

                using (var sr = new StreamReader(Request.Body))
                {
                    var input = await sr.ReadToEndAsync();
                    stringInput = input;
                    masterImportClick = JsonConvert.DeserializeObject<CommonMaster>(stringInput.ToString());
                }
                var storeEntity = await _importStockItemResticateDB.EptStockItemCatOREptIssueUOMClicked(masterImportClick);
                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Takes no input. The sub-group table is returned encrypted when its first table has rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExportItemSubGroupClicked()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                var storeEntity = await _importStockItemResticateDB.ExportItemSubGroupClicked();

                if (storeEntity != null && storeEntity.Tables.Count > 0 && storeEntity.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(storeEntity));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

    }
}
