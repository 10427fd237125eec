/*
 * Serves sick-leave request screens over a versioned, JWT-protected POST API. Each action reads a
 * JSON body (or a multipart form for uploads), calls the SickLeaveRequestDB data layer, and wraps
 * the result in a CommonDataOut whose Data is JSON encrypted by Common.EncryptAPIData_unicode. The
 * constructor fixes the caller's organization once per request, from the session profile when one
 * exists or from the OrgId header otherwise; DeletePhysicalFile and GetSickLeaveRequestDocuments
 * depend on that choice. Documents reach storage through UploadDocumentFile, which either moves
 * files staged in a temp folder under the web root or stores one posted file, then records each
 * file through a stored procedure with a configuration type that DeletePhysicalFile later reads to
 * find the file again. Every action catches its own exceptions, logs them through Serilog and
 * returns status 0 with a generic message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached by POST at a route such as
    /// api/v1.0/ManageSickLeaveRequest/SickLeaveRequestGet, and each one requires a valid JWT
    /// bearer token.
    /// </summary>
    [ApiController]
    [DecryptAPIRequest(2, 4, 5)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    public class ManageSickLeaveRequestController : ControllerBase
    {
        /// <summary>
        /// Connection options handed on to every data-access, helper, upload and alert object this
        /// controller constructs.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment env;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Azure storage connection string read from appSettings:StorageConnection and parsed with
        /// CloudStorageAccount.Parse whenever a document goes to or is removed from blob storage.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Root folder used when the upload configuration is "Different Drive", and again when
        /// deleting documents stored with configuration type 2.
        /// </summary>
        public readonly string DocumentPath;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Organization of the current caller. DeletePhysicalFile overwrites a document's OrgId
        /// with this value, and API callers read their upload configuration by it.
        /// </summary>
        public int cOrgId { get; set; }
        /// <summary>
        /// True when there is no session profile; GetSickLeaveRequestDocuments uses it to choose
        /// how the upload configuration is read.
        /// </summary>
        public bool IsSendByAPI { get; set; }
        public ManageSickLeaveRequestController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _strConnectionString = strConnectionString;
            this.env = webHostEnvironment;
            _context = context;
            _Configuration = Configuration;
            StorageConnection = _Configuration["appSettings:StorageConnection"];
            DocumentPath = _Configuration["appSettings:DocumentPath"];
            // Callers with a session profile take the organization from it. All others must send a
            // numeric OrgId header, because Convert.ToInt32 of a missing header (an empty string)
            // throws FormatException and the controller cannot be built.
            if (SecuritySession.UserProfile != null)
            {
                IsSendByAPI = false;
                cOrgId = SecuritySession.UserProfile.OrgId;
            }
            else
            {
                IsSendByAPI = true;
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
            }
        }
        /// <summary>
        /// Each read of this property constructs a fresh SickLeaveRequestDB from the stored
        /// connection options and configuration, so actions never share a data-layer instance.
        /// </summary>
        public SickLeaveRequestDB sickLeaveRequestDB { get { return new SickLeaveRequestDB(_strConnectionString, _Configuration); } }
        /// <summary>
        /// A new clConn per access; UploadDocumentFile reads it once per stored document row.
        /// </summary>
        private clConn clConnObj { get { return new clConn(_strConnectionString); } }
        /// <summary>
        /// A new upload controller per access that shares this request's HttpContext accessor,
        /// which is how UploadFiles can read the StatusCode and TempFolder values it leaves in
        /// session.
        /// </summary>
        public CommonDocumentUploadController _CommonUploadObj
        {
            get { return new CommonDocumentUploadController(this.env, _strConnectionString, _context, _Configuration); }
        }

        /// <summary>
        /// A new Helper per access, used here to read an organization's upload configuration
        /// directly by id.
        /// </summary>
        private Helper helperObj { get { return new Helper(_strConnectionString); } }
        /// <summary>
        /// The body must be a JSON object whose values are all integers, such as
        /// {"StoreLocationId":3,"OrgId":5}. A missing key or a non-integer value throws, and the
        /// catch below turns that into status 0. A null result gives Data null and status 0; any
        /// other result gives status 1 with encrypted JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDoctorDropDown()
        {
            try
            {
                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(data.ToString());
                // The deserialized dictionary uses the default case-sensitive comparer, so the
                // keys must be spelled exactly StoreLocationId and OrgId.
                int StoreLocationId = Convert.ToInt32(parsedData["StoreLocationId"]);
                int OrgId = Convert.ToInt32(parsedData["OrgId"]);
                var queryResult = await sickLeaveRequestDB.BindDoctorDropDownList(StoreLocationId, OrgId);
                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Takes the same input as the doctor list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadValidationRequestTypeDropDown()
        {
            try
            {
                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(data.ToString());
                int StoreLocationId = Convert.ToInt32(parsedData["StoreLocationId"]);
                int OrgId = Convert.ToInt32(parsedData["OrgId"]);
                var queryResult = await sickLeaveRequestDB.BindValidationRequestTypeMaster(StoreLocationId, OrgId);
                // Unlike the other lookups, Data is always filled: a null result is serialized as
                // the text null and encrypted, while StatusCode is still 0.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)), StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// The gender list takes no input values, but the body is still parsed as an integer
        /// dictionary before the query runs, so a malformed body makes the call return status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadGenderDropDown()
        {
            try
            {
                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(data.ToString());
                var queryResult = await sickLeaveRequestDB.BindGenderDropDownList();
                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Takes no body; it returns the status list from the data layer with the usual
        /// null-means-status-0 convention.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSickLeaveStatusDropDown()
        {
            try
            {
                var queryResult = await sickLeaveRequestDB.LoadSickLeaveStatusDropDown();
                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Takes no body; it returns the department list under the same convention as the other
        /// lookups.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsDepartmentMaster()
        {
            try
            {
                var queryResult = await sickLeaveRequestDB.LoadDropDownsDepartmentMaster();
                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// The body binds to SickLeaveRequest through Newtonsoft's defaults: property names match
        /// case-insensitively and unknown properties are ignored. The bound object is passed
        /// straight to the data layer as the search filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestGet()
        {
            try
            {

                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequest>(data.ToString());

                var queryResult = await sickLeaveRequestDB.SickLeaveRequestGet(parsedData);



                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Same contract as SickLeaveRequestGet, but the filter goes to the data layer's
        /// update-screen query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestUpdateGet()
        {
            try
            {

                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequest>(data.ToString());



                var queryResult = await sickLeaveRequestDB.SickLeaveRequestUpdateGet(parsedData);



                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }


        /// <summary>
        /// The body's SickLeaveRequest carries whatever the data layer needs to fetch one request;
        /// the response follows the null-means-status-0 convention.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestGetbyId()
        {
            try
            {
                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequest>(data.ToString());
                var queryResult = await sickLeaveRequestDB.SickLeaveRequestGetbyId(parsedData);
                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// The data layer's result is encrypted and returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestDelete()
        {
            try
            {
                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequest>(data.ToString());
                var queryResult = await sickLeaveRequestDB.SickLeaveRequestDelete(parsedData);
                // StatusCode is 1 whenever the data layer returns without throwing, so callers
                // must read the decrypted result to learn whether a row was actually deleted.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Removes only the stored file and makes no database call. Because DeletePhysicalFile
        /// replaces OrgId with cOrgId, the body's OrgId has no effect; the body's
        /// ConfigurationTypeId decides where the file is looked for.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveTempFileDelete()
        {
            try
            {
                SickLeaveRequestDocument sickLeaveRequestdocument;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    sickLeaveRequestdocument = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequestDocument>(data.ToString());
                }
                await DeletePhysicalFile(sickLeaveRequestdocument);
                return new CommonDataOut { Data = null, StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestDocumentDelete()
        {
            try
            {
                SickLeaveRequestDocument sickLeaveRequestdocument;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    sickLeaveRequestdocument = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequestDocument>(data.ToString());
                }
                // The database row is removed first. The file is deleted only when the first cell
                // of the first returned table reads "1", so a rejected database delete leaves the
                // file in place. An empty result table throws, and the action then returns status
                // 0.
                var ds = await sickLeaveRequestDB.SickLeaveRequestDocumentDelete(sickLeaveRequestdocument);
                if (ds.Tables[0].Rows[0][0].ToString() == "1")
                {
                    await DeletePhysicalFile(sickLeaveRequestdocument);
                }
                // Status is 1 whether or not the database reported "1"; the encrypted DataSet
                // carries the real outcome.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Saves a request. When the request is new, it also moves the files the client staged
        /// before saving into permanent storage.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestAddUpdate()
        {
            try
            {
                SickLeaveRequest sickLeaveRequest;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    sickLeaveRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequest>(data.ToString());
                }

                var ds = await sickLeaveRequestDB.SickLeaveRequestAddUpdate(sickLeaveRequest);
                // An Id of 0 marks a new request, and a positive Result in the first row is taken
                // as its new id. For example, Id 0 with Result 42 sets Id to 42, and the files in
                // TempFolderName are moved under SickLeaveDocuments/42. Updates (non-zero Id) do
                // not touch files here.
                if (sickLeaveRequest.Id == 0 && Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]) > 0)
                {
                    sickLeaveRequest.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);
                    var uploadResult = await UploadDocumentFile(sickLeaveRequest, null);
                    // Only "-2" counts as failure; the request row stays saved in that case. A
                    // "-3" (no TempFolderName, so nothing staged) falls through to the normal
                    // success response.
                    if (uploadResult["Id"] == "-2")
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = uploadResult["Tempvalue"] };
                    }
                }


                return new CommonDataOut { Data = ds != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)) : null, StatusCode = ds != null ? 1 : 0, StatusMessage = ds != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> ChangeSickLeaveRequestStatus()
        {
            try
            {
                SickLeaveRequest sickLeaveRequest;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    sickLeaveRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequest>(data.ToString());
                }
                // A positive code from the data layer means success. Zero or a negative value
                // yields Data null and status 0.
                var StatusCode = await sickLeaveRequestDB.ChangeStatusSickLeaveRequest(sickLeaveRequest);
                // When ActionId is 572, two alerts with ids 81 and 86 are sent for the request,
                // its employee and its organization. This happens after the status call returns
                // and whatever code it returned.
                if (sickLeaveRequest.ActionId == 572)
                {
                    var Data = new SMSPredefine();
                    Data.SickleaveRequestId = sickLeaveRequest.Id;
                    Data.ScriptType = "StoredProcedure";
                    Data.UserId = sickLeaveRequest.EmployeeId;
                    Data.OrgId = sickLeaveRequest.OrgId;
                    // A new AlertNotification is built for each matching call. Both alerts share
                    // the same SMSPredefine payload, which names a stored-procedure script type.
                    var AlertNotificationObj = new AlertNotification(_strConnectionString, _Configuration, appSettingsProperties);
                    await AlertNotificationObj.SendAlert(81, Data, sickLeaveRequest.OrgId, sickLeaveRequest.EmployeeId);
                    await AlertNotificationObj.SendAlert(86, Data, sickLeaveRequest.OrgId, sickLeaveRequest.EmployeeId);
                }
                return new CommonDataOut { Data = StatusCode > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(StatusCode)) : null, StatusCode = StatusCode > 0 ? 1 : 0, StatusMessage = StatusCode > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }



        /// <summary>
        /// Works in two modes. With a positive sickleaveReqId form field, the first posted file
        /// goes straight into the request's permanent storage. Otherwise the files are staged
        /// through CommonDocumentUploadController, and the staged names are returned so the client
        /// can send them with a later save.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFiles()
        {
            try
            {
                String TempFolder = "";
                int q = 0;
                short OrgId = 0;
                int sickLeaveReqId = 0;
                long createUserId = 0;
                List<IFormFile> files = new List<IFormFile>();
                // Form fields are read only when at least one file is posted. With no files, every
                // value keeps its default, sickLeaveReqId stays 0, and the staging path runs with
                // an empty list.
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        IFormFile formFile = Request.Form.Files[i];
                        files.Add(formFile);
                    }
                    if (Request.Form.Count > 0)
                    {
                        TempFolder = Convert.ToString(Request.Form["tempFolder"]);
                        q = Convert.ToInt32(Request.Form["q"]);
                        OrgId = Convert.ToInt16(Request.Form["orgId"]);
                        sickLeaveReqId = Convert.ToInt32(Request.Form["sickleaveReqId"]);
                        createUserId = Convert.ToInt64(Request.Form["createUserId"]);
                        // Copies the form's orgId into this request's OrgId header so later
                        // readers of that header see the form value; cOrgId was already fixed by
                        // the constructor and is not changed.
                        _context.HttpContext.Request.Headers["OrgId"] = Request.Form["orgId"];
                    }
                }
                // sickLeaveReqId can only be positive when files were posted, so files[0] exists.
                // Only that first file is stored, and any Id other than "1" from
                // UploadDocumentFile is reported as failure with its message.
                if (sickLeaveReqId > 0)
                {
                    var sickLeaveRequestobj = new SickLeaveRequest();
                    sickLeaveRequestobj.OrgId = OrgId;
                    sickLeaveRequestobj.Id = sickLeaveReqId;
                    sickLeaveRequestobj.UserId = createUserId;
                    var uploadResult = await UploadDocumentFile(sickLeaveRequestobj, files[0]);
                    if (uploadResult["Id"] != "1")
                    {
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(false)), StatusCode = 0, StatusMessage = uploadResult["Tempvalue"] };
                    }
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(true)), StatusCode = 1, StatusMessage = "Success" };
                }
                // The staging call reports back through session. StatusCode is set only on
                // failure, so its absence reads as "200". TempFolder holds "path,folderName" for
                // the folder where the files were written.
                await _CommonUploadObj.UploadDocument(0, q, TempFolder, "", "", "", "", false, "", files, 0, 0);
                string status = _context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : _context.HttpContext.Session.GetInt32("StatusCode").ToString();
                // The StatusCode key is removed after reading so a later upload in the same
                // session does not pick up a stale failure.
                if (_context.HttpContext.Session.GetInt32("StatusCode") != null)
                {
                    if (_context.HttpContext.Session.GetInt32("StatusCode") != null)
                    {
                        _context.HttpContext.Session.Remove("StatusCode");
                    }
                }
                if (status != "200")
                {
                    // A failure status is returned both as Data and as StatusCode; for example, a
                    // session value of 415 gives StatusCode 415. Data is not encrypted on this
                    // path.
                    return new CommonDataOut { Data = status, StatusCode = Convert.ToInt32(status), StatusMessage = "Something went wrong" };
                }
                // The session value must split into at least two non-empty parts: [0] is the
                // directory listed below, and [1] is returned with each document as FolderName. A
                // missing TempFolder key throws and ends in status 0.
                string[] tempFolderandName = _context.HttpContext.Session.GetString("TempFolder").Split(',', StringSplitOptions.RemoveEmptyEntries);
                string[] files1 = System.IO.Directory.GetFiles(tempFolderandName[0]);
                List<SickLeaveRequestDocument> data = new List<SickLeaveRequestDocument>();
                foreach (var name in files1)
                {
                    // The file name is the text after the last '/', so ".../tmp/abc/report.pdf"
                    // becomes "report.pdf". The folder name sent back lets DeletePhysicalFile find
                    // the staged file under the web-root SickLeaveDocuments folder.
                    var filenames = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
                    data.Add(new SickLeaveRequestDocument { FileName = filenames[filenames.Length - 1], OrgId = OrgId, FolderName = tempFolderandName[1] });
                }

                // The session key is cleared once the files are listed. An empty folder gives
                // status -102 with an encrypted empty list.
                _context.HttpContext.Session.Remove("TempFolder");
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)), StatusCode = data.Count > 0 ? 1 : -102, StatusMessage = data.Count > 0 ? "Success" : "Error in uploading document" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other actions, the failure response still carries Data, namely the
                // encrypted text null.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(null)), StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// API callers read their organization's upload configuration directly by cOrgId, while
        /// session callers read it through ConfigurationHelper. The data layer receives that value
        /// with the request id and organization.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSickLeaveRequestDocuments()
        {
            try
            {
                var UploadConfiguration = "";
                if (IsSendByAPI)
                {
                    UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration");
                }
                else
                {
                    UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                }
                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                // The body is read as a string dictionary with the exact keys SickLeaveReqId and
                // OrgId; each value must convert to an integer.
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                int sickLeaveId = Convert.ToInt32(parsedData["SickLeaveReqId"]);
                int OrgId = Convert.ToInt32(parsedData["OrgId"]);
                var ds = await sickLeaveRequestDB.GetSickLeaveDocuments(sickLeaveId, OrgId, UploadConfiguration);
                // Status is 1 only when the first table has rows. An empty list still sends the
                // encrypted DataSet, but with status 0.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)), StatusCode = ds != null && ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds != null && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetSickLeaveRequestLogs()
        {
            try
            {
                string data = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                // The body binds to SickLeaveRequestLog and serves as the log query filter; the
                // response follows the usual null-means-status-0 convention.
                var parsedData = Newtonsoft.Json.JsonConvert.DeserializeObject<SickLeaveRequestLog>(data.ToString());
                var queryResult = await sickLeaveRequestDB.GetSickLeaveLogs(parsedData);
                return new CommonDataOut { Data = queryResult != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(queryResult)) : null, StatusCode = queryResult != null ? 1 : 0, StatusMessage = queryResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Stores documents for a saved request and records each one through
        /// sSupport.pSickLeaveDocumentAddUpdate. It returns a dictionary with Id and Tempvalue: "1"
        /// for success, "-2" when storing failed, and "-3" when there was neither a file nor a temp
        /// folder name. With formFile null, it moves every file from the staged folder named by
        /// TempFolderName; otherwise it stores formFile alone.
        /// </summary>
        private async Task<Dictionary<string, string>> UploadDocumentFile(SickLeaveRequest sickleaveRequest, IFormFile formFile)
        {
            if (formFile != null)
            {
                // On a direct upload, the file name fills TempFolderName so the emptiness test
                // below passes; from then on that field holds only the file name.
                sickleaveRequest.TempFolderName = formFile.FileName;
            }
            if (!string.IsNullOrWhiteSpace(sickleaveRequest.TempFolderName))
            {
                var getdata1 = new string[0];
                // The organization's SickLeaveDocuments folder under the web root. It holds the
                // staged folders, serves as the final parent for "Local Drive" storage, and bounds
                // every cleanup delete.
                var sickLeaveDocumentsRoot = System.IO.Path.Combine(this.env.WebRootPath, "Content", sickleaveRequest.OrgId.ToString(), "SickLeaveDocuments");
                if (formFile == null)
                {
                    // The staged folder is resolved under the documents root. For example, "tmp1"
                    // for organization 5 becomes {WebRoot}/Content/5/SickLeaveDocuments/tmp1. A
                    // name leading outside the root throws here, before the try, so no cleanup
                    // runs and the calling action's catch handles it; a missing folder likewise
                    // throws from GetFiles.
                    sickleaveRequest.TempFolderName = System.IO.Path.Combine(sickLeaveDocumentsRoot, sickleaveRequest.TempFolderName);
                    if (!IsPathInsideFolder(sickLeaveDocumentsRoot, sickleaveRequest.TempFolderName))
                    {
                        throw new ArgumentException("Invalid folder name.");
                    }
                    getdata1 = System.IO.Directory.GetFiles(sickleaveRequest.TempFolderName);
                }
                Helper _helper = new Helper(_strConnectionString);
                // The configuration is read by the request's OrgId rather than from session, so it
                // works for API callers too. The value chooses disk, Azure, or, for any other
                // text, no storage at all.
                var UploadConfiguration = System.IO.Path.Combine(_helper.GetUserConfigurationValueDirect(sickleaveRequest.OrgId, 0, "Utility.UploadConfiguration"));

                try
                {
                    string baseEndPoint = "";
                    string relativePath = "";
                    // A configuration value outside these three stores nothing, yet still deletes
                    // the staged folder and returns success "1".
                    if (UploadConfiguration == null || UploadConfiguration == "Local Drive" || UploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (String MultiFiles in getdata1)
                            {
                                string OriginalFileName = MultiFiles.ToString();
                                string FileName = System.IO.Path.GetFileName(OriginalFileName);
                                // "Local Drive" builds under the web root's Content folder;
                                // "Different Drive" builds under DocumentPath.
                                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                                {
                                    baseEndPoint = this.env.WebRootPath + "/Content/";
                                }
                                else
                                {
                                    baseEndPoint = DocumentPath + "/";
                                }
                                // The path is built one level at a time, creating each folder that
                                // is missing. For web root /w, organization 5 and request 42, the
                                // text ends as /w/Content/5//SickLeaveDocuments//42/, which names
                                // the folder Content/5/SickLeaveDocuments/42.
                                baseEndPoint += sickleaveRequest.OrgId.ToString();
                                if (!System.IO.Directory.Exists(baseEndPoint))
                                {
                                    System.IO.Directory.CreateDirectory(baseEndPoint);
                                    baseEndPoint += "/";
                                }
                                else
                                {
                                    baseEndPoint += "/";
                                }
                                baseEndPoint += "/SickLeaveDocuments/";
                                if (!System.IO.Directory.Exists(baseEndPoint))
                                {
                                    System.IO.Directory.CreateDirectory(baseEndPoint);
                                    baseEndPoint += "/";
                                }
                                else
                                {
                                    baseEndPoint += "/";
                                }
                                baseEndPoint += sickleaveRequest.Id.ToString();
                                if (!System.IO.Directory.Exists(baseEndPoint))
                                {
                                    System.IO.Directory.CreateDirectory(baseEndPoint);
                                    baseEndPoint += "/";
                                }
                                else
                                {
                                    baseEndPoint += "/";
                                }


                                // An existing file with the same name is kept, not overwritten,
                                // but a document row is still added for it.
                                if (!System.IO.File.Exists(baseEndPoint + FileName))
                                {
                                    System.IO.File.Copy(OriginalFileName, baseEndPoint + FileName);
                                }
                                // The configuration type is 1 only when the setting is exactly
                                // "Local Drive", and 2 otherwise. DeletePhysicalFile uses 1 to
                                // look under the web root and 2 to look under DocumentPath.
                                clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                             clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                             clConnObj.GetSqlParam("@rSickLeaveReqId", System.Data.SqlDbType.Int, sickleaveRequest.Id),
                                             clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, FileName),
                                             clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, (UploadConfiguration == "Local Drive") ? 1 : 2),
                                              clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                             clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, sickleaveRequest.UserId.ToString())
                                             );
                            }
                        }
                        else
                        {
                            // GetFileName drops any directory part in the client's file name, so
                            // "../../x.pdf" is stored as "x.pdf".
                            string FileName = System.IO.Path.GetFileName(formFile.FileName);
                            if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                            {
                                baseEndPoint = this.env.WebRootPath + "/Content/";
                            }
                            else
                            {
                                baseEndPoint = DocumentPath + "/";
                            }
                            baseEndPoint += sickleaveRequest.OrgId.ToString();
                            if (!System.IO.Directory.Exists(baseEndPoint))
                            {
                                System.IO.Directory.CreateDirectory(baseEndPoint);
                                baseEndPoint += "/";
                            }
                            else
                            {
                                baseEndPoint += "/";
                            }
                            baseEndPoint += "/SickLeaveDocuments/";
                            if (!System.IO.Directory.Exists(baseEndPoint))
                            {
                                System.IO.Directory.CreateDirectory(baseEndPoint);
                                baseEndPoint += "/";
                            }
                            else
                            {
                                baseEndPoint += "/";
                            }
                            baseEndPoint += sickleaveRequest.Id.ToString();
                            if (!System.IO.Directory.Exists(baseEndPoint))
                            {
                                System.IO.Directory.CreateDirectory(baseEndPoint);
                                baseEndPoint += "/";
                            }
                            else
                            {
                                baseEndPoint += "/";
                            }
                            // FileMode.Create overwrites a file of the same name, unlike the
                            // staged-copy branch above, which keeps the existing file.
                            using (var stream = new FileStream(baseEndPoint + FileName, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }
                            clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rSickLeaveReqId", System.Data.SqlDbType.Int, sickleaveRequest.Id),
                                clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, FileName),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, (UploadConfiguration == "Local Drive") ? 1 : 2),
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, sickleaveRequest.UserId.ToString())
                                );
                        }
                    }
                    else if (UploadConfiguration == "Azure")
                    {
                        // Blob storage uses one fixed container, created on first use if it does
                        // not exist, and rows are recorded with configuration type 3.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        // Create the blob client.
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        // Retrieve reference to a previously created container.
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        if (formFile == null)
                        {
                            foreach (String MultiFiles in getdata1)
                            {
                                var OriginalFileName = MultiFiles.ToString();
                                var FileName = System.IO.Path.GetFileName(OriginalFileName);

                                // The blob name follows
                                // Content/{OrgId}/SickLeaveDocuments/{Id}/{file}, the same pattern
                                // DeletePhysicalFile rebuilds for type 3.
                                relativePath = "Content/" + sickleaveRequest.OrgId.ToString() + "/SickLeaveDocuments/" + sickleaveRequest.Id.ToString() + "/" + System.IO.Path.GetFileName(OriginalFileName);
                                // Each staged file is wrapped as a FormFile so
                                // AzureStorageProvider.UploadFile can take it, and its stream is
                                // closed once the upload completes.
                                using (var stream = System.IO.File.Open(OriginalFileName, FileMode.Open))
                                {
                                    var file1 = new FormFile(stream, 0, stream.Length, null, System.IO.Path.GetFileName(OriginalFileName));
                                    await AzureStorageProvider.UploadFile(file1, relativePath);
                                }
                                clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", System.Data.SqlDbType.Int, sickleaveRequest.Id),
                                            clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, FileName),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, 3),
                                             clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, sickleaveRequest.UserId.ToString())
                                            );
                            }
                        }
                        else
                        {
                            String FileName = System.IO.Path.GetFileName(formFile.FileName);
                            relativePath = "Content/" + sickleaveRequest.OrgId.ToString() + "/SickLeaveDocuments/" + sickleaveRequest.Id.ToString() + "/" + System.IO.Path.GetFileName(formFile.FileName);
                            // A direct upload writes through this container's block blob, under
                            // the same relative name as the staged path.
                            CloudBlockBlob blockBlob = container.GetBlockBlobReference(relativePath);
                            using (var data = formFile.OpenReadStream())
                            {
                                await blockBlob.UploadFromStreamAsync(data);
                            }
                            clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rSickLeaveReqId", System.Data.SqlDbType.Int, sickleaveRequest.Id),
                                clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, FileName),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, 3),
                                 clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, sickleaveRequest.UserId.ToString())
                                );

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any storing failure logs the error, deletes the staged folder if it lies
                    // inside the documents root, and returns "-2". Files and rows written before
                    // the failure remain, and the staged files are gone, so they must be uploaded
                    // again.
                    Log.Error(ex, ex.Message);
                    if (IsPathInsideFolder(sickLeaveDocumentsRoot, sickleaveRequest.TempFolderName) && System.IO.Directory.Exists(sickleaveRequest.TempFolderName))
                    {
                        System.IO.Directory.Delete(sickleaveRequest.TempFolderName, true);
                    }
                    var errordata = new Dictionary<string, string>();
                    errordata.Add("Id", "-2");
                    errordata.Add("Tempvalue", "Error in Uploading file");
                    return errordata;
                }
                // A successful move removes the staged folder. On a direct upload, TempFolderName
                // is a bare file name, which GetFullPath resolves against the process working
                // directory before the containment test.
                if (IsPathInsideFolder(sickLeaveDocumentsRoot, sickleaveRequest.TempFolderName) && System.IO.Directory.Exists(sickleaveRequest.TempFolderName))
                {
                    System.IO.Directory.Delete(sickleaveRequest.TempFolderName, true);
                }
                var successData = new Dictionary<string, string>();
                successData.Add("Id", "1");
                successData.Add("Tempvalue", "Success");
                return successData;
            }
            // Reached when there is no posted file and TempFolderName is empty or whitespace.
            // SickLeaveRequestAddUpdate treats this as nothing to upload.
            var data1 = new Dictionary<string, string>();
            data1.Add("Id", "-3");
            data1.Add("Tempvalue", "Empty Path");
            return data1;
        }

        /// <summary>
        /// Returns true only when path, after full resolution, lies strictly below baseFolder. For
        /// example, .../SickLeaveDocuments/tmp1/../../x resolves outside .../SickLeaveDocuments and
        /// gives false.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            // The base is given exactly one trailing separator, so "/a/b" does not count as
            // containing "/a/bc/file".
            var fullBase = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            var fullPath = System.IO.Path.GetFullPath(path);
            // The comparison is ordinal and case-sensitive. A path equal to the base itself gives
            // false, because it lacks the trailing separator.
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }

        /// <summary>
        /// Removes one stored document file according to its ConfigurationTypeId: 3 from blob
        /// storage, 1 and 2 from the request's folder on disk, and any other value from a staged
        /// folder under the web root. A file that is not there is skipped without error.
        /// </summary>
        private async Task DeletePhysicalFile(SickLeaveRequestDocument sickLeaveRequestdocument)
        {
            try
            {
                // Paths are always built from the caller's organization, whatever OrgId the client
                // sent.
                sickLeaveRequestdocument.OrgId = cOrgId;
                var sickLeaveDocumentsRoot = System.IO.Path.Combine(this.env.WebRootPath, "Content", sickLeaveRequestdocument.OrgId.ToString(), "SickLeaveDocuments");
                // Type 3 documents live in blob storage at the path UploadDocumentFile used for
                // them.
                if (sickLeaveRequestdocument.ConfigurationTypeId == 3)
                {
                    CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                    var originalFileName = System.IO.Path.GetFileName(sickLeaveRequestdocument.FileName);
                    // Create the blob client.
                    CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                    // Retrieve reference to a previously created container.
                    CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                    container.CreateIfNotExists();
                    var Id = sickLeaveRequestdocument.OrgId.ToString();
                    var fileName = System.IO.Path.GetFileName(sickLeaveRequestdocument.FileName);
                    var ext = System.IO.Path.GetExtension(originalFileName).Replace(".", "");
                    fileName = fileName.Replace("." + ext, "");
                    fileName = fileName + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + ext.ToString();
                    // The blob name is rebuilt as
                    // Content/{OrgId}/SickLeaveDocuments/{SickLeaveReqId}/{file name}.
                    AzureStorageProvider.DeleteFile("Content" + "/" + Id + "/SickLeaveDocuments/" + sickLeaveRequestdocument.SickLeaveReqId.ToString() + "/" + originalFileName);
                    return;
                }
                if (sickLeaveRequestdocument.ConfigurationTypeId == 1 || sickLeaveRequestdocument.ConfigurationTypeId == 2)
                {
                    await Task.Run(() =>
                    {
                        // Type 2 resolves under DocumentPath and type 1 under the web root. The
                        // file must stay inside its request's folder: for request 42, a FileName
                        // of "../43/a.pdf" resolves into folder 43 and is rejected.
                        var documentsRoot = sickLeaveRequestdocument.ConfigurationTypeId == 2 ? System.IO.Path.Combine(DocumentPath, sickLeaveRequestdocument.OrgId.ToString(), "SickLeaveDocuments") : sickLeaveDocumentsRoot;
                        var requestFolder = System.IO.Path.Combine(documentsRoot, sickLeaveRequestdocument.SickLeaveReqId.ToString());
                        var combinedPath = System.IO.Path.Combine(requestFolder, sickLeaveRequestdocument.FileName);
                        if (!IsPathInsideFolder(requestFolder, combinedPath))
                        {
                            throw new ArgumentException("Invalid file name.");
                        }
                        if (System.IO.File.Exists(combinedPath))
                        {
                            System.IO.File.Delete(combinedPath);
                        }

                    });

                    return;

                }
                // Other configuration types are treated as staged files at FolderName/FileName
                // under the web-root SickLeaveDocuments folder.
                await Task.Run(() =>
                {
                    // Path.Combine discards the earlier parts when FolderName or FileName is
                    // rooted, and the containment check that follows then rejects the result.
                    var combinedPath = System.IO.Path.Combine(sickLeaveDocumentsRoot, sickLeaveRequestdocument.FolderName, sickLeaveRequestdocument.FileName);
                    if (!IsPathInsideFolder(sickLeaveDocumentsRoot, combinedPath))
                    {
                        throw new ArgumentException("Invalid file name.");
                    }

                    if (System.IO.File.Exists(combinedPath))
                    {
                        System.IO.File.Delete(combinedPath);
                    }
                });

            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the calling action returns status 0.
                Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
