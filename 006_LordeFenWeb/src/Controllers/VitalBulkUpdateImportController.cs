/*
 * Receives an uploaded Excel file, reads the first worksheet into a DataTable, validates it, and
 * returns the rows as unencrypted JSON in CommonDataOut. Failures are reported with StatusCode -1:
 * validation text, an empty result, or any exception, which gets a fixed message about the sheet
 * name. The connection string is picked in the constructor from the OrgId header alone.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using Serilog;
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.Data;

using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using CommonDataOut = LordeFen.Portal.Portal.Entity.CommonDataOut;


namespace LordeFen.Web.Controllers
{

    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class VitalBulkUpdateImportController : ControllerBase
    {
        #region Declaration and Constructor
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment _hostingEnvironment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        public VitalBulkUpdateImportController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            _context = context;
            // There is no session fallback here: the "OrgId" header must be present and numeric,
            // or Int32.Parse throws during construction.
            strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            _hostingEnvironment = hostingEnvironment;
        }
        #endregion
        #region upload all file
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string Validate = string.Empty;
                // The empty DataSet and DataTable defaults let every early skip (no file, rejected
                // name, file not found after upload) reach the row-count check and return "File
                // data not found".
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();

                if (Request.Form.Files.Count > 0)
                {
                    string commonPath = Common.CommonUploadDirectory();
                    string webRootPath = _hostingEnvironment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, commonPath);
                    IFormFile file = Request.Form.Files[0];
                    if (Common.ValidateDefaultExtension(file.FileName) && IsPathInsideFolder(newPath, Path.Combine(newPath, file.FileName)))
                    {
                        Common common = new Common(strConnectionString, null);
                        await common.UploadImage(file.FileName, file, newPath);
                        string fileName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                        var FullFilePath = Path.Combine(newPath, fileName);
                        var doesExists = IsPathInsideFolder(newPath, FullFilePath) && System.IO.File.Exists(FullFilePath);
                        if (doesExists)
                        {
                            // The finally block deletes the uploaded file even when reading the
                            // workbook throws; the exception then reaches the outer catch.
                            try
                            {
                                ds = ExportToExcelCommon.ReadExcelDataSet(FullFilePath);
                                dt = ds.Tables[0];
                            }
                            finally
                            {
                                System.IO.File.Delete(FullFilePath);
                            }

                        }
                    }
                }
                // Validation runs only when a workbook was actually read, and any text it returns
                // is sent back as the status message.
                if (ds.Tables.Count > 0)
                {
                    Validate += ExportToExcelCommon.ValidateImportFile(dt);
                }

                if (Validate != "")
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = Validate;
                    return commonDataOutObj;
                }
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // The DataTable is serialized directly into Data without the encryption call.
                commonDataOutObj.Data = JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                commonDataOutObj.StatusCode = -1;
                // Any exception, whether from the upload, the read or the validation, gets this
                // same sheet-name message.
                commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        /// <summary>
        /// Uses the same containment test as the other bulk-update controller: the full target path
        /// must start with the folder's full path plus a trailing separator, compared without
        /// regard to case.
        /// </summary>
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
