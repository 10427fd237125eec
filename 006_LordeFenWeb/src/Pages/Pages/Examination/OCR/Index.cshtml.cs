/*
 * Backs an examination OCR screen and its JSON handlers. Uploaded PDFs are stored on local disk,
 * on another drive or in Azure blob storage, chosen by the organisation's upload configuration,
 * and each stored file is recorded in the database under one random request id. The stored files
 * are then posted as a multipart form to a URL read from configuration. OnPostSendMultipleFile
 * checks the file names, calls OnPostImportBulkPdf once per file to store and record it, then
 * reloads the rows for the request id and reads each file back before the post; the two methods
 * pass files through the static OCRReader.IndexModel.FileArray list and signal rejection through
 * the session key "StatusCode". The remaining handlers fill dropdowns, look up employees, stream
 * stored documents back, list OCR records, and export or validate the extracted data as Excel.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using Microsoft.AspNetCore.Http.Extensions;

namespace LordeFen.Web.Pages.Pages.Examination.OCR
{
    /// <summary>
    /// Page model for the OCR reader screen. It is built for each request, so everything the
    /// constructor resolves (caller identity, upload configuration, ConfigType) holds only for that
    /// one handler call.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Parsed with int.Parse from the user configuration value; a non-numeric value throws
        /// inside the constructor's try, which leaves this and every later constructor assignment
        /// at its default.
        /// </summary>
        public readonly int ImportExaminationMAXLimit;
        public string ScreenName { get; set; }
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Static, so every construction overwrites it for the whole process; the static
        /// GetAzureFile reads it because a static method cannot reach instance state.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
        public bool IsSendByAPI { get; set; }
        public int COrgId { get; set; }
        public long UserId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// Holds "Azure", "Different Drive", "Local Drive" or null when the constructor failed
        /// early; OnPostImportBulkPdf, OnGetViewDocument and OnPostGetConfiguration branch on this
        /// exact text.
        /// </summary>
        public readonly string UploadConfiguration;
        /// <summary>
        /// 3 for "Azure", 2 for "Different Drive", 1 for anything else; passed as a short into
        /// every AddOCRData record and every document search.
        /// </summary>
        public int ConfigType { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlRound { get; set; }
        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public int Type { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlImageDropdown { get; set; }

        [BindProperty]
        public string? Images { get; set; }
        [BindProperty]
        public List<OCRReader.IndexModel.ImageDetailList> GuidList { get; set; }
        public string ? Status { get; set; }
        public int OCRType { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? TODate { get; set; }
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSetting;
        private readonly IWebHostEnvironment _environment;
        public IHttpContextAccessor _httpContextAccessors;
        private readonly IRuleEngineProvider _ruleEngineProvider;
        public int? hdnDepartment { get; private set; }
        /// <summary>
        /// Read only by the size check in OnPostImportBulkPdf through Convert.ToInt64, which turns
        /// a null string into 0.
        /// </summary>
        public static string ContentLength { get; private set; }
        public int? hdnParticipantSourceTypeId { get; private set; }
        public string? hdnReferenceEmployeeId { get; private set; }
        public string? imagePath { get; private set; }

        public string hdnGUID { get; private set; }
        public string ?hdnRequesId { get; private set; }
        /// <summary>
        /// Shared by RandomString across all instances; GenerateRandomString builds its own Random
        /// on each call instead.
        /// </summary>
        private static Random random = new Random();

        public IConfiguration _configuration { get; }
        [BindProperty]
        public int isLLMConfigurationValid { get; set; }

        /// <summary>
        /// Resolves who is calling and where files go, before any handler runs.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment environment, IHttpContextAccessor httpContextAccessors, IConfiguration configuration, IRuleEngineProvider ruleEngineProvider) : base(httpContextAccessors, strConnectionString)
        {
            // Any exception (missing header, non-numeric value, failed configuration read) is only
            // logged, so the page still constructs and the handlers see whatever fields were set
            // before the throw, possibly a null UploadConfiguration and a ConfigType of 0.
            try
            {
                _httpContextAccessors = httpContextAccessors;
                _strConnectionString = getconnectionstring(configuration);
                _configuration = configuration;

                ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.OCRReader, _strConnectionString);
                // A missing query value casts to a null string, and Convert.ToInt32 returns 0 for
                // null, so hdnNavId becomes 0 rather than null.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessors.HttpContext.Request.Query["hdnNavId"]);
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                _environment = environment;
                _ruleEngineProvider = ruleEngineProvider;
                ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.ImportExaminationMAXLimit"));

                // A session profile marks an in-app user; without one the request is treated as an
                // API call and identity comes from the UserId, OrgId and StoreLocationId headers,
                // where an empty header makes Convert throw into the catch above.
                if (SecuritySession.UserProfile != null)
                {
                    IsSendByAPI = false;
                    COrgId = SecuritySession.UserProfile.OrgId;
                    UserId = SecuritySession.UserProfile.UserId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    IsSendByAPI = true;
                    UserId = Convert.ToInt64(_httpContextAccessors.HttpContext.Request.Headers["UserId"].ToString());
                    COrgId = Convert.ToInt32(_httpContextAccessors.HttpContext.Request.Headers["OrgId"].ToString());
                    StoreLocationId = Convert.ToInt32(_httpContextAccessors.HttpContext.Request.Headers["StoreLocationId"].ToString());
                }
                // API callers have no session to resolve user configuration, so the value is read
                // directly for COrgId.
                if (IsSendByAPI)
                {
                    UploadConfiguration = helperObj.GetUserConfigurationValueDirect(COrgId, 0, "Utility.UploadConfiguration", 0);
                }
                else
                {
                    UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                }
                // Worked cases: "Azure" gives 3, "Different Drive" gives 2, and "Local Drive"
                // gives 1.
                ConfigType = ((UploadConfiguration == "Azure") ? 3 : (UploadConfiguration == "Different Drive" ? 2 : 1));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// This and the following accessors construct a new object on every read, so two reads in
        /// one handler yield two separate instances with no shared state.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(_strConnectionString); }
        }

        private Helper helperObj
        {
            get { return new Helper(_strConnectionString); }
        }
        public CommonController _commonController
        {
            get { return new CommonController(_strConnectionString, _httpContextAccessors, _configuration, _environment); }
        }
        public EncryptDecryptController _encryptDecryptController
        {
            get { return new EncryptDecryptController(); }
        }
        private ExaminationDB examinationDB
        {
            get { return new ExaminationDB(_strConnectionString, _appSetting); }
        }
        private EmployeeDetailsDB employeeDetailsDB
        {
            get { return new EmployeeDetailsDB(_strConnectionString); }
        }
        public OCRReaderDB _OCRReaderDB
        {
            get { return new OCRReaderDB(_strConnectionString, _appSetting, _configuration); }
        }
        private CommonExaminationValidation commonObjExam
        {
            get { return new CommonExaminationValidation(_strConnectionString,_appSetting,_configuration, _httpContextAccessors, _ruleEngineProvider); }
        }
        public OCRReaderController _OCRReaderController
        {
            get { return new OCRReaderController(_strConnectionString,null,null, _configuration, _httpContextAccessors); }
        }
        public LLMConfigurationDB DataAccessObjectLLMConfiguration
        {
            get { return new LLMConfigurationDB(_strConnectionString); }
        }
        /// <summary>
        /// Does no work; the page renders with default property values.
        /// </summary>
        public async void OnGet()
        {

        }
        /// <summary>
        /// Returns { isLLMConfigurationValid } as the number of OCR reader LLM configurations when
        /// that count is positive, 0 when there are none, -102 when LLMReferenceId is zero or
        /// negative, and -103 when the lookup throws. The id's value is checked only for sign; the
        /// count is always taken for LLMEnum.OCRReader. Example: id 5 with two configurations
        /// returns 2.
        /// </summary>
        public async Task<IActionResult> OnPostLLMConfiguration(int LLMReferenceId)
        {
            try
            {
                if (LLMReferenceId > 0)
                {
                    int isLLMConfigurationValidVariable;
                    int llmCount = await DataAccessObjectLLMConfiguration.LLMConfigurationCount((int)LLMEnum.OCRReader);
                    isLLMConfigurationValidVariable = llmCount;
                    if (isLLMConfigurationValidVariable > 0)
                    {
                        return new JsonResult(new { isLLMConfigurationValid = isLLMConfigurationValidVariable });
                    }
                    return new JsonResult(new { isLLMConfigurationValid = 0 });
                }
                return new JsonResult(new { isLLMConfigurationValid = -102 });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return new JsonResult(new { isLLMConfigurationValid = -103 });
            }
        }

        /// <summary>
        /// Retrieves the first two examination types for a dropdown menu.
        /// </summary>
        public async Task<JsonResult> OnGetExaminationTypeList()
        {
            try
            {
                // Only the first two entries of the master list are kept, in whatever order the
                // list comes back.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0");
                ddlExaminationType = ddlExaminationType.Take(2).ToList();
                return new JsonResult(ddlExaminationType);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the client receives the JSON string "" instead of an array.
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Returns the round list (setup master entries) for a main examination type; a type of
        /// zero or less returns "".
        /// </summary>
        public async Task<JsonResult> OnGetChangeExaminationTypeDropDown(int ExaminationType)
        {
            try
            {
                if (ExaminationType > 0)
                {
                    SetupMaster bData = new SetupMaster();
                    // Reads the session profile directly, so a call without a session throws a
                    // NullReferenceException, which the catch below turns into "".
                    bData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    bData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    bData.MainTypeId = Convert.ToInt32(ExaminationType.ToString());
                    CommonMasterDDL commonMasterDDL = new CommonMasterDDL(_strConnectionString);
                    List<SelectListItem> ddlRound = await commonMasterDDL.GetSetupMasterList(bData);
                    return new JsonResult(ddlRound);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            // EmployeeCode.ToString() sits outside any try, so a request with no EmployeeCode
            // throws here instead of returning an empty result.
            var Employee = await GetEmployeeDetail(EmployeeCode.ToString());
            return new JsonResult(Employee);
        }
        /// <summary>
        /// Resolves an employee by code within the session's organisation and location. An empty
        /// code returns Id 0 with an empty code; a code with no match comes back with EmployeeCode
        /// cleared to "", which is the not-found signal; on a match the first row supplies code,
        /// name, id and participant source type. A failure is logged and the partly filled object
        /// is still returned.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
           
                    var _models = new EmployeeSearchDB(_strConnectionString);

                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;

                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    List<EmployeeSearch> RowData = await _models.GetEmployeeDetails(EmployeeSearchData);

                    if (RowData != null && RowData.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = RowData[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = RowData[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = RowData[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = RowData[0].ParticipantSourceTypeId;
                    }
                    else
                        EmployeeSearchData.EmployeeCode = "";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return EmployeeSearchData;
        }
        /// <summary>
        /// Returns 200 when the file was written and 400 when the file is null or empty or writing
        /// fails; OnPostImportBulkPdf stores the result as its StatusCode. A relative FolderPath
        /// resolves against the process current directory both in Path.Combine and in
        /// Directory.Exists, while a rooted FolderPath makes Path.Combine ignore the current
        /// directory.
        /// </summary>
        public async Task<int> UploadImage(String strFileName, IFormFile? file, String FolderPath)
        {
            try
            {
                if (file == null || file.Length == 0)
                {
                    return 400;
                }
                string filePath = Path.Combine(Directory.GetCurrentDirectory(), FolderPath, strFileName);
                if (!System.IO.Directory.Exists(FolderPath))
                {
                    System.IO.Directory.CreateDirectory(FolderPath);
                }
                // FileMode.Create overwrites an existing file with the same name.
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }
                return 200;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return 400;
            }
        }

        /// <summary>
        /// Newtonsoft writes a DataSet as one object keyed by table name, each holding an array of
        /// row objects.
        /// </summary>
        private string ConvertDataSetToJson(DataSet dataSet)
        {
            return JsonConvert.SerializeObject(dataSet, Formatting.None);
        }
        /// <summary>
        /// Five characters drawn from 26 letters and 10 digits using the shared Random.
        /// </summary>
        public static string RandomString()
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 5)
                                        .Select(s => s[random.Next(s.Length)]).ToArray());
        }
        /// <summary>
        /// Type 1 draws only from the digits 1 to 9, so a 9-character result never has a leading
        /// zero and its largest value 999,999,999 stays below int.MaxValue (2,147,483,647), which
        /// lets OnPostSendMultipleFile int.Parse it; any other type draws from 35 characters,
        /// uppercase letters plus 1 to 9.
        /// </summary>
        public string GenerateRandomString(int length, int type = 2)
        {

            Random rnd = new Random();
            StringBuilder randomString = new StringBuilder();

            if (type == 1)
            {
                for (int i = 0; i < length; i++)
                {
                    int randomIndex = rnd.Next("123456789".Length);
                    randomString.Append("123456789"[randomIndex]);
                }
                return randomString.ToString();
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    int randomIndex = rnd.Next("ABCDEFGHIJKLMNOPQRSTUVWXYZ123456789".Length);
                    randomString.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZ123456789"[randomIndex]);
                }
                return randomString.ToString();
            }
        }

        public JsonResult OnPostGetSession()
        {
            try
            {
                // "0" stands for a request without a session profile.
                string orgId = SecuritySession.UserProfile != null ? LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() : "0";
                return new JsonResult(orgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// When the path is a URL with a query string, Path.GetExtension keeps the query, for
        /// example ".pdf?x=1"; any extension longer than 8 characters is cut at the first '?'. The
        /// dictionary indexer throws KeyNotFoundException for an extension not in GetMimeTypes.
        /// </summary>
        private string GetContentTypeonAzure(string path)
        {

            var types = GetMimeTypes();
            var ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext.Length > 8)
            {
                ext = ext.Split("?")[0];
            }
            return types[ext];
        }

        /// <summary>
        /// Streams a stored blob back through this server. The blob path follows
        /// Content/{org}/OCRData/{title}/{setupid}/{code}/{name}, the same layout
        /// OnPostImportBulkPdf uses with etype, sid, employee code and file name.
        /// </summary>
        public async Task OnGetViewAzure(int flag, string? code, string? title, string? name, string? setupid)
        {
            try
            {
                string FilePath = "";
                bool validA = false;
                // An in-app user without a session gets a redirect, but execution continues with
                // validA false.
                if (!IsSendByAPI)
                {
                    if (SecuritySession.UserProfile == null)
                    {
                        Response.Redirect(Url.Content("~/Pages/Baseframework/Security/Login"));
                    }
                    else
                    {
                        validA = true;
                    }
                }
                else
                    validA = true;
                // A segment fails IsPathSegment when it holds "." or ".." or a slash or backslash.
                // When that happens, or when validA is false, FilePath stays "" and the download
                // below throws, which the catch turns into a redirect to login. The organisation
                // id always comes from the session profile, including for API callers.
                if (validA && IsPathSegment(title) && IsPathSegment(setupid) && IsPathSegment(code) && IsPathSegment(name))
                    FilePath = AzureStorageProvider.GetAzureFile("Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/OCRData/" + title + "/" + setupid + "/" + code + "/" + name);
                // The extension is the text after the first dot, so "a.b.pdf" yields "b", and a
                // name with no dot throws IndexOutOfRangeException into the catch.
                string ext = name.Split('.')[1];
                string mimeType = string.Empty;
                if (ext == "pdf")
                    mimeType = "application/" + ext.Replace(".", "");
                else
                    mimeType = "image/" + ext.Replace(".", "");
                using (var client = new HttpClient())
                {
                    var bytes = await client.GetByteArrayAsync(FilePath);
                    // The response content type comes from the downloaded URL's extension via
                    // GetMimeTypes, not from the mimeType computed above.
                    Response.ContentType = GetContentTypeonAzure(FilePath);
                    Response.ContentLength = bytes.Length;
                    // Document types get an inline Content-Disposition so the browser displays
                    // them rather than saving them.
                    if (ext == "doc" || ext == "docx" || ext == "ppt" || ext == "pptx" || ext == "pdf" || ext == "xlsx")
                        Response.Headers.Add("Content-Disposition", "inline; filename=" + name);
                    await Response.Body.WriteAsync(bytes, 0, bytes.Length);
                    Response.Body.Flush();
                    client.Dispose();
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Response.Redirect(Url.Content("/Pages/Baseframework/Security/Login"));
            }
        }


        /// <summary>
        /// Downloads one blob from the fixed container into memory and returns it positioned at 0,
        /// so a reader starts at the first byte. It returns null when the blob does not exist, and
        /// it depends on StorageConnection having been set by an earlier construction.
        /// </summary>
        public static async Task<Stream> GetAzureFile(string blobPath)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
            CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
            CloudBlockBlob blockBlob = container.GetBlockBlobReference(blobPath);
            if (await blockBlob.ExistsAsync())
            {
                var stream = new MemoryStream();
                stream.Position = 0;
                await blockBlob.DownloadToStreamAsync(stream);
                stream.Position = 0;
                return stream;
            }
            return null;

        }

        /// <summary>
        /// Streams a locally stored document into the response and returns null, since the body is
        /// written directly. Only flag 1 builds a path; for any other flag FileName and path stay
        /// "", and the response depends on what ValidateDefaultExtension returns for "".
        /// </summary>
        public async Task<ActionResult> OnGetViewDocument(int flag, string? code, string? title, string? name, string? setupid)
        {
            var fileDir = _environment.WebRootPath;
            string noimage = Path.Combine(fileDir, "images", "no_image.png");
            try
            {
                bool validA = false;
                if (!IsSendByAPI)
                {

                    if (SecuritySession.UserProfile == null)
                    {
                        Response.Redirect(Url.Content("~/Pages/Baseframework/Security/Login"));
                    }
                    else
                    {
                        validA = true;
                    }
                }
                else
                    validA = true;
                if (validA)
                {
                    string path = "";
                    string docurl = null;
                    string FileName = "";
                    if (docurl == null)
                    {
                        if (flag == 1)
                        {
                            FileName = name;
                            string baseFolder;
                            // "Local Drive" resolves under the web root; every other
                            // configuration, including "Azure", builds the path under
                            // DocumentPath.
                            if (UploadConfiguration == "Local Drive")
                            {
                                baseFolder = Path.Combine(fileDir, "Content", SecuritySession.UserProfile.OrgId.ToString(), "OCRData");
                                path = Path.Combine(baseFolder, title, setupid, code, FileName);
                            }
                            else
                            {
                                baseFolder = DocumentPath + "/" + SecuritySession.UserProfile.OrgId.ToString() + "/OCRData";
                                path = baseFolder + "/" + title + "/" + setupid + "/" + code + "/" + name;
                            }
                            // A title, setupid, code or name that resolves outside the
                            // organisation's OCRData folder, for example one containing "..",
                            // blanks the path, so the File.Exists check fails and the placeholder
                            // image is sent.
                            if (!IsPathInsideFolder(baseFolder, path))
                            {
                                path = "";
                            }
                        }

                        // No body is written unless this helper accepts FileName.
                        if (LordeFen.Core.Common.Common.ValidateDefaultExtension(FileName))
                        {
                            if (System.IO.File.Exists(path))
                            {
                                WebClient client = new WebClient();
                                var data = client.DownloadData(path);
                                Response.ContentType = GetContentType(path);
                                Response.ContentLength = data.Length;
                                if (Path.GetExtension(path).ToLowerInvariant().ToString() == ".doc" || Path.GetExtension(path).ToLowerInvariant().ToString() == ".docx" || Path.GetExtension(path).ToLowerInvariant().ToString() == ".ppt" || Path.GetExtension(path).ToLowerInvariant().ToString() == ".pptx" || Path.GetExtension(path).ToLowerInvariant().ToString() == ".pdf" || Path.GetExtension(path).ToLowerInvariant().ToString() == ".xlsx")
                                    Response.Headers.Add("Content-Disposition", "inline; filename=" + FileName);
                                await Response.Body.WriteAsync(data, 0, data.Length);
                                Response.Body.Flush();
                                client.Dispose();
                            }
                            else
                            {
                                // The placeholder is sent with status 200 and content type
                                // image/jpeg.
                                var fileNoFound = Path.Combine(fileDir, "Images", "nofile.png");
                                Response.StatusCode = (int)HttpStatusCode.OK;
                                Response.ContentType = "image/jpeg";
                                await Response.SendFileAsync(fileNoFound);
                                Response.Body.Flush();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


            return null;
        }
        /// <summary>
        /// Compares full resolved paths. The base gets one trailing separator so that a sibling
        /// such as "OCRData2" does not pass as a child of "OCRData"; the comparison ignores case.
        /// Example: base "/d/1/OCRData" with path "/d/1/OCRData/x/../../y" resolves to "/d/1/y" and
        /// returns false.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Null counts as valid; ".", ".." and any value containing '/' or '\' are rejected.
        /// Examples: "E12" is valid, "a/b" and "..\\x" are not.
        /// </summary>
        private static bool IsPathSegment(string? value)
        {
            return value == null || (value != "." && value != ".." && value.IndexOfAny(new[] { '/', '\\' }) < 0);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an extension missing from GetMimeTypes, which
        /// OnGetViewDocument's catch logs.
        /// </summary>
        private string GetContentType(string path)
        {
            var types = GetMimeTypes();
            var ext = Path.GetExtension(path).ToLowerInvariant();
            return types[ext];
        }

        /// <summary>
        /// Keys are lowercase with a leading dot, matching the ToLowerInvariant lookups; the
        /// dictionary is rebuilt on every call.
        /// </summary>
        private Dictionary<string, string> GetMimeTypes()
        {
            return new Dictionary<string, string>
          {
            {".txt", "text/plain"},
            {".pdf", "application/pdf"},
            {".doc", "application/vnd.ms-word"},
            {".docx", "application/vnd.ms-word"},
            {".xls", "application/vnd.ms-excel"},
            {".xlsx", "application/vnd.openxmlformatsofficedocument.spreadsheetml.sheet"},
            {".png", "image/png"},
            {".jpg", "image/jpeg"},
            {".jpeg", "image/jpeg"},
            {".gif", "image/gif"},
            {".csv", "text/csv"}
        };
        }
    /// <summary>
    /// Packs one OCR record for _OCRReaderDB.AddOCRData; every caller in this class passes Status 0
    /// and leaves both JSON fields at "".
    /// </summary>
    public AddOCRData CreateInstanceOfAddOCRDataa(int RequestId, short MainTypeId, int SetupId, long EmployeeId, String Filename, short ConfigType, short Status,String JsonData= "", String ProcessedJsonData = "")
    {
        AddOCRData aData = new AddOCRData();
        aData.RequestId = RequestId;
        aData.MainTypeId = MainTypeId;
        aData.SetupId = SetupId;
        aData.EmployeeId = EmployeeId;
        aData.Filename = Filename;
        aData.ConfigType = ConfigType;
        aData.Status = Status;
        aData.JsonData = JsonData;
        aData.ProcessedJsonData = ProcessedJsonData;
        return aData;
    }

        /// <summary>
        /// Returns the upload configuration text, re-reading it directly for COrgId when the
        /// constructor left it null. Path.Combine with one argument returns that argument
        /// unchanged. The audit call needs a session profile, so a call without one reaches the
        /// catch and returns "".
        /// </summary>
        public async Task<JsonResult> OnPostGetConfiguration()
        {
            try
            {
                string ConfVal=string.Empty;
                if (UploadConfiguration == null)
                {
                     ConfVal = Path.Combine(helperObj.GetUserConfigurationValueDirect(COrgId, 0, "Utility.UploadConfiguration", 0));

                }
                else ConfVal = UploadConfiguration.ToString();

                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20339, "Download", 0, "", (Int32)ModuleENUM.ClinicalInformation, (Int32)ClinicalENUM.OCReader, false, false, null);
                return new JsonResult(ConfVal);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Runs the whole bulk OCR request: checks the names, stores and records every file under
        /// one request id, reads them back and posts them to the OCR service. It returns 404 when
        /// no LLM configuration exists, 409 with a message for duplicate employee codes or bad
        /// names, and otherwise the status and request message of the service response.
        /// </summary>
        public async Task<JsonResult> OnPostSendMultipleFile(long _IdVal, int q, string? eid, string? sid, string? etype, string? code, string? setup,int ocrType, List<IFormFile> multipleFile, bool allowMultiple = false, string? letter = "OCRdocument")
        {
            try
            {
                int llmCount = await DataAccessObjectLLMConfiguration.LLMConfigurationCount((int)LLMEnum.OCRReader);
                if (llmCount > 0)
                {
                    // ServicePointManager is process-wide, so this protocol choice applies beyond
                    // this request.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    // Nine digits from 1 to 9 always fit in an int; the same id goes into every
                    // AddOCRData row and into the posted request_id field.
                    int reqId = int.Parse(GenerateRandomString(9, 1));
                    // ocrType 1 and 2 each select their own OCRReader URL key; any other value
                    // selects the third.
                    string url = ocrType == 1 ? _configuration["OCRReader:UploadBulkPdf"] : ocrType==2? _configuration["OCRReader:UploadBulkPdfWithGeminiVision"]: _configuration["OCRReader:UploadBulkPdfWithGemini"];

                    var result = new HttpResponseMessage();
                    int statuscode = 0;
                    var sb = new StringBuilder();
                    var lsfFormFile = new List<IFormFile>();
                    var multifileName = new List<string>();
                    // With no files the method skips to the final return and reports the default
                    // HttpResponseMessage status 200 with a null request message.
                    if (multipleFile.Count > 0)
                    {
                        using (var handler = new HttpClientHandler())
                        {
                            using (HttpClient client = new HttpClient(handler))
                            {
                                List<string> listEmployeeCodeName = new List<string>();
                                foreach (var item in multipleFile)
                                {
                                    // The employee code is the text before the first underscore,
                                    // so "E123_jan.pdf" gives "E123". A lookup result of 0 marks
                                    // an unknown code; such files are counted and appended to sb
                                    // and left out of the duplicate check. A null scalar makes
                                    // long.Parse throw into the outer catch.
                                    var findEmployeeId = item.FileName.Split('_');
                                    string codeName = findEmployeeId[0];
                                    long getEmpIdData = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, codeName), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)));
                                    if (getEmpIdData == 0)
                                    {
                                        statuscode++;
                                        codeName += ",";
                                        sb.Append(codeName);
                                    }
                                    else
                                    {
                                        listEmployeeCodeName.Add(codeName);
                                        lsfFormFile.Add(item);
                                    }
                                }

                                // Two files for the same known code, such as "E1_a.pdf" and
                                // "E1_b.pdf", end the request with 409 before anything is stored.
                                if (listEmployeeCodeName.Count > 1)
                                {
                                    var findDuplicateEmployeeFile = listEmployeeCodeName
                                .GroupBy(name => name)
                                .Where(group => group.Count() > 1)
                                .Select(group => group.Key)
                                .ToList();
                                    if (findDuplicateEmployeeFile.Any())
                                    {
                                        string duplicateNames = "More than one file for same Employee Code are not allowed in same request. " + string.Join(", ", findDuplicateEmployeeFile);
                                        return new JsonResult(new { status = 409, data = duplicateNames });
                                    }

                                }

                                // After ".pdf" is removed, a name must be letters or digits, one
                                // underscore, then letters or digits. "E1_jan.pdf" passes;
                                // "E1_jan_2.pdf", "E1.pdf", "E-1_a.pdf" and any non-PDF fail,
                                // because a non-PDF leaves the tested text empty.
                                List<string> lsInvalidFile = new List<string>();
                                foreach (var item in multipleFile)
                                {
                                    string pattern = @"^[a-zA-Z0-9]+_[a-zA-Z0-9]+$";
                                    string fileNameWithoutExtension = string.Empty;
                                    Regex regex = new Regex(pattern);
                                    if (item.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                                    {
                                        fileNameWithoutExtension = item.FileName.Substring(0, item.FileName.Length - ".pdf".Length);
                                    }
                                    Match match = regex.Match(fileNameWithoutExtension);
                                    if (!match.Success)
                                    {
                                        lsInvalidFile.Add(item.FileName);
                                    }
                                }

                                if (lsInvalidFile.Count > 0)
                                {
                                    string InvalidFileName = "Following are invalid file format please read note. " + string.Join(", ", lsInvalidFile);
                                    return new JsonResult(new { status = 409, data = InvalidFileName });
                                }

                                foreach (var item in multipleFile)
                                {
                                    // Drops the last four characters (".pdf") and appends "_" plus
                                    // 16 random characters, so "E1_jan.pdf" is stored as "E1_jan_"
                                    // followed by 16 characters and ".pdf", giving each stored
                                    // copy a distinct name.
                                    string fileName = item.FileName.Substring(0, item.FileName.Length - 4);
                                    string npdfFileName = fileName + "_";
                                    string renamePdfFileName = npdfFileName + this.GenerateRandomString(16, 2).ToString();
                                    multifileName.Add(renamePdfFileName + ".pdf");
                                }
                                int countIndex = 0;
                                foreach (var multiFile in multipleFile)
                                {
                                    OCRReader.IndexModel.PdfStatus pdfData = new OCRReader.IndexModel.PdfStatus()
                                    {
                                        FileName = Path.GetFileName(multiFile.FileName),
                                        Status = "0"
                                    };

                                    IFormFile oneFile = multiFile;
                                    // FileArray is a static list on the OCRReader page model and
                                    // is shared by every request in the process. Each iteration
                                    // adds one entry, and OnPostImportBulkPdf clears the list on
                                    // most of its exit paths, so each call normally sees only the
                                    // current file. The call's result is not inspected; a file it
                                    // rejected is caught later by the count comparison.
                                    OCRReader.IndexModel.FileArray.Add(new OCRReader.IndexModel.UploadedFile() { FileName = multifileName[countIndex].ToString(), FileData = oneFile });

                                    await OnPostImportBulkPdf(_IdVal, q, eid, sid, etype, code, setup, allowMultiple, letter, oneFile, OCRReader.IndexModel.FileArray, multipleFile, pdfData.Status, reqId);
                                    countIndex++;
                                }
                                OCRReader.IndexModel.FileArray.Clear();
                                List<IFormFile> bofiles = new List<IFormFile>();
                                List<MultipartFormDataContent> multipartContents= new List<MultipartFormDataContent>();
                                // Reloads every row recorded under reqId, then opens each stored
                                // file again so the post sends exactly what was saved.
                                DataSet dsRow = await _OCRReaderDB.GetOCRDocumentFromRequestId(reqId, 0);
                                DataSet ds = dsRow;
                                DataTable dataTable = ds.Tables[0];
                                if (dataTable.Rows.Count > 0)
                                {
                                    foreach (DataRow dataRow in ds.Tables[0].Rows)
                                    {
                                        if (UploadConfiguration == "Azure")
                                        {
                                            string fileName = dataRow["FileName"]?.ToString();
                                            if (string.IsNullOrEmpty(fileName))
                                                continue;

                                            string orgId = SessionHelper.SecuritySession.UserProfile?.OrgId.ToString();
                                            string mainType = dataRow["MainType"]?.ToString();
                                            string setupId = dataRow["SetupId"]?.ToString();
                                            string employeeCode = dataRow["EmployeeCode"]?.ToString();

                                            // The row's MainType, SetupId and EmployeeCode rebuild
                                            // the same blob layout used at upload; backslashes
                                            // from Path.Combine become slashes.
                                            string blobPathOnAzure = System.IO.Path.Combine("Content", orgId, "OCRData", mainType, setupId, employeeCode, fileName).Replace("\\", "/");
                                            Stream? stream = await GetAzureFile(blobPathOnAzure);
                                            if (stream != null)
                                            {
                                                var file = new FormFile(stream, 0, stream.Length, null, fileName)
                                                {
                                                    Headers = new HeaderDictionary(),
                                                    ContentType = "application/octet-stream"
                                                };
                                                bofiles.Add(file);
                                            }
                                        }
                                        else
                                        {
                                            var fileNameWithExtension = dataRow["FileName"].ToString();



                                            // Non-Azure rows are looked up under wwwroot/Content
                                            // relative to the process current directory; a row
                                            // whose file is not found there is skipped.
                                            var folderPath = "wwwroot/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + dataRow["MainType"]?.ToString() + "/" + dataRow["SetupId"] + "/" + dataRow["EmployeeCode"];

                                            var fullPath = Path.Combine(Directory.GetCurrentDirectory(), folderPath, fileNameWithExtension);

                                            // Check if the file exists
                                            if (System.IO.File.Exists(fullPath))
                                            {
                                                // Extract file name and directory information
                                                var fileInfo = new FileInfo(fullPath);
                                                var fileName = fileInfo.Name;

                                                // Open the file stream
                                                var steam = new FileStream(fullPath, FileMode.Open, FileAccess.Read);

                                                // Create IFormFile instance
                                                var file = new FormFile((Stream)steam, 0, steam.Length, null, fileName)
                                                {
                                                    Headers = new HeaderDictionary(),
                                                    ContentType = "application/octet-stream"
                                                };
                                                bofiles.Add(file);
                                            }
                                        }
                                    }

                                }

                                // The post is sent only when every uploaded file was found again;
                                // otherwise no request is made and the default 200 status is
                                // returned.
                                if (multipleFile.Count == bofiles.Count)
                                {
                                    var content = new MultipartFormDataContent();

                                    try
                                    {
                                        foreach (var file in bofiles)
                                        {
                                            // Every part uses the form field name "files" and
                                            // keeps its stored file name; an exception while
                                            // adding parts is only logged, and the post still goes
                                            // out with the parts added so far.
                                            var fileContent = new StreamContent(file.OpenReadStream());
                                            fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
                                            content.Add(fileContent, "files", file.FileName);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.Error(ex.Message);
                                    }
                                    LLMConfig bLlm = new LLMConfig();
                                    bLlm = await DataAccessObjectLLMConfiguration.LLMConfigurationGetByReferenceId((int)LLMEnum.OCRReader);
                                    // Add parameters to the content
                                    content.Add(new StringContent(reqId.ToString()), "request_id");
                                    var currentDomain = $"{Request.Scheme}://{Request.Host}{Request.PathBase}";
                                    var apiUri = "api/v1.0";

                                    client.DefaultRequestHeaders.Add("Accept", "*/*");
                                    client.DefaultRequestHeaders.Add("User-Agent", "Thunder Client (https://www.thunderclient.com)");
                                    // The OCR key comes from the session value "OCRApiToken"; the
                                    // four model headers are added only when an LLM configuration
                                    // record is found.
                                    client.DefaultRequestHeaders.Add("OCREncryptedKey", HttpContext.Session.GetString("OCRApiToken"));
                                    client.DefaultRequestHeaders.Add("ApiUrl", currentDomain + "/" + apiUri);
                                    if(bLlm != null)
                                    {
                                        client.DefaultRequestHeaders.Add("model-provider", bLlm.ModelProvider);
                                        client.DefaultRequestHeaders.Add("model-name", bLlm.ModelName);
                                        client.DefaultRequestHeaders.Add("api-key", bLlm.APIKey);
                                        client.DefaultRequestHeaders.Add("base-url", bLlm.BaseURL);

                                    }
                                    result = await client.PostAsync(url, content);
                                    // A non-success status throws here, and the outer catch
                                    // returns only the generic exception message without a status.
                                    result.EnsureSuccessStatusCode();
                                    string ? responseString = await result.Content.ReadAsStringAsync();
                                    var jsonResponse = responseString;
                                    content = null;
                                }
                                return new JsonResult(new { status = result.StatusCode, data = result.RequestMessage });
                            }
                        }
                    }
                    return new JsonResult(new { status = result.StatusCode, data = result.RequestMessage });
                }
                return new JsonResult(new { status = 404, data = "" });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { data = "An exception occurred!" });
            }
        }
        /// <summary>
        /// Stores each FileArray entry and adds one OCR record per stored file under RequestID.
        /// Here eid is the main type id, sid the setup id, etype the folder name for the type, and
        /// code an optional employee code. It returns JsonResult(0) on rejection with the session
        /// "StatusCode" set, JsonResult(1) once the last or allowed file is done, and otherwise a
        /// redirect to the dashboard.
        /// </summary>
        public async Task<ActionResult> OnPostImportBulkPdf(long _IdVal, int q, string? eid, string? sid, string? etype, string? code, string? setup, bool allow, string? letter, IFormFile fileData, List<OCRReader.IndexModel.UploadedFile> FileArray, List<IFormFile> file, string? Status, int RequestID)
        {
            try
            {
                DateTime currentTime = DateTime.Now;
                // The session status starts at 200 on every call; later steps overwrite it with
                // 413 or the UploadImage result on rejection.
                HttpContext.Session.SetInt32("StatusCode", 200);
                string randomimage = RandomString();
                string statusMessage = "&errorcode=";
                // Runs only when no IFormFile list was passed: entries with an accepted extension
                // are copied into file, and IdVal and q are taken from the posted form.
                // OnPostSendMultipleFile always passes a non-empty list, so it skips this block.
                if (file.Count == 0 && FileArray.Count > 0)
                {
                    for (int i = 0; i < FileArray.Count; i++)
                    {
                        IFormFile fileName = FileArray[i].FileData;
                        if (Path.GetExtension(fileName.FileName).ToUpper() != ".PNG" && Path.GetExtension(fileName.FileName).ToUpper() != ".JPG" && Path.GetExtension(fileName.FileName).ToUpper() != ".JPEG" && Path.GetExtension(fileName.FileName).ToUpper() != ".BMP" && Path.GetExtension(fileName.FileName).ToUpper() != ".GIF" && Path.GetExtension(fileName.FileName).ToUpper() != ".WAV" && Path.GetExtension(fileName.FileName).ToUpper() != ".MID" && Path.GetExtension(fileName.FileName).ToUpper() != ".MIDI" && Path.GetExtension(fileName.FileName).ToUpper() != ".WMA" && Path.GetExtension(fileName.FileName).ToUpper() != ".MP3" && Path.GetExtension(fileName.FileName).ToUpper() != ".OGG" && Path.GetExtension(fileName.FileName).ToUpper() != ".RMA" && Path.GetExtension(fileName.FileName).ToUpper() != ".AVI" && Path.GetExtension(fileName.FileName).ToUpper() != ".MP4" && Path.GetExtension(fileName.FileName).ToUpper() != ".DIVX" && Path.GetExtension(fileName.FileName).ToUpper() != ".WMV" && Path.GetExtension(fileName.FileName).ToUpper() != ".DOC" && Path.GetExtension(fileName.FileName).ToUpper() != ".DOCX" && Path.GetExtension(fileName.FileName).ToUpper() != ".PDF" && Path.GetExtension(fileName.FileName).ToUpper() != ".XLS" && Path.GetExtension(fileName.FileName).ToUpper() != ".XLSX" && Path.GetExtension(fileName.FileName).ToUpper() != ".PPT" && Path.GetExtension(fileName.FileName).ToUpper() != ".PPTX")

                        {
                            randomimage = "";
                        }
                        else
                        {
                            file.Add(fileName);
                        }
                    }
                    if (Request.Form.Count > 0)
                    {
                        _IdVal = Convert.ToInt64(Request.Form["IdVal"].ToString());
                        q = int.Parse(Request.Form["q"].ToString());
                    }

                }

                int StatusCode = 200;
                // A single entry failing ValidateDefaultExtension marks the whole call 413.
                for (int i = 0; i < FileArray.Count; i++)
                {
                    if (!LordeFen.Core.Common.Common.ValidateDefaultExtension(FileArray[i].FileName))
                    {
                        StatusCode = 413;
                        HttpContext.Session.SetInt32("StatusCode", StatusCode);
                    }
                }
                // FileCount starts at the number of files in file and drops by one per FileArray
                // entry; reaching 0 marks the last file. Example: 3 files with one FileArray entry
                // leaves FileCount at 2, so the loop ends and the method clears the list and
                // redirects.
                int FileCount = file.Count;
                long ContentSize = 0;
                for (int j = 0; j < file.Count; j++)
                {
                    ContentSize += file[j].Length;
                }

                // The size limit is skipped when letter is null or "OCRdocument", which is the
                // default OnPostSendMultipleFile passes.
                if ((ContentSize > Convert.ToInt64(ContentLength)) && letter != null && letter != "OCRdocument")
                {
                    StatusCode = 413;
                }

                List<String> fileitem = new List<string>();
                string codefilename = "";
                for (int i = 0; i < FileArray.Count; i++)
                {
                    FileCount--;
                    // The Azure branch stores a file only when q is 0; any other q leaves that
                    // entry unstored and unrecorded.
                    if (UploadConfiguration == "Azure")
                    {
                        var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        var findFileName = Path.GetFileName(FileArray[i].FileName);
                        var blobClient = storageAccount.CreateCloudBlobClient();
                        var container = blobClient.GetContainerReference("lordefencontainer");
                        await container.CreateIfNotExistsAsync();
                        string OrgId = COrgId.ToString();
                        var fileName = System.IO.Path.GetFileName(FileArray[i].FileName);
                        var extension = System.IO.Path.GetExtension(findFileName).Replace(".", "");
                        var newName = fileName.Replace("." + extension, "");

                        if (q == 0)
                        {
                            string middleBit = "";
                            bool validA = false;
                            // The employee folder is code when given, else the text before the
                            // first underscore ("E1_jan_X.pdf" gives "E1"), else the whole name
                            // without its extension ("E1.pdf" gives "E1").
                            if (String.IsNullOrEmpty(code))
                            {
                                if (FileArray[i].FileName.Contains("_"))
                                {
                                    middleBit = FileArray[i].FileName.Split('_')[0];
                                }

                                else
                                {
                                    var extension1 = Path.GetExtension(FileArray[i].FileName).Replace(".", "");
                                    middleBit = FileArray[i].FileName.Replace("." + extension1, "");
                                }
                            }
                            else
                            {
                                middleBit = code;
                            }
                            fileName = fileName.Replace("." + extension, "");
                            fileName = fileName + "." + extension.ToString();
                            long empid = 0;
                            if (string.IsNullOrEmpty(code))
                            {
                                if (!validA)
                                {
                                    // Without a code, the employee id is looked up from the folder
                                    // name within the session organisation; with a code, the code
                                    // is looked up with COrgId passed as text.
                                    empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, middleBit), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)));
                                }
                            }
                            else
                            {
                                empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, OrgId)));
                            }

                            // Layout Content/{org}/OCRData/{etype}/{sid}/{employee}/{file};
                            // OnGetViewAzure and OnPostSendMultipleFile read blobs back with this
                            // same shape.
                            object blobPath = "Content/" + OrgId + "/OCRData/" + etype + "/" + sid + "/" + middleBit + "/" + fileName;

                            // An earlier rejection stops the call before anything is uploaded;
                            // otherwise the blob is uploaded and then recorded.
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(FileArray[i].FileData, blobPath.ToString());
                                var returnType = await _OCRReaderDB.AddOCRData(CreateInstanceOfAddOCRDataa(Convert.ToInt32(RequestID), Convert.ToInt16(eid), Convert.ToInt32(sid), Convert.ToInt64(empid), fileName, Convert.ToInt16(ConfigType),0));
                            }
                            else
                            {
                                HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            // Only the last file of the batch returns 1; earlier ones fall through
                            // to the clear and redirect at the end.
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);

                            }

                        }
                    }
                    else
                    {
                        // Builds wwwroot/Content/{org}/OCRData/{etype}/{sid} one level at a time,
                        // relative to the process current directory; both arms of each check
                        // append the same segment.
                        var fileDir = "wwwroot/Content/";

                        if (!System.IO.Directory.Exists(fileDir + SecuritySession.UserProfile.OrgId))
                        {
                            System.IO.Directory.CreateDirectory(fileDir + SecuritySession.UserProfile.OrgId);
                            fileDir = fileDir + SecuritySession.UserProfile.OrgId;
                        }
                        else
                            fileDir = fileDir + SecuritySession.UserProfile.OrgId;
                        if (!System.IO.Directory.Exists(fileDir + "/OCRData"))
                        {
                            System.IO.Directory.CreateDirectory(fileDir + "/OCRData");
                            fileDir = fileDir + "/OCRData";
                        }
                        else
                            fileDir = fileDir + "/OCRData";
                        if (!System.IO.Directory.Exists(fileDir + "/" + etype))
                        {
                            System.IO.Directory.CreateDirectory(fileDir + "/" + etype);
                            fileDir = fileDir + "/" + etype;
                        }
                        else
                            fileDir = fileDir + "/" + etype;
                        if (!System.IO.Directory.Exists(fileDir + "/" + sid))
                        {
                            System.IO.Directory.CreateDirectory(fileDir + "/" + sid);
                            fileDir = fileDir + "/" + sid;
                        }
                        else
                            fileDir = fileDir + "/" + sid;
                        // null and "Local Drive" target the wwwroot path and "Different Drive"
                        // targets DocumentPath; any other configuration leaves the target "".
                        string finalOnpremlocation = "";
                        if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                            finalOnpremlocation = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/";
                        else if (UploadConfiguration == "Different Drive")
                            finalOnpremlocation = DocumentPath + "/" + SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/";
                        String emp = "";
                        bool validA = false;
                        // The employee subfolder follows the same rule as in the Azure branch. It
                        // is created under the wwwroot tree even for "Different Drive", where
                        // UploadImage creates the DocumentPath folder itself.
                        if (code == null || code == "")
                        {
                            if (FileArray[i].FileName.Contains("_"))
                            {
                                emp = FileArray[i].FileName.Split('_')[0];
                                if (!System.IO.Directory.Exists(fileDir + "/" + emp))
                                {
                                    System.IO.Directory.CreateDirectory(fileDir + "/" + emp);
                                }
                            }
                            else
                            {
                                var extension1 = Path.GetExtension(FileArray[i].FileName).Replace(".", "");
                                emp = FileArray[i].FileName.Replace("." + extension1, "");
                                if (!System.IO.Directory.Exists(fileDir + "/" + emp + "/"))
                                {
                                    System.IO.Directory.CreateDirectory(fileDir + "/" + emp);
                                }
                            }

                            if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                                finalOnpremlocation = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + emp + "/";
                            else if (UploadConfiguration == "Different Drive")
                                finalOnpremlocation = DocumentPath + "/" + SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + emp + "/";
                        }
                        else
                        {
                            if (!System.IO.Directory.Exists(fileDir + "/" + code))
                            {
                                System.IO.Directory.CreateDirectory(fileDir + "/" + code);
                            }

                            if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                                finalOnpremlocation = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + code + "/";
                            else if (UploadConfiguration == "Different Drive")
                                finalOnpremlocation = DocumentPath + "/" + SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + code + "/";
                        }

                        var fileName = FileArray[i].FileName;
                        var extension = Path.GetExtension(fileName).Replace(".", "");
                        fileName = fileName.Replace("." + extension, "");
                        int fcount = 0;
                        // fcount counts files already in the target folder. Local Drive resolves
                        // the folder from ContentRootPath; Different Drive counts 0 when the
                        // folder does not exist.
                        if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                            fcount = System.IO.Directory.GetFiles(_environment.ContentRootPath + "/" + finalOnpremlocation).Length;
                       
                        else
                        {
                            if (System.IO.Directory.Exists(finalOnpremlocation))
                            {
                                fcount = System.IO.Directory.GetFiles(finalOnpremlocation).Length;
                            }
                            else
                            {
                                fcount = 0;
                            }
                        }
                        // With allow true a file is stored only into an empty folder, so each
                        // employee folder keeps at most one file; with allow false every file is
                        // stored.
                        if ((allow && fcount == 0) || !allow)
                        {
                            fileName = fileName + "." + extension.ToString();
                            if (StatusCode == 200)
                            {
                                // The 200 or 400 from UploadImage becomes StatusCode, and a 400
                                // makes the block below return 0.
                                StatusCode = await UploadImage(fileName, FileArray[i].FileData, finalOnpremlocation);
                            }
                        }
                        long empid = 0;
                        if (code == "" || code == null)
                        {
                            if (!validA)
                            {
                                empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, emp), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)));
                            }
                        }
                        else
                        {
                            empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)));
                        }
                        // The three blocks split by configuration (null, "Different Drive",
                        // anything else) and share the same rules: a failed status returns 0 with
                        // the session set, otherwise a record is added unless allow is true and
                        // the folder already held files. Only the last block clears FileArray.
                        if (UploadConfiguration == null)
                        {
                            if (StatusCode != 200)
                            {
                                HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            if (allow == true && fcount == 0)
                            {
                                var returnType = await _OCRReaderDB.AddOCRData(CreateInstanceOfAddOCRDataa(Convert.ToInt32(RequestID), Convert.ToInt16(eid), Convert.ToInt32(sid), Convert.ToInt64(empid), fileName, Convert.ToInt16(ConfigType), 0));


                            }
                            else if (allow != true)
                            {
                                var returnType = await _OCRReaderDB.AddOCRData(CreateInstanceOfAddOCRDataa(Convert.ToInt32(RequestID), Convert.ToInt16(eid), Convert.ToInt32(sid), Convert.ToInt64(empid), fileName, Convert.ToInt16(ConfigType), 0));

                            }
                        }
                        if (UploadConfiguration == "Different Drive")
                        {
                            if (StatusCode != 200)
                            {
                                HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            if (allow == true && fcount == 0)
                            {
                                var returnType = await _OCRReaderDB.AddOCRData(CreateInstanceOfAddOCRDataa(Convert.ToInt32(RequestID), Convert.ToInt16(eid), Convert.ToInt32(sid), Convert.ToInt64(empid), fileName, Convert.ToInt16(ConfigType),0));

                            }
                            else if (allow != true)
                            {
                                var returnType = await _OCRReaderDB.AddOCRData(CreateInstanceOfAddOCRDataa(Convert.ToInt32(RequestID), Convert.ToInt16(eid), Convert.ToInt32(sid), Convert.ToInt64(empid), fileName, Convert.ToInt16(ConfigType), 0));

                            }
                        }
                        if (UploadConfiguration != "Different Drive" && UploadConfiguration != null)
                        {
                            if (StatusCode != 200)
                            {
                                HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            if (allow == true && fcount == 0)
                            {
                                var returnType = await _OCRReaderDB.AddOCRData(CreateInstanceOfAddOCRDataa(Convert.ToInt32(RequestID), Convert.ToInt16(eid), Convert.ToInt32(sid), Convert.ToInt64(empid), fileName, Convert.ToInt16(ConfigType), 0));

                            }
                            else if (allow != true)
                            {
                                var returnType = await _OCRReaderDB.AddOCRData(CreateInstanceOfAddOCRDataa(Convert.ToInt32(RequestID), Convert.ToInt16(eid), Convert.ToInt32(sid), Convert.ToInt64(empid), fileName, Convert.ToInt16(ConfigType),0));
                                FileArray.Clear();
                            }
                        }

                        // allow true returns 1 after the first entry; otherwise 1 comes back only
                        // once FileCount reaches 0.
                        if (allow == true)
                        {
                            return new JsonResult(1);
                        }
                        else
                        {
                            if (allow != true && FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }

                    }
                }
                // Reached when the loop ends without returning; the shared list is cleared before
                // the redirect, and the catch below redirects the same way.
                FileArray.Clear();
                return LocalRedirect("~/main/baseframework/MyDashboard");


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return LocalRedirect("~/main/baseframework/MyDashboard");
            }

        }
        /// <summary>
        /// Lists stored OCR documents for one employee code and setup, filtered by this caller's
        /// ConfigType, as { Value: rows }; a failure returns 400 with the exception message.
        /// </summary>
        public async Task<IActionResult> OnGetImportBulk(string EmployeeCode, int SetupId)
        {
            try
            {
                DataSet dsRow = await _OCRReaderDB.GetOCRDocuments(EmployeeCode, SetupId, Convert.ToInt16(ConfigType));
                var json = new { Value = clConnObj.DataTableToJSONArray(dsRow.Tables[0], false) };
                return new JsonResult(json);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return BadRequest(new { error = ex.Message });
            }
        }

        /// <summary>
        /// The DataSet is serialized to a string first and then wrapped again by JsonResult, so the
        /// client receives a JSON string that itself holds JSON.
        /// </summary>
        public async Task<IActionResult> OnPostChangeTestParameterDropDown()
        {
            DataSet ds = new DataSet();
            try
            {
                DataSet dsRow = await _OCRReaderDB.CheckStandardValueType();
                ds = dsRow;
                string jsonResult = ConvertDataSetToJson(ds);
                return new JsonResult(jsonResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return BadRequest(new { error = ex.Message });
            }
        }
        /// <summary>  
        ///  GetAllOCRDocuments (OCR Reader Document Listing)
        /// </summary>  
        /// <returns> List of all OCR documents </returns>  
        public async Task<JsonResult> OnGetGetAllOCRDocuments(OCRDocumentSearch oCRDocumentSearch)
        {
            try
            {
                var data = new SearchOCRData();
                // Dates are sent as text in year/month/day form with four, two and two digits; a
                // missing date stays null.
                data.FromDate = oCRDocumentSearch.FromDate.HasValue ? Convert.ToDateTime(oCRDocumentSearch.FromDate.Value).ToString("yyyy/MM/dd") : null;
                data.ToDate = oCRDocumentSearch.ToDate.HasValue ? Convert.ToDateTime(oCRDocumentSearch.ToDate.Value).ToString("yyyy/MM/dd") : null;
                data.Status = oCRDocumentSearch.Status;
                data.ConfigType = Convert.ToInt16(ConfigType);
                data.SetupId = oCRDocumentSearch.RoundId;
                data.MainTypeId = oCRDocumentSearch.MainTypeId;
                // Convert.ToInt16 throws an OverflowException for an organisation id above 32767,
                // which ends in the empty-string result.
                data.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                DataSet dsRow = await _OCRReaderDB.GetAllOCRDocuments(data);
                // The search audit entry is written only when CheckDsIsNull returns true;
                // Tables[0] is read in either case.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsRow) == true)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20339, "Search", 0, "", (Int32)ModuleENUM.ClinicalInformation, (Int32)ClinicalENUM.OCReader, false, false, null);
                }
                var json = new { Value = clConnObj.DataTableToJSONArray(dsRow.Tables[0], false) };
                return new JsonResult(json);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(string.Empty);
        }

        /// <summary>
        /// Exports OCR data for the given request ids as base64 Excel. Export type 1 returns the
        /// raw sheet; any other type runs examination validation and returns the validation sheet
        /// with its error list. Blank requestIds falls through to "Something went wrong!".
        /// </summary>
        public async Task<IActionResult> OnPostExportOCRExcel(string requestIds, short examinationType, int exportType)
        {
            DataSet dsOCRData = new DataSet();
            try
            {
                if (!string.IsNullOrWhiteSpace(requestIds))
                {
                    DataSet dsRow = await _OCRReaderDB.GetOCRDataForExportAndValidate(requestIds);
                    dsOCRData = dsRow;
                    if (dsOCRData == null || dsOCRData.Tables.Count <= 0 || dsOCRData.Tables[0].Rows.Count <= 0)
                    {
                        return new JsonResult(new { excelBase64 = "", message = "No data found in selected file!" });
                    }

                    if (exportType == 1)
                    {
                        byte[] applicationXlsx = commonObjExam.GenerateExcelFile(dsOCRData);
                        string fileAsBase64String = System.Convert.ToBase64String(applicationXlsx);
                        // Output of ten or fewer base64 characters is treated as no data.
                        if (!string.IsNullOrWhiteSpace(fileAsBase64String) && fileAsBase64String.Length > 10)
                        {
                            return new JsonResult(new { excelBase64 = fileAsBase64String, message = string.Empty });
                        }
                        return new JsonResult(new { excelBase64 = "", message = "No data found in selected file!" });
                    }
                    else
                    {
                        ValidateExaminationDetail validateExaminationDetail = new ValidateExaminationDetail();
                        validateExaminationDetail.ExaminationTypeId = examinationType;
                        validateExaminationDetail.OrgId = (short)SecuritySession.UserProfile.OrgId;
                        validateExaminationDetail.Type = exportType;
                        validateExaminationDetail.EntryType = "OCR";
                        validateExaminationDetail.SetupGroupId = 0;
                        validateExaminationDetail.IsMandatoryDoctor = false;
                        JsonResult j = await commonObjExam.ValidateExaminationAllDetails(dsOCRData, validateExaminationDetail);
                        // Convert JsonResult to a JSON string
                        string jsonString = JsonConvert.SerializeObject(j);
                        dynamic jo = Newtonsoft.Json.Linq.JObject.Parse(jsonString);
                        string validationError = jo.Value.ErrorList.ToString();
                        string excelColumName = jo.Value.ExcelBase64.ToString();
                        return new JsonResult(new { excelBase64 = excelColumName, message = validationError });
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Something went wrong!";
            }
            return new JsonResult(new { excelBase64 = string.Empty, message = "Something went wrong!" });
        }
        /// <summary>
        /// Validates an Excel file whose path, relative to the web root, is stored in the session
        /// value "ImagePath"; the body must carry maintypeid.
        /// </summary>
        public async Task<JsonResult> OnPostValidateExaminationDetails([FromBody] object _str)
        {
            try
            {
                if (String.IsNullOrEmpty(HttpContext.Session.GetString("ImagePath")))
                {
                    return new JsonResult(new { excelBase64 = string.Empty, message = "File not exists, Please import file again!" });
                }
                dynamic data = JObject.Parse(_str.ToString());
                if (HttpContext.Session.GetString("ImagePath") != null)
                {
                    string path = _environment.WebRootPath + "/" + HttpContext.Session.GetString("ImagePath");
                    var fileExists = System.IO.File.Exists(path);
                    if (fileExists)
                    {
                        var dsFromExcel = ExportToExcelCommon.ReadExcelDataSet(path);
                        // The file is deleted right after reading, so a repeat call for the same
                        // path returns "File not exists, Please import file again!".
                        System.IO.File.Delete(path);
                        ValidateExaminationDetail validateExaminationDetail = new ValidateExaminationDetail();
                        // A body without maintypeid throws here, and the caller receives
                        // "Something went wrong!".
                        validateExaminationDetail.ExaminationTypeId = short.Parse(data.maintypeid.Value.ToString());
                        validateExaminationDetail.OrgId = (short)SecuritySession.UserProfile.OrgId;
                        validateExaminationDetail.Type = 2;
                        validateExaminationDetail.EntryType = "OCR";
                        validateExaminationDetail.SetupGroupId = 0;
                        validateExaminationDetail.IsMandatoryDoctor = false;
                        JsonResult j = await commonObjExam.ValidateExaminationAllDetails(dsFromExcel, validateExaminationDetail);
                        // Convert JsonResult to a JSON string
                        string jsonString = JsonConvert.SerializeObject(j);
                        dynamic jo = Newtonsoft.Json.Linq.JObject.Parse(jsonString);
                        string validationError = jo.Value.ErrorList.ToString();
                        string excelColumName = jo.Value.ExcelBase64.ToString();
                        return new JsonResult(new { excelBase64 = excelColumName, message = validationError });
                    }
                    return new JsonResult(new { excelBase64 = string.Empty, message = "File not exists, Please import file again!" });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { excelBase64 = string.Empty, message = "Something went wrong!" });
        }
    }
}
