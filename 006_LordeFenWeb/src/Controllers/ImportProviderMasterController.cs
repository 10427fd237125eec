/*
 * Accepts a spreadsheet upload, saves it under the web root's upload folder, reads it into a
 * DataSet and checks it before passing it to ImportProvideMasterDB for import. The constructor
 * chooses the tenant connection string first, and both helper properties are built from it on each
 * access. The import action runs in a fixed order: extension check, save, read the first table,
 * row-count limits, field and file validation, a duplicate hospital name check, and then the
 * database call only if no message was collected. Every rejection before the database call, and
 * any exception, returns StatusCode 0.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using LordeFen.Infrastructure.Framework.HealthCheckupDA;
using LordeFen.Portal;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 5, 4, 10 })]
    public class ImportProviderMasterController : ControllerBase
    {
        #region Global Variables
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        private readonly ICache Cache;
        private readonly IOptions<AppSettings> appSettingsProperties;
        // Each read builds a new ImportProvideMasterDB, so it always uses the connection string
        // the constructor chose, and two reads give two separate instances.
        private ImportProvideMasterDB _importProvideMasterDB
        {
            get
            {
                return new ImportProvideMasterDB(strConnectionString, _context, _Configuration, appSettingsProperties);
            }
        }

        // Like the DB property, this builds a new CommonFunction on every read from the same
        // connection string and configuration.
        public Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new Pages.Pages.Common.CommonFunction(strConnectionString, _Configuration);
            }
        }
        #endregion

        public ImportProviderMasterController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            Cache = cache;
            // The OrgId request header selects the connection string only when it is non-empty and
            // no user profile is in session. Otherwise the session profile's OrgId is used. A
            // header value that is not an integer makes int.Parse throw.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            Environment = webHostEnvironment;
            appSettingsProperties = options;
        }

        #region API Method

        [HttpPost]
        public async Task<CommonDataOut> ImportClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                // Only the first uploaded file is processed. With no files, control falls through
                // to the final "Please try again" response.
                if (Request.Form.Files.Count > 0)
                {
                    string UploadDirectory = Common.CommonUploadDirectory();
                    string WebRootPath = Environment.WebRootPath;
                    string newPath = Path.Combine(WebRootPath, UploadDirectory);
                    var file = Request.Form.Files[0];
                    // The name comes from the Content-Disposition header with its quotes trimmed.
                    // Path.GetFileName keeps only the last path segment, so the saved file lands
                    // directly in newPath.
                    string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                    bool defaultvalidation = Common.ValidateDefaultExtension(fileName);
                    if (defaultvalidation == true)
                    {
                        Common common = new Common(strConnectionString);
                        await common.UploadImage(fileName, file, newPath);
                        String fullPath = Path.Combine(newPath, fileName);
                        // The file is read only if the save left it on disk. Otherwise control
                        // falls through to the generic response.
                        bool Found =System.IO.File.Exists(fullPath);
                        if (Found == true)
                        {
                            string Message = "";
                            DataSet ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            // Only the first table of the workbook is imported. Any further sheets
                            // are ignored.
                            DataTable dt = ds.Tables[0];

                            if (dt.Rows.Count < 1)
                                return new CommonDataOut { StatusCode = 0, StatusMessage = "File Data not found" };

                            // The accepted range is 1 to 500 rows. For example, 501 rows is
                            // rejected with "More than 500 records cannot be imported".
                            if (dt.Rows.Count > 500)
                                return new CommonDataOut { StatusCode = 0, StatusMessage = string.Format("More than {0} records cannot be imported", 500) };

                            var dataset = await _importProvideMasterDB.GetImportField();
                            DataSet dataset1 = dataset;

                            // Field validation checks the upload against the import field
                            // definitions loaded from the database. Its text and the file
                            // validation text are concatenated, and any non-empty result blocks
                            // the import.
                            Message = ExportToExcelCommon.ValidateImportFields(dataset1, ds);
                            Message += ExportToExcelCommon.ValidateImportFile(dt);

                            // Rows are grouped by the exact string in the HospitalName column, and
                            // each name seen more than once adds one line. For example, rows A, B,
                            // A give group A with count 2, so one "Duplicate Hospital Name of
                            // A<br>" is appended.
                            var duplicates = dt.AsEnumerable()
                              .GroupBy(g => g.Field<string>("HospitalName"))
                              .Select(grp => new
                              {
                                  Value = grp.Key,
                                  Count = grp.Count()
                              });

                            duplicates = duplicates.Where(v => v.Count > 1).ToList();

                            var Messages = new StringBuilder();
                            foreach (var d in duplicates)
                            {
                                Messages.Append("Duplicate Hospital Name of ");// generate error message 
                                Messages.Append(d.Value + "<br>");

                            }
                            Message = Message + Messages;

                            if (Message == "")
                            {                              
                                Dictionary<string, object> data1 = await _importProvideMasterDB.ImportClickValidate(ds, strConnectionString);
                                // Each key returned by ImportClickValidate is converted to an
                                // integer. Keys -101, -2, -3 and 1 copy the key into StatusCode
                                // and the JSON-serialized value into StatusMessage, so if several
                                // match, the last one enumerated decides the response. Other keys
                                // leave the defaults.
                                foreach (var item in data1)
                                {
                                    if (Convert.ToInt32(item.Key) == -101 || Convert.ToInt32(item.Key) == -2 || Convert.ToInt32(item.Key) == -3)
                                    {
                                        commonDataOut.StatusCode = Convert.ToInt32(item.Key);
                                        commonDataOut.StatusMessage = JsonConvert.SerializeObject(item.Value);
                                    }
                                    if (Convert.ToInt32(item.Key) == 1)
                                    {
                                        commonDataOut.StatusCode = Convert.ToInt32(item.Key);
                                        commonDataOut.StatusMessage = JsonConvert.SerializeObject(item.Value);
                                    }
                                }
                                return commonDataOut;
                            }
                            else
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = Message };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller receives only the
                // generic retry message.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion
    }
}
