/*
 * Exposes one bearer-authenticated POST endpoint that takes an uploaded holiday spreadsheet, saves
 * it under the web root's common upload directory and reads it back into a DataSet. The sheet's
 * columns are checked against the import field list from HolidayBulkImportDB, and its rows by a
 * generic file check. Only when both checks return no messages is the DataSet passed to
 * ImportClickValidate, whose result is serialized to JSON, encrypted and returned with status 1.
 * The organisation connection string is chosen once in the constructor and shared by every helper
 * the controller creates, and every other outcome, exceptions included, returns status 0.
 */
using System.Data;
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
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HolidayBulkImportController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;
        private readonly IOptions<AppSettings> appSettingsProperties;

        /// <summary>
        /// Chooses the organisation database per request: a non-empty OrgId header is used only
        /// while the session has no user profile, otherwise the profile's OrgId wins.
        /// </summary>
        public HolidayBulkImportController(
            IOptions<ConnectionStrings> _strConnectionString,
            IOptions<AppSettings> options,
            IWebHostEnvironment webHostEnvironment,
            IHttpContextAccessor context,
            IConfiguration configuration,
            ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            Cache = cache;

            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SessionHelper.SecuritySession.UserProfile == null)
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            else
                strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);

            Environment = webHostEnvironment;
            appSettingsProperties = options;
        }

        /// <summary>
        /// Builds a fresh instance on each access, so the field lookup and the validation call
        /// below run on separate objects sharing the same connection string.
        /// </summary>
        private HolidayBulkImportDB _HolidayBulkImportDB => new(strConnectionString, _context, _Configuration, appSettingsProperties);
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, _Configuration);

        [HttpPost]
        public async Task<CommonDataOut> ImportClicked()
        {
            try
            {
                // With no uploaded file, control skips to the generic "Please try again" response.
                if (Request.Form.Files.Count > 0)
                {
                    string commonDirectory = Common.CommonUploadDirectory();
                    string newPath = Path.Combine(Environment.WebRootPath, commonDirectory);

                    var file1 = Request.Form.Files[0];

                    // Takes the name from Content-Disposition, trims the surrounding quotes and
                    // keeps only the last path segment, so "\"holidays.xlsx\"" becomes
                    // holidays.xlsx.
                    string fileName = Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file1.ContentDisposition).FileName.Trim('"'));
                    string fimeimgandexc = fileName;

                    // A file whose extension fails this check also ends in the generic failure
                    // response.
                    if (Common.ValidateDefaultExtension(fimeimgandexc))
                    {
                        Common common = new Common(strConnectionString, null);
                        await common.UploadImage(fileName, file1, newPath);
                        string filePath = Path.Combine(newPath, fileName);
                        // The saved file is re-read from disk, so if the upload did not produce
                        // it, the request ends with the generic failure.
                        var exists = System.IO.File.Exists(filePath);

                        if (exists)
                        {
                            string validateFields = "";
                            DataSet ds = ExportToExcelCommon.ReadExcelDataSet(filePath);
                            // Only the first sheet is tested for rows, but the whole DataSet goes
                            // to field validation and to ImportClickValidate.
                            DataTable dt = ds.Tables[0];

                            if (dt.Rows.Count < 1)
                            {
                                return new CommonDataOut()
                                {
                                    StatusCode = 0,
                                    StatusMessage = "File Data not found"
                                };
                            }

                            DataSet importFields = await _HolidayBulkImportDB.GetImportField();
                            validateFields = ExportToExcelCommon.ValidateImportFields(importFields, ds);
                            // The two messages are concatenated, so the import proceeds only when
                            // both checks return empty strings.
                            validateFields += ExportToExcelCommon.ValidateImportFile(dt);

                            if (validateFields == "")
                            {
                                DataSet importFieldsValidation = await _HolidayBulkImportDB.ImportClickValidate(ds, strConnectionString);

                                // If CheckDsIsNull returns false, control falls through to the
                                // generic failure response.
                                if (Common.CheckDsIsNull(importFieldsValidation))
                                {
                                    // Newtonsoft writes each table under its TableName, so
                                    // renaming the first table keeps its JSON key as "Table".
                                    importFieldsValidation.Tables[0].TableName = "Table";
                                    return new CommonDataOut
                                    {
                                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(importFieldsValidation)),
                                        StatusCode = 1,
                                        StatusMessage = "Success"
                                    };
                                }
                            }
                            else
                            {
                                return new CommonDataOut()
                                {
                                    StatusCode = 0,
                                    StatusMessage = validateFields
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions are logged and swallowed, so the caller sees only the generic failure
                // below.
                Log.Error(exp, exp.Message);
            }
            // Shared fallback for every path that did not return earlier.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
