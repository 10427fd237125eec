/*
 * Exposes three JSON endpoints for bulk-updating vitals: a search that returns examination
 * history, a save that sends a list of edited examination records to the data layer, and an Excel
 * import that returns a worksheet's rows for review. Each action reads its own input: the raw JSON
 * body for the search and save, and a multipart form file plus form fields for the import.
 * Successful results are serialized, passed through Common.EncryptAPIData_unicode, and wrapped in
 * CommonDataOut. Every action catches its own exceptions, logs them, and falls through to a
 * generic StatusCode 0 "Please try again" reply. The connection string is chosen once per request
 * in the constructor and shared by all data-layer objects the actions create.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Produces("application/json")]
    public class VitalBulkUpdateController : ControllerBase
    {
        #region Declarations and Objects
        /// <summary>
        /// Builds a fresh ExaminationDB from the organisation-specific connection string and app
        /// settings on every read, so no data-layer state carries over between calls; each action
        /// reads it once.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB examinationDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, appSettingsProperties);
            }
        }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;

        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment _hostingEnvironment;
        #endregion

        #region Constructor

        public VitalBulkUpdateController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties, IWebHostEnvironment hostingEnvironment)
        {
            _context = context;
            _Configuration = configuration;
            // The tenant's connection string comes from the session profile's OrgId when a profile
            // exists, otherwise from the "OrgId" request header; a missing or non-numeric header
            // makes Int32.Parse throw, so the controller cannot be constructed.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
            _hostingEnvironment = hostingEnvironment;
        }
        #endregion

        #region Get VitalBulkUpdate QuickSearch List

        [HttpPost]
        public async Task<CommonDataOut> GetSearchList()
        {
            try
            {
                Examination? ObjQuickSearchList = default;
                // The body is read in full as text and deserialized by hand instead of through
                // model binding.
                using (var sr_ = new StreamReader(Request.Body))
                {
                    var body = await sr_.ReadToEndAsync();
                    var content = body;

                    ObjQuickSearchList = JsonConvert.DeserializeObject<Examination>(content.ToString());
                }

                // The deserialized search object is passed straight to the data layer; a body of
                // "null" reaches it as null.
                List<Examination> data_ = await examinationDB.GetCommonExaminationHistoryListForVital(ObjQuickSearchList);
                // StatusCode is 1 even for an empty list; only the message tells "Success" apart
                // from "No record found!!!".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data_)),
                    StatusCode = 1,
                    StatusMessage = data_.Count > 0 ? "Success" : "No record found!!!"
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

        #endregion

        #region Save VitalBulkUpdateImportRecord
        [HttpPost]

        public async Task<CommonDataOut> GetSaveRecordVitalBulkUpdate()
        {
            try
            {
                List<Examination?> BulkActionObj = null;
                using (var sr_ = new StreamReader(Request.Body))
                {
                    var body = await sr_.ReadToEndAsync();
                    var content = body;

                    // Expects a JSON array of Examination objects; the whole list goes to the data
                    // layer in one call.
                    BulkActionObj = JsonConvert.DeserializeObject<List<Examination>>(content.ToString());
                }

                // The data layer's Int64 result decides the outcome: a value above zero is success
                // and is returned encrypted, while zero or less gives StatusCode 0 with no Data.
                Int64 resp = await examinationDB.UpdateVitalTemplateDetail(BulkActionObj);
                return new CommonDataOut
                {
                    Data = resp > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resp)) : null,
                    StatusCode = resp > 0 ? 1 : 0,
                    StatusMessage = resp > 0 ? "Success" : "No record found!!!"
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
        #endregion

        #region VitalBulkUpdateImportImportsFromExcel
        [HttpPost]
        public async Task<CommonDataOut> GetTestImportFromExcelRecord()
        {
            try
            {
                // A request with no uploaded file skips every step below and gets the generic
                // failure reply.
                if (Request.Form.Files.Count > 0)
                {
                    string Validate;
                    string commonPath = Common.CommonUploadDirectory();
                    string webRootPath = _hostingEnvironment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, commonPath);
                    IFormFile file = Request.Form.Files[0];
                    // Only the first form file is used. Its extension must pass the default check,
                    // and its name combined with the upload folder must resolve inside that
                    // folder, before anything is written.
                    if (Common.ValidateDefaultExtension(file.FileName) && IsPathInsideFolder(newPath, Path.Combine(newPath, file.FileName)))
                    {
                        Common common = new Common(strConnectionString, null);
                        await common.UploadImage(file.FileName, file, newPath);
                        // The path that is checked and read is rebuilt from the
                        // Content-Disposition file name rather than from file.FileName, so it is
                        // checked against the folder a second time before the existence test.
                        string fileName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                        var FullFilePath = Path.Combine(newPath, fileName);
                        var doesExists = IsPathInsideFolder(newPath, FullFilePath) && System.IO.File.Exists(FullFilePath);
                        if (doesExists)
                        {
                            // The caller's identity comes from form fields OrgId, UserId and
                            // StoreLocationId, with LocationId taken from the session profile.
                            // These values load the configuration list into SecuritySession before
                            // the sheet is read or validated.
                            LoggedInUser loggedInUser = new LoggedInUser();
                            loggedInUser.OrgId = Convert.ToInt32(Request.Form["OrgId"]);
                            loggedInUser.UserId = Convert.ToInt64(Request.Form["UserId"]);
                            loggedInUser.LocationId = SecuritySession.UserProfile.LocationId;
                            loggedInUser.StoreLocationId = Convert.ToInt32(Request.Form["StoreLocationId"]);
                            SecurityCommonFunctionsDB securityCommonFunctionsDB = new SecurityCommonFunctionsDB(strConnectionString, _context);
                            Dictionary<string, string> ConfigurationItemList = securityCommonFunctionsDB.ConfigurationValueList(loggedInUser.OrgId, loggedInUser.UserId, loggedInUser.LocationId, loggedInUser.StoreLocationId);
                            SecuritySession.ConfigurationItemList = ConfigurationItemList;

                            // Only the first table of the workbook is used, and the uploaded file
                            // is deleted once it has been read.
                            DataSet resultData = ExportToExcelCommon.ReadExcelDataSet(FullFilePath);
                            DataTable dt = resultData.Tables[0];
                            System.IO.File.Delete(FullFilePath);
                            string errorList = string.Empty;
                            // More than 500 rows is refused with its own message. An empty sheet,
                            // or one whose validation text is not empty, falls through to "Please
                            // try again" without that text being returned.
                            if (dt.Rows.Count <= 500)
                            {
                                if (dt.Rows.Count > 0)
                                {

                                    Validate = "";
                                    Validate += ExportToExcelCommon.ValidateImportFile(dt);
                                    if (Validate == "")
                                    {
                                        return new CommonDataOut
                                        {
                                            Data = dt.Rows.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) : null,
                                            StatusCode = dt.Rows.Count > 0 ? 1 : 0,
                                            StatusMessage = dt.Rows.Count > 0 ? "Success" : "No record found!!!"
                                        };

                                    }
                                }
                            }
                            else
                            {
                                return new CommonDataOut
                                {

                                    StatusCode = 0,
                                    StatusMessage = "The data limit should not exceed 500 records"
                                };
                            }
                        }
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
        #endregion

        private static bool IsPathInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(folder);
            if (!Path.EndsInDirectorySeparator(baseFull))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

    }
}
