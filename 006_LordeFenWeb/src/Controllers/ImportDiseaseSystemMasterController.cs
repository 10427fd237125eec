/*
 * Accepts an uploaded Excel sheet of master records, saves it under the web root, validates it and
 * hands it to ImportDiseaseSystemMasterDB. The constructor fixes the organisation's connection
 * string from the OrgId header or the session profile, and each data-access object built later
 * uses it. ImportClicked saves the first posted file and reads it into a DataSet. It checks the
 * row count, the headers, the file content and duplicate Code and Title values. Only when none of
 * those checks produce text does it call ImportClickValidate. Rejections in the controller and
 * caught exceptions return StatusCode 0.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    public class ImportDiseaseSystemMasterController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the organisation chosen in the constructor, fixed for the life
        /// of this controller instance.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;
        public ImportDiseaseSystemMasterController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            Cache = cache;
            // The header is used when it is non-empty and either no profile is in session or it
            // equals the profile's OrgId. It is parsed with int.Parse, so a non-empty value must
            // be numeric or the constructor throws. Example: header "7" with profile OrgId 7 uses
            // 7, while header "9" with OrgId 7 falls back to 7.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && (SecuritySession.UserProfile == null || int.Parse(_context.HttpContext.Request.Headers["OrgId"]) == SecuritySession.UserProfile.OrgId))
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
        /// Built anew on every access, so each call below gets its own instance with the same
        /// connection settings.
        /// </summary>
        private ImportDiseaseSystemMasterDB _importDiseaseSystemMasterDB => new ImportDiseaseSystemMasterDB(strConnectionString, _context);
        public CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }

        [HttpPost]
        public async Task<CommonDataOut> ImportClicked()
        {
            CommonDataOut output = new CommonDataOut();
            try
            {
                // Without a file, with a rejected extension, or when the saved file cannot be
                // found, control skips to the generic "Please try again" reply.
                if (Request.Form.Files.Count > 0)
                {
                    var Keys = Request.Form.Keys as Array;
                    string selectionRootPath = Common.CommonUploadDirectory();
                    string webRootPath = Environment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, selectionRootPath);
                    var file = Request.Form.Files[0];
                    // Only the first posted file is used; the quoted multipart name is trimmed and
                    // reduced to its last path segment before it is joined to the upload folder.
                    string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                    if (Common.ValidateDefaultExtension(fileName))
                    {
                        Common common = new Common(strConnectionString);
                        await common.UploadImage(fileName, file, newPath);
                        string destinationFilePath = Path.Combine(newPath, fileName);
                        if (System.IO.File.Exists(destinationFilePath))
                        {

                            var ValidationMessage = "";

                            DataSet ds = ExportToExcelCommon.ReadExcelDataSet(destinationFilePath);
                            // No column is renamed here, so the sheet itself must carry Code and
                            // Title columns. Field throws ArgumentException for a missing column,
                            // and the catch turns that into the generic reply.
                            DataTable dt = ds.Tables[0];

                            // Zero rows or more than 500 rows are rejected; exactly 500 rows
                            // passes.
                            if (dt.Rows.Count < 1)
                            {
                                return new CommonDataOut()
                                {
                                    StatusCode = 0,
                                    StatusMessage = "File Data not found"
                                };
                            }

                            if (dt.Rows.Count > 500)
                            {
                                return new CommonDataOut()
                                {
                                    StatusCode = 0,
                                    StatusMessage = string.Format("More than {0} records cannot be imported", 500)
                                };
                            }
                            // The expected fields are compared as returned, with no rows removed,
                            // and ValidateImportFile appends its own messages about the rows.
                            DataSet dataset = await _importDiseaseSystemMasterDB.GetImportField();                            
                            ValidationMessage = ExportToExcelCommon.ValidateImportFields(dataset, ds);
                            ValidationMessage += ExportToExcelCommon.ValidateImportFile(dt);

                            // Groups rows by Code and keeps keys seen more than once. Example:
                            // codes X, Y, X give X with count 2, producing "Duplicate Code of
                            // X<br>". DBNull cells read as null, so repeated blanks are reported
                            // with an empty key.
                            var duplicateRecords = dt.AsEnumerable()
                                               .GroupBy(g => g.Field<object>("Code"))
                                               .Select(grp => new
                                               {
                                                   Key = grp.Key,
                                                   Value = grp.Count()
                                               });
                            duplicateRecords = duplicateRecords.Where(v => v.Value > 1).ToList();

                            // The same grouping runs on Title; each title appearing twice or more
                            // yields a "Duplicate Title of" line.
                            var duplicateRecordsWIthTitle = dt.AsEnumerable()
                                               .GroupBy(g => g.Field<string>("Title"))
                                               .Select(grp => new
                                               {
                                                   Key = grp.Key,
                                                   Value = grp.Count()
                                               });
                            duplicateRecordsWIthTitle = duplicateRecordsWIthTitle.Where(v => v.Value > 1).ToList();

                            StringBuilder ErrorHtml = new StringBuilder();
                            foreach (var item in duplicateRecords)
                            {
                                ErrorHtml.Append("Duplicate Code of ");
                                ErrorHtml.Append(item.Key + "<br>");
                            }

                            foreach (var item in duplicateRecordsWIthTitle)
                            {
                                ErrorHtml.Append("Duplicate Title of ");
                                ErrorHtml.Append(item.Key + "<br>");
                            }

                            // An empty StringBuilder adds nothing, so the message remains empty
                            // only if header, file and duplicate checks all passed.
                            ValidationMessage += ErrorHtml;

                            if (ValidationMessage == "")
                            {
                                // Pairs are read in order. Keys -101, -2, -3 and 1 set StatusCode
                                // to the key and StatusMessage to the JSON-serialised value, with
                                // later matches overwriting earlier ones. Example: (1, a) then
                                // (-3, b) gives StatusCode -3. Other keys leave output at its
                                // defaults.
                                var CreateRecord = await _importDiseaseSystemMasterDB.ImportClickValidate(ds, strConnectionString);
                                foreach (var item in CreateRecord)
                                {
                                    if (Convert.ToInt32(item.Key) == -101 || Convert.ToInt32(item.Key) == -2 || Convert.ToInt32(item.Key) == -3)
                                    {
                                        output.StatusCode = Convert.ToInt32(item.Key);
                                        output.StatusMessage = JsonConvert.SerializeObject(item.Value);
                                    }
                                    if (Convert.ToInt32(item.Key) == 1)
                                    {
                                        output.StatusCode = Convert.ToInt32(item.Key);
                                        output.StatusMessage = JsonConvert.SerializeObject(item.Value);
                                    }
                                }
                                return output;
                            }
                            else
                            {
                                return new CommonDataOut()
                                {
                                    StatusCode = 0,
                                    StatusMessage = ValidationMessage
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and fall through to the generic "Please try again" reply
                // with StatusCode 0.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
