/*
 * An ASP.NET Core API controller for examination requests. Each action is a POST that reads a JSON
 * body or form files, calls a data-access helper bound to the caller's organisation database, and
 * returns a CommonDataOut: Data is JSON passed through Common.EncryptAPIData_unicode, and
 * StatusCode is 1 on success and 0 otherwise. The constructor picks the connection string once,
 * and every helper property builds a fresh object from it on each read. Request documents are kept
 * on local disk, in a configured directory or in Azure blob storage, chosen by the user
 * configuration value "Utility.UploadConfiguration". Every action logs exceptions and answers
 * "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    // api/v1/ExaminationRequest/GetOrgId
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationRequestController : ControllerBase
    {
        #region Private variables and Constructor
        /// <summary>
        /// Connection settings for the organisation chosen in the constructor. Every database
        /// helper below is built from this value, so all queries in one request go to the same
        /// organisation database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Hosting environment; its WebRootPath is the base folder for document deletion.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Static, so it is shared by every instance and overwritten by each construction. The
        /// Azure upload and GetAzureFile read it to open the storage account.
        /// </summary>
        public static string? StorageConnection { get; private set; }
        /// <summary>
        /// Static base directory for the "Different Drive" storage mode, read by UploadFile and
        /// DeleteDocument.
        /// </summary>
        public static string? DocumentPath { get; private set; }
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        public ExaminationRequestController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The OrgId header is used only when it is non-empty and either no session profile
            // exists or it equals the session user's OrgId. Otherwise the session OrgId wins.
            // Example: header "7" with session OrgId 7 selects 7, while header "7" with session
            // OrgId 3 selects 3. int.Parse throws FormatException if the header is not a number.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && (SecuritySession.UserProfile == null || int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]) == SecuritySession.UserProfile.OrgId))
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            this.options = options;
            Environment = webHostEnvironment;
            // Reassigned on every request from the appSettings section, so changes to
            // configuration take effect for the next controller instance.
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
        }

        /// <summary>
        /// Creates a new connection helper on every access. DeleteDocument reads this property once
        /// per query and builds a new instance each time.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Creates a new examination data helper on each access. It gets the same connection
        /// string, options and configuration as the rest of the controller.
        /// </summary>
        public ExaminationRequestDB _generalExaminationUpdateDB
        {
            get { return new ExaminationRequestDB(strConnectionString, options, _Configuration); }
        }
        public EmployeeSearchDB _employeeSearchDB { get { return new EmployeeSearchDB(strConnectionString); } }
        public CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }
        /// <summary>
        /// Builds an upload controller that shares this controller's environment, connection
        /// string, context accessor and configuration.
        /// </summary>
        public CommonDocumentUploadController _commonDocumentUploadController
        {
            get
            {
                return new CommonDocumentUploadController(Environment, strConnectionString, _context, _Configuration);
            }
        }
        #endregion

        #region Common
        /// <summary>
        /// Returns the session user's OrgId as a JSON string, for example "\"12\"". With no
        /// profile, the value is "0": the encrypted "0" is still sent, but with StatusCode 0.
        /// </summary>
        [HttpPost]
        public CommonDataOut GetOrgId()
        {
            try
            {
                string OrgId = SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0";
                if (OrgId != "0")
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(OrgId)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(OrgId)),
                        StatusCode = 0,
                        StatusMessage = "Request failure, please contact to system administrator"
                    };
                }

            }
            catch (Exception ex)
            {
                // The error is logged and control falls through to the generic failure response
                // below.
                Log.Error(ex.Message, ex);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public CommonDataOut LoadPermissions()
        {
            try
            {
                // Builds a value tuple of four flags for the general examination task: View,
                // Print, Review and Update, in that order. Newtonsoft writes a value tuple by its
                // field names, so the client receives Item1 to Item4 rather than the permission
                // names.
                var blockExamination = (
                      SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.View),
                      SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Print),
                      SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Review),
                      SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Update));
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(blockExamination)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindDropDowns()
        {
            try
            {
                DataSet ds = await _generalExaminationUpdateDB.BindDropDowns();
                // A true result from CheckDsIsNull is treated as "the data set holds data". Only
                // then are the lists serialized; otherwise no Data is sent.
                if (Common.CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Loads the drop-down data for rounds, filtered by the TestListing sent in the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindRoundDropDowns()
        {
            try
            {
                TestListing? Listing;
                // Disposing the reader also disposes the request body, so the body can be read
                // only once per action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBodyJson = await sr.ReadToEndAsync();
                    // A body of "null" deserializes to null, which is passed to the data layer
                    // unchanged.
                    Listing = JsonConvert.DeserializeObject<TestListing>(requestBodyJson.ToString());
                }
                DataSet ds = await _generalExaminationUpdateDB.BindRoundDropDowns(Listing);
                // Unlike BindDropDowns, Data is always filled here, even when the data set is
                // judged empty and StatusCode is 0.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = Common.CheckDsIsNull(ds) ? 1 : 0,
                    StatusMessage = Common.CheckDsIsNull(ds) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetails()
        {
            try
            {
                EmployeeSearch? Listing;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBodyJson = await sr.ReadToEndAsync();
                    Listing = JsonConvert.DeserializeObject<EmployeeSearch>(requestBodyJson.ToString());
                }
                // Searches employees by the criteria in the body. An empty list gives StatusCode 0
                // but still sends the encrypted empty array.
                List<EmployeeSearch> lstSearch = await _employeeSearchDB.GetEmployeeDetails(Listing);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstSearch)),
                    StatusCode = lstSearch.Count > 0 ? 1 : 0,
                    StatusMessage = lstSearch.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        #endregion

        [HttpPost]
        public async Task<CommonDataOut> SaveRequestExamination()
        {
            try
            {
                Examination? list;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBodyJson = await sr.ReadToEndAsync();
                    list = JsonConvert.DeserializeObject<Examination>(requestBodyJson.ToString());
                }
                // The data layer returns a number, and any value above zero counts as success.
                // Zero or a negative value is sent back with StatusCode 0 and the "No record
                // found!!!" message.
                long ret = await _generalExaminationUpdateDB.SaveRequestExamination(list);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ret)),
                    StatusCode = ret > 0 ? 1 : 0,
                    StatusMessage = ret > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetExeaminationRequestData()
        {
            try
            {
                Examination? list;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBodyJson = await sr.ReadToEndAsync();
                    list = JsonConvert.DeserializeObject<Examination>(requestBodyJson.ToString());
                }
                // The result is a collection; its Count decides the status, and it is serialized
                // either way.
                var examinationsreq = await _generalExaminationUpdateDB.GetExeaminationRequestData(list);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationsreq)),
                    StatusCode = examinationsreq.Count > 0 ? 1 : 0,
                    StatusMessage = examinationsreq.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        // File Upload
        [HttpPost]
        public async Task<CommonDataOut> GetDocuments()
        {
            try
            {
                // The body is a bare JSON number, for example "42", giving the request id whose
                // documents are listed.
                long Id = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBodyJson = await sr.ReadToEndAsync();
                    Id = JsonConvert.DeserializeObject<long>(requestBodyJson.ToString());
                }
                // The Update and View rights are worked out here and passed to the data layer
                // together with the id, so the listing depends on the caller's permissions.
                bool blnAllowToUpdate = SecurityHelper.IsTaskPermissionAllowed(ClinicalInformationScreenId.Examination.GeneralExamination, PermissionType.Update);
                bool blnAllowToView = SecurityHelper.IsTaskPermissionAllowed(ClinicalInformationScreenId.Examination.GeneralExamination, PermissionType.View);
                var dsDocuments = await _generalExaminationUpdateDB.GetDocuments(blnAllowToUpdate, blnAllowToView, Id);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsDocuments)),
                    StatusCode = Common.CheckDsIsNull(dsDocuments) ? 1 : 0,
                    StatusMessage = Common.CheckDsIsNull(dsDocuments) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteDocuments()
        {
            try
            {
                int id = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBodyJson = await sr.ReadToEndAsync();
                    // The body is a bare JSON integer naming the document row to remove.
                    id = JsonConvert.DeserializeObject<int>(requestBodyJson.ToString());
                }
                // Without Update permission, the action returns the same generic failure as an
                // exception and deletes nothing.
                if (!SecurityHelper.IsTaskPermissionAllowed(ClinicalInformationScreenId.Examination.GeneralExamination, PermissionType.Update))
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "Please try again"
                    };
                }
                // DeleteDocument logs and swallows its own errors, so once the permission check
                // passes this action reports Success even if the file stayed in place.
                await DeleteDocument(id, Environment.WebRootPath);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Resolves the storage mode, calls the delete procedure with a flag for that mode, then
        /// removes the file named in the first returned row. The file is removed from disk for
        /// every mode except "Azure"; in "Azure" mode the blob is removed instead.
        /// </summary>
        private async Task DeleteDocument(int id, string rootPath)
        {
            try
            {
                string strPath = string.Empty;
                string ConfVal = string.Empty;
                // A missing configuration value falls back to "Local Drive", so ConfVal is never
                // null after this step.
                if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                    ConfVal = "Local Drive";
                else
                    ConfVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // Local mode uses the web root's Content folder. Different Drive combines the web
                // root with DocumentPath; Path.Combine returns DocumentPath alone if it is rooted.
                // Any other mode, "Azure" included, leaves strPath empty.
                if (ConfVal == "Local Drive")
                {
                    strPath = Path.Combine(rootPath, "Content");
                }
                else if (ConfVal == "Different Drive")
                {
                    strPath = Path.Combine(rootPath, DocumentPath);
                }
                DataSet? ds;
                if (ConfVal == null)
                {
                    // The procedure flag follows the mode: 1 for Local Drive, 2 for Different
                    // Drive and 3 for any other value.
                    ds = await clConnObj.getDataSetAsync("[sExamination].[pdeleteExaminationRequestDatas]", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@id", SqlDbType.Int, id.ToString()),
              clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, "1")
              );
                }
                else if (ConfVal == "Local Drive")
                {
                    ds = await clConnObj.getDataSetAsync("[sExamination].[pdeleteExaminationRequestDatas]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@id", SqlDbType.Int, id.ToString()),
               clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, "1")
               );
                }
                else if (ConfVal == "Different Drive")
                {
                    ds = await clConnObj.getDataSetAsync("[sExamination].[pdeleteExaminationRequestDatas]", CommandType.StoredProcedure,
             clConnObj.GetSqlParam("@id", SqlDbType.Int, id.ToString()),
             clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, "2")
             );
                }
                else
                {
                    ds = await clConnObj.getDataSetAsync("[sExamination].[pdeleteExaminationRequestDatas]", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@id", SqlDbType.Int, id.ToString()),
              clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, "3")
              );
                }
                // The first row's "name" and "MaintenenceId" columns give the stored file name and
                // the folder it sits in.
                if (Common.CheckDsIsNull(ds))
                {
                    int OrgId = SecuritySession.UserProfile.OrgId;
                    string DocUrlName = ds.Tables[0].Rows[0]["name"].ToString();
                    string MaintenenceId = ds.Tables[0].Rows[0]["MaintenenceId"].ToString();
                    string[] NameSplitCount = DocUrlName.Split('.');
                    string attachmentPath = "";
                    // Example: strPath "/srv/wwwroot/Content", OrgId 5, MaintenenceId 12 and name
                    // "scan.pdf" give
                    // "/srv/wwwroot/Content/5/ExaminationRequestDocuments/12/scan.pdf".
                    attachmentPath = strPath + "/" + OrgId + "/ExaminationRequestDocuments/" + MaintenenceId + "/" + DocUrlName;
                    // NameSplitCount[1] is the text between the first and second dot, so "a.js"
                    // stops here but "a.b.js" does not. A name with no dot makes the index throw,
                    // and the catch below logs it.
                    if (NameSplitCount[1] == "aspx" || NameSplitCount[1] == "config" || NameSplitCount[1] == "ashx" || NameSplitCount[1] == "js" || NameSplitCount[1] == "css" || NameSplitCount[1] == "ascx" || NameSplitCount[1] == "master" || NameSplitCount[1] == "rpt" || NameSplitCount[1] == "rdlc" || NameSplitCount[1] == "cs" || NameSplitCount[1] == "dll" || NameSplitCount[1] == "asax" || NameSplitCount[1] == "xsd")
                    {
                        return;
                    }
                    // Every mode except "Azure" deletes by file path, and only when the file
                    // exists. Under "Azure", strPath is not used.
                    if (ConfVal != "Azure")
                    {
                        if (System.IO.File.Exists(attachmentPath))
                        {
                            System.IO.File.Delete(attachmentPath);
                        }
                    }
                    else
                    {
                        // In Azure mode, the blob path is built from the same OrgId, MaintenenceId
                        // and name segments as the disk path, under the "Content/" prefix.
                        CommonController commonController = new CommonController(strConnectionString, this._context, this._Configuration, Environment);
                        commonController.DeleteBlobFile("Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ExaminationRequestDocuments/" + MaintenenceId + "/" + DocUrlName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            try
            {
                // Collects every posted form file. IdVal is read only when at least one file was
                // posted and the form has fields.
                List<IFormFile> file = new List<IFormFile>();
                Int64 _IdVal = 0;
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        var filedata = Request.Form.Files[i];
                        file.Add(filedata);
                    }
                    if (Request.Form.Count > 0)
                    {
                        // A missing IdVal field yields an empty string, which Convert.ToInt64
                        // rejects with FormatException, so the request ends in the catch.
                        _IdVal = Convert.ToInt64(Request.Form["IdVal"].ToString());
                    }
                }
                // One file with a rejected extension fails the whole batch before anything is
                // written. With no files, the loop below runs zero times and the action still
                // reports success.
                if (file.Exists(f => !Common.ValidateDefaultExtension(f.FileName)))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(false)),
                        StatusCode = 0,
                        StatusMessage = "Invalid file extension, Please try again"
                    };
                }
                // No default is applied here, unlike DeleteDocument; a null configuration value
                // throws, and the request ends in the catch.
                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                int FileCount = file.Count;
                for (int i = 0; i < file.Count; i++)
                {
                    FileCount--;
                    if (UploadConfiguration == "Azure")
                    {
                        // The storage account and container are opened again for each file in the
                        // batch.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        string fileName = Path.GetFileName(file[i].FileName);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient(); ;
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        // Creates the container if it does not exist, making a synchronous storage
                        // call for every file.
                        container.CreateIfNotExists();
                        var ORGID = SecuritySession.UserProfile.OrgId;
                        // Despite its name, this holds the organisation id, which becomes the
                        // first folder under "Content/".
                        string getTodaysDate = Convert.ToString(ORGID);
                        var Filename1 = System.IO.Path.GetFileName(file[i].FileName);
                        CloudBlockBlob blockBlob;
                        string ext = Path.GetExtension(fileName).Replace(".", "");
                        // The blob is named "Reqdoc_" plus local time formatted as month, day,
                        // four-digit year, 12-hour hour, minutes, seconds, seven fraction digits
                        // and the current culture's AM/PM designator, then "." and the original
                        // extension without its dot. "scan.PDF" therefore ends in ".PDF".
                        Filename1 = "Reqdoc_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + ext.ToString();
                        blockBlob = container.GetBlockBlobReference("Content/" + getTodaysDate + "/ExaminationRequestDocuments/" + _IdVal.ToString() + "/" + Filename1);

                        using (var fileStream = file[i].OpenReadStream())
                        {
                            await blockBlob.UploadFromStreamAsync(fileStream);
                        }
                        // Records the generated blob name against the request id together with the
                        // storage mode.
                        _generalExaminationUpdateDB.UploadDocument(_IdVal, Filename1, UploadConfiguration);
                    }
                    else
                    {
                        // The disk branches use UTC time and the invariant culture. GetExtension
                        // keeps the leading dot, so a file without an extension gets no dot at
                        // all.
                        var Filename1 = "Reqdoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + System.IO.Path.GetExtension(file[i].FileName);
                        if (UploadConfiguration == "Different Drive")
                        {
                            // The folder path is relative, so the Exists and CreateDirectory calls
                            // resolve it against the current directory, the same base used for
                            // filePath. A rooted DocumentPath replaces that base.
                            string path = DocumentPath + "/" + SecuritySession.UserProfile.OrgId + "/ExaminationRequestDocuments/" + _IdVal.ToString();
                            string filePath = Path.Combine(Directory.GetCurrentDirectory(), path, Filename1);
                            if (!System.IO.Directory.Exists(path))
                            {
                                System.IO.Directory.CreateDirectory(path);
                            }

                            // FileMode.Create overwrites any file that already has the same
                            // generated name.
                            using (var stream = new FileStream(filePath, FileMode.Create))
                            {
                                await file[i].CopyToAsync(stream);
                            }
                        }
                        else
                        {
                            // Local files go under wwwroot/Content below the current directory.
                            // This matches the folder DeleteDocument builds from WebRootPath when
                            // the web root is that wwwroot folder.
                            string path = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId + "/ExaminationRequestDocuments/" + _IdVal.ToString();
                            string filePath = Path.Combine(Directory.GetCurrentDirectory(), path, Filename1);
                            if (!System.IO.Directory.Exists(path))
                            {
                                System.IO.Directory.CreateDirectory(path);
                            }

                            using (var stream = new FileStream(filePath, FileMode.Create))
                            {
                                await file[i].CopyToAsync(stream);
                            }
                        }
                        // Stores the generated file name, not the uploaded name, so later listings
                        // and deletions use the "Reqdoc_" name.
                        _generalExaminationUpdateDB.UploadDocument(_IdVal, Filename1, UploadConfiguration);
                    }
                }
                // Success is sent only after every file is stored. If one file throws partway, the
                // earlier files stay written and the catch answers with failure.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Unlike most failure responses in this controller, this one also carries an encrypted
            // false in Data.
            return new CommonDataOut()
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(false)),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAzureFile()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> myObject = new Dictionary<string, string>();
            try
            {

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBodyJson = await sr.ReadToEndAsync();
                    // The body is a JSON object with string values for "Id" and "Title". A missing
                    // key throws KeyNotFoundException, and the request ends in the catch.
                    myObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBodyJson);
                }
                int Id = Convert.ToInt32(myObject["Id"]);
                string Title = Convert.ToString(myObject["Title"]);
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                // Creates the container if it is absent, making a storage call on every request.
                container.CreateIfNotExists();
                string getTodaysDate = SecuritySession.UserProfile.OrgId.ToString();

                // GetBlockBlobReference builds the reference locally without checking that the
                // blob exists. The URL is derived from the container address, the OrgId, the
                // request id and the title.
                var blockBlob = container.GetBlockBlobReference("Content/" + getTodaysDate + "/ExaminationRequestDocuments/" + Id.ToString() + "/" + Title);
                var Url = blockBlob.Uri.AbsoluteUri;
                // The URI built above always has text, so this branch returns the URL whether or
                // not the blob is present.
                if (!string.IsNullOrEmpty(Url))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Url));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }

                return commonDataOut;
            }
            catch (Exception ex)
            {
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
