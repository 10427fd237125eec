/*
 * Imports a training-log spreadsheet sent as the first uploaded form file. The file is saved under
 * the web root upload folder and read back as a DataSet. It is then checked for row count,
 * expected fields, file-level rules and duplicate rows. Only when every check yields no message is
 * the data passed to the database layer. The organisation's connection string is chosen once in
 * the constructor and passed to each helper, and each helper is built fresh on every property
 * access. A StatusCode of 0 marks a rejected or failed import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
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
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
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

    public class ImportTrainingLogMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        private readonly ICache Cache;

        #region "ImportTrainingLogMasterController"
        public ImportTrainingLogMasterController(IOptions<ConnectionStrings> _strConnectionString,
                           IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment,
                           IHttpContextAccessor context,
                           IConfiguration configuration, ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            Cache = cache;

            // When an OrgId header is present and no session profile exists, the header's
            // organisation picks the connection string. In every other case the session profile's
            // OrgId is used, so a logged-in profile takes priority over the header.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            else
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);

            Environment = webHostEnvironment;
        }
        #endregion
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }
        /// <summary>
        /// Each access builds a new ImportTrainingLogMasterDB, so the two calls in ImportClicked
        /// use separate instances that share only the connection string and the context accessor.
        /// </summary>
        private ImportTrainingLogMasterDB _importTrainingLogMasterDB
        {
            get
            {
                return new ImportTrainingLogMasterDB(strConnectionString, _context);
            }
        }

        #region "ImportClicked"
        /// <summary>ImportClicked</summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> ImportClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                // With no uploaded file, control falls through to the generic "Please try again"
                // reply at the end.
                if (Request.Form.Files.Count > 0)
                {
                    string uploadDirectory = Common.CommonUploadDirectory();

                    string webRootPath = Environment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, uploadDirectory);

                    IFormFile file = Request.Form.Files[0];
                    // Only the first file is read. The quotes are trimmed from the
                    // Content-Disposition file name and Path.GetFileName drops any directory part,
                    // so "a/b/log.xlsx" is saved as "log.xlsx".
                    String fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));

                    bool validateDefaultExtension = Common.ValidateDefaultExtension(fileName);

                    // Names that fail the extension check, empty names, and the "." and ".."
                    // entries are not saved and end in the generic reply.
                    if (validateDefaultExtension == true && !string.IsNullOrEmpty(fileName) && fileName != "." && fileName != "..")
                    {
                        Common common = new Common(strConnectionString, null);
                        await common.UploadImage(fileName, file, newPath);

                        string fullpath = Path.Combine(newPath, fileName);
                        // If the saved file is not found on disk, the method also ends in the
                        // generic reply.
                        bool fileExists = System.IO.File.Exists(fullpath);

                        if (fileExists)
                        {
                            string validateMessage = "";
                            DataSet dataSet = ExportToExcelCommon.ReadExcelDataSet(fullpath);
                            // Only the first sheet's table is imported. Rows are bounded to 1
                            // through 500, so 500 rows pass and 501 are rejected before any
                            // database call.
                            DataTable entryData = dataSet.Tables[0];

                            if (entryData.Rows.Count < 1)
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = "File Data not found" };
                            }
                            if (entryData.Rows.Count > 500)
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = $"More than {500} records cannot be imported" };
                            }

                            DataSet importDataSet = await _importTrainingLogMasterDB.GetImportField();

                            validateMessage = ExportToExcelCommon.ValidateImportFields(importDataSet, dataSet);
                            validateMessage += ExportToExcelCommon.ValidateImportFile(entryData);

                            // Rows count as duplicates only when Code, Training Type and Training
                            // Date all match, so the same Code with a different date is allowed.
                            // The query is deferred and runs in the loop below even when earlier
                            // checks produced messages, so a missing column throws there and ends
                            // in the generic reply.
                            var duplicateValidate = from rows in entryData.AsEnumerable()
                                                    group rows by new
                                                    {
                                                        Code = rows["Code"],
                                                        Type = rows["Training Type"],
                                                        Date = rows["Training Date"],
                                                    } into grp
                                                    select grp;

                            System.Text.StringBuilder stringValidate = new System.Text.StringBuilder();
                            foreach (var group in duplicateValidate)
                            {
                                // Each duplicate group adds one line however many rows it holds,
                                // written through the anonymous key's ToString, for example
                                // "Duplicate Code of { Code = A1, Type = Classroom, Date = ...
                                // }<br>".
                                if (group.Count() > 1)
                                {
                                    stringValidate.Append("Duplicate Code of ");
                                    stringValidate.Append(group.Key.ToString() + "<br>");
                                }
                            }
                            validateMessage += stringValidate;

                            // Any message at all, even a single duplicate line, blocks the import,
                            // and all messages are returned together.
                            if (validateMessage == "")
                            {
                                Dictionary<string, object> keyValuePairs = await _importTrainingLogMasterDB.ImportClickValidate(dataSet, strConnectionString);
                                // Keys are parsed as integers, and only -101, -2, -3 and 1 set the
                                // reply, with the value serialized as JSON into StatusMessage.
                                // When several such keys appear, the last one enumerated wins.
                                // Other keys leave commonDataOut as constructed, and a non-numeric
                                // key throws into the catch.
                                foreach (var keyValue in keyValuePairs)
                                {
                                    if (Convert.ToInt32(keyValue.Key) == -101 || Convert.ToInt32(keyValue.Key) == -2 || Convert.ToInt32(keyValue.Key) == -3)
                                    {
                                        commonDataOut.StatusCode = Convert.ToInt32(keyValue.Key);
                                        commonDataOut.StatusMessage = JsonConvert.SerializeObject(keyValue.Value);
                                    }
                                    if (Convert.ToInt32(keyValue.Key) == 1)
                                    {
                                        commonDataOut.StatusCode = Convert.ToInt32(keyValue.Key);
                                        commonDataOut.StatusMessage = JsonConvert.SerializeObject(keyValue.Value);
                                    }
                                }
                                return commonDataOut;
                            }
                            else
                            {
                                return new CommonDataOut { StatusCode = 0, StatusMessage = validateMessage };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and end in the same generic reply as the paths that fall
                // through.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

    }
}
