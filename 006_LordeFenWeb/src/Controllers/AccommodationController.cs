/*
 * Serves versioned, JWT-protected POST endpoints for accommodation requests, their documents and
 * their logs. Each action reads the raw request body as JSON, deserializes it into a model or
 * dictionary, calls the matching AccommodationDB method, and wraps the result in a CommonDataOut
 * whose Data is JSON passed through Common.EncryptAPIData_unicode. Exceptions are logged with
 * Serilog and answered with StatusCode 0 rather than rethrown. Document files go through the
 * private UploadFile helper, which stores them on local disk, a separate drive or Azure blob
 * storage according to an organization configuration value, and records each one with a stored
 * procedure. DeletePhysicalFile removes files from those same locations.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template makes each public action name its own endpoint under
    /// api/v1/Accommodation/, and the class-level Authorize attribute requires a JWT bearer token
    /// for the actions declared here.
    /// </summary>
    [ApiController]
    [Asp.Versioning.ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerDefaults.AuthenticationScheme)]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 10)]
    [Microsoft.AspNetCore.Mvc.Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class AccommodationController : CommonBaseController
    {
        /// <summary>
        /// Supplies WebRootPath for the local document folders and is handed on to the common
        /// upload controller.
        /// </summary>
        public IWebHostEnvironment _env;
        /// <summary>
        /// Built once per controller instance in the constructor; every database call in the
        /// actions goes through this one object.
        /// </summary>
        public AccommodationDB AccomRequestDBObj;

        /// <summary>
        /// The base constructor runs first and provides _strConnectionString, so the database
        /// object can only be created after it.
        /// </summary>
        public AccommodationController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration Configuration) : base(strConnectionString, context, Configuration)
        {
            _env = webHostEnvironment;
            AccomRequestDBObj = new AccommodationDB(_strConnectionString);
        }
        /// <summary>
        /// Returns a new clConn on every access, so each parameter and execute call in UploadFile
        /// builds its own instance from the same connection string.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        /// <summary>
        /// Creates a fresh upload controller on each access, sharing this controller's environment,
        /// connection string, context accessor and configuration; only UploadFiles uses it for
        /// temp-folder uploads.
        /// </summary>
        public CommonDocumentUploadController _CommonUploadObj
        {
            get { return new CommonDocumentUploadController(_env, _strConnectionString, this.httpContextAccessorObj, this.Configuration); }
        }

        /// <summary>
        /// Looks up one request by Id, OrgId and StoreLocationId. A null result gives StatusCode 0
        /// with "No record found!!!", and a non-null one gives StatusCode 1 with the record as
        /// encrypted JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationRequest()
        {
            // Malformed JSON, or a body that deserializes to null so that reading Id fails, lands
            // in the catch and produces the generic failure reply.
            try
            {
                // Disposing the StreamReader also closes Request.Body, so the body can be read
                // only once per action.
                string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); }
                var accommodationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationRequest>(requestBody.ToString());
                AccommodationRequest _AccomRequest = await AccomRequestDBObj.GetAccommodationRequest(accommodationRequest.Id, (int)accommodationRequest.OrgId, accommodationRequest.StoreLocationId);

                return new CommonDataOut
                {
                    Data = _AccomRequest != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_AccomRequest)) : null,
                    StatusCode = _AccomRequest != null ? 1 : 0,
                    StatusMessage = _AccomRequest != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Passes the whole deserialized model to the dropdown query. Only a null DataSet counts as
        /// not found, so a DataSet whose tables have no rows still returns Success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationDropdownGet()
        {
            try
            {
                string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); }
                var accommodationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationRequest>(requestBody.ToString());
                DataSet _DataSet = await AccomRequestDBObj.GetAccommodationDropdownGet(accommodationRequest);

                return new CommonDataOut
                {
                    Data = _DataSet != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_DataSet)) : null,
                    StatusCode = _DataSet != null ? 1 : 0,
                    StatusMessage = _DataSet != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Unlike the request lookups, this body is bound to the Accommodation model. The reply
        /// again depends only on whether the DataSet is null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationSearchList()
        {
            try
            {
                string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); }
                var accommodation = Newtonsoft.Json.JsonConvert.DeserializeObject<Accommodation>(requestBody.ToString());
                DataSet _DataSet = await AccomRequestDBObj.GetAccommodationSearchList(accommodation);

                return new CommonDataOut
                {
                    Data = _DataSet != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_DataSet)) : null,
                    StatusCode = _DataSet != null ? 1 : 0,
                    StatusMessage = _DataSet != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Sends the Accommodation model to the action-update query and returns the resulting
        /// DataSet, with the same null-only success test as the search.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AccommodationActionUpdate()
        {
            try
            {
                string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); }
                var accommodation = Newtonsoft.Json.JsonConvert.DeserializeObject<Accommodation>(requestBody.ToString());
                DataSet _DataSet = await AccomRequestDBObj.AccommodationActionUpdate(accommodation);

                return new CommonDataOut
                {
                    Data = _DataSet != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_DataSet)) : null,
                    StatusCode = _DataSet != null ? 1 : 0,
                    StatusMessage = _DataSet != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Saves a request, then, for a new record only, moves its attachments from a temp folder
        /// into permanent storage.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateAccommodationRequest()
        {
            try
            {
                AccommodationRequest? accommodationRequest;
                using (StreamReader sr = new StreamReader(this.Request.Body)) { var reqBody = await sr.ReadToEndAsync(); accommodationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationRequest>(reqBody.ToString()); }
                
                // Item1 is passed straight through as StatusCode, so a positive Item1 (the saved
                // id) reaches the client as the status value, and Item2 becomes the message.
                Tuple<int, string> response = await AccomRequestDBObj.CreateorUpdateAccommodationRequest(accommodationRequest);
                // Attachments are moved only when the incoming Id was 0 and the save returned a
                // positive id. That id is written back before UploadFile so the files land in the
                // folder for the new record.
                if (accommodationRequest.Id == 0 && response.Item1 > 0)
                {
                    accommodationRequest.Id = response.Item1;
                    // Passing a null form file makes UploadFile read the files from the temp
                    // folder named in TempFolderName.
                    var uploadResult = await this.UploadFile(accommodationRequest, null);
                    // Only "-2" aborts, and the saved record is not rolled back. A "-3" result,
                    // meaning no temp folder name, falls through, so a request without attachments
                    // still succeeds.
                    if (uploadResult["Id"] == "-2")
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = uploadResult["Tempvalue"] };
                    }
                }

                // Data carries the encrypted id only when Item1 is positive. Otherwise it is null
                // while Item1 still becomes the status.
                return new CommonDataOut
                {
                    Data = response.Item1 > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response.Item1)) : null,
                    StatusCode = response.Item1,
                    StatusMessage = response.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Sends the status change to the database and relays its code and message, encrypting the
        /// code only when it is positive.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ChangeStatusAccommodationRequest()
        {
            try
            {
                string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); }
                var accommodationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationRequest>(requestBody.ToString());
                Tuple<int, string> response = await AccomRequestDBObj.ChangeStatusAccommodationRequest(accommodationRequest);

                return new CommonDataOut
                {
                    Data = response.Item1 > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response.Item1)) : null,
                    StatusCode = response.Item1,
                    StatusMessage = response.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Deletes a request by Id, OrgId and StoreLocationId. Unlike the create and status
        /// actions, Data is always the encrypted code, even when Item1 is zero or negative.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteAccommodationRequest()
        {
            try
            {
                string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); }
                var accommodationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationRequest>(requestBody.ToString());
                Tuple<int, string> response = await AccomRequestDBObj.DeleteAccommodationRequest(accommodationRequest.Id, (int)accommodationRequest.OrgId, accommodationRequest.StoreLocationId);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response.Item1)),
                    StatusCode = response.Item1,
                    StatusMessage = response.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Deletes a document's database row first and its stored file second. If the file removal
        /// throws, the row is already gone and the client still gets the failure reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteAccommodationRequestDocument()
        {
            try
            {
                AccommodationRequestDocument? accommodationRequestDocument;
                using (StreamReader sr = new StreamReader(this.Request.Body)) { var reqBody = await sr.ReadToEndAsync(); accommodationRequestDocument = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationRequestDocument>(reqBody.ToString()); }
                
                Tuple<int, string> resp = await AccomRequestDBObj.DeleteAccommodationRequestDocument(accommodationRequestDocument.Id, accommodationRequestDocument.AccommodationId);
                // The file is touched only when the database reports exactly 1. Any other code
                // leaves storage as it was and is returned unchanged.
                if (resp.Item1 == 1)
                {
                    await DeletePhysicalFile(accommodationRequestDocument);
                }

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(resp.Item1)),
                    StatusCode = resp.Item1,
                    StatusMessage = resp.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Removes a file without any database call. DeletePhysicalFile silently skips a missing
        /// file, so the reply is Success whenever no exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AccommodationRequestTempFileDelete()
        {
            try
            {
                AccommodationRequestDocument? accommodationRequestDocument;
                using (StreamReader sr = new StreamReader(this.Request.Body)) { var reqBody = await sr.ReadToEndAsync(); accommodationRequestDocument = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationRequestDocument>(reqBody.ToString()); }

                // The document's ConfigurationTypeId selects the branch in DeletePhysicalFile. A
                // temp upload with a type other than 1, 2 or 3 is found through FolderName.
                await DeletePhysicalFile(accommodationRequestDocument);
                return new CommonDataOut
                {
                    Data = null,
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Handles multipart uploads in two modes. With a positive accommodationId the file is
        /// stored permanently at once. Otherwise the files go to a temp folder through the common
        /// upload controller, and the files found there are listed back to the client.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFiles()
        {
            try
            {
                // These defaults stay in force when no files are posted, so accommodationId
                // remains 0 and the temp-folder branch runs with an empty list.
                var tempFolder = ""; int q = 0; short OrgId = 0; int accommodationId = 0; long createUserId = 0;
                List<IFormFile> MyFiles = new List<IFormFile>();
                if (this.Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        IFormFile file = Request.Form.Files[i];
                        MyFiles.Add(file);
                    }
                    // Form fields are read only when at least one file is present. Values that do
                    // not parse as numbers throw and end in the catch.
                    if (this.Request.Form.Count > 0)
                    {
                        tempFolder = Convert.ToString(this.Request.Form["tempFolder"]);
                        // The q form value is forwarded unchanged to UploadDocument.
                        q = Convert.ToInt32(this.Request.Form["q"]);
                        OrgId = Convert.ToInt16(Request.Form["orgId"]);
                        accommodationId = Convert.ToInt32(this.Request.Form["accommodationId"]);
                        createUserId = Convert.ToInt64(this.Request.Form["createUserId"]);
                        // Copies the form's orgId into the request's OrgId header so that code
                        // reading that header later in this request sees the value from the form.
                        httpContextAccessorObj.HttpContext.Request.Headers["OrgId"] = Request.Form["orgId"];
                    }
                }

                // An existing accommodation takes the direct path. The request model carries just
                // enough (OrgId, Id, CreatedUserId) for UploadFile to build its paths and database
                // parameters.
                if (accommodationId > 0)
                {
                    AccommodationRequest accommodationRequest = new AccommodationRequest
                    {
                        OrgId = OrgId,
                        Id = accommodationId,
                        CreatedUserId = createUserId
                    };

                    // Only the first posted file is stored on this path; any further files are
                    // ignored.
                    var uploadResult = await this.UploadFile(accommodationRequest, MyFiles[0]);
                    // Any result other than "1" is a failure here, including "-3", which
                    // UploadFile returns when the file name is blank.
                    if (uploadResult["Id"] != "1")
                    {
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(false)), StatusCode = 0, StatusMessage = uploadResult["Tempvalue"] };
                    }
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(true)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    // UploadDocument reports its outcome through the session keys StatusCode and
                    // TempFolder, which are read right after this call.
                    await this._CommonUploadObj.UploadDocument(0, q, tempFolder, "", "", "", "", false, "", MyFiles, 0, 0);
                }

                // A missing session StatusCode is treated as "200", meaning success. For example,
                // a stored 415 becomes the string "415".
                string sessionStatusCode = httpContextAccessorObj.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : httpContextAccessorObj.HttpContext.Session.GetInt32("StatusCode").ToString();
                // The key is cleared so a later request in the same session does not pick up this
                // upload's status.
                if (httpContextAccessorObj.HttpContext.Session.GetInt32("StatusCode") != null)
                {
                    httpContextAccessorObj.HttpContext.Session.Remove("StatusCode");
                }
                // A non-200 code is returned both as Data and as the numeric StatusCode, so a
                // stored 415 yields Data "415" and StatusCode 415.
                if (sessionStatusCode != "200")
                {
                    return new CommonDataOut
                    {
                        Data = sessionStatusCode,
                        StatusCode = Convert.ToInt32(sessionStatusCode),
                        StatusMessage = "Something went wrong"
                    };
                }

                // The session value is comma-separated: the first part is the directory listed on
                // disk and the second is the folder name sent back to the client. A value "A,B"
                // lists directory A and tags every document with FolderName B. A missing value
                // throws and ends in the catch.
                var tempFolderArray = httpContextAccessorObj.HttpContext.Session.GetString("TempFolder").Split(',', StringSplitOptions.RemoveEmptyEntries);
                var files = Directory.GetFiles(tempFolderArray[0]);

                List<AccommodationRequestDocument> documents = new List<AccommodationRequestDocument>();
                foreach (var path in files)
                {
                    // The last '/'-separated segment of each listed path becomes the document's
                    // FileName.
                    var x = path.Split('/', StringSplitOptions.RemoveEmptyEntries); ;
                    documents.Add(new AccommodationRequestDocument { FileName = x[x.Length - 1], OrgId = OrgId, FolderName = tempFolderArray[1] });
                }

                // The TempFolder key is removed once its files have been listed, so it is used
                // only for this upload.
                httpContextAccessorObj.HttpContext.Session.Remove("TempFolder");
                // An empty temp folder gives StatusCode -102 with an encrypted empty list instead
                // of Success.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(documents)),
                    StatusCode = documents.Count > 0 ? 1 : -102,
                    StatusMessage = documents.Count > 0 ? "Success" : "Error in uploading document"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The catch path also returns Data, holding the encrypted JSON "null", with StatusCode
            // 0.
            return new CommonDataOut
            {

                Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(null)),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Reads AccommodationId and OrgId from a flat string dictionary. A missing key throws
        /// KeyNotFoundException and a non-numeric value throws FormatException, and both end in the
        /// catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationDocuments()
        {
            try
            {
                DataSet? _DataSet;
                Dictionary<string, string> dictRequest; string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); dictRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody); }
                long accommodationId = System.Convert.ToInt64(dictRequest["AccommodationId"]);  
                int orgId = System.Convert.ToInt32(dictRequest["OrgId"]);

                _DataSet = await AccomRequestDBObj.GetAccommodationDocuments(accommodationId, orgId);

                // Success requires a non-null DataSet whose first table has rows. A DataSet with
                // no tables throws on Tables[0] and falls to the catch.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_DataSet)),
                    StatusCode = _DataSet != null && _DataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = _DataSet != null && _DataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Reads only AccommodationId from an AccommodationLog-shaped body and returns that
        /// accommodation's log list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationLogs()
        {
            try
            {
                string requestBody; using (StreamReader sr = new StreamReader(this.Request.Body)) { requestBody = await sr.ReadToEndAsync(); }
                var accommodationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<AccommodationLog>(requestBody.ToString());
                List<AccommodationLog> _Logs = await AccomRequestDBObj.GetAccommodationLogs(Convert.ToInt64(accommodationRequest.AccommodationId));

                // Only a null list counts as not found, so an empty list returns Success with an
                // encrypted empty array.
                return new CommonDataOut
                {
                    Data = _Logs != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_Logs)) : null,
                    StatusCode = _Logs != null ? 1 : 0,
                    StatusMessage = _Logs != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        #region Helper
        /// <summary>
        /// Stores attachments for one accommodation and returns a two-key dictionary: Id "1" with
        /// "Success", Id "-2" on error, or Id "-3" when there is no folder or file name. With a
        /// form file it stores that single file. With null it copies every file from the temp
        /// folder named in TempFolderName and then deletes that folder.
        /// </summary>
        private async Task<Dictionary<string, string>> UploadFile(AccommodationRequest accommodationRequest, IFormFile formFile)
        {
            // The form file's name is put in TempFolderName only so the blank-name check below
            // passes; in this mode it is never used as a path.
            if (formFile != null)
            {
                accommodationRequest.TempFolderName = formFile.FileName;
            }
            if (!string.IsNullOrWhiteSpace(accommodationRequest.TempFolderName))
            {
                string[] filePaths = new string[] { };
                if (formFile == null)
                {
                    // The client-supplied temp folder name is resolved under
                    // Content/{OrgId}/AccommodationDocuments in the web root.
                    string documentsFolder = Path.Combine(_env.WebRootPath, "Content", accommodationRequest.OrgId.ToString(), "AccommodationDocuments");
                    accommodationRequest.TempFolderName = Path.Combine(documentsFolder, accommodationRequest.TempFolderName);
                    // Rejects names that resolve outside the documents folder, such as "../other",
                    // before the directory is listed.
                    if (!IsInsideFolder(accommodationRequest.TempFolderName, documentsFolder))
                    {
                        return new Dictionary<string, string> {
                            { "Id", "-2" },
                            { "Tempvalue", "Error in Uploading file" }
                        };
                    }
                    // This listing runs outside the try below, so a missing directory throws
                    // DirectoryNotFoundException to the caller's catch instead of returning "-2".
                    filePaths = Directory.GetFiles(accommodationRequest.TempFolderName);
                }
                Helper helper = new Helper(_strConnectionString);
                // The returned string selects the storage target: null or "Local Drive" stores
                // under the web root's Content folder, "Different Drive" under DocumentPath, and
                // "Azure" in blob storage. Any other value stores nothing, yet the temp folder is
                // still deleted and "1" is returned.
                string configuration = helper.GetUserConfigurationValueDirect((int)accommodationRequest.OrgId, 0, "Utility.UploadConfiguration", 0);
                try
                {
                    var bPath = "";
                    if (configuration == null || configuration == "Local Drive" || configuration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (string path in filePaths)
                            {
                                // Each file keeps its own name in the destination, so temp files
                                // with the same name as stored ones collide there.
                                string oldFilePath = path.ToString();

                                string x = Path.GetFileName(oldFilePath);

                                // The folder tree is built one level at a time, creating each
                                // level if it is missing: organization, then
                                // AccommodationDocuments, then accommodation id. For OrgId 5 and
                                // Id 12 the file ends up in Content/5/AccommodationDocuments/12
                                // under the chosen root.
                                if (configuration == null || configuration == "Local Drive")
                                {
                                    bPath = $"{_env.WebRootPath}/Content/";
                                }
                                else
                                {
                                    bPath = $"{DocumentPath}/";
                                }
                                bPath += $"{accommodationRequest.OrgId.ToString()}";
                                if (!Directory.Exists(bPath))
                                {
                                    Directory.CreateDirectory(bPath);
                                    bPath += "/";
                                }
                                else
                                {
                                    bPath += "/";
                                }
                                bPath += $"/AccommodationDocuments/";
                                if (!Directory.Exists(bPath))
                                {
                                    Directory.CreateDirectory(bPath);
                                    bPath += "/";
                                }
                                else
                                {
                                    bPath += "/";
                                }
                                bPath += $"{accommodationRequest.Id.ToString()}";
                                if (!Directory.Exists(bPath))
                                {
                                    Directory.CreateDirectory(bPath);
                                    bPath += "/";
                                }
                                else
                                {
                                    bPath += "/";
                                }

                                // A file that already exists at the destination is not
                                // overwritten, but a database row for it is still added below.
                                if (!System.IO.File.Exists($"{bPath}" + x))
                                {
                                    System.IO.File.Copy(oldFilePath, $"{bPath}" + x);
                                }
                                // Each stored file gets a document row whose configuration type is
                                // 2 for "Different Drive" and 1 otherwise. DeletePhysicalFile uses
                                // these same codes to find the file again.
                                string storedProcName = ("sSupport.pAccommodationDocumentAdd");
                                SqlParameter[] strParamAccessInfo = new SqlParameter[]
                                { clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, accommodationRequest.Id),
                                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, x),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, configuration == "Different Drive" ? 2 : 1),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, accommodationRequest.CreatedUserId.ToString())};
                                // The row is written per file inside the loop, so if a later file
                                // fails, the earlier rows and copies remain.
                                clConnObj.ExecuteNonQuerySQL(storedProcName, strParamAccessInfo);
                            }
                        }
                        else
                        {
                            // Path.GetFileName keeps only the last segment of the client-supplied
                            // name, so any directory part it carries is dropped.
                            var x = Path.GetFileName(formFile.FileName);
                            if (configuration == null || configuration == "Local Drive")
                            {
                                bPath = $"{_env.WebRootPath}/Content/";
                            }
                            else
                            {
                                bPath = $"{DocumentPath}/";
                            }
                            bPath += $"{accommodationRequest.OrgId.ToString()}";
                            if (!Directory.Exists(bPath))
                            {
                                Directory.CreateDirectory(bPath);
                                bPath += "/";
                            }
                            else
                            {
                                bPath += "/";
                            }
                            bPath += $"/AccommodationDocuments/";
                            if (!Directory.Exists(bPath))
                            {
                                Directory.CreateDirectory(bPath);
                                bPath += "/";
                            }
                            else
                            {
                                bPath += "/";
                            }
                            // This builds the same per-organization, per-accommodation folder tree
                            // as the temp-folder branch above.
                            bPath += $"{accommodationRequest.Id.ToString()}";
                            if (!Directory.Exists(bPath))
                            {
                                Directory.CreateDirectory(bPath);
                                bPath += "/";
                            }
                            else
                            {
                                bPath += "/";
                            }

                            // FileMode.Create replaces an existing file of the same name, unlike
                            // the copy in the temp-folder branch, which leaves it in place.
                            using (FileStream stream = new FileStream($"{bPath}" + x, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }
                            string storedProcName = ("sSupport.pAccommodationDocumentAdd");
                            SqlParameter[] strParamAccessInfo = new SqlParameter[]
                            { clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                        clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, accommodationRequest.Id),
                        clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, x),
                        clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, configuration == "Different Drive" ? 2 : 1),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, accommodationRequest.CreatedUserId.ToString())};
                            clConnObj.ExecuteNonQuerySQL(storedProcName, strParamAccessInfo);
                        }
                    }
                    else if (configuration == "Azure")
                    {
                        // The container is created if it does not exist; the blob upload itself
                        // goes through AzureStorageProvider.UploadFile.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();

                        if (formFile == null)
                        {
                            foreach (string path in filePaths)
                            {
                                var x = Path.GetFileName(path);
                                // The blob name mirrors the disk layout,
                                // Content/{OrgId}/AccommodationDocuments/{Id}/{file}, and
                                // DeletePhysicalFile rebuilds the same name to remove it.
                                string x1 = "Content/" + accommodationRequest.OrgId.ToString() + "/AccommodationDocuments/" + accommodationRequest.Id.ToString() + "/" + Path.GetFileName(path);
                                using (FileStream fileStream = System.IO.File.OpenRead(path))
                                {
                                    // Each temp file is wrapped in a FormFile so it uses the same
                                    // provider call as a direct upload. The empty header
                                    // dictionary gives the FormFile headers to read from.
                                    await AzureStorageProvider.UploadFile(new FormFile(fileStream, 0, fileStream.Length, x, x) { Headers = new HeaderDictionary() }, x1);
                                }
                                string storedProcName = ("sSupport.pAccommodationDocumentAdd");
                                SqlParameter[] strParamAccessInfo = new SqlParameter[]
                                {clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, accommodationRequest.Id),
                                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, x),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, accommodationRequest.CreatedUserId.ToString())};
                                clConnObj.ExecuteNonQuerySQL(storedProcName, strParamAccessInfo);
                            }
                        }
                        else
                        {
                            var x = Path.GetFileName(formFile.FileName);
                            string x1 = "Content/" + accommodationRequest.OrgId.ToString() + "/AccommodationDocuments/" + accommodationRequest.Id.ToString() + "/" + Path.GetFileName(formFile.FileName);
                            // On the direct path the posted form file is sent to blob storage
                            // as-is, under the same blob naming scheme.
                            await AzureStorageProvider.UploadFile(formFile, x1);
                            string storedProcName = ("sSupport.pAccommodationDocumentAdd");
                            SqlParameter[] strParamAccessInfo = new SqlParameter[]
                            { clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                        clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, accommodationRequest.Id),
                        clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, x),
                        clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, accommodationRequest.CreatedUserId.ToString())};
                            clConnObj.ExecuteNonQuerySQL(storedProcName, strParamAccessInfo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On any storage or database error, the temp folder is removed as well. Files
                    // copied and rows added before the error are kept.
                    Serilog.Log.Error(ex, ex.Message);

                    if (formFile == null && Directory.Exists(accommodationRequest.TempFolderName))
                    {
                        Directory.Delete(accommodationRequest.TempFolderName, true);
                    }
                    return new Dictionary<string, string> {
                        { "Id", "-2" },
                        { "Tempvalue", "Error in Uploading file" }
                    };
                }
                
                // Temp-mode cleanup runs only after every file has been stored and recorded.
                // Direct uploads have no folder to remove.
                if (formFile == null && Directory.Exists(accommodationRequest.TempFolderName))
                {
                    Directory.Delete(accommodationRequest.TempFolderName, true);
                }
                return new Dictionary<string, string> {
                        { "Id", "1" },
                        { "Tempvalue", "Success" }
                    };
            }
            // Reached when neither a temp folder name nor a form file name is present.
            return new Dictionary<string, string> {
                { "Id", "-3" },
                { "Tempvalue", "Empty Path" }
            };
        }
        /// <summary>
        /// Removes a document's stored file from the location its ConfigurationTypeId points to. A
        /// file that cannot be found is skipped silently.
        /// </summary>
        private async Task DeletePhysicalFile(AccommodationRequestDocument accommodationRequestDocument)
        {
            // OrgId is always taken from the request's OrgId header, replacing any value in the
            // body. A missing header converts to 0, which would point the paths at organization 0.
            accommodationRequestDocument.OrgId = Convert.ToInt32((string)Request.Headers["OrgId"]);
            // Type 3 is a blob, types 1 and 2 are disk files in the accommodation's folder, and
            // any other value is a temp upload located through FolderName.
            if (accommodationRequestDocument.ConfigurationTypeId == 3)
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                string fileName = Path.GetFileName(accommodationRequestDocument.FileName);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();

                string x = accommodationRequestDocument.OrgId.ToString();
                string fn = Path.GetFileName(accommodationRequestDocument.FileName);
                string ex2 = Path.GetExtension(fileName).Replace(".", "");
                fn = fn.Replace(("." + ex2), "");
                fn = fn + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + ex2.ToString();
                // The blob name is rebuilt from the header OrgId, AccommodationId and the file
                // name alone, matching the name used when the file was uploaded.
                AzureStorageProvider.DeleteFile("Content/" + x + "/AccommodationDocuments/" + accommodationRequestDocument.AccommodationId.ToString() + "/" + fileName);
            }
            else if (accommodationRequestDocument.ConfigurationTypeId == 1 || accommodationRequestDocument.ConfigurationTypeId == 2)
            {
                // The blocking file-system calls run on a thread-pool thread through Task.Run.
                await Task.Run(() =>
                {
                    // Type 2 files live under DocumentPath and type 1 files under the web root's
                    // Content folder, each in the folder for their organization and accommodation.
                    var documentFolder = accommodationRequestDocument.ConfigurationTypeId == 2
                        ? Path.Combine(DocumentPath, accommodationRequestDocument.OrgId.ToString(), "AccommodationDocuments", accommodationRequestDocument.AccommodationId.ToString())
                        : Path.Combine(_env.WebRootPath, "Content", accommodationRequestDocument.OrgId.ToString(), "AccommodationDocuments", accommodationRequestDocument.AccommodationId.ToString());
                    var deletedFilePath = Path.Combine(documentFolder, accommodationRequestDocument.FileName);
                    // Deletes only when the combined path still resolves inside the accommodation
                    // folder and the file exists. A FileName like "../x.pdf" is ignored.
                    if (IsInsideFolder(deletedFilePath, documentFolder) && System.IO.File.Exists(deletedFilePath))
                    {
                        System.IO.File.Delete(deletedFilePath);
                    }
                });
            }
            else
            {
                await Task.Run(() =>
                {
                    // Temp files are found at AccommodationDocuments/{FolderName}/{FileName}, e.g.
                    // FolderName "T1" and FileName "a.pdf" give
                    // .../AccommodationDocuments/T1/a.pdf. A null FolderName makes Path.Combine
                    // throw.
                    var documentsFolder = Path.Combine(_env.WebRootPath, "Content", accommodationRequestDocument.OrgId.ToString(), "AccommodationDocuments");
                    var deletedFilePath = Path.Combine(documentsFolder, accommodationRequestDocument.FolderName, accommodationRequestDocument.FileName);
                    if (IsInsideFolder(deletedFilePath, documentsFolder) && System.IO.File.Exists(deletedFilePath))
                    {
                        System.IO.File.Delete(deletedFilePath);
                    }
                });
            }
        }
        /// <summary>
        /// Decides whether a path resolves to a location strictly below baseFolder, after "." and
        /// ".." segments are normalized.
        /// </summary>
        private static bool IsInsideFolder(string path, string baseFolder)
        {
            // A single trailing separator is forced onto the base so that a sibling such as
            // "AccommodationDocumentsX" does not pass the prefix test, and so that the base folder
            // itself is not counted as inside.
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // The comparison is ordinal and case-sensitive, so a path that differs from the base
            // only in letter case fails the test.
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }


        #endregion
    }

}
