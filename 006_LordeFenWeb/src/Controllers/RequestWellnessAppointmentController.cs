/*
 * Exposes a bearer-authenticated, versioned POST API for wellness appointments: dropdown lookups,
 * adding or updating appointments, listing schedules, and attaching and listing documents. Each
 * action reads JSON from the raw request body and passes it to a freshly built
 * RequestWellnessAppointmentService. It wraps the result in a CommonDataOut whose Data is the
 * serialized result run through Common.EncryptAPIData_unicode. Documents attach in one of two
 * ways: UploadFiles without an AppointmentId stages files in a temp folder and returns its name,
 * which AppointmentWellnessSchedulingAdd later hands to UploadFile to move the files under the new
 * appointment; UploadFiles with an AppointmentId stores one file directly. UploadFile writes to
 * the web root, a configured drive path or an Azure blob container, chosen by a per-organization
 * setting, and records each file through a stored procedure.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using LordeFen.Core;
using System.IO;
using Serilog;
using LordeFen.Portal.Portal.Service;
using LordeFen.Portal.Portal.Entity;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using LordeFen.Infrastructure;
using Asp.Versioning;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using System.Data;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// All actions are POST at api/v1/RequestWellnessAppointment/{action} and require a Bearer
    /// token; the DecryptAPIRequest attribute applies to every action in the controller.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class RequestWellnessAppointmentController : ControllerBase
    {
        /// <summary>
        /// Source of the storage settings read in the constructor, and passed on to the service and
        /// the shared upload controller.
        /// </summary>
        public readonly IConfiguration configuration;
        /// <summary>
        /// Connection strings picked by Common.GetConnectionStringByOrgId from the OrgId header;
        /// every Helper, service and clConn built in this controller uses them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// Accessor for the current request; UploadFiles uses it for headers and for the session
        /// values left by the shared upload controller.
        /// </summary>
        private readonly IHttpContextAccessor _context;

        /// <summary>
        /// WebRootPath anchors both the temp folders and the "Local Drive" document store.
        /// </summary>
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env;

        /// <summary>
        /// Static, so each controller construction overwrites it for all instances from
        /// appSettings:StorageConnection; UploadFile's Azure branch parses it as the storage
        /// account.
        /// </summary>
        public static string StorageConnection { get; private set; }
        /// <summary>
        /// Root folder used when the upload configuration is "Different Drive"; also static and
        /// reset on every construction.
        /// </summary>
        public static string DocumentPath { get; private set; }

        /// <summary>
        /// Runs per request; int.Parse throws when the OrgId header is absent or not numeric, so
        /// such a request fails before any action runs.
        /// </summary>
        public RequestWellnessAppointmentController(IConfiguration _configuration, IHttpContextAccessor context, IOptions<AppSettings> _appSettings, Microsoft.AspNetCore.Hosting.IWebHostEnvironment env)
        {
            configuration = _configuration;
            appSettings = _appSettings;
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), configuration);
            _context = context;
            _env = env;
            (StorageConnection, DocumentPath) = (configuration["appSettings:StorageConnection"], configuration["appSettings:DocumentPath"]);
        }

        /// <summary>
        /// Each read of this property builds a new service, so no state carries between calls, even
        /// within one action.
        /// </summary>
        public RequestWellnessAppointmentService appointmentSchedulingService { get { return new RequestWellnessAppointmentService(strConnectionString, configuration, appSettings); } }
        /// <summary>
        /// A new clConn per access, so every stored-procedure call in UploadFile gets its own
        /// instance.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Built with this request's environment, connection strings and accessor, so the session
        /// values it sets are read back by UploadFiles on the same request.
        /// </summary>
        CommonDocumentUploadController _CommonUploadObj { get { return new CommonDocumentUploadController(_env, strConnectionString, _context, configuration); } }

        /// <summary>
        /// Expects the body to be a bare JSON integer such as 7, used as the organization id; a
        /// non-numeric body throws inside the try and yields StatusCode -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessVisitPurposeDropdown()
        {
            DataSet dataSet = new DataSet();
            int OrgId = 0;
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string strJson;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    strJson = await reader.ReadToEndAsync();
                    OrgId = JsonConvert.DeserializeObject<int>(strJson);
                }
                dataSet = await appointmentSchedulingService.GetWellnessVisitPurposeDropdown(OrgId);
                // StatusCode is 1 only when the first table has rows; a null DataSet or an empty
                // table gives 0 with "No Data Found", and Data is still serialized (a null DataSet
                // becomes "null") and encrypted.
                return new CommonDataOut
                {
                    StatusCode = dataSet == null ? 0 : dataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataSet != null && dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No Data Found",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet))
                };
            }

            catch (Exception ex)
            {
                // Failures log the exception and answer StatusCode -1 with a generic message and
                // no Data.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        /// <summary>
        /// Status code and message are copied from the service result, and the whole result object,
        /// status fields included, is serialized into Data; a null result throws and ends in the
        /// catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessDoctorDropdowList()
        {
            DoctorDropdownListIn doctorDropdownListInObj = new DoctorDropdownListIn();
            DoctorDropdownListOut doctorDropdownListOutObj = new DoctorDropdownListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string strJson;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    strJson = await reader.ReadToEndAsync();
                    doctorDropdownListInObj = JsonConvert.DeserializeObject<DoctorDropdownListIn>(strJson);
                }
                doctorDropdownListOutObj = await appointmentSchedulingService.GetWellnessDoctorDropDownByStoreLocation(doctorDropdownListInObj);
                commonDataOutObj.StatusCode = doctorDropdownListOutObj.StatusCode;
                commonDataOutObj.StatusMessage = doctorDropdownListOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(doctorDropdownListOutObj));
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
        /// Adds or updates a wellness appointment; when a new one is created (request Id 0), files
        /// staged earlier by UploadFiles under TempFolderName are moved onto it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AppointmentWellnessSchedulingAdd()
        {
            AppointmentSchedulingAddIn appointmentSchedulingAddInObj = new AppointmentSchedulingAddIn();
            AppointmentSchedulingAddOut appointmentSchedulingAddOutObj = new AppointmentSchedulingAddOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string strJson = await reader.ReadToEndAsync();
                    appointmentSchedulingAddInObj = JsonConvert.DeserializeObject<AppointmentSchedulingAddIn>(strJson);
                }

                Helper objHelper = new Helper(strConnectionString);
                // The organization's "Security.IsSpecialCharacterAllowInAttachment" value decides
                // screening; when it converts to true, Common.HasSpecialCharacters checks the
                // whole input and a hit rejects the request with -1 before anything is saved.
                bool _IsSpecialCharacterAllowInAttachment = Convert.ToBoolean(objHelper.GetUserConfigurationValueDirect(appointmentSchedulingAddInObj.OrgId, 0, "Security.IsSpecialCharacterAllowInAttachment", 0));
                if (_IsSpecialCharacterAllowInAttachment)
                {
                    if (Common.HasSpecialCharacters(appointmentSchedulingAddInObj))
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "Special characters are not allowed in input.";
                        return commonDataOutObj;
                    }
                }

                // For a new appointment, the service's positive StatusCode is taken as the new
                // appointment id.
                appointmentSchedulingAddOutObj = await appointmentSchedulingService.AppointmentWellnessSchedulingAdd(appointmentSchedulingAddInObj);
                // Only new records (Id 0) with a positive result move staged files; the UploadFile
                // result is not inspected, so the response reflects the appointment save alone.
                if ((appointmentSchedulingAddInObj.Id) == 0 && appointmentSchedulingAddOutObj.StatusCode > 0)
                {
                    AppointmentDocument appointmentDocument = new AppointmentDocument();
                    appointmentDocument.AppointmentId = appointmentSchedulingAddOutObj.StatusCode;
                    appointmentDocument.OrgId = appointmentSchedulingAddInObj.OrgId;
                    appointmentDocument.TempFolderName = appointmentSchedulingAddInObj.TempFolderName;
                    appointmentDocument.CreatedUserId = appointmentSchedulingAddInObj.CreatedUserId;
                    // A null form file selects UploadFile's temp-folder mode, which resolves
                    // TempFolderName under the organization's temp area, stores every file found
                    // there and deletes the folder.
                    await UploadFile(appointmentDocument, null);
                }
                // Positive ids collapse to 1 for the client, while zero or negative codes pass
                // through unchanged; for example, 4521 becomes 1 and -5 stays -5.
                commonDataOutObj.StatusCode = appointmentSchedulingAddOutObj.StatusCode > 0 ? 1 : Convert.ToInt32(appointmentSchedulingAddOutObj.StatusCode);
                commonDataOutObj.StatusMessage = appointmentSchedulingAddOutObj.StatusMessage;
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

        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAppointmentScheduleList()
        {
            AppointmentScheduleListIn appointmentScheduleListInObj = new AppointmentScheduleListIn();
            AppointmentScheduleListOut appointmentScheduleListOutObj = new AppointmentScheduleListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string strJson;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    strJson = await reader.ReadToEndAsync();
                    appointmentScheduleListInObj = JsonConvert.DeserializeObject<AppointmentScheduleListIn>(strJson);
                }
                appointmentScheduleListOutObj = await appointmentSchedulingService.GetWellnessAppointmentScheduleList(appointmentScheduleListInObj);
               
                // When rows exist, they are reordered newest AppointmentDate first, then by the
                // start of TimeSlot within a date. The start is the text before the first hyphen,
                // so "09:30-10:00" sorts as 09:30. A null or empty slot counts as 00:00 and comes
                // first, and a slot without a hyphen makes Substring throw, which the catch
                // reports as -1.
                if (appointmentScheduleListOutObj != null && appointmentScheduleListOutObj.AppointmentScheduleList != null && appointmentScheduleListOutObj.AppointmentScheduleList.Count > 0)
                {
                    //order by latest date
                    appointmentScheduleListOutObj.AppointmentScheduleList = appointmentScheduleListOutObj.AppointmentScheduleList.OrderByDescending(appointdate => appointdate.AppointmentDate)
                    .ThenBy(timeslot => timeslot.TimeSlot != null && timeslot.TimeSlot != "" ? TimeSpan.Parse(timeslot.TimeSlot.Substring(0, timeslot.TimeSlot.IndexOf("-"))) : default(TimeSpan)).ToList();
                    commonDataOutObj.StatusCode = appointmentScheduleListOutObj.StatusCode;
                    commonDataOutObj.StatusMessage = appointmentScheduleListOutObj.StatusMessage;
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentScheduleListOutObj));
                }
                else
                {
                    // With no rows or a null list, the service result is passed through unsorted;
                    // a null service result throws here and ends in the catch.
                    commonDataOutObj.StatusCode = appointmentScheduleListOutObj.StatusCode;
                    commonDataOutObj.StatusMessage = appointmentScheduleListOutObj.StatusMessage;
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentScheduleListOutObj));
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
        /// Multipart upload with two modes chosen by the form's AppointmentId: a positive id stores
        /// the first file straight onto that appointment, otherwise the files are staged in a temp
        /// folder whose name the client later sends with AppointmentWellnessSchedulingAdd.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFiles()
        {
            try
            {
                string TempFolder = "";
                int q = 0;
                short OrgId = 0;
                long AppointmentId = 0;
                long createUserId = 0;
                List<IFormFile> formFiles = new List<IFormFile>();

                // Form fields are read only when at least one file is present; with no files every
                // value stays at its default, AppointmentId is 0, and the staging branch runs with
                // an empty list.
                if (Request.Form.Files.Count > 0)
                {
                    foreach (var file in Request.Form.Files)
                    {
                        formFiles.Add(file);
                    }
                    if (Request.Form.Count > 0)
                    {
                        TempFolder = Convert.ToString(Request.Form["tempFolder"]);
                        q = Convert.ToInt32(Request.Form["q"]);
                        // OrgId comes from the request header, not the form, and must fit in a
                        // short or Convert.ToInt16 throws.
                        OrgId = Convert.ToInt16((string)Request.Headers["OrgId"]);
                        AppointmentId = Convert.ToInt64(Request.Form["AppointmentId"]);
                        createUserId = Convert.ToInt64(Request.Form["createUserId"]);

                        // Rewrites the OrgId header on the current request with its parsed numeric
                        // form.
                        _context.HttpContext.Request.Headers["OrgId"] = OrgId.ToString();
                    }
                }

                if (AppointmentId > 0)
                {
                    AppointmentDocument appointmentDocument = new AppointmentDocument();
                    appointmentDocument.OrgId = OrgId;
                    appointmentDocument.AppointmentId = AppointmentId;
                    appointmentDocument.CreatedUserId = createUserId;
                    // Only formFiles[0] is passed, so any further files in the form are not stored
                    // in this mode.
                    Dictionary<string, string> uploadResult = await UploadFile(appointmentDocument, formFiles[0]);
                    // UploadFile signals success with "Id" = "1"; its "-2" and "-3" results both
                    // map to StatusCode -102, and Data carries the encrypted boolean.
                    bool uploaded = uploadResult != null && uploadResult.ContainsKey("Id") && uploadResult["Id"] == "1";
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(uploaded)),
                        StatusCode = uploaded ? 1 : -102,
                        StatusMessage = uploaded ? "Success" : "Error in uploading document"
                    };
                }
                else
                {
                    // The shared upload controller's outcome is read from session state
                    // afterwards: "StatusCode" as an int and "TempFolder" as a comma-separated
                    // string. Both keys are removed after reading so a later request on the same
                    // session does not pick them up.
                    await _CommonUploadObj.UploadDocument(0, q, TempFolder, "", "", "", "", false, "", formFiles, 0, 0);
                    // A missing session value becomes an empty string, which matches neither 400
                    // nor 200 and then fails Convert.ToInt32 below, ending in the catch with
                    // StatusCode 0.
                    string StatusCode = _context.HttpContext.Session.GetInt32("StatusCode").ToString();
                    _context.HttpContext.Session.Remove("StatusCode");

                    if (StatusCode == "400")
                    {
                        return new CommonDataOut
                        {
                            Data = StatusCode,
                            StatusCode = 400,
                            StatusMessage = "Something went wrong"
                        };
                    }
                    if (StatusCode == "200")
                    {
                        // The first entry is the directory listed for files and the second the
                        // folder name handed back to the client.
                        var paths = _context.HttpContext.Session.GetString("TempFolder").Split(',', StringSplitOptions.RemoveEmptyEntries);
                        string[] files = Directory.GetFiles(paths[0]);

                        List<AppointmentDocument> ls = new List<AppointmentDocument>();

                        foreach (var f in files)
                        {
                            // Only the last segment after '/' is kept as the file name; each entry
                            // also carries the temp folder name the client must send back as
                            // TempFolderName.
                            var splitpath = f.Split('/', StringSplitOptions.RemoveEmptyEntries);
                            ls.Add(new AppointmentDocument()
                            {
                                FileName = splitpath[splitpath.Length - 1],
                                OrgId = (int)OrgId,
                                TempFolderName = paths[1]
                            });
                        }
                        _context.HttpContext.Session.Remove("TempFolder");
                        // An empty temp directory yields -102 even though staging reported 200.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ls)),
                            StatusCode = ls.Count > 0 ? 1 : -102,
                            StatusMessage = ls.Count > 0 ? "Success" : "Error in uploading document"
                        };
                    }
                    else
                    {
                        // Any other numeric status is passed through as the response code, with
                        // Data set to encrypted true.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                            StatusCode = Convert.ToInt32(StatusCode),
                            StatusMessage = "Something went wrong"
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike most actions here, failures answer StatusCode 0 and "Please try again",
                // with Data holding encrypted "null".
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(null)),
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        /// <summary>
        /// Stores files for one appointment and records each through
        /// [sWellness].[pWellnessAppointmentDocumentAdd]. A null formFile means temp-folder mode:
        /// every file in the resolved TempFolderName is stored and the folder is deleted
        /// afterwards. A non-null formFile is stored directly. The result dictionary has "Id" = "1"
        /// on success, "-2" on a storage or database error, and "-3" for a rejected extension, a
        /// path outside the temp area, or an empty folder name.
        /// </summary>
        private async Task<Dictionary<string, string>> UploadFile(AppointmentDocument appointmentDocument, Microsoft.AspNetCore.Http.IFormFile formFile)
        {
            // In direct mode, TempFolderName is set to the file name only so the non-empty check
            // below passes; it is never used as a folder in that mode.
            if (formFile != null)
                appointmentDocument.TempFolderName = formFile.FileName;
            // Extension rules apply only to a direct upload; files found in a temp folder are not
            // re-validated here.
            if (formFile != null && !Common.ValidateDefaultExtension(formFile.FileName))
                return new Dictionary<string, string> { { "Id", "-3" }, { "Tempvalue", "Invalid File" } };

            if (!string.IsNullOrWhiteSpace(appointmentDocument.TempFolderName))
            {
                string[] paths = new string[0];
                if (formFile == null)
                {
                    // The temp folder must resolve inside
                    // Content/{OrgId}/WellnessAppointmentDocuments under the web root. Comparing
                    // against the base plus a trailing separator rejects "..", absolute paths and
                    // sibling folders that merely share the prefix, such as
                    // WellnessAppointmentDocumentsOld. A plain name like "ab12" resolves to
                    // base/ab12 and passes.
                    string tempBase = Path.GetFullPath(Path.Combine(_env.WebRootPath, "Content", appointmentDocument.OrgId.ToString(), "WellnessAppointmentDocuments"));
                    string tempFolder = Path.GetFullPath(Path.Combine(tempBase, appointmentDocument.TempFolderName));
                    if (!tempFolder.StartsWith(tempBase.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                        return new Dictionary<string, string> { { "Id", "-3" }, { "Tempvalue", "Invalid Path" } };
                    appointmentDocument.TempFolderName = tempFolder;
                    // Directory.GetFiles runs outside the try below, so a missing temp folder
                    // throws to the caller instead of returning "-2".
                    paths = Directory.GetFiles(appointmentDocument.TempFolderName);
                }

                Helper objHelper = new Helper(strConnectionString);
                // "Utility.UploadConfiguration" picks the store: null or "Local Drive" uses the
                // web root's Content folder, "Different Drive" uses DocumentPath, and "Azure" uses
                // the blob container. Any other value matches no branch, so nothing is stored, yet
                // the method still returns success and, in temp mode, deletes the folder.
                string uploadConfiguration = objHelper.GetUserConfigurationValueDirect(appointmentDocument.OrgId, 0, "Utility.UploadConfiguration", 0);

                try
                {
                    string folder = "";

                    // Both local variants build the same tree,
                    // root/OrgId/WellnessAppointmentDocuments/AppointmentId, creating each level
                    // on first use.
                    if (uploadConfiguration == null || uploadConfiguration == "Local Drive" || uploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            // The folder string is rebuilt for every file; CreateDirectory runs
                            // only when a level is missing, so later iterations reuse the existing
                            // tree.
                            foreach (string path in paths)
                            {
                                string sourcePath = path.ToString();
                                string fname = Path.GetFileName(sourcePath);
                                if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                    folder = _env.WebRootPath + "/Content/";
                                else
                                    folder = DocumentPath + "/";

                                folder += appointmentDocument.OrgId;
                                if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                    folder += "/";
                                }
                                else
                                {
                                    folder += "/";
                                }

                                folder += "/WellnessAppointmentDocuments/";
                                if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                    folder += "/";
                                }
                                else
                                {
                                    folder += "/";
                                }

                                folder += appointmentDocument.AppointmentId;
                                if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                    folder += "/";
                                }
                                else
                                {
                                    folder += "/";
                                }

                                // An existing file with the same name is kept rather than
                                // overwritten, but a document row is still added for it.
                                if (!System.IO.File.Exists(folder + fname))
                                    System.IO.File.Copy(sourcePath, folder + fname);

                                // ConfigurationTypeId records where the file lives: 1 for the web
                                // root, 2 for DocumentPath, and 3 for Azure in the branch below.
                                clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessAppointmentDocumentAdd]", new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                    clConnObj.GetSqlParam("@rAppointmentId", System.Data.SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                    clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, fname),
                                    clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString())
                                });
                            }
                        }
                        else
                        {
                            string fname = Path.GetFileName(formFile.FileName); //getting only file name, otherwise subfolder path is coming in file name
                            // Direct mode builds the same folder tree for the single posted file.
                            if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                folder = _env.WebRootPath + "/Content/";
                            else
                                folder = DocumentPath + "/";

                            folder += appointmentDocument.OrgId;
                            if (!Directory.Exists(folder))
                            {
                                Directory.CreateDirectory(folder);
                                folder += "/";
                            }
                            else
                            {
                                folder += "/";
                            }

                            folder += "/WellnessAppointmentDocuments/";
                            if (!Directory.Exists(folder))
                            {
                                Directory.CreateDirectory(folder);
                                folder += "/";
                            }
                            else
                            {
                                folder += "/";
                            }

                            folder += appointmentDocument.AppointmentId;
                            if (!Directory.Exists(folder))
                            {
                                Directory.CreateDirectory(folder);
                                folder += "/";
                            }
                            else
                            {
                                folder += "/";
                            }

                            // FileMode.Create replaces any existing file of that name, unlike the
                            // temp-mode copy, which skips it.
                            using (var stream = new FileStream(folder + fname, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }

                            clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessAppointmentDocumentAdd]", new SqlParameter[]
                            {
                                clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rAppointmentId", System.Data.SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, fname),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString())
                            });
                        }
                    }
                    else if (uploadConfiguration == "Azure")
                    {
                        // StorageConnection must hold a valid account connection string; Parse
                        // throws otherwise, and the catch turns that into "-2".
                        var cloudStorageAccountObj = CloudStorageAccount.Parse(StorageConnection);
                        var blobClientObj = cloudStorageAccountObj.CreateCloudBlobClient();
                        var containerObj = blobClientObj.GetContainerReference("lordefencontainer");
                        // Makes sure the container exists before either mode writes to it.
                        containerObj.CreateIfNotExists();

                        if (formFile == null)
                        {
                            foreach (var path in paths)
                            {
                                string fname = Path.GetFileName(path);
                                // Blob names mirror the local tree, e.g.
                                // Content/3/WellnessAppointmentDocuments/4521/report.pdf for org 3
                                // and appointment 4521.
                                string folderPath = "Content/" + appointmentDocument.OrgId + "/" + "WellnessAppointmentDocuments/" + appointmentDocument.AppointmentId + "/" + Path.GetFileName(path);
                                using (var stream = System.IO.File.Open(path, FileMode.Open))
                                {
                                    // Each temp file is wrapped as an IFormFile so
                                    // AzureStorageProvider.UploadFile can take it; the stream
                                    // stays open only for that call.
                                    var file = new Microsoft.AspNetCore.Http.FormFile(stream, 0, stream.Length, null, Path.GetFileName(path));
                                    await AzureStorageProvider.UploadFile(file, folderPath);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessAppointmentDocumentAdd]", new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                    clConnObj.GetSqlParam("@rAppointmentId", System.Data.SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                    clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, fname),
                                    clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, 3),
                                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString())
                                });
                            }
                        }
                        else
                        {
                            string fname = Path.GetFileName(formFile.FileName);
                            string folderPath = "Content/" + appointmentDocument.OrgId + "/" + "WellnessAppointmentDocuments/" + appointmentDocument.AppointmentId + "/" + Path.GetFileName(formFile.FileName);
                            // Direct mode writes the posted stream to a block blob through the
                            // container reference itself, not through AzureStorageProvider.
                            CloudBlockBlob fileBlob = containerObj.GetBlockBlobReference(folderPath);
                            using (System.IO.Stream fs = formFile.OpenReadStream())
                            {
                                await fileBlob.UploadFromStreamAsync(fs);
                            }
                            clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessAppointmentDocumentAdd]", new SqlParameter[]
                            {
                                clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rAppointmentId", System.Data.SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                clConnObj.GetSqlParam("@rFileName", System.Data.SqlDbType.NVarChar, fname),
                                clConnObj.GetSqlParam("@rConfigurationTypeId", System.Data.SqlDbType.Int, 3),
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, "false"),
                                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString())
                            });
                        }

                    }
                }
                catch (Exception Ex)
                {
                    // Files stored and rows added before the failure remain; in temp mode, the
                    // staged folder is deleted here as well, so a retry has no staged files to
                    // move.
                    Log.Error(Ex, Ex.Message);
                    if (formFile == null && Directory.Exists(appointmentDocument.TempFolderName))
                        Directory.Delete(appointmentDocument.TempFolderName, true);
                    return new Dictionary<string, string> { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                }

                // On success, only temp mode has a folder to remove; directly posted files leave
                // nothing behind.
                if (formFile == null && Directory.Exists(appointmentDocument.TempFolderName))
                    Directory.Delete(appointmentDocument.TempFolderName, true);
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Success" } };
            }
            // Reached only when TempFolderName is null or whitespace, which can happen only in
            // temp mode.
            return new Dictionary<string, string> { { "Id", "-3" }, { "Tempvalue", "Empty Path" } };

        }

        /// <summary>
        /// The body is a JSON object of strings with "AppointmentId" and "OrgId", e.g.
        /// {"AppointmentId":"4521","OrgId":"3"}; a missing key throws and is answered with
        /// StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAppointmentDocuments()
        {
            try
            {
                string strJson;
                using (var sr = new StreamReader(Request.Body))
                {
                    strJson = await sr.ReadToEndAsync();
                }
                var Jsonbody = JsonConvert.DeserializeObject<Dictionary<string, string>>(strJson);

                long AppointmentId = Convert.ToInt64(Jsonbody["AppointmentId"]);
                int OrgId = Convert.ToInt32(Jsonbody["OrgId"]);

                DataSet ds = await appointmentSchedulingService.GetWellnessAppointmentDocuments(AppointmentId, OrgId);

                // Status is 1 only when the first table has rows; otherwise it is 0 with "No
                // record found!!!", though Data still carries the encrypted DataSet.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds == null ? 0 : ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds != null && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                // This failure response carries no Data.
                return new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }
        /// <summary>
        /// Like the doctor dropdown, status fields are copied from the service result and the whole
        /// result is encrypted into Data; a null result ends in the catch with -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDropdownChangedList()
        {
            DropdownChangedListIn dropdownChangedListIn = new DropdownChangedListIn();
            DropdownChangedListOut dropdownChangedListOut = new DropdownChangedListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
  
            try
            {
                string strJson;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    strJson = await reader.ReadToEndAsync();
                    dropdownChangedListIn = JsonConvert.DeserializeObject<DropdownChangedListIn>(strJson);
                }
                dropdownChangedListOut = await appointmentSchedulingService.GetDropdownChangedList(dropdownChangedListIn);

                commonDataOutObj.StatusCode = dropdownChangedListOut.StatusCode;
                commonDataOutObj.StatusMessage = dropdownChangedListOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dropdownChangedListOut));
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

    }
}
