/*
 * Serves JWT-authorized POST endpoints for communication records, communication type masters,
 * filter dropdowns and the documents attached to communications. Most actions read the raw request
 * body as JSON, call a CommunicationDB data-layer method, and wrap the result in a CommonDataOut.
 * In that CommonDataOut, Data is serialized and then passed through Common.EncryptAPIData_unicode.
 * Any exception is logged through Serilog and becomes status 0 with a generic failure message.
 * Document storage uses the web root Content folder, the configured DocumentPath or Azure blob
 * storage, chosen by the organization's "Utility.UploadConfiguration" value. Each stored file is
 * recorded through a stored procedure, and IsInsideFolder keeps combined paths under their
 * expected base folder before listing or deleting.
 */
using LordeFen.Infrastructure.Business.Support.CommunicationDA;
using LordeFen.Core.Business.Support.CommunicationBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using System;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using System.Data;
using LordeFen.Core.Common;
using System.Dynamic;
using Microsoft.AspNetCore.Hosting;
using System.Net.Http.Headers;
using System.Net;
using System.IO;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Asp.Versioning;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.AspNetCore.StaticFiles;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a JWT bearer token and is routed as
    /// api/v{version}/Communication/{ActionName}. The DecryptAPIRequest filter, with the arguments
    /// shown, runs on each request before the action reads its body.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class CommunicationController : Controller
    {
        /// <summary>
        /// The options object is handed unchanged to every CommunicationDB, clConn and Helper
        /// instance this controller builds, so all database work uses the same connection settings.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// The accessor is used in UploadFiles to write a request header and to read and clear
        /// session values, so it must refer to the current request's HttpContext.
        /// </summary>
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Both static properties are reassigned from configuration in every constructor call, so
        /// all instances share whatever the most recent instance read. DeletePhysicalFile and both
        /// upload helpers read them directly.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }

        /// <summary>
        /// A missing configuration key gives null from the IConfiguration indexer. A null
        /// DocumentPath then makes Path.Combine throw in the "Different Drive" branches, and a null
        /// StorageConnection fails when an Azure branch parses it.
        /// </summary>
        public CommunicationController(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _strConnectionString = strConnectionString;
            env = webHostEnvironment;
            _context = context;
            _Configuration = Configuration;
            StorageConnection = _Configuration["appSettings:StorageConnection"];
            DocumentPath = _Configuration["appSettings:DocumentPath"];
        }
        /// <summary>
        /// Every read builds a new CommunicationDB, so each action gets a fresh data-layer object
        /// and nothing is cached between calls or requests.
        /// </summary>
        private CommunicationDB _CommunicationDB
        {
            get
            {
                return new CommunicationDB(_strConnectionString);
            }
        }

        /// <summary>
        /// Every read also builds a new clConn. Inside one ExecuteNonQuerySQL call, the
        /// SqlParameter objects are therefore produced by several separate clConn instances and
        /// executed by yet another.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(_strConnectionString);
            }
        }
        /// <summary>
        /// A fresh CommonDocumentUploadController is built on each read, with the same environment,
        /// connection options, context accessor and configuration. Only the temporary-upload path
        /// of UploadFiles uses it.
        /// </summary>
        public CommonDocumentUploadController _CommonUploadObj
        {
            get
            {
                return new CommonDocumentUploadController(env, _strConnectionString, _context, _Configuration);
            }
        }

        /// <summary>
        /// The body is deserialized into a CommunicationTypeMaster used as the query filter. A null
        /// result gives status 0 with "No record found!!!". Any non-null result, even an empty one,
        /// gives status 1 with the encrypted JSON of the result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationTypeMasterGet()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                string json;
                // The reader owns Request.Body and disposes it at the end of the using block, so
                // the body can be read only once per request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    var communicationTypeMaster = JsonConvert.DeserializeObject<CommunicationTypeMaster>(json.ToString());
                    var dsResult = await _CommunicationDB.GetCommunicationTypeMaster(communicationTypeMaster);

                    commonDataOut = new CommonDataOut
                    {
                        Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null,
                        StatusCode = dsResult != null ? 1 : 0,
                        StatusMessage = dsResult != null ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            // commonDataOut is still null only when an exception skipped the assignment. The
            // caller then gets status 0, the generic message and no Data.
            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// No interpretation is added: Item1 of the tuple from SaveCommunicationTypeMaster becomes
        /// StatusCode, and Item2 becomes StatusMessage.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationTypeMasterSave()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    var communicationTypeMaster = JsonConvert.DeserializeObject<CommunicationTypeMaster>(json.ToString());
                    var Result = await _CommunicationDB.SaveCommunicationTypeMaster(communicationTypeMaster);

                    commonDataOut = new CommonDataOut
                    {
                        Data = null,
                        StatusCode = Result.Item1,
                        StatusMessage = Result.Item2
                    };
                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// Only Id and OrgId are taken from the deserialized body. A body that deserializes to null
        /// throws at the property access and ends in the generic failure response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationTypeMasterDelete()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();

                    var communicationTypeMaster = JsonConvert.DeserializeObject<CommunicationTypeMaster>(json.ToString());

                    var ReturnedData = await _CommunicationDB.DeleteCommunicationTypeMaster(communicationTypeMaster.Id, communicationTypeMaster.OrgId);

                    String message = "";

                    // A positive return value is treated as success. A return of -101 means "No
                    // Record Found", and every other zero or negative value means "Error in Data".
                    // The raw number is always returned as StatusCode, so -101 reaches the client
                    // as StatusCode -101.
                    if (ReturnedData > 0)
                    {
                        message = "Record Deleted Successfully..!";
                    }
                    else
                    {
                        message = ReturnedData == -101 ? "No Record Found" : "Error in Data";
                    }

                    commonDataOut = new CommonDataOut
                    {
                        Data = null,
                        StatusCode = ReturnedData,
                        StatusMessage = message
                    };
                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// The body is a bare JSON number rather than an object; for example, a body of 5 gives
        /// OrgId 5. A body that cannot be read as a number throws inside the try and returns status
        /// 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationTypeMasterDropdownGet()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                short OrgId = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    OrgId = JsonConvert.DeserializeObject<short>(json.ToString());

                }

                // The lookup runs after the reader is disposed, because only the already-parsed
                // OrgId is needed.
                var dsResult = await _CommunicationDB.CommunicationTypeMasterDropdownGet(OrgId);

                commonDataOut = new CommonDataOut
                {
                    Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null,
                    StatusCode = dsResult != null ? 1 : 0,
                    StatusMessage = dsResult != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// The body must be a JSON object containing both SourceTypeId and OrgId keys; for example,
        /// {"SourceTypeId":"2","OrgId":"7"} gives 2 and 7. A missing key makes the dictionary
        /// indexer throw, which ends in status 0. A null value converts to 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationFilterDropdownGet()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                short SourceTypeId = 0;
                short OrgId = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<IDictionary<string, string>>(json.ToString());
                    SourceTypeId = Convert.ToInt16(parameters["SourceTypeId"]);
                    OrgId = Convert.ToInt16(parameters["OrgId"]);
                }

                // OrgId is passed first and SourceTypeId second, the reverse of the order they are
                // read from the body, so the argument order must match the data-layer signature.
                var dsResult = await _CommunicationDB.CommunicationFilterDropdownGet(OrgId, SourceTypeId);

                commonDataOut = new CommonDataOut
                {
                    Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null,
                    StatusCode = dsResult != null ? 1 : 0,
                    StatusMessage = dsResult != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }


        /// <summary>
        /// SourceId and OrgId are converted to short, while FilterIdList is passed through as the
        /// raw string from the body, unparsed and unvalidated here.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationFilterEmployeeListGet()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                short SourceId = 0;
                short OrgId = 0;
                string FilterIdList = "";

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<IDictionary<string, string>>(json.ToString());
                    SourceId = Convert.ToInt16(parameters["SourceId"]);
                    OrgId = Convert.ToInt16(parameters["OrgId"]);
                    FilterIdList = parameters["FilterIdList"];
                }

                var dsResult = await _CommunicationDB.CommunicationFilterEmployeeListGet(OrgId, SourceId, FilterIdList);

                commonDataOut = new CommonDataOut
                {
                    Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null,
                    StatusCode = dsResult != null ? 1 : 0,
                    StatusMessage = dsResult != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// Only the stored file is removed; no database row is changed. Success is returned
        /// whenever DeletePhysicalFile does not throw, including when the file is missing or the
        /// path is rejected by IsInsideFolder.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationTempFileDelete()
        {
            CommonDataOut commonDataOut = null;

            try
            {

                string json;
                CommunicationDocument communicationDocument;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    communicationDocument = JsonConvert.DeserializeObject<CommunicationDocument>(json.ToString());
                }

                await DeletePhysicalFile(communicationDocument);

                commonDataOut = new CommonDataOut
                {
                    Data = null,
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// The database row is deleted first. The stored file is removed only if the first cell of
        /// the first returned table reads "1", so any other result leaves the file in place. The
        /// whole DataSet is then serialized, encrypted and returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationDocumentDelete()
        {
            CommonDataOut commonDataOut = null;

            try
            {

                string json;
                CommunicationDocument communicationDocument;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    communicationDocument = JsonConvert.DeserializeObject<CommunicationDocument>(json.ToString());
                }

                var ds = await _CommunicationDB.CommunicationDocumentDelete(communicationDocument);

                // If the procedure returns no tables or no rows, this indexing throws before the
                // file is touched, and the action returns status 0.
                if (ds.Tables[0].Rows[0][0].ToString() == "1")
                    await DeletePhysicalFile(communicationDocument);

                commonDataOut = new CommonDataOut
                {
                    Data = ds.Tables[0] != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0] != null ? 1 : 0,
                    StatusMessage = ds.Tables[0] != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// ConfigurationTypeId selects the store, using the same codes the upload helpers write.
        /// Code 3 is an Azure blob, 1 is the web root Content folder, and 2 is DocumentPath. Any
        /// other value means a temporary folder under the web root, addressed through FolderName.
        /// Errors are logged and rethrown, so the calling action's catch returns status 0.
        /// </summary>
        private async Task DeletePhysicalFile(CommunicationDocument communicationDocument)
        {
            try
            {
                if (communicationDocument.ConfigurationTypeId == 3)
                {
                    CloudStorageAccount objstorage = CloudStorageAccount.Parse(StorageConnection);
                    // Only the last path segment of FileName is used in the blob name; for
                    // example, "sub/report.pdf" becomes "report.pdf".
                    string strFileName = Path.GetFileName(communicationDocument.FileName);
                    CloudBlobClient objBlobClient = objstorage.CreateCloudBlobClient();

                    CloudBlobContainer objContainer = objBlobClient.GetContainerReference("lordefencontainer");
                    // The container is created synchronously if it does not exist yet, even though
                    // this call only deletes.
                    objContainer.CreateIfNotExists();
                    string strOrgId = communicationDocument.OrgId.ToString();
                    string strTimeStampAppend = Path.GetFileName(communicationDocument.FileName);
                    string ext = Path.GetExtension(strFileName).Replace(".", "");
                    strTimeStampAppend = strTimeStampAppend.Replace("." + ext, "");
                    strTimeStampAppend = strTimeStampAppend + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + ext.ToString();
                    // The blob path layout
                    // Content/{OrgId}/CommunicationDocuments/{CommunicationId}/{file} must match
                    // the names the upload helpers give blobs; otherwise the delete targets a
                    // different blob.
                    AzureStorageProvider.DeleteFile("Content/" + strOrgId + "/CommunicationDocuments/" + communicationDocument.CommunicationId.ToString() + "/" + strFileName);
                }
                else if (communicationDocument.ConfigurationTypeId == 1 || communicationDocument.ConfigurationTypeId == 2)
                {
                    // File system work runs on a thread-pool task. Awaiting it lets any IO
                    // exception reach the catch below and be rethrown.
                    await Task.Run(() =>
                    {
                        // For example, with OrgId 4 and CommunicationId 12, type 1 gives
                        // {WebRoot}/Content/4/CommunicationDocuments/12 and type 2 gives
                        // {DocumentPath}/4/CommunicationDocuments/12.
                        String baseFolder = Path.Combine(communicationDocument.ConfigurationTypeId == 2 ? DocumentPath : Path.Combine(env.WebRootPath, "Content"), communicationDocument.OrgId.ToString(), "CommunicationDocuments", communicationDocument.CommunicationId.ToString());
                        String pathToCheck = Path.Combine(baseFolder, communicationDocument.FileName);

                        // FileName is combined without stripping, so segments such as ".." are
                        // resolved inside IsInsideFolder. The file is deleted only when its
                        // resolved path stays under baseFolder and the file exists; otherwise
                        // nothing happens and no error is raised.
                        if (IsInsideFolder(baseFolder, pathToCheck) && System.IO.File.Exists(pathToCheck))
                        {
                            System.IO.File.Delete(pathToCheck);
                        }

                    });
                }
                else
                {
                    await Task.Run(() =>
                    {
                        // In the temporary-folder case, the containment check is made against the
                        // organization's CommunicationDocuments folder, not the FolderName
                        // subfolder. Any FolderName that resolves within that folder is accepted.
                        String baseFolder = Path.Combine(env.WebRootPath, "Content", communicationDocument.OrgId.ToString(), "CommunicationDocuments");
                        String pathToCheck = Path.Combine(baseFolder, communicationDocument.FolderName, communicationDocument.FileName);

                        if (IsInsideFolder(baseFolder, pathToCheck) && System.IO.File.Exists(pathToCheck))
                        {
                            System.IO.File.Delete(pathToCheck);
                        }

                    });
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Both paths are resolved to absolute form, and the root gets a trailing separator so the
        /// prefix test matches whole folder names. For root ".../CommunicationDocuments",
        /// ".../CommunicationDocumentsX/f" fails, and so does ".../CommunicationDocuments/../x".
        /// The base folder itself also returns false, because its full path lacks the trailing
        /// separator. The comparison is ordinal and therefore case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Handles multipart uploads in two modes. With communicationId above 0, the first file is
        /// stored straight into that communication's documents through UploadDocumentFile.
        /// Otherwise every file is staged through the shared upload controller and the staged files
        /// are listed back to the client. Form fields are read only when at least one file is
        /// present, so a form with no files stays in the staging mode with an empty file list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFiles()
        {
            try
            {
                string Files = "";
                int q = 0;
                short OrgId = 0;
                int CommunicationId = 0;
                Int64 CreateUserId = 0;

                IFormFile formFile;
                List<IFormFile> formFiles = new List<IFormFile>();

                if (Request.Form.Files.Count > 0)
                {
                    //for file upload from desktop.
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        formFile = Request.Form.Files[i];
                        formFiles.Add(formFile);
                    }

                    // The values are read by name; a field that is absent converts to 0, or to an
                    // empty string for tempFolder.
                    if (Request.Form.Count > 0)
                    {
                        Files = Convert.ToString(Request.Form["tempFolder"]);
                        q = Convert.ToInt32(Request.Form["q"]);
                        OrgId = Convert.ToInt16(Request.Form["orgId"]);
                        CommunicationId = Convert.ToInt32(Request.Form["communicationId"]);
                        CreateUserId = Convert.ToInt64(Request.Form["createUserId"]);
                        // The orgId form value is written into the current request's OrgId header.
                        // Any code later in this request that reads that header through the same
                        // context sees the form's value.
                        _context.HttpContext.Request.Headers["OrgId"] = Request.Form["orgId"];
                    }
                }

                if (CommunicationId > 0)
                {
                    // Only the first file is stored in this mode, and any others are ignored. Any
                    // result Id other than "1" is returned as a numeric StatusCode together with
                    // its Tempvalue message, and Data is the encrypted JSON false.
                    var uploadResult = await UploadDocumentFile(Files, OrgId, CommunicationId, CreateUserId, formFiles[0]);
                    if (uploadResult["Id"] != "1")
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(false)),
                            StatusCode = Convert.ToInt32(uploadResult["Id"]),
                            StatusMessage = uploadResult["Tempvalue"],
                        };
                    }

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                else
                {
                    // The shared upload controller reports problems through the session instead of
                    // a return value, so the session is inspected right after this call.
                    await _CommonUploadObj.UploadDocument(0, q, Files, "", "", "", "", false, "", formFiles, 0, 0);

                    // A missing "StatusCode" session entry counts as "200". The entry is removed
                    // after reading so a later request does not see a stale value. For example, a
                    // stored 500 is returned as StatusCode 500 with Data "500", not encrypted.
                    string StatusCode = _context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : _context.HttpContext.Session.GetInt32("StatusCode").ToString();
                    if (_context.HttpContext.Session.GetInt32("StatusCode") != null)
                        _context.HttpContext.Session.Remove("StatusCode");
                    if (StatusCode != "200")
                    {
                        return new CommonDataOut
                        {
                            Data = StatusCode,
                            StatusCode = Convert.ToInt32(StatusCode),
                            StatusMessage = "Something went wrong",
                        };
                    }

                    //uploading multiple file is used, code for file upload from session purpose
                    string[] tempFolder = _context.HttpContext.Session.GetString("TempFolder").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    // The "TempFolder" session value is a comma-separated list: element 0 is the
                    // folder to enumerate and element 1 is copied into each document's FolderName.
                    // If the entry is missing, Split on null throws and the generic failure is
                    // returned.
                    var filesDown = Directory.GetFiles(tempFolder[0]);
                    List<LordeFen.Core.Business.Support.CommunicationBE.CommunicationDocument> lst = new List<LordeFen.Core.Business.Support.CommunicationBE.CommunicationDocument>();
                    foreach (string item in filesDown)
                    {
                        // The displayed file name is the last '/'-separated segment of the full
                        // path; for example, ".../CommunicationDocuments/tmp1/a.pdf" becomes
                        // "a.pdf".
                        string[] split = item.Split('/', StringSplitOptions.RemoveEmptyEntries);
                        FileInfo file = new FileInfo(item);
                        lst.Add(new CommunicationDocument
                        {
                            FileName = split[split.Length - 1],
                            OrgId = OrgId,
                            FolderName = tempFolder[1],
                            FileSize = SizeSuffix(file.Length, 1)
                        });
                    }
                    // The session entry is cleared once listed, so each staged folder is reported
                    // only once.
                    _context.HttpContext.Session.Remove("TempFolder");
                    // An empty staged folder returns -102 with "Error in uploading document", even
                    // though the encrypted empty list is still sent as Data.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst)),
                        StatusCode = (lst.Count) > 0 ? 1 : -102,
                        StatusMessage = (lst.Count) > 0 ? "Success" : "Error in uploading document",
                    };
                }
            }
            catch (Exception err)
            {
                // Unlike the other actions, this catch builds its own response, with Data set to
                // the encrypted JSON null.
                Serilog.Log.Error(err, err.Message);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(null)),
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator.",

                };
            }
        }

        /// <summary>
        /// Stores files for an existing communication and returns a dictionary whose "Id" holds "1"
        /// for success, "-2" for a storage error or "-3" for an empty name. With a form file, that
        /// single file goes under {OrgId}/CommunicationDocuments/{CommunicationId}. Without one,
        /// each file of a temporary folder is copied under SickLeaveDocuments. Every stored file is
        /// recorded through sSupport.pCommunicationDocumentAddUpdate.
        /// </summary>
        private async Task<Dictionary<string, string>> UploadDocumentFile(string TempFolderName, short OrgId, int CommunicationId, Int64 CreateUserId, IFormFile formFile)
        {
            // With a form file, TempFolderName is replaced by the uploaded file's name, so the
            // blank check below tests that name instead of a folder.
            if (formFile != null)
                TempFolderName = formFile.FileName;


            if (!string.IsNullOrWhiteSpace(TempFolderName))
            {
                string[] filesDown = new string[] { };

                if (formFile == null)
                {
                    // In folder mode, the name is resolved under
                    // {WebRoot}/Content/{OrgId}/SickLeaveDocuments. Directory.GetFiles throws
                    // here, outside the try, if the folder does not exist.
                    TempFolderName = Path.Combine(env.WebRootPath, "Content", OrgId.ToString(), "SickLeaveDocuments", TempFolderName);

                    filesDown = Directory.GetFiles(TempFolderName);
                }
                LordeFen.Core.Helper helper = new LordeFen.Core.Helper(_strConnectionString);

                // The organization's upload setting is read once per call. Null is treated the
                // same as "Local Drive", and "Azure" selects blob storage. Any other value matches
                // neither branch, so nothing is stored or recorded and "1" is still returned.
                var uploadConfiguration = helper.GetUserConfigurationValueDirect((int)OrgId, 0, "Utility.UploadConfiguration");

                try
                {
                    string pathName = "";
                    string fileName = "";

                    if (uploadConfiguration == null || uploadConfiguration == "Local Drive" || uploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (var no in filesDown)
                            {
                                var fileDownTemp = no.ToString();
                                var fileName2 = Path.GetFileName(fileDownTemp);

                                if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                {
                                    // "Local Drive" or a null setting stores under the web root's
                                    // Content folder; "Different Drive" stores under DocumentPath.
                                    pathName = env.WebRootPath + "/Content/";
                                }
                                else
                                {
                                    pathName = DocumentPath + "/";
                                }

                                pathName += OrgId.ToString();

                                // Each folder level is created only if missing, and a separator is
                                // appended either way. For example, web root "/app/wwwroot", OrgId
                                // 4 and CommunicationId 12 build
                                // "/app/wwwroot/Content/4//SickLeaveDocuments//12/", and the
                                // repeated separators are accepted by the file APIs.
                                if (!Directory.Exists(pathName))
                                {
                                    Directory.CreateDirectory(pathName);
                                    pathName += "/";
                                }
                                else
                                {
                                    pathName += "/";
                                }

                                pathName += "/SickLeaveDocuments/";

                                if (!Directory.Exists(pathName))
                                {
                                    Directory.CreateDirectory(pathName);
                                    pathName += "/";
                                }
                                else
                                {
                                    pathName += "/";
                                }

                                pathName += CommunicationId.ToString();

                                if (!Directory.Exists(pathName))
                                {
                                    Directory.CreateDirectory(pathName);
                                    pathName += "/";
                                }
                                else
                                {
                                    pathName += "/";
                                }

                                // An existing file of the same name is kept and the copy is
                                // skipped, but the database row is still added. The row's
                                // ConfigurationTypeId is 2 for "Different Drive" and 1 otherwise,
                                // matching the codes DeletePhysicalFile branches on.
                                if (System.IO.File.Exists(pathName + fileName2) == false)//continue only if file does not exist
                                {
                                    System.IO.File.Copy(fileDownTemp, pathName + fileName2);
                                }

                                //Adding information in database
                                clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAddUpdate", new SqlParameter[6] {
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, CommunicationId),
                                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName2),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,CreateUserId.ToString())
                            });
                            }
                        }
                        else
                        {
                            // Only the final segment of the client-supplied file name is used; for
                            // example, "folder/a.pdf" becomes "a.pdf".
                            string fileName2 = Path.GetFileName(formFile.FileName);

                            if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                            {
                                pathName = env.WebRootPath + "/Content/";
                            }
                            else
                            {
                                pathName = DocumentPath + "/";
                            }

                            // The same three-level folder chain is built as in folder mode, but
                            // under CommunicationDocuments, the folder DeletePhysicalFile uses for
                            // codes 1 and 2.
                            pathName += OrgId.ToString();

                            if (!Directory.Exists(pathName))
                            {
                                Directory.CreateDirectory(pathName);
                                pathName += "/";
                            }
                            else
                            {
                                pathName += "/";
                            }

                            pathName += "/CommunicationDocuments/";

                            if (!Directory.Exists(pathName))
                            {
                                Directory.CreateDirectory(pathName);
                                pathName += "/";
                            }
                            else
                            {
                                pathName += "/";
                            }

                            pathName += CommunicationId.ToString();

                            if (!Directory.Exists(pathName))
                            {
                                Directory.CreateDirectory(pathName);
                                pathName += "/";
                            }
                            else
                            {
                                pathName += "/";
                            }

                            // FileMode.Create overwrites an existing file of the same name. This
                            // differs from folder mode, which keeps the existing file.
                            using (var stream = new FileStream(pathName + fileName2, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }

                            //Adding information in database
                            clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAddUpdate", new SqlParameter[6] {
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, CommunicationId),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName2),
                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,CreateUserId.ToString())
                        });
                        }
                    }
                    else if (uploadConfiguration == "Azure")
                    {
                        // The account is parsed from the static StorageConnection, and the
                        // container is created if missing before any upload.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();

                        if (formFile == null)
                        {
                            foreach (var no in filesDown)
                            {

                                var fileName2 = Path.GetFileName(no);
                                // Blob names mirror the local folder layout under a "Content/"
                                // prefix, using the organization and communication ids.
                                string blobName = "Content/" + OrgId.ToString() + "/SickLeaveDocuments/" + CommunicationId.ToString() + "/" + Path.GetFileName(no);

                                using (var stream = System.IO.File.Open(no, FileMode.Open))
                                {
                                    // Each staged file is opened and wrapped as a FormFile so
                                    // AzureStorageProvider.UploadFile can take it. The stream
                                    // stays open until that upload completes. The recorded row
                                    // uses ConfigurationTypeId 3.
                                    var file2 = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(no));
                                    await AzureStorageProvider.UploadFile(file2, blobName);
                                }
                                //Adding information in database
                                clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAddUpdate", new SqlParameter[6] {
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, CommunicationId),
                                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName2),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,CreateUserId.ToString())
                            });
                            }
                        }
                        else
                        {
                            fileName = Path.GetFileName(formFile.FileName);
                            // This blob name uses the layout DeletePhysicalFile rebuilds for code
                            // 3, so later deletes find the blob.
                            string blobName = "Content/" + OrgId.ToString() + "/CommunicationDocuments/" + CommunicationId.ToString() + "/" + Path.GetFileName(formFile.FileName);

                            CloudBlockBlob blob = container.GetBlockBlobReference(blobName);

                            using (var stream = formFile.OpenReadStream())
                            {
                                // The request's upload stream is wrapped in a new FormFile that
                                // carries only the bare file name.
                                var file2 = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(fileName));
                                await AzureStorageProvider.UploadFile(file2, blobName);
                            }

                            //Adding information in database
                            clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAddUpdate", new SqlParameter[6] {
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, CommunicationId),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName),
                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,CreateUserId.ToString())
                        });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and "-2" is returned. In folder mode the temporary
                    // folder is deleted even though the upload failed. Files copied and rows added
                    // before the failure are not undone.
                    Serilog.Log.Error(ex, ex.Message);

                    if (formFile == null && Directory.Exists(TempFolderName))
                    {
                        Directory.Delete(TempFolderName, true);
                    }
                    return (new Dictionary<string, string> {
                    { "Id", "-2" },
                    { "Tempvalue", "Error in Uploading file" }
                    });
                }
                // After success in folder mode, the whole temporary folder is deleted recursively,
                // so its files exist only at their new location.
                if (formFile == null && Directory.Exists(TempFolderName))
                {
                    Directory.Delete(TempFolderName, true);
                }
                return (new Dictionary<string, string> {
                { "Id", "1" },
                { "Tempvalue", "Success" }
            });
            }
            // Reached when neither a form file nor a usable folder name was supplied.
            return (new Dictionary<string, string> {
            { "Id", "-3" },
            { "Tempvalue", "Empty Path" }
        });
        }

        /// <summary>
        /// The array index is the power of 1024, so index 2 is "MB". SizeSuffix depends on this
        /// order.
        /// </summary>
        static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
        /// <summary>
        /// Computes the power of 1024, divides by 2^(10*power) and formats with the requested
        /// decimals using current-culture number formatting. For example, 1536 gives power 1,
        /// 1536/1024 = 1.5, and "1.5 KB". Zero returns "0.0 bytes", and a negative value gets a "-"
        /// prefix on the formatted absolute value.
        /// </summary>
        static string SizeSuffix(Int64 value, int decimalPlaces = 1)
        {
            // A negative number of decimal places would build an invalid format string, so it is
            // rejected up front.
            if (decimalPlaces < 0) { throw new ArgumentOutOfRangeException("decimalPlaces"); }
            if (value < 0) { return "-" + SizeSuffix(-value, decimalPlaces); }
            if (value == 0) { return string.Format("{0:n" + decimalPlaces + "} bytes", 0); }

            int mag = (int)Math.Log(value, 1024);
            decimal adjustedSize = (decimal)value / (1L << (mag * 10));

            // A value that would round to 1000 or more moves to the next unit. For example,
            // 1048000 bytes gives 1023.4 KB, then becomes 0.999 MB and formats as "1.0 MB".
            if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
            {
                mag += 1;
                adjustedSize /= 1024;
            }

            return string.Format("{0:n" + decimalPlaces + "} {1}", adjustedSize, SizeSuffixes[mag]);
        }

        /// <summary>
        /// Saves a communication and, for a new one, moves its staged documents into place. The
        /// save tuple's Item1 and Item2 are returned as status and message. Only an upload result
        /// of "-2" replaces that response, so a "-3" result still reports the save outcome.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationSave()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                string json;
                CommunicationSaveIn communicationSaveIn;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    communicationSaveIn = JsonConvert.DeserializeObject<CommunicationSaveIn>(json.ToString());
                }

                var Result = await _CommunicationDB.SaveCommunication(communicationSaveIn);

                // Documents are attached only when a new communication (Id 0) was created and a
                // positive id came back. That id is written into the object so UploadFile can
                // build folder and blob paths from it. Updates to existing communications skip
                // uploading.
                if (communicationSaveIn.Communication.Id == 0 && Result.Item1 > 0)
                {
                    communicationSaveIn.Communication.Id = Result.Item1;
                    // A null form file is passed, so UploadFile always runs in temporary-folder
                    // mode here. If it throws outside its own try, this catch returns status 0
                    // even though the save already happened.
                    var uploadResult = await UploadFile(communicationSaveIn.Communication, null);
                    if (uploadResult["Id"] == "-2")
                    {
                        return new CommonDataOut
                        {
                            Data = null,
                            StatusCode = -2,
                            StatusMessage = uploadResult["Tempvalue"]
                        };
                    }
                }

                commonDataOut = new CommonDataOut
                {
                    Data = null,
                    StatusCode = Result.Item1,
                    StatusMessage = Result.Item2
                };

            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }


        private async Task<Dictionary<string, string>> UploadFile(Communication communication, IFormFile formFile)
        {
            if (formFile != null)
                communication.TempFolderName = formFile.FileName;


            if (!string.IsNullOrWhiteSpace(communication.TempFolderName))
            {
                string[] filesDown = new string[] { };

                if (formFile == null)
                {
                    string documentsFolder = Path.Combine(env.WebRootPath, "Content", communication.OrgId.ToString(), "CommunicationDocuments");
                    // For example, OrgId 4 and TempFolderName "tmp1" give
                    // {WebRoot}/Content/4/CommunicationDocuments/tmp1. A name that resolves
                    // outside that folder, such as "../../x", returns "-3" before anything is
                    // listed.
                    communication.TempFolderName = Path.Combine(documentsFolder, communication.TempFolderName);

                    if (!IsInsideFolder(documentsFolder, communication.TempFolderName))
                    {
                        return (new Dictionary<string, string> {
                        { "Id", "-3" },
                        { "Tempvalue", "Empty Path" }
                        });
                    }

                    // This listing is outside the try, so a folder that does not exist throws to
                    // CommunicationSave instead of returning "-2".
                    filesDown = Directory.GetFiles(communication.TempFolderName);
                }
                LordeFen.Core.Helper helper = new LordeFen.Core.Helper(_strConnectionString);

                // The same per-organization setting chooses local, DocumentPath or Azure storage,
                // with null treated as "Local Drive".
                var uploadConfiguration = helper.GetUserConfigurationValueDirect((int)communication.OrgId, 0, "Utility.UploadConfiguration");

                try
                {
                    string pathName = "";
                    string fileName = "";

                    if (uploadConfiguration == null || uploadConfiguration == "Local Drive" || uploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (var no in filesDown)
                            {
                                var fileDownTemp = no.ToString();
                                var fileName2 = Path.GetFileName(fileDownTemp);

                                if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                {
                                    pathName = env.WebRootPath + "/Content/";
                                    fileName = "~/Content/";
                                }
                                else
                                {
                                    pathName = DocumentPath + "/";
                                    fileName = DocumentPath + "/";
                                }

                                pathName += communication.OrgId.ToString();

                                // Each level ({OrgId}, CommunicationDocuments, then the
                                // communication id) is created if missing, giving the folder that
                                // DeletePhysicalFile combines for codes 1 and 2.
                                if (!Directory.Exists(pathName))
                                {
                                    Directory.CreateDirectory(pathName);
                                    pathName += "/";
                                }
                                else
                                {
                                    pathName += "/";
                                }

                                pathName += "/CommunicationDocuments/";

                                if (!Directory.Exists(pathName))
                                {
                                    Directory.CreateDirectory(pathName);
                                    pathName += "/";
                                }
                                else
                                {
                                    pathName += "/";
                                }

                                pathName += communication.Id.ToString();

                                if (!Directory.Exists(pathName))
                                {
                                    Directory.CreateDirectory(pathName);
                                    pathName += "/";
                                }
                                else
                                {
                                    pathName += "/";
                                }


                                // An existing file of the same name is kept and the copy is
                                // skipped, but the row is still added, with ConfigurationTypeId 2
                                // for "Different Drive" and 1 otherwise.
                                if (System.IO.File.Exists(pathName + fileName2) == false)//continue only if file does not exist
                                {
                                    System.IO.File.Copy(fileDownTemp, pathName + fileName2);
                                }

                                //Adding information in database
                                clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAdd", new SqlParameter[7] {
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, communication.Id),
                                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar,  fileName2),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (int)communication.OrgId),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,communication.CreatedUserId.ToString())
                            });
                            }
                        }
                        else
                        {
                            string fileName2 = Path.GetFileName(formFile.FileName);

                            if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                            {
                                pathName = env.WebRootPath + "/Content/";
                            }
                            else
                            {
                                pathName = DocumentPath + "/";
                            }

                            pathName += communication.OrgId.ToString();

                            if (!Directory.Exists(pathName))
                            {
                                Directory.CreateDirectory(pathName);
                                pathName += "/";
                            }
                            else
                            {
                                pathName += "/";
                            }

                            pathName += "/CommunicationDocuments/";

                            if (!Directory.Exists(pathName))
                            {
                                Directory.CreateDirectory(pathName);
                                pathName += "/";
                            }
                            else
                            {
                                pathName += "/";
                            }

                            pathName += communication.Id.ToString();

                            if (!Directory.Exists(pathName))
                            {
                                Directory.CreateDirectory(pathName);
                                pathName += "/";
                            }
                            else
                            {
                                pathName += "/";
                            }
                            // Form-file mode overwrites any existing file of the same name.
                            using (var stream = new FileStream(pathName + fileName2, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }

                            //Adding information in database
                            clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAdd", new SqlParameter[7] {
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, communication.Id),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar,  fileName2),
                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (int)communication.OrgId),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,communication.CreatedUserId.ToString())
                        });
                        }
                    }
                    else if (uploadConfiguration == "Azure")
                    {
                        // The blob container is prepared the same way as in UploadDocumentFile.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();

                        if (formFile == null)
                        {
                            foreach (var no in filesDown)
                            {

                                var fileName2 = Path.GetFileName(no);
                                // The blob name follows the
                                // Content/{OrgId}/CommunicationDocuments/{Id}/{file} layout that
                                // DeletePhysicalFile rebuilds for code 3.
                                string blobName = "Content/" + communication.OrgId.ToString() + "/CommunicationDocuments/" + communication.Id.ToString() + "/" + Path.GetFileName(no);

                                using (var stream = System.IO.File.Open(no, FileMode.Open))
                                {
                                    // Each staged file is wrapped as a FormFile for the provider's
                                    // upload, and its row is recorded with ConfigurationTypeId 3
                                    // and the organization id.
                                    var file2 = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(no));
                                    await AzureStorageProvider.UploadFile(file2, blobName);
                                }
                                //Adding information in database
                                clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAdd", new SqlParameter[7] {
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, communication.Id),
                                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName2),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (int)communication.OrgId),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,communication.CreatedUserId.ToString())
                            });
                            }
                        }
                        else
                        {


                            fileName = Path.GetFileName(formFile.FileName);
                            string blobName = "Content/" + communication.OrgId.ToString() + "/CommunicationDocuments/" + communication.Id.ToString() + "/" + Path.GetFileName(formFile.FileName);
                            using (var stream = System.IO.File.Open(fileName, FileMode.Open))
                            {
                                var file2 = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(fileName));
                                await AzureStorageProvider.UploadFile(file2, blobName);
                            }

                            //Adding information in database
                            clConnObj.ExecuteNonQuerySQL("sSupport.pAccommodationDocumentAdd", new SqlParameter[6] {
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, communication.Id),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName),
                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false"),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,communication.CreatedUserId.ToString())
                        });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged, the temporary folder is deleted so its staged files are
                    // gone, and "-2" is returned, which CommunicationSave passes back as status
                    // -2. Files and rows stored before the failure remain.
                    Serilog.Log.Error(ex, ex.Message);

                    if (Directory.Exists(communication.TempFolderName))
                    {
                        Directory.Delete(communication.TempFolderName, true);
                    }
                    return (new Dictionary<string, string> {
                    { "Id", "-2" },
                    { "Tempvalue", "Error in Uploading file" }
                    });
                }
                // On success the temporary folder is deleted recursively, so the staged copies do
                // not remain after the move.
                if (Directory.Exists(communication.TempFolderName))
                {
                    Directory.Delete(communication.TempFolderName, true);
                }
                return (new Dictionary<string, string> {
                { "Id", "1" },
                { "Tempvalue", "Success" }
            });
            }
            return (new Dictionary<string, string> {
            { "Id", "-3" },
            { "Tempvalue", "Empty Path" }
        });
        }



        /// <summary>
        /// The body is deserialized into a Communication used as the query filter. Any non-null
        /// result is returned encrypted with status 1, and null gives status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommunicationGet()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    var communication = JsonConvert.DeserializeObject<Communication>(json.ToString());
                    var dsResult = await _CommunicationDB.GetCommunicationGet(communication);

                    commonDataOut = new CommonDataOut
                    {
                        Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null,
                        StatusCode = dsResult != null ? 1 : 0,
                        StatusMessage = dsResult != null ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }

        /// <summary>
        /// Uses the same request-and-response pattern as CommunicationGet, but calls
        /// GetCommunicationDetail. A non-null result returns status 1 with encrypted Data, and null
        /// returns "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCommunicationDetail()
        {
            CommonDataOut commonDataOut = null;

            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    var communication = JsonConvert.DeserializeObject<Communication>(json.ToString());
                    var dsResult = await _CommunicationDB.GetCommunicationDetail(communication);

                    commonDataOut = new CommonDataOut
                    {
                        Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null,
                        StatusCode = dsResult != null ? 1 : 0,
                        StatusMessage = dsResult != null ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

            return commonDataOut == null ? commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            } : commonDataOut;
        }
    }
}
