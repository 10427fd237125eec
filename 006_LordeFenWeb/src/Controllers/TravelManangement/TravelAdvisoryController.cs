/*
 * Serves versioned POST endpoints, behind Bearer authorization, for travel advisories and their
 * documents, vaccines, medications, countries and locations. Most actions read the request body as
 * JSON and call a data-access object built on the org-specific connection string picked in the
 * constructor. They return the result JSON-serialized and encrypted inside CommonDataOut, and log
 * any exception and turn it into an error reply. Documents take two steps.
 * TravelAdvisoryUploadDocument first drops files in a temp folder and returns descriptors naming
 * it. AddOrUpdateTravelAdvisory then passes that folder name to UploadFile, which copies each file
 * to local disk, a configured drive or Azure blob storage and inserts a database row.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.TravalManagement;
using LordeFen.Core.Business.Support.TravelManagement;
using Microsoft.Extensions.Options;
using LordeFen.Portal.Portal.Entity;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Data;
using Microsoft.AspNetCore.Hosting;
using System.IO;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;

namespace LordeFen.Web.Controllers.TravelManangement
{
    /// <summary>
    /// Every action here is reached as api/v{version}/TravelAdvisory/{ActionName} with version 1.0.
    /// Each one needs a Bearer-authenticated caller, and each also carries the DecryptAPIRequest
    /// filter.
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest()]
    public class TravelAdvisoryController : Controller
    {
        /// <summary>
        /// Starts as the injected options but is replaced in the constructor by the connection
        /// strings for the resolved org. Every helper property below builds its object from this
        /// field, so they all hit that org's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        /// <summary>
        /// Static, so it is shared by every instance and rewritten from appSettings:DocumentPath
        /// each time a controller is constructed. It is the root folder used when the upload
        /// configuration is "Different Drive".
        /// </summary>
        public static string DocumentPath { get; private set; }
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public IHttpContextAccessor _accessor;
        /// <summary>
        /// Supplies the current HttpContext. The constructor reads the OrgId header through it, and
        /// TravelAdvisoryUploadDocument rewrites that header through it.
        /// </summary>
        private readonly IHttpContextAccessor _context;
        /// <summary>
        /// Azure storage connection string from appSettings:StorageConnection. It is parsed only
        /// when an upload or delete takes the Azure branch.
        /// </summary>
        private readonly string StorageConnection;
        /// <summary>
        /// Org id resolved in the constructor, from the same source as the connection string.
        /// </summary>
        public int cOrgId;
        public TravelAdvisoryController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IHttpContextAccessor accessor, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _context = context;
            _accessor = accessor;
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            // The OrgId header is used only when it is non-empty and the session has no user
            // profile; in every other case the session profile wins. Example: header "12" with no
            // profile selects org 12, while header "12" with a profile for org 7 selects org 7.
            // int.Parse requires the header to be a plain integer.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _configuration);
                cOrgId = int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                _strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
                cOrgId = (int)SecuritySession.UserProfile.OrgId;
            }
        }

        /// <summary>
        /// Creates a new data-access object on every read. Two uses inside one action, as in
        /// AddOrUpdateTravelAdvisory, therefore work on separate instances that share only the
        /// connection string.
        /// </summary>
        public TravelAdvisoryDA _travelAdvisoryDA
        {
            get { return new TravelAdvisoryDA(_strConnectionString); }
        }

        private Helper helperObj { get { return new Helper(_strConnectionString); } }

        /// <summary>
        /// Builds a second controller by hand from this controller's environment, connection
        /// strings, context accessor and configuration. Its UploadDocument therefore runs on the
        /// same HttpContext and session, and that session is how it reports back.
        /// </summary>
        private CommonDocumentUploadController _commonDocumentUpload { get { return new CommonDocumentUploadController(_webHostEnvironment, _strConnectionString, _context, _configuration); } }

        /// <summary>
        /// Like the properties above, each access yields a new clConn. Every stored-procedure call
        /// in UploadFile gets its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        #region Travel Advisory
        /// <summary>
        /// Saves the advisory first, then copies its pending temp-folder documents. A failure in
        /// that copy deletes a newly created advisory, so an insert and its documents succeed or
        /// fail together. Updates are kept even when the copy fails.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateTravelAdvisory()
        {
            try
            {
                int id = 0;
                TravelAdvisory travelAdvisory;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisory = JsonConvert.DeserializeObject<TravelAdvisory>(requestbody.ToString());
                }
                // The data layer returns the saved record's id. Any value of 0 or less skips the
                // document step and is reported as "Couldn't save record".
                id = await _travelAdvisoryDA.AddOrUpdateTravelAdvisory(travelAdvisory);
                if (id > 0)
                {
                    // Carries only what UploadFile needs in folder mode: the new id for the target
                    // path, the org for the temp-folder root, the temp folder name sent by the
                    // client, and the user stamped on each document row.
                    TravelAdvisoryDocument travelAdvisoryDocument = new TravelAdvisoryDocument();
                    travelAdvisoryDocument.TravelAdvisoryId = id;
                    travelAdvisoryDocument.OrgId = travelAdvisory.OrgId;
                    travelAdvisoryDocument.TravelAdvisoryTempFolderName = travelAdvisory.TravelAdvisoryTempFolderName;
                    travelAdvisoryDocument.CreatedUserId = travelAdvisory.UserId;

                    // A null form file makes UploadFile work in folder mode and copy every file in
                    // the named temp folder. With no temp folder name it returns "-3" and the save
                    // still counts as successful.
                    var result = await UploadFile(travelAdvisoryDocument, null);
                    // Only the "-2" failure of a new record (request Id 0 or less) triggers the
                    // rollback. Example: a new advisory gets id 57, the copy throws, UploadFile
                    // returns "-2", advisory 57 is deleted and the reply carries 0 with
                    // No_Data_Found.
                    if (result["Id"] == "-2" && travelAdvisory.Id <= 0)
                    {
                        TravelAdvisoryCommonSearch travelAdvisoryCommonSearch = new TravelAdvisoryCommonSearch();
                        travelAdvisoryCommonSearch.Id = id;
                        travelAdvisoryCommonSearch.OrgId = travelAdvisory.OrgId;
                        await _travelAdvisoryDA.DeleteTravelAdvisory(travelAdvisoryCommonSearch);
                        id = 0;
                    }
                }
                // The id is serialized and encrypted before it is sent. A non-positive id maps to
                // No_Data_Found rather than an error code.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = id > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = id > 0 ? "Record saved successfully" : "Couldn't save record"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw, because every normal path returns inside it.
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Filters advisories with the search object from the body. An empty list still sends an
        /// encrypted "[]" but with No_Data_Found.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListTravelAdvisory()
        {
            try
            {
                List<TravelAdvisoryView> travelAdvisoryViews;
                TravelAdvisoryViewSearch travelAdvisoryViewSearch = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryViewSearch = JsonConvert.DeserializeObject<TravelAdvisoryViewSearch>(requestbody.ToString());
                }
                travelAdvisoryViews = await _travelAdvisoryDA.ListTravelAdvisory(travelAdvisoryViewSearch);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(travelAdvisoryViews)),
                    StatusCode = travelAdvisoryViews.Count > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = travelAdvisoryViews.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The record counts as found only when it is non-null and has a positive Id. Otherwise
        /// Data still carries the serialized value, such as "null", under No_Data_Found.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTravelAdvisoryDetail()
        {
            try
            {
                TravelAdvisory travelAdvisory;
                TravelAdvisoryCommonSearch travelAdvisoryCommonSearch = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryCommonSearch = JsonConvert.DeserializeObject<TravelAdvisoryCommonSearch>(requestbody.ToString());
                }
                travelAdvisory = await _travelAdvisoryDA.GetTravelAdvisoryDetail(travelAdvisoryCommonSearch);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(travelAdvisory)),
                    StatusCode = travelAdvisory != null && travelAdvisory.Id > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = travelAdvisory != null && travelAdvisory.Id > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes by the id and org in the body. The data layer's positive return means success,
        /// and 0 or less is reported as "Couldn't delete record."
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteTravelAdvisory()
        {
            try
            {
                int id = 0;
                TravelAdvisoryCommonSearch travelAdvisoryCommonSearch = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryCommonSearch = JsonConvert.DeserializeObject<TravelAdvisoryCommonSearch>(requestbody.ToString());
                }
                id = await _travelAdvisoryDA.DeleteTravelAdvisory(travelAdvisoryCommonSearch);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = id > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = id > 0 ? "Record deleted successfully." : "Couldn't delete record."
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }
        #endregion

        #region Travel Advisory Document

        /// <summary>
        /// Reads multipart form data instead of JSON and works in two modes. With a positive
        /// travalAdvisoryId, the first file goes straight to permanent storage. Otherwise every
        /// file goes to a temp folder, and the client receives descriptors to send back when the
        /// advisory is saved.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TravelAdvisoryUploadDocument()
        {
            try
            {
                string tempFolder = "";
                int q = 0;
                short OrgId = 0;
                int travalAdvisoryId = 0;
                long createUserId = 0;
                List<IFormFile> lstParams = new List<IFormFile>();
                // The form fields are read only when at least one file is attached. Without files,
                // every field keeps its default (id 0, empty folder) and the request takes the
                // temp-upload branch with an empty list.
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        var file = Request.Form.Files[i];
                        lstParams.Add(file);
                    }

                    if (Request.Form.Count > 0)
                    {
                        tempFolder = Convert.ToString(Request.Form["tempFolder"]);
                        q = Convert.ToInt32(Request.Form["q"]);
                        OrgId = Convert.ToInt16(Request.Form["orgId"]);
                        travalAdvisoryId = Convert.ToInt32(Request.Form["travalAdvisoryId"]);
                        createUserId = Convert.ToInt64(Request.Form["createUserId"]);
                        // Copies the form's orgId into this request's OrgId header on the shared
                        // context, where the hand-built upload controller can see it. This
                        // controller's own connection string was already fixed in the constructor
                        // and is not changed.
                        _context.HttpContext.Request.Headers["OrgId"] = Request.Form["orgId"];
                    }
                }

                if (travalAdvisoryId > 0)
                {
                    TravelAdvisoryDocument travelAdvisoryDocument = new TravelAdvisoryDocument();
                    travelAdvisoryDocument.OrgId = OrgId;
                    travelAdvisoryDocument.TravelAdvisoryId = travalAdvisoryId;
                    travelAdvisoryDocument.CreatedUserId = createUserId;
                    // Only the first attached file is stored in this mode; any further files in
                    // the form are not used.
                    var result = await UploadFile(travelAdvisoryDocument, lstParams[0]);
                    // Any outcome other than "1" is returned as an error whose message is
                    // UploadFile's Tempvalue. That covers "-2" (copy or path failure) and "-3"
                    // (blank file name).
                    if (result["Id"] != "1")
                    {
                        return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = result["Tempvalue"] };
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                            StatusCode = (int)API_Status.Success,
                            StatusMessage = "Success"
                        };
                    }
                }
                else
                {
                    // The upload helper reports through the session rather than a return value. It
                    // leaves a "StatusCode" integer and a "TravelAdvisoryTempFolder" string, and
                    // this method reads both immediately afterwards.
                    await _commonDocumentUpload.UploadDocument(0, q, tempFolder, "", "", "", "", false, "", lstParams, 0, 0);
                    // GetInt32 yields a nullable int, so a missing entry becomes an empty string
                    // here. The key is removed straight away so a later upload in the same session
                    // cannot read this stale result.
                    string StatusCode = HttpContext.Session.GetInt32("StatusCode").ToString();
                    HttpContext.Session.Remove("StatusCode");
                    // Status 400 maps to Server_Error with the raw "400" in Data. Any other status
                    // except 200 is passed through as the StatusCode itself.
                    if (StatusCode == "400")
                    {
                        return new CommonDataOut
                        {
                            Data = StatusCode,
                            StatusCode = (int)API_Status.Server_Error,
                            StatusMessage = "Something went wrong"
                        };
                    }
                    else if (StatusCode != "200")
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                            StatusCode = Convert.ToInt32(StatusCode),
                            StatusMessage = "Something went wrong"
                        };
                    }
                    // The session value is comma-separated and RemoveEmptyEntries drops blank
                    // pieces. Entry 0 is the folder listed on disk. Entry 1 is the name returned
                    // to the client, which AddOrUpdateTravelAdvisory later hands to UploadFile to
                    // resolve under Content/{OrgId}/TravelAdvisoryDocuments.
                    string[] TravelAdvisoryTempFolder = HttpContext.Session.GetString("TravelAdvisoryTempFolder").Split(',', System.StringSplitOptions.RemoveEmptyEntries);
                    string[] files = Directory.GetFiles(TravelAdvisoryTempFolder[0]);
                    string uploadConfiguration = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Utility.UploadConfiguration", 0);
                    // Maps the org's storage setting to the numeric codes used elsewhere: "Azure"
                    // gives 3, "Different Drive" gives 2, and any other value, null included,
                    // gives 1. DeletePhysicalFile branches on the same codes.
                    var ConfigId = uploadConfiguration == "Azure" ? 3 : (uploadConfiguration == "Different Drive" ? 2 : 1);
                    List<TravelAdvisoryDocument> travelAdvisoryDocuments = new List<TravelAdvisoryDocument>();
                    foreach (var item in files)
                    {
                        // Splits on both separator characters so the last segment is the bare file
                        // name whichever style the path uses. For example, "…\abc\report.pdf"
                        // yields "report.pdf".
                        var path = item.Split(new[] { '/', '\\' }, System.StringSplitOptions.RemoveEmptyEntries);
                        travelAdvisoryDocuments.Add(new TravelAdvisoryDocument
                        {
                            FileName = path[path.Length - 1],
                            OrgId = OrgId,
                            TravelAdvisoryTempFolderName = TravelAdvisoryTempFolder[1],
                            ConfigId = ConfigId
                        });
                    }
                    // Cleared after use so the next temp upload in this session starts without
                    // this folder.
                    HttpContext.Session.Remove("TravelAdvisoryTempFolder");
                    // An empty temp folder yields an empty list, which is reported as
                    // Unable_To_Save rather than success.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(travelAdvisoryDocuments)),
                        StatusCode = travelAdvisoryDocuments.Count > 0 ? (int)API_Status.Success : (int)API_Status.Unable_To_Save,
                        StatusMessage = travelAdvisoryDocuments.Count > 0 ? "Success" : "Error in uploading document"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Unlike the other actions, the error reply here also carries an encrypted "null"
                // in Data.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(null)), StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Stores files permanently and inserts a row for each through
        /// [sTravel].[pAddTravelAdvisoryDocument]. A non-null formFile stores that single upload. A
        /// null one copies every file in the temp folder named by TravelAdvisoryTempFolderName. The
        /// result's "Id" is "1" on success, "-2" when the path check fails or an exception is
        /// caught, and "-3" when no name is given. Tempvalue holds a message.
        /// </summary>
        private async Task<Dictionary<string, string>> UploadFile(TravelAdvisoryDocument travelAdvisoryDocument, IFormFile formFile)
        {
            if (formFile != null)
            {
                // In single-file mode the temp-folder field is reused to hold the upload's name,
                // so the emptiness check below also applies to it. A blank file name yields "-3".
                travelAdvisoryDocument.TravelAdvisoryTempFolderName = formFile.FileName;
            }
            if (!string.IsNullOrWhiteSpace(travelAdvisoryDocument.TravelAdvisoryTempFolderName))
            {
                string[] files = new string[] { };
                if (formFile == null)
                {
                    // Resolves the temp folder under the web root. Example: OrgId 5 and name "abc"
                    // give {WebRoot}/Content/5/TravelAdvisoryDocuments/abc. The field is
                    // overwritten with this full path, and the later deletes use it.
                    string documentFolder = Path.Combine(_webHostEnvironment.WebRootPath, "Content", travelAdvisoryDocument.OrgId.ToString(), "TravelAdvisoryDocuments");
                    travelAdvisoryDocument.TravelAdvisoryTempFolderName = Path.Combine(documentFolder, travelAdvisoryDocument.TravelAdvisoryTempFolderName);
                    // Rejects names that resolve outside the org's document folder before anything
                    // is listed. For example, "../6/x" normalizes to Content/5/6/x and returns
                    // "-2". If the name is an absolute path, Path.Combine returns it unchanged, so
                    // it is rejected too unless it lies under the folder.
                    if (!IsInsideFolder(documentFolder, travelAdvisoryDocument.TravelAdvisoryTempFolderName))
                    {
                        return new Dictionary<string, string> { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                    }
                    // Lists only files at the top level of the temp folder; subfolders are not
                    // copied.
                    files = Directory.GetFiles(travelAdvisoryDocument.TravelAdvisoryTempFolderName);
                }
                Helper objHelper = new Helper(_strConnectionString);
                // The per-org "Utility.UploadConfiguration" setting chooses the storage branch,
                // and null is handled like "Local Drive". A value matching none of the handled
                // strings enters neither branch, so nothing is stored yet "1" is still returned.
                string uploadConfiguration = objHelper.GetUserConfigurationValueDirect(travelAdvisoryDocument.OrgId, Convert.ToInt64(0), "Utility.UploadConfiguration", 0);
                try
                {
                    string FilePath = "";
                    string filename = "";
                    if (uploadConfiguration == null || uploadConfiguration == "Local Drive" || uploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (var temparr in files)
                            {
                                var fullName = temparr.ToString();
                                var docName = Path.GetFileName(fullName);
                                // "Local Drive" or no setting stores under the web root's Content
                                // folder, and "Different Drive" stores under DocumentPath. The
                                // same choice is repeated for each file.
                                if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                {
                                    FilePath = _webHostEnvironment.WebRootPath + "/Content/";
                                }
                                else
                                {
                                    FilePath = DocumentPath + "/";
                                }
                                // Builds the target folder one level at a time, creating each
                                // missing level, and appends "/" in both arms so the result does
                                // not depend on whether the level existed. Example: org 5,
                                // advisory 12 gives
                                // {root}/Content/5//TravelAdvisoryDocuments//12/.
                                FilePath += travelAdvisoryDocument.OrgId.ToString();
                                if (!Directory.Exists(FilePath))
                                {
                                    Directory.CreateDirectory(FilePath);
                                    FilePath += "/";
                                }
                                else
                                {
                                    FilePath += "/";
                                }
                                FilePath += "/TravelAdvisoryDocuments/";
                                if (!Directory.Exists(FilePath))
                                {
                                    Directory.CreateDirectory(FilePath);
                                    FilePath += "/";
                                }
                                else
                                {
                                    FilePath += "/";
                                }
                                FilePath += travelAdvisoryDocument.TravelAdvisoryId.ToString();
                                if (!Directory.Exists(FilePath))
                                {
                                    Directory.CreateDirectory(FilePath);
                                    FilePath += "/";
                                }
                                else
                                {
                                    FilePath += "/";
                                }
                                // A file already at the target is left as it is in this mode, but
                                // its database row is still inserted below.
                                if (!(System.IO.File.Exists(FilePath + docName)))
                                {
                                    System.IO.File.Copy(fullName, FilePath + docName);
                                }
                                // Inserts one row per file, with config code 2 for "Different
                                // Drive" and 1 otherwise. DeletePhysicalFile later uses that code
                                // to choose the folder to delete from. The call's return value is
                                // not checked.
                                clConnObj.ExecuteNonQuerySQL("[sTravel].[pAddTravelAdvisoryDocument]",
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                    clConnObj.GetSqlParam("@rTravalAdvisoryId", SqlDbType.Int,  travelAdvisoryDocument.TravelAdvisoryId.ToString()),
                                    clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, uploadConfiguration=="Different Drive"?2:1),
                                    clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, docName),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,travelAdvisoryDocument.CreatedUserId.ToString()),
                                });
                            }
                        }
                        else
                        {
                            // Drops any directory part of the client-supplied name using the
                            // platform's separators. For example, "docs/a.pdf" becomes "a.pdf".
                            filename = Path.GetFileName(formFile.FileName);
                            if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                            {
                                FilePath = _webHostEnvironment.WebRootPath + "/Content/";
                            }
                            else
                            {
                                FilePath = DocumentPath + "/";
                            }
                            FilePath += travelAdvisoryDocument.OrgId.ToString();
                            if (!Directory.Exists(FilePath))
                            {
                                Directory.CreateDirectory(FilePath);
                                FilePath += "/";
                            }
                            else
                            {
                                FilePath += "/";
                            }
                            FilePath += "/TravelAdvisoryDocuments/";
                            if (!Directory.Exists(FilePath))
                            {
                                Directory.CreateDirectory(FilePath);
                                FilePath += "/";
                            }
                            else
                            {
                                FilePath += "/";
                            }
                            FilePath += travelAdvisoryDocument.TravelAdvisoryId.ToString();
                            if (!Directory.Exists(FilePath))
                            {
                                Directory.CreateDirectory(FilePath);
                                FilePath += "/";
                            }
                            else
                            {
                                FilePath += "/";
                            }
                            // FileMode.Create replaces an existing file of the same name, unlike
                            // folder mode, which keeps the existing file.
                            using (var stream = new FileStream(FilePath + filename, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }
                            clConnObj.ExecuteNonQuerySQL("[sTravel].[pAddTravelAdvisoryDocument]",
                            new SqlParameter[]
                            {
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                    clConnObj.GetSqlParam("@rTravalAdvisoryId", SqlDbType.Int,  travelAdvisoryDocument.TravelAdvisoryId.ToString()),
                                    clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, uploadConfiguration=="Different Drive"?2:1),
                                    clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, filename),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,travelAdvisoryDocument.CreatedUserId.ToString()),
                            });
                        }
                    }
                    else if (uploadConfiguration == "Azure")
                    {
                        // Both modes parse the storage account and make sure the fixed container
                        // exists before uploading. Folder mode uploads through
                        // AzureStorageProvider, while single-file mode writes the blob through
                        // this container reference.
                        CloudStorageAccount account = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient client = account.CreateCloudBlobClient();
                        CloudBlobContainer container = client.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        if (formFile == null)
                        {
                            foreach (var temparr in files)
                            {
                                filename = Path.GetFileName(temparr);
                                // The blob name mirrors the disk layout,
                                // Content/{OrgId}/TravelAdvisoryDocuments/{TravelAdvisoryId}/{file}.
                                // DeletePhysicalFile rebuilds exactly this name, so the two must
                                // change together.
                                string path = "Content/" + travelAdvisoryDocument.OrgId.ToString() + "/TravelAdvisoryDocuments/" + travelAdvisoryDocument.TravelAdvisoryId.ToString() + "/" + Path.GetFileName(temparr);
                                using (var stream = System.IO.File.Open(temparr, FileMode.Open))
                                {
                                    // Wraps the opened temp file as an IFormFile spanning the
                                    // whole stream, which is what the provider's UploadFile takes.
                                    // The upload is awaited inside the using block so the stream
                                    // stays open until it finishes.
                                    var cFile = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(temparr));
                                    await AzureStorageProvider.UploadFile(cFile, path);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sTravel].[pAddTravelAdvisoryDocument]",
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                    clConnObj.GetSqlParam("@rTravalAdvisoryId", SqlDbType.Int,  travelAdvisoryDocument.TravelAdvisoryId.ToString()),
                                    clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3),
                                    clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, filename),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,travelAdvisoryDocument.CreatedUserId.ToString()),
                                });
                            }
                        }
                        else
                        {
                            filename = Path.GetFileName(formFile.FileName);
                            // Uses the same blob layout as folder mode, with the upload's bare
                            // file name as the last segment.
                            CloudBlockBlob cblob = container.GetBlockBlobReference("Content/" + travelAdvisoryDocument.OrgId.ToString() + "/TravelAdvisoryDocuments/" + travelAdvisoryDocument.TravelAdvisoryId.ToString() + "/" + Path.GetFileName(formFile.FileName));
                            using (var stream = formFile.OpenReadStream())
                            {
                                await cblob.UploadFromStreamAsync(stream);
                            }
                            clConnObj.ExecuteNonQuerySQL("[sTravel].[pAddTravelAdvisoryDocument]",
                            new SqlParameter[]
                            {
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rTravalAdvisoryId", SqlDbType.Int,  travelAdvisoryDocument.TravelAdvisoryId.ToString()),
                                clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3),
                                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, filename),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,travelAdvisoryDocument.CreatedUserId.ToString()),
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    // On any failure in folder mode, the whole temp folder is deleted recursively.
                    // Files and rows written before the failure stay in place, and the caller gets
                    // "-2".
                    if (formFile == null && Directory.Exists(travelAdvisoryDocument.TravelAdvisoryTempFolderName)) { Directory.Delete(travelAdvisoryDocument.TravelAdvisoryTempFolderName, true); }
                    return new Dictionary<string, string> { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                }

                // After a full success in folder mode the temp folder is removed. Single-file mode
                // has no temp folder to clean up.
                if (formFile == null && Directory.Exists(travelAdvisoryDocument.TravelAdvisoryTempFolderName)) { Directory.Delete(travelAdvisoryDocument.TravelAdvisoryTempFolderName, true); }
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Success" } };
            }
            return new Dictionary<string, string> { { "Id", "-3" }, { "Tempvalue", "Empty Path" } };
        }


        /// <summary>
        /// The body is a flat JSON object read as string pairs. It must contain "TravelAdvisoryId"
        /// and "OrgId"; a missing key makes the dictionary indexer throw, which ends in the error
        /// reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListTravelAdvisoryDocuments()
        {
            try
            {
                DataSet ds;
                string requestbody;
                Dictionary<string, string> requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestbody = await sr.ReadToEndAsync();
                    requestParam = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestbody);
                }
                int TravalAdvisoryId = Convert.ToInt32(requestParam["TravelAdvisoryId"]);
                int OrgId = Convert.ToInt32(requestParam["OrgId"]);
                ds = await _travelAdvisoryDA.ListTravelAdvisoryDocuments(TravalAdvisoryId, OrgId);
                // The whole DataSet is serialized, but only the first table's row count decides
                // between Success and No_Data_Found.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = (ds != null && ds.Tables[0].Rows.Count > 0) ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = (ds != null && ds.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Removes the database row first, and deletes the stored file only when the data layer
        /// reports 1. The storage location is rebuilt from the ConfigId, OrgId, TravelAdvisoryId
        /// and FileName sent in the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteTravelAdvisoryDocument()
        {
            try
            {
                TravelAdvisoryDocument travelAdvisoryDocument;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryDocument = JsonConvert.DeserializeObject<TravelAdvisoryDocument>(requestbody.ToString());
                }
                var tuple = await _travelAdvisoryDA.DeleteTravelAdvisoryDocument(travelAdvisoryDocument.Id, travelAdvisoryDocument.TravelAdvisoryId);
                if (tuple.Item1 == 1)
                {
                    await DeletePhysicalFile(travelAdvisoryDocument);
                }
                // The data layer's code and message are passed through as the status code and
                // message, so no API_Status mapping is applied here.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(tuple.Item1)),
                    StatusCode = tuple.Item1,
                    StatusMessage = tuple.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Deletes only a stored file and never touches the database. It reports Success whether or
        /// not a file was found, and fails only when an exception is thrown.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteTravelAdvisoryTempFile()
        {
            try
            {
                TravelAdvisoryDocument travelAdvisoryDocument;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryDocument = JsonConvert.DeserializeObject<TravelAdvisoryDocument>(requestbody.ToString());
                }

                await DeletePhysicalFile(travelAdvisoryDocument);
                return new CommonDataOut
                {
                    Data = null,
                    StatusCode = (int)API_Status.Success,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Chooses where the file lives from ConfigId: 3 means an Azure blob, 1 or 2 mean the
        /// permanent folder on disk, and anything else means the org's temp upload area. A file
        /// that does not exist is skipped without error.
        /// </summary>
        private async Task DeletePhysicalFile(TravelAdvisoryDocument travelAdvisoryDocument)
        {
            if (travelAdvisoryDocument.ConfigId == 3)
            {
                CloudStorageAccount account = CloudStorageAccount.Parse(StorageConnection);
                string filename = Path.GetFileName(travelAdvisoryDocument.FileName);
                CloudBlobClient client = account.CreateCloudBlobClient();
                CloudBlobContainer container = client.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                string orgId = travelAdvisoryDocument.OrgId.ToString();
                // Rebuilds the same blob name UploadFile used, from the org, the advisory id and
                // the bare file name.
                string path = "Content/" + orgId + "/TravelAdvisoryDocuments/" + travelAdvisoryDocument.TravelAdvisoryId.ToString() + "/" + filename;
                AzureStorageProvider.DeleteFile(path);
            }
            else if (travelAdvisoryDocument.ConfigId == 1 || travelAdvisoryDocument.ConfigId == 2)
            {
                await Task.Run(() =>
                {
                    // Starts from the web-root location. For code 2 it switches to the
                    // DocumentPath folder only when the file actually exists there; otherwise the
                    // web-root location is tried.
                    string baseFolder = Path.Combine(_webHostEnvironment.WebRootPath, "Content", travelAdvisoryDocument.OrgId.ToString(), "TravelAdvisoryDocuments", travelAdvisoryDocument.TravelAdvisoryId.ToString());
                    if (travelAdvisoryDocument.ConfigId == 2 && !string.IsNullOrEmpty(DocumentPath))
                    {
                        string driveFolder = Path.Combine(DocumentPath, travelAdvisoryDocument.OrgId.ToString(), "TravelAdvisoryDocuments", travelAdvisoryDocument.TravelAdvisoryId.ToString());
                        if (System.IO.File.Exists(Path.Combine(driveFolder, travelAdvisoryDocument.FileName)))
                        {
                            baseFolder = driveFolder;
                        }
                    }
                    string FilePath = Path.Combine(baseFolder, travelAdvisoryDocument.FileName);
                    // The containment check stops a FileName such as "../other.pdf" from reaching
                    // outside the advisory's folder. A path that fails the check, or a file that
                    // is missing, is simply left alone.
                    if (IsInsideFolder(baseFolder, FilePath) && System.IO.File.Exists(FilePath))
                    {
                        System.IO.File.Delete(FilePath);
                    }
                });
            }
            else
            {
                await Task.Run(() =>
                {
                    string baseFolder = Path.Combine(_webHostEnvironment.WebRootPath, "Content", travelAdvisoryDocument.OrgId.ToString(), "TravelAdvisoryDocuments");
                    // Joins the temp folder name and file name under the org's document root. The
                    // check below tests against that root rather than the temp folder, so any file
                    // inside Content/{OrgId}/TravelAdvisoryDocuments qualifies.
                    string FilePath = Path.Combine(baseFolder, travelAdvisoryDocument.TravelAdvisoryTempFolderName, travelAdvisoryDocument.FileName);
                    if (IsInsideFolder(baseFolder, FilePath) && System.IO.File.Exists(FilePath))
                    {
                        System.IO.File.Delete(FilePath);
                    }
                });
            }
        }

        /// <summary>
        /// Normalizes both paths and tests whether the path starts with the base plus one trailing
        /// separator. Example with base /w/C/5/T: /w/C/5/T/abc gives true, /w/C/5/TX/abc gives
        /// false because of the added separator, and /w/C/5/T/../6 becomes /w/C/5/6 and gives
        /// false. The base itself gives false, and the ordinal comparison is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }
        #endregion

        #region TravelAdvisoryVaccine

        /// <summary>
        /// Saves a batch of vaccine entries from a JSON array in one data-layer call. A positive
        /// return means success, and 0 or less is reported as No_Data_Found.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateTravelAdvisoryVaccines()
        {
            try
            {
                int id = 0;
                List<TravelAdvisoryVaccine> travelAdvisoryVaccines = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryVaccines = JsonConvert.DeserializeObject<List<TravelAdvisoryVaccine>>(requestbody.ToString());
                }
                id = await _travelAdvisoryDA.AddOrUpdateTravelAdvisoryVaccines(travelAdvisoryVaccines);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = id > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = id > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same flow as the vaccine save, applied to an array of medication entries.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateTravelAdvisoryMedications()
        {
            try
            {
                int id = 0;
                List<TravelAdvisoryMedication> travelAdvisoryMedications = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryMedications = JsonConvert.DeserializeObject<List<TravelAdvisoryMedication>>(requestbody.ToString());
                }
                id = await _travelAdvisoryDA.AddOrUpdateTravelAdvisoryMedications(travelAdvisoryMedications);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = id > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = id > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes a vaccine entry described by the body, passing a fixed 0 as the data layer's
        /// second argument. A positive return means the entry was removed.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteTravelAdvisoryVaccine()
        {
            try
            {
                int id = 0;
                TravelAdvisoryCommonDelete travelAdvisoryCommonDelete = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryCommonDelete = JsonConvert.DeserializeObject<TravelAdvisoryCommonDelete>(requestbody.ToString());
                }
                id = await _travelAdvisoryDA.DeleteTravelAdvisoryVaccine(travelAdvisoryCommonDelete, 0);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = id > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = id > 0 ? "Record deleted successfully." : "Couldn't delete record."
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same flow as the vaccine delete, including the fixed 0 argument, for a medication entry.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteTravelAdvisoryMedication()
        {
            try
            {
                int id = 0;
                TravelAdvisoryCommonDelete travelAdvisoryCommonDelete = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryCommonDelete = JsonConvert.DeserializeObject<TravelAdvisoryCommonDelete>(requestbody.ToString());
                }
                id = await _travelAdvisoryDA.DeleteTravelAdvisoryMedication(travelAdvisoryCommonDelete, 0);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = id > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = id > 0 ? "Record deleted successfully." : "Couldn't delete record."
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Lists vaccines for the advisory identified by the search object. An empty list is sent
        /// encrypted with No_Data_Found.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListTravelAdvisoryVaccine()
        {
            try
            {
                List<TravelAdvisoryVaccine> travelAdvisoryVaccines;
                TravelAdvisoryCommonSearch travelAdvisoryCommonSearch = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryCommonSearch = JsonConvert.DeserializeObject<TravelAdvisoryCommonSearch>(requestbody.ToString());
                }
                travelAdvisoryVaccines = await _travelAdvisoryDA.ListTravelAdvisoryVaccine(travelAdvisoryCommonSearch);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(travelAdvisoryVaccines)),
                    StatusCode = travelAdvisoryVaccines.Count > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = travelAdvisoryVaccines.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same flow as the vaccine list, returning medications instead.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListTravelAdvisoryMedication()
        {
            try
            {
                List<TravelAdvisoryMedication> travelAdvisoryMedications;
                TravelAdvisoryCommonSearch travelAdvisoryCommonSearch = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryCommonSearch = JsonConvert.DeserializeObject<TravelAdvisoryCommonSearch>(requestbody.ToString());
                }
                travelAdvisoryMedications = await _travelAdvisoryDA.ListTravelAdvisoryMedication(travelAdvisoryCommonSearch);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(travelAdvisoryMedications)),
                    StatusCode = travelAdvisoryMedications.Count > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = travelAdvisoryMedications.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }
        #endregion

        #region TCountry and TLocation
        /// <summary>
        /// Returns country choices as display/value pairs filtered by the view search from the
        /// body. The local variable's name does not reflect its content; it holds the country list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListTravelAdvisoryCountry()
        {
            try
            {
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> travelAdvisoryMedications;// Rendering.SelectListItem class
                TravelAdvisoryViewSearch travelAdvisoryViewSearch = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryViewSearch = JsonConvert.DeserializeObject<TravelAdvisoryViewSearch>(requestbody.ToString());
                }
                travelAdvisoryMedications = await _travelAdvisoryDA.ListTravelAdvisoryCountry(travelAdvisoryViewSearch);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(travelAdvisoryMedications)),
                    StatusCode = travelAdvisoryMedications.Count > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = travelAdvisoryMedications.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same flow as the country list, returning location choices as display/value pairs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListTravelAdvisoryLocation()
        {
            try
            {
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> travelAdvisoryLocations;// Rendering.SelectListItem class
                TravelAdvisoryViewSearch travelAdvisoryViewSearch = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestbody = await sr.ReadToEndAsync();
                    travelAdvisoryViewSearch = JsonConvert.DeserializeObject<TravelAdvisoryViewSearch>(requestbody.ToString());
                }
                travelAdvisoryLocations = await _travelAdvisoryDA.ListTravelAdvisoryLocation(travelAdvisoryViewSearch);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(travelAdvisoryLocations)),
                    StatusCode = travelAdvisoryLocations.Count > 0 ? (int)API_Status.Success : (int)API_Status.No_Data_Found,
                    StatusMessage = travelAdvisoryLocations.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)API_Status.Request_Unknown_Error, StatusMessage = "Please try again" };
        }
        #endregion
    }
}
