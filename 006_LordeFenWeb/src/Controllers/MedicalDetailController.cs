/*
 * Serves versioned, bearer-authenticated POST endpoints for employee medical details and medical
 * documents, each returning a CommonDataOut envelope whose Data, when set, is JSON passed through
 * Common.EncryptAPIData_unicode. Most actions read the raw request body as JSON, hand the object
 * to a freshly built MedicalDetailService, and copy its status into the envelope. The upload
 * action instead reads a multipart form. It checks file sizes and that the UserId and EmployeeId
 * pair matches a user row, then passes the files to CommonDocumentUploadController.UploadDocument.
 * The constructor reads the OrgId request header to pick the connection settings that every
 * service, helper and query object built here shares. Exceptions are logged through Serilog and
 * not rethrown, so the caller gets either the partly built envelope or an error status.
 */
using LordeFen.Core;
using Asp.Versioning;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.Azure.Storage.Blob;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Serilog;
using System.Net.Http.Headers;
using System.Net;
using Microsoft.Azure.Storage;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each action is reached by its own name under api/v{version}/MedicalDetail/, with version 1.0
    /// declared, and only POST is mapped for every action here.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MedicalDetailController : ControllerBase
    {
        /// <summary>
        /// Static, so it is shared by all instances; every constructor call overwrites it with the
        /// current appSettings:StorageConnection value.
        /// </summary>
        public static string StorageConnection { get; private set; }
        /// <summary>
        /// These per-organisation connection settings are handed to every service, helper, query
        /// object and upload controller this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IWebHostEnvironment environment;
        private readonly IHttpContextAccessor Context;
        /// <summary>
        /// Kept as text from appSettings:MaxContentLength and converted with Convert.ToInt64 at
        /// each use, then compared against uploaded file lengths in bytes.
        /// </summary>
        public readonly string ContentLength;

        public MedicalDetailController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _Configuration,
          IWebHostEnvironment _environment, IHttpContextAccessor context)
        {
            // Int32.Parse throws when the OrgId header is missing or not numeric, so the
            // controller cannot be built and no action runs without a valid header.
            strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            configuration = _Configuration;
            StorageConnection = _Configuration["appSettings:StorageConnection"];
            environment = _environment;
            Context = context;
            ContentLength = configuration["appSettings:MaxContentLength"];
        }
        /// <summary>
        /// Every read of this property builds a new service from the same connection settings,
        /// context accessor and configuration, so no service state carries over between calls.
        /// </summary>
        private MedicalDetailService medicalDetailService
        {
            get
            {
                return new MedicalDetailService(strConnectionString,Context,configuration);
            }
        }
        /// <summary>
        /// A second controller is constructed directly rather than resolved from the container, and
        /// it shares this request's context accessor and connection settings.
        /// </summary>
        private CommonDocumentUploadController commonDocumentUpload
        {
            get
            {
                return new CommonDocumentUploadController(environment,strConnectionString,Context, configuration);
            }
        }
        /// <summary>
        /// Each access returns a new query object over the same connection settings; the upload
        /// action uses it for its parameterised scalar queries.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Each access builds a new Helper; the upload and view actions use it to read
        /// per-organisation configuration values.
        /// </summary>
        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }

        #region Employee Medical Details
        /// <summary>
        /// Reads the whole body as JSON and asks the service for the employee's medical details.
        /// The service's StatusCode and StatusMessage are copied into the envelope, and the full
        /// service result goes into Data as encrypted JSON. On any exception the error is only
        /// logged, and the envelope comes back with whatever was set before the failure, which is
        /// all defaults when deserialising or the service call throws.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 5, 4, 10)]
        [HttpPost]
        public async Task<CommonDataOut> EmployeeMedicalDetails()
        {
            var employeeMedicalDetailsInObj = new EmployeeMedicalDetailsIn();
            var commonDataOutObj = new CommonDataOut();
            var employeeMedicalDetailOutObj = new EmployeeMedicalDetailOut();
            try
            {
                string jsonBodyData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    jsonBodyData = await reader.ReadToEndAsync();
                    // JsonConvert returns null for a body that is empty or the literal null, and
                    // that null is passed on to the service as is.
                    employeeMedicalDetailsInObj = JsonConvert.DeserializeObject<EmployeeMedicalDetailsIn>(jsonBodyData);
                }
                employeeMedicalDetailOutObj = await medicalDetailService.GetEmployeeMedicalDetails(employeeMedicalDetailsInObj);
                commonDataOutObj.StatusCode = employeeMedicalDetailOutObj.StatusCode;
                commonDataOutObj.StatusMessage = employeeMedicalDetailOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeMedicalDetailOutObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Follows the same read, call and wrap sequence as the read action, but calls
        /// AddEmployeeMedicalDetails and returns the encrypted EmployeeMedicalDetailsOut. An
        /// exception leaves the envelope with default status fields.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 5, 4, 10)]
        [HttpPost]
        public async Task<CommonDataOut> EmployeeMedicalDetailsAdd()
        {
            var commonDataOutObj = new CommonDataOut();
            var employeeMedicalDetailIn = new EmployeeMedicalDetailIn();
            var employeeMedicalDetailOutObj = new EmployeeMedicalDetailsOut();
            try
            {
                string jsonBodyData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    jsonBodyData = await reader.ReadToEndAsync();
                    employeeMedicalDetailIn = JsonConvert.DeserializeObject<EmployeeMedicalDetailIn>(jsonBodyData);
                }
                employeeMedicalDetailOutObj = await medicalDetailService.AddEmployeeMedicalDetails(employeeMedicalDetailIn);
                commonDataOutObj.StatusCode = employeeMedicalDetailOutObj.StatusCode;
                commonDataOutObj.StatusMessage = employeeMedicalDetailOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeMedicalDetailOutObj));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }


        /// <summary>
        /// Unlike its neighbours, this action takes its input as a parameter, which [ApiController]
        /// binds from the request body for a complex type. The LoggedInUserOut the service returns
        /// supplies both the status fields and the encrypted Data.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 5, 4, 10)]
        [HttpPost]
        public async Task<CommonDataOut> GetDetailsWithoutLogout(EmployeeMedicalDetailIn employeeMedicalDetailsInObj)
        {
            var commonDataOutObj = new CommonDataOut();
            LoggedInUserOut outdata = new LoggedInUserOut();

            try
            {
                var result = await medicalDetailService.GetDetailsWithoutLogout(employeeMedicalDetailsInObj);
                outdata = result;
                commonDataOutObj.StatusCode = outdata.StatusCode;
                commonDataOutObj.StatusMessage = outdata.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outdata));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region Employee Medical
        /// <summary>
        /// Takes no input and carries no DecryptAPIRequest attribute. The parameterless service
        /// call supplies the status fields and the encrypted Data.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [HttpPost]
        public async Task<CommonDataOut> EmployeeMedicalList()
        {
            var commonDataOutObj = new CommonDataOut();
            var homeCountList = new EmployeeMedicalListOut();

            try
            {
                var result = await medicalDetailService.GetEmployeeMedicalList();
                homeCountList = result;
                commonDataOutObj.StatusCode = homeCountList.StatusCode;
                commonDataOutObj.StatusMessage = homeCountList.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(homeCountList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        /// <summary>
        /// Escapes five characters into #-prefixed tokens before a title is stored; for example,
        /// A&amp;B&lt;C becomes A#amp;B#lt;C. A null argument throws on the first Replace.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// Reverses ReplaceSpecialChar token by token, so #lt;b#gt; comes back as &lt;b&gt;.
        /// ViewEmployeeMedicalDocument uses it to restore each Remark before sending.
        /// </summary>
        private string ReverseReplaceSpecialChar(string str)
        {
            str = str.Replace("#amp;", "&");
            str = str.Replace("#gt;", ">");
            str = str.Replace("#quot;", "\"");
            str = str.Replace("#lt;", "<");
            str = str.Replace("#39;", "'");
            return str;
        }

        /// <summary>
        /// Accepts a multipart form with files and the fields UserId, EmployeeId, OrgId, Title,
        /// LocationId, StoreLocationId and an optional GroupId. Without GroupId it uploads the
        /// files as a new set and returns their details. With GroupId it first edits the stored
        /// document details, then uploads any attached files under that group. Both paths reject
        /// oversized files and user and employee mismatches before touching storage.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [HttpPost]
        public async Task<CommonDataOut> UploadEmployeeMedicalDocument()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            UploadEmployeeMedicalDocumentIn employeeMedicalDetailIn = new UploadEmployeeMedicalDocumentIn();
            List<UploadEmployeeMedicalDocumentOut> uploadEmployeeMedicalDocumentOut = new List<UploadEmployeeMedicalDocumentOut>();
            string strQuery;
            object query;
            try
            {
                var body = await HttpContext.Request.ReadFormAsync();
                // The setting is read using the original OrgId header, before that header is
                // overwritten from the form further down.
                bool isSpecialCharAllow = Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(Int32.Parse(Context.HttpContext.Request.Headers["OrgId"]), 0, "Security.IsSpecialCharacterAllowInAttachment", 0));

                if (body.Files.Count > 0)
                {
                    // Files are checked in order, and the first one larger than the configured
                    // limit ends the request with -111 before any database query or upload runs.
                    for (int i = 0; i < body.Files.Count; i++)
                    {                      
                        if (body.Files[i].Length > Convert.ToInt64(ContentLength))
                        {
                            var orgMaxContentLength = Convert.ToInt64(ContentLength);
                            decimal sizeMB = default(decimal);
                            // Converts the byte limit to megabytes for the message; a limit of
                            // 5242880 gives 5, so the text reads Valid file size is 5 MB.
                            sizeMB = orgMaxContentLength / 1048576M;


                            // Convert.ToInt64 rounds the decimal to the nearest whole number, ties
                            // going to the even value, so a 1572864-byte limit (1.5) is reported
                            // as 2 MB.
                            return (new CommonDataOut() { StatusCode = -111, StatusMessage = "Valid file size is " + Convert.ToInt64(sizeMB) + " MB" });
                        }
                    }
                }

                // A missing or empty GroupId selects the new-upload path; any other value selects
                // the edit path in the else branch.
                if (string.IsNullOrEmpty(body["GroupId"]))
                {

                    string str = "";
                    // Counts user rows whose id is the form's UserId and whose Sourceid is its
                    // EmployeeId, with missing values sent as 0; the scalar comes back as text.
                    strQuery = "select count(*) from ssecurity.tuser where id = @ruserId and Sourceid = @rEmployeeId";
                    str = clOnnObj.pQueryScalarSQL(strQuery, new SqlParameter[]
                        {
                        clOnnObj.GetSqlParam("@ruserId", SqlDbType.NVarChar, string.IsNullOrEmpty(body["UserId"]) ? "0" : body["UserId"].ToString()),
                        clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, string.IsNullOrEmpty(body["EmployeeId"]) ? "0" : body["EmployeeId"].ToString()),
                        });

                    // A count of 0, or an empty result, yields 403 in both the envelope and the
                    // HTTP response, and no upload happens.
                    if (string.IsNullOrEmpty(str.Trim()) || str.ToString() == "0")
                    {
                        commonDataOutObj.StatusCode = 403;
                        commonDataOutObj.StatusMessage = "Unauthorized Access";
                        Context.HttpContext.Response.StatusCode = 403;
                        return commonDataOutObj;
                    }

                    // Missing values become 0, while non-numeric ones make Convert throw, which
                    // ends in the catch block's -1 response.
                    employeeMedicalDetailIn.EmployeeId = string.IsNullOrEmpty(body["EmployeeId"]) ? 0 : Convert.ToInt64(body["EmployeeId"]);
                    employeeMedicalDetailIn.OrgId = string.IsNullOrEmpty(body["OrgId"]) ? 0 : Convert.ToInt32(body["OrgId"]);
                    // The StringValues-to-string conversion yields null when Title is absent, and
                    // ReplaceSpecialChar then throws into the catch block.
                    employeeMedicalDetailIn.Title = ReplaceSpecialChar(body["Title"]);

                    // Copies every form file into a list, so FileListIn is never null here; an
                    // empty form file collection leads to the -101 File is not selected reply.
                    var List1 = new List<IFormFile>();
                    for (int i = 0; i < body.Files.Count; i++)
                    {
                        var item = body.Files[i];
                        List1.Add(item);
                    }
                    employeeMedicalDetailIn.FileListIn = List1;

                    if (employeeMedicalDetailIn.FileListIn != null &&
                      employeeMedicalDetailIn.FileListIn.Count > 0)
                    {
                        // Overwrites the request headers with the form's values, using 0 for any
                        // missing field. They are then read back and converted, so the
                        // configuration list reflects the form's organisation, user and locations.
                        Context.HttpContext.Request.Headers["OrgId"] = string.IsNullOrEmpty(body["OrgId"]) ? "0" : body["OrgId"].ToString();
                        Context.HttpContext.Request.Headers["UserId"] = string.IsNullOrEmpty(body["UserId"]) ? "0" : body["UserId"].ToString();
                        Context.HttpContext.Request.Headers["LocationId"] = string.IsNullOrEmpty(body["LocationId"]) ? "0" : body["LocationId"].ToString();
                        Context.HttpContext.Request.Headers["StoreLocationId"] = string.IsNullOrEmpty(body["StoreLocationId"]) ? "0" : body["StoreLocationId"].ToString();
                       
                        var securityCommonFunctionsDB = new SecurityCommonFunctionsDB(strConnectionString, Context);
                        var configurationItemList = securityCommonFunctionsDB.ConfigurationValueList(Convert.ToInt32(Context.HttpContext.Request.Headers["OrgId"]),
                       Convert.ToInt64(Context.HttpContext.Request.Headers["UserId"]), Convert.ToInt32(Context.HttpContext.Request.Headers["LocationId"]),
                       Convert.ToInt32(Context.HttpContext.Request.Headers["StoreLocationId"]));
                        // The fetched configuration list is stored on SecuritySession, where it
                        // stays available to later code that reads it.
                        SecuritySession.ConfigurationItemList = configurationItemList;


                        // This fourteen-digit local timestamp is passed in the argument position
                        // the edit branch fills with GroupId; two uploads in the same second get
                        // the same value.
                        var _ApiReferenceNo = DateTime.Now.ToString("yyyyMMddHHmmss");


                        // When the organisation setting is true and HasSpecialCharacters reports a
                        // match in the input object, the request stops with -1 before any file is
                        // uploaded.
                        if (isSpecialCharAllow &&
                        Common.HasSpecialCharacters(employeeMedicalDetailIn))
                        {
                            commonDataOutObj.StatusCode = -1;
                            commonDataOutObj.StatusMessage = "Special characters are not allowed in input.";

                            return commonDataOutObj;
                        }

                        // All files go in one call, with the escaped title and the employee id as
                        // text; the remaining arguments are fixed for this action.
                        var file = await commonDocumentUpload.UploadDocument(0, 
                            7,
                            employeeMedicalDetailIn.Title,
                            employeeMedicalDetailIn.EmployeeId.ToString(), _ApiReferenceNo, 
                            null,
                            null,
                            false,
                            null, 
                            employeeMedicalDetailIn.FileListIn, 0, 0);

                        query = file;
                        // A StatusCode left in session after the upload overrides the default 200.
                        // It is removed once read so that it does not affect a later request in
                        // the same session.
                        string StatusCode = (Context.HttpContext.Session.GetInt32("StatusCode") != null ? Context.HttpContext.Session.GetInt32("StatusCode").ToString() : "200");
                        if (Context.HttpContext.Session.GetInt32("StatusCode") != null)
                        {
                            Context.HttpContext.Session.Remove("StatusCode");
                        }

                        // For any value other than 200, the code is returned both as Data text and
                        // as the numeric StatusCode, and the returned value is not used.
                        if (StatusCode != "200")
                        {
                            return new CommonDataOut() { Data = StatusCode, StatusCode = Convert.ToInt32(StatusCode), StatusMessage = "Something went wrong" };
                        }


                        // The upload result is read dynamically through its Value property, and
                        // each element is cast. A missing property or an element of another type
                        // throws, and the catch block reports -1.
                        foreach (var x in ((dynamic)query).Value)
                        {
                            var UploadEmployeeMedicalDocumentOutObj = (UploadEmployeeMedicalDocumentOut)x;
                            uploadEmployeeMedicalDocumentOut.Add(UploadEmployeeMedicalDocumentOutObj);
                        }
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -101;
                        commonDataOutObj.StatusMessage = "File is not selected";
                        return commonDataOutObj;
                    }
                    // An upload that returned no entries yields status 3 instead of success.
                    if (uploadEmployeeMedicalDocumentOut == null || uploadEmployeeMedicalDocumentOut.Count <= 0)
                    {
                        commonDataOutObj.StatusCode = 3;
                        commonDataOutObj.StatusMessage = "No Record Found";
                        return commonDataOutObj;
                    }


                    // Only this path returns the per-file upload details, encrypted as a JSON
                    // array.
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(uploadEmployeeMedicalDocumentOut));
                    return commonDataOutObj;

                }
                else
                {
                    // Repeats the user and employee check for the edit path, with the same 403
                    // outcome on a zero count.
                    string str = "";
                    strQuery = "select count(*) from ssecurity.tuser where id = @ruserId and Sourceid = @rEmployeeId";
                    str = clOnnObj.pQueryScalarSQL(strQuery, new SqlParameter[]
                        {
                        clOnnObj.GetSqlParam("@ruserId", SqlDbType.NVarChar, string.IsNullOrEmpty(body["UserId"]) ? "0" : body["UserId"].ToString()),
                        clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, string.IsNullOrEmpty(body["EmployeeId"]) ? "0" : body["EmployeeId"].ToString()),
                        });

                    if (string.IsNullOrEmpty(str.Trim()) || str.ToString() == "0")
                    {
                        commonDataOutObj.StatusCode = 403;
                        commonDataOutObj.StatusMessage = "Unauthorized Access";
                        Context.HttpContext.Response.StatusCode = 403;
                        return commonDataOutObj;
                    }


                    var editEmployeeMedicalDocument = new UploadEmployeeMedicalDocumentIn();
                    editEmployeeMedicalDocument.EmployeeId = string.IsNullOrEmpty(body["EmployeeId"]) ? 0 : Convert.ToInt64(body["EmployeeId"]);
                    editEmployeeMedicalDocument.OrgId = string.IsNullOrEmpty(body["OrgId"]) ? 0 : Convert.ToInt32(body["OrgId"]);
                    editEmployeeMedicalDocument.Title = ReplaceSpecialChar(body["Title"]);
                    // The stored details are edited before the files are collected, so the update
                    // happens even when no file is attached, and this Result alone decides the
                    // final status below.
                    var Result = await medicalDetailService.EditDocumentDetails(editEmployeeMedicalDocument, body["GroupId"]);

                    var List1 = new List<IFormFile>();
                    for (int i = 0; i < body.Files.Count; i++)
                    {
                        var item = body.Files[i];
                        List1.Add(item);
                    }
                    editEmployeeMedicalDocument.FileListIn = List1;

                    //To save document file 
                    if (editEmployeeMedicalDocument.FileListIn != null &&
                    editEmployeeMedicalDocument.FileListIn.Count > 0)
                    {

                        // Applies the same header rewrite and configuration fetch as the
                        // new-upload path, done only when files are attached.
                        Context.HttpContext.Request.Headers["OrgId"] = string.IsNullOrEmpty(body["OrgId"]) ? "0" : body["OrgId"].ToString();
                        Context.HttpContext.Request.Headers["UserId"] = string.IsNullOrEmpty(body["UserId"]) ? "0" : body["UserId"].ToString();
                        Context.HttpContext.Request.Headers["LocationId"] = string.IsNullOrEmpty(body["LocationId"]) ? "0" : body["LocationId"].ToString();
                        Context.HttpContext.Request.Headers["StoreLocationId"] = string.IsNullOrEmpty(body["StoreLocationId"]) ? "0" : body["StoreLocationId"].ToString();
                       
                        var securityCommonFunctionsDB = new SecurityCommonFunctionsDB(strConnectionString, Context);
                        var configurationItemList = securityCommonFunctionsDB.ConfigurationValueList(Convert.ToInt32(Context.HttpContext.Request.Headers["OrgId"]),
                       Convert.ToInt64(Context.HttpContext.Request.Headers["UserId"]), Convert.ToInt32(Context.HttpContext.Request.Headers["LocationId"]),
                       Convert.ToInt32(Context.HttpContext.Request.Headers["StoreLocationId"]));
                        SecuritySession.ConfigurationItemList = configurationItemList;

                        // Passing the existing GroupId adds the new files to that group rather
                        // than starting a new one.
                        string groupId = body["GroupId"];
                        var file = await commonDocumentUpload.UploadDocument(0, 
                            7,
                            editEmployeeMedicalDocument.Title,
                            editEmployeeMedicalDocument.EmployeeId.ToString(),
                            groupId, 
                            null,
                            null,
                            false,
                            null, 
                            editEmployeeMedicalDocument.FileListIn, 0, 0);

                        query = file;
                        string StatusCode = (Context.HttpContext.Session.GetInt32("StatusCode") != null ? Context.HttpContext.Session.GetInt32("StatusCode").ToString() : "200");
                        if (Context.HttpContext.Session.GetInt32("StatusCode") != null)
                        {
                            Context.HttpContext.Session.Remove("StatusCode");
                        }

                        // A failed upload returns here even if the detail edit above already
                        // succeeded.
                        if (StatusCode != "200")
                        {
                            return new CommonDataOut() { Data = StatusCode, StatusCode = Convert.ToInt32(StatusCode), StatusMessage = "Something went wrong" };
                        }
                    }

                    // Maps the edit result: a positive value gives 1, exactly -1 gives the failure
                    // message, and zero or any other negative value gives 3 Not Found.
                    if (Result > 0)
                    {
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        return commonDataOutObj;
                    }
                    else if (Result == -1)
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                        return commonDataOutObj;
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = 3;
                        commonDataOutObj.StatusMessage = "Not Found";
                        return commonDataOutObj;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception in either path, including parse and cast failures, is logged and
                // reported as -1.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Lists the employee's document groups. The organisation's upload setting is mapped to a
        /// Configuration code before the service call, so the service knows where files are stored.
        /// Remarks are decoded and the list is sorted before encryption. An empty or null list
        /// yields status 3 and no Data.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 10)]
        [HttpPost]
        public async Task<CommonDataOut> ViewEmployeeMedicalDocument()
        {
            var commonDataOutObj = new CommonDataOut();
            var HomeChildDocumentListOutObj = new List<HomeDocumentListOut>();
            HomeDocumentListIn dataIn = new HomeDocumentListIn();
            try
            {
                string jsonBodyData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    jsonBodyData = await reader.ReadToEndAsync();
                    dataIn = JsonConvert.DeserializeObject<HomeDocumentListIn>(jsonBodyData);
                }

                string upload = string.Empty;
                // The comparisons below are exact and case-sensitive: Azure maps to 3, Different
                // Drive maps to 2, and any other text, such as local, falls back to 1.
                upload = helperObj.GetUserConfigurationValueDirect(dataIn.OrgId, 0, "Utility.UploadConfiguration", 0).ToString();
                if (upload == "Azure")
                {
                    dataIn.Configuration = 3;
                }
                else if (upload == "Different Drive")
                {
                    dataIn.Configuration = 2;
                }
                else
                {
                    dataIn.Configuration = 1;
                }
                var result = await medicalDetailService.GetEmployeeDocumentList(dataIn);
                HomeChildDocumentListOutObj = result;

                if (HomeChildDocumentListOutObj == null || HomeChildDocumentListOutObj.Count == 0)
                {
                    commonDataOutObj.StatusCode = 3;
                    commonDataOutObj.StatusMessage = "No Record Found";
                    return commonDataOutObj;
                }
                else
                {
                    // Decodes the #-tokens written by ReplaceSpecialChar and skips null remarks.
                    HomeChildDocumentListOutObj.ForEach(x =>
                   {
                       if (x.Remark != null)
                       {
                           x.Remark = ReverseReplaceSpecialChar(x.Remark);
                       }
                   });


                    // Groups are ordered by GroupId from highest to lowest before serialising.
                    HomeChildDocumentListOutObj = HomeChildDocumentListOutObj.OrderByDescending(e => e.GroupId).ToList();

                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HomeChildDocumentListOutObj));
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Lists the individual documents for the request using the same Configuration mapping as
        /// the group view. Remarks are not decoded here, and the list is sorted by DocumentId from
        /// highest to lowest. An empty or null result yields status 3.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 10)]
        [HttpPost]
        public async Task<CommonDataOut> ViewEmployeeMedicalDocumentDetails()
        {
            var commonDataOutObj = new CommonDataOut();
            var HomeChildDocumentListOutObj = new List<HomeChildDocumentListOut>();
            HomeChildDocumentListIn dataIn = new HomeChildDocumentListIn();
            try
            {
                string jsonBodyData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    jsonBodyData = await reader.ReadToEndAsync();
                    dataIn = JsonConvert.DeserializeObject<HomeChildDocumentListIn>(jsonBodyData);
                }

                string upload = string.Empty;
                upload = helperObj.GetUserConfigurationValueDirect(dataIn.OrgId, 0, "Utility.UploadConfiguration", 0).ToString();
                if (upload == "Azure")
                {
                    dataIn.Configuration = 3;
                }
                else if (upload == "Different Drive")
                {
                    dataIn.Configuration = 2;
                }
                else
                {
                    dataIn.Configuration = 1;
                }
                var result = await medicalDetailService.GetEmployeeDocumentListDetails(dataIn);
                HomeChildDocumentListOutObj = result;

                if (HomeChildDocumentListOutObj == null || HomeChildDocumentListOutObj.Count == 0)
                {
                    commonDataOutObj.StatusCode = 3;
                    commonDataOutObj.StatusMessage = "No Record Found";
                    return commonDataOutObj;
                }
                else
                {
                    HomeChildDocumentListOutObj = HomeChildDocumentListOutObj.OrderByDescending(e => e.DocumentId).ToList();

                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HomeChildDocumentListOutObj));
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Sends the delete request to the service and always reports 1 Success when nothing
        /// throws, whatever the returned list contains. The list is returned encrypted in Data.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 10)]
        [HttpPost]
        public async Task<CommonDataOut> DeleteEmployeeMedicalDocument()
        {
            var commonDataOutObj = new CommonDataOut();
            var deleteEmployeeMedicalDocumentInObj = new DeleteDocumentListIn();
            var deleteEmployeeMedicalDocumentOutObj = new List<DeleteDocumentListOut>();
            try
            {
                string jsonBodyData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    jsonBodyData = await reader.ReadToEndAsync();
                    deleteEmployeeMedicalDocumentInObj = JsonConvert.DeserializeObject<DeleteDocumentListIn>(jsonBodyData);
                }
                var result = await medicalDetailService.DeleteEmployeeDocumentList(deleteEmployeeMedicalDocumentInObj);
                deleteEmployeeMedicalDocumentOutObj = result;

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(deleteEmployeeMedicalDocumentOutObj));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Copies only the service's StatusCode and StatusMessage into the envelope; Data stays
        /// unset for this action.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 10)]
        [HttpPost]
        public async Task<CommonDataOut> ShareEmployeeMedicalDocument()
        {
            var commonDataOutObj = new CommonDataOut();
            var addTrackDocumentInObj = new ShareDocumentIn();
            var addTrackDocumentOutObj = new ShareDocumentOut();
            try
            {
                string jsonBodyData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    jsonBodyData = await reader.ReadToEndAsync();
                    addTrackDocumentInObj = JsonConvert.DeserializeObject<ShareDocumentIn>(jsonBodyData);
                }
                var result = await medicalDetailService.ShareEmployeeDocument(addTrackDocumentInObj);
                addTrackDocumentOutObj = result;

                commonDataOutObj.StatusCode = addTrackDocumentOutObj.StatusCode;
                commonDataOutObj.StatusMessage = addTrackDocumentOutObj.StatusMessage;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// The service result is used as a number: a positive value gives 1 Revoked Successfully,
        /// and zero or a negative value gives -1. Either way Data carries the encrypted number, so
        /// a result of 2 sends the encrypted text 2 with status 1.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 5, 4, 10)]
        [HttpPost]
        public async Task<CommonDataOut> RevokeDocuments()
        {
            var commonDataOutObj = new CommonDataOut();
            var revokeDocumentIn = new ShareDocumentIn();
            var addTrackDocumentOutObj = new ShareDocumentOut();
            try
            {
                string jsonBodyData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    jsonBodyData = await reader.ReadToEndAsync();
                    revokeDocumentIn = JsonConvert.DeserializeObject<ShareDocumentIn>(jsonBodyData);
                }
                var result = medicalDetailService.RevokeDocuments(revokeDocumentIn);
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                commonDataOutObj.StatusCode = (result > 0) ? 1 : -1;
                commonDataOutObj.StatusMessage = (result > 0) ? "Revoked Successfully" : "Request failure, please contact to system administrator.";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Builds the blob path from the body's organisation, employee and file name; OrgId 5,
        /// EmployeeId 42 and a.pdf give Content/5/EmployeeMedicalDocuments/42/a.pdf. The returned
        /// string is serialised as a JSON string and encrypted. Any failure returns status 0 with
        /// Please try again, unlike the -1 used by the other actions.
        /// </summary>
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest(2, 5, 4, 10)]
        [HttpPost]
        public async Task<CommonDataOut> OnGetAzureFile()
        {
            HomeChildDocumentList dataIn;
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonBodyData = await sr.ReadToEndAsync();

                    dataIn = JsonConvert.DeserializeObject<HomeChildDocumentList>(jsonBodyData);
                }
                string downloadfile = AzureStorageProvider.GetAzureFile("Content/" + dataIn.OrgId.ToString() + "/EmployeeMedicalDocuments/" + dataIn.EmployeeId.ToString() + "/" + dataIn.FileName);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(downloadfile)),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return (new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" });
            }
        }
    }
}
