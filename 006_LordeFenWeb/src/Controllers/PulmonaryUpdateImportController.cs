/*
 * Checks one uploaded spreadsheet and returns its first sheet as a serialized DataTable without
 * saving any rows. The constructor picks the organisation's connection string from the OrgId
 * request header only. The upload action then saves the file under the web root, reads it back and
 * runs the shared import validation. Unlike the upload action in PulmonaryUpdateController, it
 * performs no column-name check and returns Data as plain JSON rather than encrypted.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System;
using System.Data;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PulmonaryUpdateImportController : ControllerBase
    {
        #region Define
        readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment _hostingEnvironment;

        private readonly IConfiguration _Configuration;

        /// <summary>
        /// The OrgId header is required here, with no session fallback. int.Parse throws when the
        /// header is missing or not numeric, so the controller cannot be built for that request.
        /// </summary>
        public PulmonaryUpdateImportController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            _hostingEnvironment = hostingEnvironment;
        }
        #endregion Define.  

        #region "Import File"
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            var commonDataOutObj = new CommonDataOut();
            try
            {
                string Validate = string.Empty;
                var ds = new DataSet();
                DataTable dt = new DataTable();
                // Only the first posted file is considered. Without a file, or with a rejected
                // extension, dt has no rows and the request ends in "File data not found".
                if (Request.Form.Files.Count > 0)
                {
                    var docPath = LordeFen.Core.Common.Common.CommonUploadDirectory();
                    var getWebRootPath = _hostingEnvironment.WebRootPath;
                    var newPath = Path.Combine(getWebRootPath, docPath);
                    var file = Request.Form.Files[0];
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(file.FileName))
                    {
                        LordeFen.Core.Common.Common objCommonFiles = new LordeFen.Core.Common.Common(strConnectionString);
                        // The file is written under the upload directory inside the web root, then
                        // read back using the file name from its Content-Disposition header.
                        await objCommonFiles.UploadImage(Path.GetFileName(file.FileName), file, newPath);
                        var fileName = Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                        var fullPath = Path.Combine(newPath, fileName);
                        var doesFileExists = System.IO.File.Exists(fullPath);
                        if (doesFileExists == true)
                        {
                            ds = Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            dt = ds.Tables[0];
                        }
                    }
                }
                if (ds.Tables.Count > 0)
                {
                    Validate += Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);

                }
                // The shared validation message takes priority over the empty-row check. Both
                // return StatusCode -1.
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
                // Data is plain serialized JSON here, while the other actions shown wrap their
                // Data in EncryptAPIData_unicode.
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                commonDataOutObj.StatusCode = -1;
                // Every exception, whatever its cause, produces this sheet-name message. The
                // actual error is only logged.
                commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }
        #endregion

    }
}
