/*
 * Serves versioned, bearer-authenticated endpoints that import a spreadsheet of round and
 * employee-code rows and assign appointers or default statuses by round or round group. The
 * constructor picks one connection string per request, and every data call goes through a fresh
 * ImportFreezePeriodicListDB built from it. Most actions read the raw body as a JSON string
 * dictionary, make one database call and wrap the result in a CommonDataOut whose StatusCode is 1
 * on success and 0 otherwise. Each action logs a caught exception and answers with a status-0
 * reply. ImportClicked alone takes an uploaded file: it saves it, reads it into a DataSet, runs
 * row-count, field and duplicate checks, and only then passes the data to ImportClickValidate.
 */
#pragma warning disable CA1416
#pragma warning disable CS8629
using System.Data;
using System.Net.Http.Headers;
using System.Text;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Infrastructure.Helper;
using Newtonsoft.Json;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each action is reached at api/v1/ImportFreezePeriodicList/{action name}, and requests pass
    /// through bearer authentication and the DecryptAPIRequest attribute before any action body
    /// runs.
    /// </summary>
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2,5,4,10)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class ImportFreezePeriodicListController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor for the organisation of this request, so every database
        /// helper built later in the request targets that same organisation.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;

        /// <summary>
        /// A new instance is built on every access, so two calls in one action use separate objects
        /// that share only the connection settings and the context accessor.
        /// </summary>
        private ImportFreezePeriodicListDB _importFreezePeriodicListDB => new ImportFreezePeriodicListDB(strConnectionString, _context);
        public CommonFunction commonFunction => new CommonFunction(strConnectionString,_Configuration);
        public ImportFreezePeriodicListController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options
            , IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            Cache = cache;
            // The OrgId header decides only when it is present and no session profile exists. For
            // example, header "7" with no profile selects org 7, while header "7" with a profile
            // for org 3 selects org 3. The header value must parse as an integer.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() !="" && SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);

            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }
            Environment = webHostEnvironment;
        }
        /// <summary>
        /// Expects a multipart form and processes only the first file. When there is no file, the
        /// extension check fails or the saved file is not found, control falls through to the
        /// generic reply at the end.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> ImportClicked()
        {

            LordeFen.Portal.Portal.Entity.CommonDataOut _dataOut = new();
            try
            {
                if (Request.Form.Files.Count > 0)
                {
                    Array Arraykeys = Request.Form.Keys as Array;
                    string destinationFolder = Common.CommonUploadDirectory();
                    string wwwPath = this.Environment.WebRootPath;
                    string newPath = Path.Combine(wwwPath, destinationFolder);

                    var file = Request.Form.Files[0];
                    // The name comes from the Content-Disposition header with its quotes trimmed,
                    // and Path.GetFileName keeps only the last path segment, which is then
                    // combined with newPath for both saving and reading.
                    var fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                    if (Common.ValidateDefaultExtension(fileName))
                    {
                        Common _common = new Common(strConnectionString, null);
                        // The file is saved under its own name in the upload folder below the web
                        // root. The existence check that follows confirms the save before the
                        // workbook is opened.
                        await _common.UploadImage(fileName, file,newPath);
                        string fullPath = Path.Combine(newPath, fileName);
                        bool exists = System.IO.File.Exists(fullPath);
                        if (exists == true)
                        {
                            string validat_error1 = "";
                            // Only the first table is used for the row-count and duplicate checks,
                            // while ValidateImportFields receives the whole DataSet.
                            DataSet ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            var dt = ds.Tables[0];
                            // Accepted row counts run from 1 to 500 inclusive: a file with 500
                            // rows passes and one with 501 is rejected here.
                            if (dt.Rows.Count < 1)
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = "File Data not found" };
                            }
                            if (dt.Rows.Count > 500)
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = $"More than {500} records cannot be imported" };
                            }
                            bool isFreezeWise = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Provider.AssignDesignationFreezeWiseOrEntityWise"));
                            // The import field definitions come from the database, so the expected
                            // columns can change without touching this code.
                            DataSet ImportField = await _importFreezePeriodicListDB.GetImportField();

                            // Both validators return message text that is appended into one
                            // string. An empty result from all checks, including the duplicate
                            // check below, means the file passed.
                            validat_error1 = ExportToExcelCommon.ValidateImportFields(ImportField, ds);
                            validat_error1 += ExportToExcelCommon.ValidateImportFile(dt);

                            // Rows are grouped on the pair of Round, read as a string, and
                            // EmployeeCode, compared by its boxed value. A Round cell holding
                            // another type makes Field throw, which ends in the generic reply.
                            var duplicateCombination = dt.AsEnumerable()
                        .GroupBy(g => new { Round = g.Field<string>("Round"), code = g.Field<object>("EmployeeCode") })
                        .Select(grp => new { Key = grp.Key, Count = grp.Count() });

                            // Only pairs that occur more than once are kept. For example, two rows
                            // with Round "R1" and code 1001 produce one message: "Duplicate Round
                            // of R1 and Employee Code of 1001<br>".
                            duplicateCombination = duplicateCombination.ToList().Where(v => v.Count > 1);
                            var strError = new StringBuilder();
                            foreach (var item in duplicateCombination)
                            {
                                strError.Append("Duplicate Round of "+item.Key.Round + " and Employee Code of "+item.Key.code + "<br>");
                            }
                            validat_error1 = validat_error1 + strError;

                            // The database import runs only when the field, file and duplicate
                            // checks all returned no text.
                            if (validat_error1 == "")
                            {
                                // The result maps status-code strings to messages. Each key is
                                // converted to an integer below, so a non-numeric key throws and
                                // ends in the generic reply.
                                Dictionary<string, object> val = await _importFreezePeriodicListDB.ImportClickValidate(ds, strConnectionString);
                                foreach (KeyValuePair<string, object> keyValue in val)
                                {
                                    

                                    // Only keys -101, -2, -3 and 1 are copied into the reply. When
                                    // several match, the last one enumerated wins. When none
                                    // match, _dataOut keeps its default values and is still
                                    // returned.
                                    if (Convert.ToInt32(keyValue.Key) == -101 || Convert.ToInt32(keyValue.Key) == -2 || Convert.ToInt32(keyValue.Key) == -3)
                                    {
                                        _dataOut.StatusCode = Convert.ToInt32(keyValue.Key);
                                        _dataOut.StatusMessage = keyValue.Value.ToString();
                                    }


                                    if (Convert.ToInt32(keyValue.Key) == 1)
                                    {
                                        _dataOut.StatusCode = Convert.ToInt32(keyValue.Key);
                                        _dataOut.StatusMessage = keyValue.Value.ToString();
                                    }
                                }
                                return _dataOut;
                                
                            }
                            else
                            {
                                // Returns every validation message in one string. The duplicate
                                // entries are separated by <br>.
                                return new CommonDataOut { StatusCode = 0, StatusMessage = validat_error1 };
                            }
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }

            // Reached after a caught exception or when any upload precondition above failed.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

       

        /// <summary>
        /// The body is a JSON object such as {"RoundId":"5","AppointerId":"9"}. A missing key
        /// throws KeyNotFoundException and is caught. Success requires both values to be non-empty
        /// and the update to return exactly 1.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> AssignDetails()
        {
            try
            {
                Dictionary<string, string> payLoad;
                // The whole body is read as text. Disposing the reader also disposes the request
                // stream, so the body is consumed once here.
                using (var sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    payLoad = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                string roundId = payLoad["RoundId"];
                string AppointerId = payLoad["AppointerId"];

                // If either value is empty, no update is made and the method ends with the "Please
                // try again" reply.
                if (!string.IsNullOrEmpty(roundId) && !string.IsNullOrEmpty(AppointerId))
                {
                    int UpdateAppointerId = await _importFreezePeriodicListDB.UpdateAppointerByRoundId(AppointerId,roundId);
                    if (UpdateAppointerId == 1)
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(UpdateAppointerId)), StatusCode = 1, StatusMessage = "Success" };
                    }
                    else
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = string.Format("Error in updation") };
                    }
                }
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// RoundId must parse to a positive integer. For example, "0" skips the database call and
        /// returns the fallback reply, and a non-numeric value makes int.Parse throw into the
        /// catch.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> LoadAssignAppointerId()
        {
            try
            {
                Dictionary<string, string> payLoad;
                using (var sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    payLoad = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                string roundId = payLoad["RoundId"];
                if (int.Parse(roundId) > 0)
                {
                    int UpdateAppointerId = await (_importFreezePeriodicListDB.LoadAssignAppointerId(roundId));
                    // Only a result of exactly 1 counts as success. Any other value returns "Error
                    // in updation" with an empty serialized string as Data.
                    if (UpdateAppointerId == 1)
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(UpdateAppointerId)), StatusCode = 1, StatusMessage = "Success" };
                    }
                    else
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = string.Format("Error in updation") };
                    }
                }
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Takes RoundGroupId under the same positive-integer rule. Unlike the appointer methods,
        /// any positive count means success: a result of 3 returns StatusCode 1 with the serialized
        /// 3 as Data.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> LoadAssignDefaultStatusId()
        {
            try
            {
                Dictionary<string, string> payLoad;
                using (var sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    payLoad = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                string roundGroupId = payLoad["RoundGroupId"];
                if (int.Parse(roundGroupId) > 0)
                {
                    int UpdateStatusId = await(_importFreezePeriodicListDB.LoadAssignDefaultStatusId(roundGroupId));
                    if (UpdateStatusId > 0)
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(UpdateStatusId)), StatusCode = 1, StatusMessage = "Success" };
                    }
                    else
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = string.Format("Error in updation") };
                    }
                }
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Reads no request body. An empty location list still reports StatusCode 1 and "Success".
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> LoadLocationDropDownLists()
        {
            List<CommonIDTitle<int, string>> lstLocation = new List<CommonIDTitle<int, string>>();

            try
            {
                lstLocation = await(_importFreezePeriodicListDB.LoadLocationDropDownLists());
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstLocation)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
                
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// The whole payload dictionary goes to the database layer unchanged, so the client's key
        /// names must match what LoadRoundDropDownLists reads.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> GetRoundListBasedOnLocation()
        {
            try
            {

                Dictionary<string, string> payLoad;
                using (var sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    payLoad = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }

                DataSet ds = await _importFreezePeriodicListDB.LoadRoundDropDownLists(payLoad);
                // StatusCode is 1 only when the first table has rows. With an empty first table
                // the reply is 0 with "No record found!!!", but Data still carries the serialized
                // DataSet.
                return new CommonDataOut
                {

                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds != null && ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds != null && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Carries no HTTP method attribute, so its route is not limited to POST. The body is
        /// deserialized into ProviderMaster, and only SetUpGroupId and CreatedUserId are used.
        /// </summary>
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> ExportAppointerList()
        {


            try
            {
                LordeFen.Core.Business.Support.HealthCheckupBE.ProviderMaster data;
                using (var sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.HealthCheckupBE.ProviderMaster>(json.ToString());
                }

                DataSet ds = await (_importFreezePeriodicListDB.ExportAppointerList(data.SetUpGroupId, data.CreatedUserId));

                // These checks test whether the first table exists rather than whether it has
                // rows, so an empty table still yields StatusCode 1 and "Success".
                return new CommonDataOut
                {
                    Data = ds.Tables[0] != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0] != null ? 1 : 0,
                    StatusMessage = ds.Tables[0] != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            // After a caught exception this action answers "No Record Found" instead of the
            // "Please try again" used elsewhere.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "No Record Found" };
        }

        /// <summary>
        /// The body must contain RoundGroupId, AssignStatusId and PageLimit keys, or the lookup
        /// throws into the catch. Only the first two must be non-empty. PageLimit is passed on
        /// unchecked.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Portal.Portal.Entity.CommonDataOut> AssignDefaultDetails()
        {
            try
            {
                Dictionary<string, string> payLoad;
                using (var sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    payLoad = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                string RoundGroupId = payLoad["RoundGroupId"];
                string AssignStatusId = payLoad["AssignStatusId"];
                string PageLimit = payLoad["PageLimit"];

                if (!string.IsNullOrEmpty(RoundGroupId) && !string.IsNullOrEmpty(AssignStatusId))
                {
                    int UpdateAppointerId = await _importFreezePeriodicListDB.UpdateAssignStatusByRoundGroupId(AssignStatusId, RoundGroupId, PageLimit);
                    // As in AssignDetails, only a result of exactly 1 counts as success, and any
                    // other value returns "Error in updation".
                    if (UpdateAppointerId == 1)
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(UpdateAppointerId)), StatusCode = 1, StatusMessage = "Success" };
                    }
                    else
                    {
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = string.Format("Error in updation") };
                    }
                }
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
