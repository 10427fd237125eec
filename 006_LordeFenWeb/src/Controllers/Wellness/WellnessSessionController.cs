/*
 * Serves the wellness session HTTP API. Each action reads a JSON body, or a multipart form for
 * uploads, and passes it to a newly built WellnessSessionDA. The result is wrapped in a
 * CommonDataOut whose Data is the serialized result run through Common.EncryptAPIData_unicode.
 * StatusCode is usually 1 when the data layer returns rows or a positive number and 0 otherwise.
 * Every action catches exceptions, logs them through Serilog and answers 0 with "Please try
 * again". Uploaded files go under the web root in per-organisation, per-session folders, and
 * GetPathInsideFolder keeps every built file path inside its root folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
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
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// Routes each public action by its method name under a versioned path, so every endpoint is a
    /// POST to api/v1/WellnessSession/{action} and needs a Bearer-authenticated user.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessSessionController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Read once at construction from the nested appSettings section; the configuration indexer
        /// gives null when the key is absent.
        /// </summary>
        private readonly string _storageConnection;

        public WellnessSessionController(
            IOptions<ConnectionStrings> strConnectionString,
            IWebHostEnvironment webHostEnvironment,
            IHttpContextAccessor? context,
            IConfiguration configuration,
            IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _storageConnection = configuration["appSettings:StorageConnection"];
        }

        /// <summary>
        /// Expression-bodied, so every access builds a new data-access object with the current
        /// options; nothing held by one instance outlives the call that created it.
        /// </summary>
        private WellnessSessionDA _wellnessSessionDA => new WellnessSessionDA(_strConnectionString, _webHostEnvironment, _configuration);
        private WellnessSessionSybTypeDA _wellnessSessionSybTypeDA => new WellnessSessionSybTypeDA(_strConnectionString);

        /// <summary>
        /// Returns the sessions that match the filter fields of the posted WellnessSession as an
        /// encrypted JSON array.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSessionList()
        {
            CommonDataOut commonDataOut;
            try
            {
                WellnessSession request;
                // The body is read to the end in one go; disposing the StreamReader also disposes
                // Request.Body, so the action cannot read the body a second time.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    // An empty body or the JSON literal null deserializes to null, and that null
                    // request is passed on unchanged.
                    request = JsonConvert.DeserializeObject<WellnessSession>(json);
                }

                List<WellnessSession> list = await _wellnessSessionDA.GetWellnessSessionList(request);

                // An empty list still sends back the encrypted "[]" as Data, but with StatusCode 0
                // and "No record found!!!".
                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Adds or updates one session after rejecting titles that contain markup, and returns the
        /// data layer's integer result encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveSession()
        {
            CommonDataOut commonDataOut;
            try
            {
                WellnessSession request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessSession>(json);
                }

                // The lazy pattern matches any '<' followed later on the same line by '>', so
                // "Yoga <b>basics</b>" is refused while "Age < 40" and "a > b" pass. A null or
                // blank title skips the check.
                if (!string.IsNullOrWhiteSpace(request.SessionTitle) &&
                    Regex.IsMatch(request.SessionTitle, "<.*?>"))
                {
                    // Returned before any data access, so a refused title never reaches the
                    // database.
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "HTML tags are not allowed in Session Title"
                    };
                }

                // Any result of 0 or below is reported as "Error saving data", though the number
                // itself is still encrypted into Data.
                int result = await _wellnessSessionDA.AddOrUpdateWellnessSession(request);

                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "Error saving data"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Looks up sessions by the SessionId of the posted object. A null request makes the
        /// property access throw, and that lands in the generic catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSessionListById()
        {
            CommonDataOut commonDataOut;
            try
            {
                WellnessSession request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessSession>(json);
                }

                List<WellnessSession> list = await _wellnessSessionDA.GetWellnessSessionListByid(request.SessionId);

                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Supplies both drop-down sources, session types and session subtypes, in one encrypted
        /// payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownListDropDown()
        {
            try
            {
                WellnessSession? request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessSession>(json);
                }

                // The data layer returns the two lists as a tuple, and either element may be null.
                var (sessionTypes, sessionSubTypes) = await _wellnessSessionDA.GetDropDownData();
                // Null lists are replaced with empty ones, so the Count checks below cannot throw
                // and the client receives [] instead of null.
                List<WellnessSession> sessionTypeList = sessionTypes ?? new List<WellnessSession>();
                List<WellnessSessionSybType> sessionSubTypeList = sessionSubTypes ?? new List<WellnessSessionSybType>();

                // Succeeds if either list has entries, so types without subtypes still count as
                // success.
                bool success = sessionTypeList.Count > 0 || sessionSubTypeList.Count > 0;
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(
                        JsonConvert.SerializeObject(new { sessionTypeList, sessionSubTypeList })),
                    StatusCode = success ? 1 : 0,
                    StatusMessage = success ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Logs a fixed message with the exception, where the other actions log the
                // exception's own message.
                Log.Error(ex, "LoadDropDownListDropDown failed");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetWellnessConsultaDocuments()
        {
            CommonDataOut commonDataOut;
            try
            {
                WellnessSessionType? request = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessSessionType>(json);
                }

                commonDataOut = new CommonDataOut();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Stores one uploaded document file. It records the file in the database only when the
        /// form names an existing session; otherwise it only writes the file into a folder the
        /// client names or is given.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> WellnessSessionUploadDocument()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Request.Form parses the multipart body; a request that is not a form makes it
                // throw, which ends in "Please try again".
                if (Request.Form.Files.Count == 0)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "File is not selected" };
                }

                // Only the first file is handled; any further files in the same form are left
                // alone.
                var file = Request.Form.Files[0];
                // The extension check runs before anything is written, so a rejected file leaves
                // no trace on disk.
                if (!Common.ValidateDefaultExtension(file.FileName))
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid file extension, Please try again" };
                }
                string tempFolder = Convert.ToString(Request.Form["tempFolder"]);
                int orgId = Convert.ToInt32(Request.Form["orgId"]);
                long sessionId = Convert.ToInt64(Request.Form["SessionId"]);
                long createdUserId = Convert.ToInt64(Request.Form["createUserId"]);

                // Picks the target folder. SessionId 42 gives "42"; SessionId 0 with tempFolder
                // "abc" gives "abc"; SessionId 0 with no tempFolder gives a new GUID as 32 hex
                // digits without hyphens.
                string folderName = sessionId > 0 ? sessionId.ToString() : (!string.IsNullOrWhiteSpace(tempFolder) ? tempFolder : Guid.NewGuid().ToString("N"));
                int configId = GetUploadConfigurationId(orgId);

                // Writing the file first yields the relative FilePath that is stored on the
                // document record.
                string filePath = await SaveWellnessSessionFile(file, orgId, folderName, configId);
                string fileSize = Convert.ToString(Request.Form["fileSize"]);

                // FileName keeps only the last segment of the client's name, while FilePath points
                // to the timestamped copy actually written.
                WellnessSessionDocument document = new WellnessSessionDocument
                {
                    WellnessSessionActivityId = sessionId,
                    OrgId = orgId,
                    FileName = Path.GetFileName(file.FileName),
                    FilePath = filePath,
                    SessionTempFolderName = folderName,
                    ConfigId = 1,
                    CreatedUserId = createdUserId,
                    fileSize = fileSize
                };

                // Only a positive SessionId creates a database row. For a session not yet saved,
                // the document goes back with its Id unset and with SessionTempFolderName naming
                // the folder that holds the file.
                if (sessionId > 0)
                {
                    int docId = await _wellnessSessionDA.AddWellnessSessionDocument(document);
                    if (docId <= 0)
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "Error in uploading document"
                        };
                    }
                    // The id from the data layer is copied onto the returned document so the
                    // client can refer to that row later.
                    document.Id = docId;
                }

                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new List<WellnessSessionDocument> { document })),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Deletes one document. The database row goes first, and the physical file is removed only
        /// once that delete reports 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> WellnessSessionDocumentDelete()
        {
            CommonDataOut commonDataOut;
            try
            {
                WellnessSessionDocument request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessSessionDocument>(json);
                }

                Tuple<int, string> result;
                // With no session id there is no row to delete, so a success tuple is made up and
                // only the file in the temporary folder is removed.
                if (request.WellnessSessionActivityId > 0)
                {
                    result = await _wellnessSessionDA.WellnessSessionDocumentDelete(request.Id, request.WellnessSessionActivityId);
                }
                else
                {
                    result = new Tuple<int, string>(1, "Success");
                }

                // Any other code from the data layer leaves the file in place. An exception from
                // the file removal reaches the catch after the row is already gone, so the reply
                // says "Please try again".
                if (result.Item1 == 1)
                {
                    DeleteWellnessSessionPhysicalFile(request);
                }

                // StatusCode and StatusMessage mirror the data layer's code and message directly,
                // not the 1/0 mapping used elsewhere.
                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                    StatusCode = result.Item1,
                    StatusMessage = result.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Persists a WellnessSessionDocument posted as JSON, in the same shape the upload action
        /// returns, and reports a positive returned id as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddWellnessSessionDocument()
        {
            CommonDataOut commonDataOut;
            try
            {
                WellnessSessionDocument request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessSessionDocument>(json);
                }

                int result = await _wellnessSessionDA.AddWellnessSessionDocument(request);

                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "Error in uploading document"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Fetches a session's documents as a DataSet, keyed by the "SessionId" and "OrgId" fields
        /// of a flat JSON object.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessSessionDocuments()
        {
            CommonDataOut commonDataOut;
            try
            {
                Dictionary<string, string> dictionary;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }

                // A missing key throws KeyNotFoundException and a non-numeric value throws
                // FormatException; both end in "Please try again".
                long sessionId = Convert.ToInt64(dictionary["SessionId"]);
                int orgId = Convert.ToInt32(dictionary["OrgId"]);
                DataSet dataSet = await _wellnessSessionDA.GetWellnessSessionDocuments(sessionId, orgId);

                // Newtonsoft serializes the DataSet as an object of named table arrays. Success is
                // decided only by whether the first table has any rows.
                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)),
                    StatusCode = dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Maps the organisation's "Utility.UploadConfiguration" setting to a storage code. "Azure"
        /// gives 3 and "Different Drive" gives 2; anything else, including null, empty or
        /// differently cased text, falls back to 1.
        /// </summary>
        private int GetUploadConfigurationId(int orgId)
        {
            Helper helper = new Helper(_strConnectionString);
            string configurationValue = Convert.ToString(helper.GetUserConfigurationValueDirect(orgId, 0, "Utility.UploadConfiguration", 0));
            if (configurationValue == "Azure")
            {
                return 3;
            }

            if (configurationValue == "Different Drive")
            {
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// Writes the uploaded file below
        /// wwwroot/Content/{orgId}/WellnessConsultationDocuments/{folderName} and returns its
        /// web-relative path.
        /// </summary>
        private async Task<string> SaveWellnessSessionFile(IFormFile file, int orgId, string folderName, int configId)
        {
            string localRootPath = Path.Combine(_webHostEnvironment.WebRootPath, "Content", orgId.ToString(), "WellnessConsultationDocuments");
            // CreateDirectory does nothing when the folder exists, so repeat uploads to the same
            // folder are fine.
            Directory.CreateDirectory(localRootPath);
            // folderName can come from the form, so it is resolved through the guard; a value like
            // "../other" throws before any folder is created.
            string localFolderPath = GetPathInsideFolder(localRootPath, folderName);
            Directory.CreateDirectory(localFolderPath);

            // Path helpers keep only the last path segment of the client file name, so directory
            // parts in the upload name add no folders.
            string originalFileName = Path.GetFileNameWithoutExtension(file.FileName);
            string extension = Path.GetExtension(file.FileName);
            // Local time with month, day, year, 12-hour clock, fractional seconds and AM/PM, so
            // "report.pdf" becomes "report_" plus that stamp plus ".pdf". The stamp keeps repeated
            // uploads of the same name apart.
            string timestamp = DateTime.Now.ToString("MMddyyyyhhmmssfffffftt");
            string safeFileName = originalFileName + "_" + timestamp + extension;
            string filePath = Path.Combine(localFolderPath, safeFileName);

            // FileMode.Create replaces any file that already has the same name.
            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            {
                await file.CopyToAsync(stream);
            }

            // Uses forward slashes no matter which separator the host file system uses, so the
            // value can be served as a URL under the web root.
            string relativePath = $"/Content/{orgId}/WellnessConsultationDocuments/{folderName}/{safeFileName}";
            return relativePath;
        }

        /// <summary>
        /// Removes the stored copy of a document, from Azure when its ConfigId is 3 and from the
        /// local web root otherwise.
        /// </summary>
        private void DeleteWellnessSessionPhysicalFile(WellnessSessionDocument document)
        {
            // The organisation is taken from the caller's "OrgId" claim rather than the posted
            // body; a missing claim becomes 0.
            document.OrgId = Convert.ToInt32(User.FindFirst("OrgId")?.Value);
            // Prefers the file name at the end of FilePath, which is the timestamped name written
            // at upload, and falls back to FileName.
            string safeFileName = Path.GetFileName(string.IsNullOrEmpty(document.FilePath) ? document.FileName : document.FilePath);
            // Matches the folder choice made at upload: the session id when positive, else the
            // temporary folder name.
            string folderName = document.WellnessSessionActivityId > 0 ? document.WellnessSessionActivityId.ToString() : document.SessionTempFolderName;
            string localRootPath = Path.Combine(_webHostEnvironment.WebRootPath, "Content", document.OrgId.ToString(), "WellnessConsultationDocuments");
            // The guard runs before the ConfigId check, so names that escape the root are refused
            // even for Azure deletes.
            string filePath = GetPathInsideFolder(localRootPath, Path.Combine(folderName ?? string.Empty, safeFileName ?? string.Empty));

            // For Azure storage the method returns straight after the remote delete and never
            // touches the local file.
            if (document.ConfigId == 3)
            {
                AzureStorageProvider.DeleteFile($"Content/{document.OrgId}/WellnessSessionDocuments/{folderName}/{safeFileName}");
                return;
            }

            // A missing local file is not an error; the delete is simply skipped.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
        }

        /// <summary>
        /// Resolves relativePath under baseFolder and throws InvalidOperationException unless the
        /// result is the base folder itself or lies beneath it.
        /// </summary>
        private static string GetPathInsideFolder(string baseFolder, string relativePath)
        {
            string basePath = Path.GetFullPath(baseFolder);
            // GetFullPath collapses ".." segments, and Path.Combine returns a rooted relativePath
            // unchanged, so both forms are checked on their final location.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // The trailing separator stops a sibling folder from passing the check: base
            // ".../WellnessConsultationDocuments" must not accept
            // ".../WellnessConsultationDocumentsX/file".
            string prefix = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;
            // Ordinal comparison is case-sensitive. For example, base
            // ".../5/WellnessConsultationDocuments" with "../6/x" resolves to ".../5/6/x" and is
            // rejected.
            if (!string.Equals(fullPath, basePath, StringComparison.Ordinal) && !fullPath.StartsWith(prefix, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("Invalid document folder.");
            }

            return fullPath;
        }

        /// <summary>
        /// Asks the data layer to delete a session, given "SessionId" and "OrgId" in a flat JSON
        /// object, and sends back the DataSet it returns.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteRecord()
        {
            CommonDataOut commonDataOut;
            try
            {
                Dictionary<string, string> dictionary;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }

                long sessionId = Convert.ToInt64(dictionary["SessionId"]);
                int orgId = Convert.ToInt32(dictionary["OrgId"]);
                DataSet dataSet = await _wellnessSessionDA.GetWellnessSessionDelete(sessionId, orgId);

                // Success depends on the returned DataSet's first table having rows; an empty or
                // missing DataSet is reported as "No record found!!!".
                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)),
                    StatusCode = dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Lists the doctors the data layer links to the posted store sub-location, encrypted as a
        /// JSON array.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStoreLocationWiseWellnessDoctor()
        {
            CommonDataOut commonDataOut;
            try
            {
                WellnessSessionSubLocation request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessSessionSubLocation>(json);
                }

                List<SubLocationDoctor> list = await _wellnessSessionDA.GetStoreLocationWiseWellnessDoctor(request);

                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }
    }
}
