/*
 * Runs an OCR workflow for examination documents. A single PDF goes to an external conversion
 * service, which returns one base64 image per page. Those images are saved under
 * wwwroot/Content/{org}/OCRReader/{guid}, and a chosen page is later sent to a second OCR endpoint
 * that returns JSON. Bulk uploads of employee PDFs are checked against employee codes, stored
 * according to the upload configuration, recorded as history rows tagged with a request id, and
 * read back by that id to be posted to a bulk OCR endpoint. Mapping results are then fetched by
 * request id and run through CommonExaminationValidation, which returns an error list and a base64
 * Excel file. The constructor resolves the caller from the session or from request headers and
 * sets UploadConfiguration, which most storage and viewing handlers branch on. The static
 * FileArray carries files from OnPostSendMultipleFile into OnPostImportBulkPdf.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.OcrBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Resources.Resourcefiles;
using Quartz.Impl.Triggers;
using System.Data;
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Data.SqlClient;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.IdentityModel.Tokens;
using System.Text.RegularExpressions;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using System.Net.Http;
using SkiaSharp;

namespace LordeFen.Web.Pages.Pages.Examination.OCRReader
{
    /// <summary>
    /// Page model whose handlers are called by the page's scripts and mostly return JSON.
    /// Per-request identity (org, user, store location) and the storage mode are fixed in the
    /// constructor, so handlers read them as fields instead of looking them up again.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned from getconnectionstring(configuration) in the constructor, not from the
        /// injected options, and passed to every data-access helper built below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        private readonly IWebHostEnvironment env;
        public IHttpContextAccessor httpContextAccessor;
        public string ScreenName { get; set; }
        /// <summary>
        /// Static, so it holds the value read by the most recently constructed instance. It is
        /// parsed as the Azure storage account connection when UploadConfiguration is "Azure".
        /// </summary>
        public static string StorageConnection { get; private set; }
        /// <summary>
        /// Static base folder used instead of wwwroot/Content when UploadConfiguration is
        /// "Different Drive", and for viewing documents when the configuration is anything other
        /// than "Local Drive".
        /// </summary>
        public static string DocumentPath { get; private set; }
        public string EmployeeCode { get; set; }

        [BindProperty]
        public int ExaminationType { get; set; }

        [BindProperty]
        public bool IsDenyMultiple { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int SubGroupId { get; set; }

        [BindProperty]
        public int ListTypeId { get; set; }

        [BindProperty]
        public int MainGroupId { get; set; }

        [BindProperty]
        public int SampleId { get; set; }

        [BindProperty]
        public int Round { get; set; }

        [BindProperty]
        public int Type { get; set; }

        public string Status { get; set; }

        public int OCRType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlExaminationType1 { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlExaminationType2 { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        public string EmployeeName { get; set; }
        public long EmployeeId { get; set; }

        [BindProperty]
        public int LocationId { get; set; }

        public int Id { get; set; }

        public int ConfigType { get; set; }

        public int ViewData { get; set; }

        public int? hdnNavId { get; private set; }
        public int? hdnDepartment { get; private set; }

        public DateTime? FromDate { get; set; }
        public DateTime? TODate { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// Compared with the summed upload size in OnPostImportBulkPdf; Convert.ToInt64 turns a
        /// null string into 0.
        /// </summary>
        public static string ContentLength { get; private set; }
        public long UserId { get; set; }
        public int? hdnParticipantSourceTypeId { get; private set; }
        public string hdnReferenceEmployeeId { get; private set; }

        public string imagePath { get; private set; }
        public string hdnRequesId { get; private set; }
        /// <summary>
        /// Set once in the constructor. The code compares it with "Azure", "Different Drive" and
        /// "Local Drive", and a null value is handled like "Local Drive" in most branches. The
        /// storage location, the folder layout and ConfigType all follow from it.
        /// </summary>
        public readonly string UploadConfiguration;
        public bool IsSendByAPI { get; set; }
        public string hdnGUID { get; private set; }
        public string FileFormat { get; set; }
        public List<TestParameter> TestParameterMasterOtherList { get; set; }
        /// <summary>
        /// Static list, so one instance shared by every request to this page.
        /// OnPostSendMultipleFile appends to it, OnPostImportBulkPdf receives it as its FileArray
        /// parameter, and both clear it at various points.
        /// </summary>
        public static List<UploadedFile> FileArray = new List<UploadedFile>();
        public IFormFile Upload { get; set; }
        /// <summary>
        /// Parsed with int.Parse in the constructor; a missing or non-numeric setting throws there,
        /// and the constructor's catch then leaves every later field at its default.
        /// </summary>
        private readonly int ImportExaminationMAXLimit;
        public int cOrgId { get; set; }
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }
        private readonly IRuleEngineProvider _ruleEngineProvider;

        // For OCR Parameter Mapping
        [BindProperty]
        public List<SelectListItem> ddlImageDropdown { get; set; }
        [BindProperty]
        public string Images { get; set; }
        [BindProperty]
        public List<ImageDetailList> GuidList { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public int Examid { get; set; }

        /// <summary>
        /// One page image produced by OnPostSendFile. Value and Text are both the file name without
        /// extension, for example "Page 3", and FilePath is the relative path on disk.
        /// </summary>
        public class ImageDetailList
        {
            public string Value { get; set; }
            public string Text { get; set; }
            public string FilePath { get; set; }
        }

        /// <summary>
        /// Wrapper for a single image string.
        /// </summary>
        public class ImageDatas
        {
            public string imageData { get; set; }
        }

        /// <summary>
        /// Pairs the name a file is stored under with the uploaded file itself.
        /// OnPostSendMultipleFile sets FileName to a reformatted name with a random suffix, so it
        /// differs from FileData.FileName.
        /// </summary>
        public class UploadedFile
        {
            public string FileName { get; set; }
            public IFormFile FileData { get; set; }
        }
        /// <summary>
        /// Shape of the conversion service's response: one base64 string per PDF page, in page
        /// order.
        /// </summary>
        public class ImageData
        {
            public List<string> Images { get; set; }
        }

        /// <summary>
        /// Per-file status; OnPostSendMultipleFile sets it to "Pending" and passes it on as the
        /// history row's Status.
        /// </summary>
        public class PdfStatus
        {
            public string FileName { get; set; }
            public string Status { get; set; }
        }

        /// <summary>
        /// Target type for OnGetTestParameterList; the stored procedure's TypeName column is mapped
        /// onto ParameterValueType.
        /// </summary>
        public class Test
        {
            public string ParameterValueType { get; set; }
        }

        /// <summary>
        /// This and the accessors below build a new helper object on every read, so each use gets a
        /// fresh instance carrying the current connection string, settings and context.
        /// </summary>
        private LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeDetailsDB EmployeeDetailsDBObject
        {
            get { return new LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeDetailsDB(strConnectionString); }
        }
        private ExaminationDB objExam
        {
            get { return new ExaminationDB(strConnectionString, appSetting); }
        }

        private CommonExaminationValidation commonObjExam
        {
            get { return new CommonExaminationValidation(strConnectionString, appSetting, Configuration, _httpContextAccessor, _ruleEngineProvider); }
        }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.TestParameterDB DBObjTestParameterMaster
        {
            get
            {
                return new LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.TestParameterDB(strConnectionString);
            }
        }
        public CommonController _commonController
        {
            get { return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env); }
        }
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OCRReaderDB DataAccessObjectOcrReader
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OCRReaderDB(strConnectionString, appSetting, Configuration);
            }
        }

        public OCRReaderController _OCRReaderController
        {
            get
            {
                // The second and third constructor arguments are passed as null.
                return new OCRReaderController(strConnectionString, null, null, Configuration, _httpContextAccessor);
            }
        }
        private LordeFen.Core.Helper helperObj
        {
            get { return new LordeFen.Core.Helper(strConnectionString); }
        }
        public IConfiguration Configuration { get; }
        private static LordeFen.Core.Business.ClinicalInformationBE.Examination ExaminationSearchObject = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
        /// <summary>
        /// Runs for every request that reaches this page. Everything is inside one try, so a
        /// failure at any step is logged and the remaining fields keep their defaults, for example
        /// UploadConfiguration stays null and ConfigType stays 0.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor _httpContextAccessor, IConfiguration configuration, IRuleEngineProvider ruleEngineProvider)
            : base(_httpContextAccessor, _strConnectionString)
        {
            try
            {
                httpContextAccessor = _httpContextAccessor;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.OCRReader, strConnectionString);
                // Reads hdnNavId from the query string of the current request.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                Configuration = configuration;
                env = hostingEnvironment;
                _ruleEngineProvider = ruleEngineProvider;
                // Throws when the setting is missing or not a whole number, which skips the rest
                // of the constructor.
                ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.ImportExaminationMAXLimit"));
                // A session profile means a signed-in browser user. Without one the request is
                // treated as an API call, and identity comes from the UserId, OrgId and
                // StoreLocationId headers instead.
                if (SessionHelper.SecuritySession.UserProfile != null)
                {
                    IsSendByAPI = false;
                    cOrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                    StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    IsSendByAPI = true;
                    // Convert.ToInt64 of an empty string throws FormatException, so an API call
                    // without these headers ends the constructor early through the catch.
                    UserId = Convert.ToInt64(httpContextAccessor.HttpContext.Request.Headers["UserId"].ToString());
                    cOrgId = Convert.ToInt32(httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString());
                    StoreLocationId = Convert.ToInt32(httpContextAccessor.HttpContext.Request.Headers["StoreLocationId"].ToString());
                }
                if (IsSendByAPI)
                {
                    // API calls have no session, so the setting is read directly for the org id
                    // taken from the header rather than through the session-based helper.
                    UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration");
                }
                else
                {
                    UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                }
                // Maps the storage mode to a number that is stored with history rows and passed to
                // the document queries. For example "Azure" gives 3, "Different Drive" gives 2,
                // and "Local Drive", null or any other value gives 1. OnPostGetDocuments uses a
                // different 0/1/2 numbering.
                ConfigType = UploadConfiguration == "Azure" ? 3 : ((UploadConfiguration == "Different Drive") ? 2 : 1);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Fills the three examination type dropdowns with the same first two entries of the master
        /// list; each list is a separate copy.
        /// </summary>
        public async Task OnGet()
        {
            
            ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0");
            ddlExaminationType = ddlExaminationType.Take(2).ToList();
            ddlExaminationType1 = ddlExaminationType.Take(2).ToList();
            ddlExaminationType2 = ddlExaminationType.Take(2).ToList();
        }

        /// <summary>
        /// Converts one uploaded PDF into page images. The service returns base64 pages, which are
        /// written as "Page N.jpg" into a new GUID folder. The client then receives the raw
        /// response, a dropdown of page names and the GUID, which it must send back to
        /// OnGetRetrieveImagePath.
        /// </summary>
        public async Task<JsonResult> OnPostSendFile()
        {
            var api = Configuration["OCRReader:ConvertToImgURl"];
            // Read before the try, so a post with no file throws out of the handler instead of
            // returning the JSON error message.
            var pdf = Request.Form.Files[0];
            try
            {
                using (var httpClientHandler = new HttpClientHandler())
                {
                    // ServicePointManager.SecurityProtocol is a process-wide static setting, so
                    // assigning it here affects other outbound connections that use it too.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    using (var httpClient = new HttpClient(httpClientHandler))
                    {
                        var content = new MultipartFormDataContent();
                        content.Add(new StreamContent(pdf.OpenReadStream()), "file", pdf.FileName);
                        var response = await httpClient.PostAsync(api, content);
                        // Every call creates a fresh GUID, so each conversion gets its own folder
                        // under the org's OCRReader directory.
                        hdnGUID = Guid.NewGuid().ToString();

                        if (response.IsSuccessStatusCode)
                        {
                            var responseData = await response.Content.ReadAsStringAsync();
                            var directory = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/OCRReader/" + hdnGUID + "/";


                            // Clears any files already in the target folder before the new pages
                            // are written.
                            if (Directory.Exists(directory))
                            {
                                // Get all files in the directory
                                string[] files = Directory.GetFiles(directory);

                                // Loop through the files and delete each one
                                foreach (string file in files)
                                {
                                    System.IO.File.Delete(file);
                                }
                            }

                            // Assumes the success body has an Images array; a different shape
                            // makes result or result.Images null and the loop below throws into
                            // the catch.
                            var result = JsonConvert.DeserializeObject<ImageData>(responseData);
                            var folderPath = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/OCRReader/" + hdnGUID + "/";

                            Directory.CreateDirectory(folderPath);
                            var path = "";
                            // Page numbers come from the array index, so an empty entry is skipped
                            // but still uses up its number. For example, if the second of three
                            // entries is empty, the folder holds "Page 1.jpg" and "Page 3.jpg".
                            for (int i = 0; i < result.Images.Count; i++)
                            {
                                var base64String = result.Images[i].ToString();
                                if (!string.IsNullOrEmpty(base64String))
                                {

                                    byte[] imageBytes = Convert.FromBase64String(base64String);

                                    // Save the image to the specified folder
                                    path = Path.Combine(folderPath, $"Page {i + 1}.jpg");
                                    await System.IO.File.WriteAllBytesAsync(path, imageBytes);

                                }
                            }

                            // Built from a directory listing, and Directory.GetFiles does not
                            // guarantee order, so dropdown entries may not follow page order.
                            GuidList = Directory.GetFiles(folderPath)
                                 .Select(path => new ImageDetailList
                                 {
                                     FilePath = path,
                                     Text = Path.GetFileNameWithoutExtension(path),
                                     Value = Path.GetFileNameWithoutExtension(path)
                                 })
                                 .ToList();

                            List<SelectListItem> Examtype = GuidList.Select(g => new SelectListItem
                            {
                                Value = g.Value,
                                Text = g.Text
                            }).ToList();
                            // Images holds the service's raw response text, not the saved paths;
                            // the client uses hdnGUID and the page names to address the saved
                            // images.
                            return new JsonResult(new { Images = responseData, ddlImageDropdown = Examtype, hdnGUID, message = "Files uploaded successfully!" });
                        }
                        else
                        {
                            // A non-success status is written to the console only, and the client
                            // gets a generic failure message without the status code.
                            Console.WriteLine($"Error: {response.StatusCode} - {response.ReasonPhrase}");
                            return new JsonResult(new { message = "Files upload failed!" });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Exception: {ex.Message}");
                return new JsonResult(new { message = "An exception occurred!" });
            }
        }

        /// <summary>
        /// Returns the setup master entries for a chosen examination main type, scoped to the
        /// session's org and store location. Zero or a negative id returns an empty JSON string
        /// instead of a list.
        /// </summary>
        public async Task<JsonResult> OnGetChangeExaminationtypeDropDown(int ExaminationType)
        {
            try
            {
                if (ExaminationType > 0)
                {
                    var BEobj = new Core.Application.MasterBE.SetupMaster();
                    BEobj.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    BEobj.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    BEobj.MainTypeId = Convert.ToInt32(ExaminationType.ToString());
                    LordeFen.Infrastructure.Web.PageController.CommonMasterDDL DBObj = new LordeFen.Infrastructure.Web.PageController.CommonMasterDDL(strConnectionString);
                    List<SelectListItem> list = await DBObj.GetSetupMasterList(BEobj);
                    return new JsonResult(list);

                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        /// <summary>
        /// EmployeeCode.ToString() throws on a null code here, before GetEmployeeDetail's catch can
        /// handle it.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            var returnData = await GetEmployeeDetail(EmployeeCode.ToString());

            return new JsonResult(returnData);


        }

        /// <summary>
        /// Always returns an EmployeeSearch object. An empty code gives EmployeeId 0 and code "".
        /// An unknown code gives code "". A match copies code, name, id and participant source type
        /// from the first result. On an exception the object is returned as it was when the error
        /// happened.
        /// </summary>
        public async Task<Core.Application.SearchBE.EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<Core.Application.SearchBE.EmployeeSearch> returnEmployee = new List<Core.Application.SearchBE.EmployeeSearch>();
            Core.Application.SearchBE.EmployeeSearch EmployeeSearchData = new Core.Application.SearchBE.EmployeeSearch();
            try
            {
                // Only the exact empty string takes this branch; a whitespace code is searched as
                // typed.
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    var searchBuddy = new LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    // The lookup is limited to the signed-in user's organisation and location.
                    EmployeeSearchData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                    returnEmployee = await searchBuddy.GetEmployeeDetails(EmployeeSearchData);
                    if (returnEmployee != null && returnEmployee.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = returnEmployee[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = returnEmployee[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = returnEmployee[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = returnEmployee[0].ParticipantSourceTypeId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }

        /// <summary>
        /// Looks up employee details by code for the session's org and location; a null code or any
        /// error returns 0 instead of a details object.
        /// </summary>
        public async Task<JsonResult> OnGetEmpCodeChange(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    var returnData = await EmployeeDetailsDBObject.GetEmployeeDetails(SessionHelper.SecuritySession.UserProfile.OrgId, 0, EmpCode, SessionHelper.SecuritySession.UserProfile.LocationId);
                    return new JsonResult(returnData);

                }
                return new JsonResult(0);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);

            }
        }

        /// <summary>
        /// Builds the relative path of a saved page without checking that it exists. For example,
        /// imageName "Page 2" and GUID g give "wwwroot/Content/{org}/OCRReader/g/Page 2.jpg". The
        /// client sends this path back as imageData to OnPostConvertImageIntoJson.
        /// </summary>
        public JsonResult OnGetRetrieveImagePath(string imageName, string hdnGUID)
        {
            // Return the image path back to the view
            var imagePath = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/OCRReader/" + hdnGUID + "/" + imageName + ".jpg";
            return new JsonResult(new { imagePath, hdnGUID });
        }

        /// <summary>
        /// Reads a saved page image from disk and posts it to the image OCR endpoint. It returns
        /// the service's body text, or a string beginning with "Error:" for a rejected path, a
        /// non-success status or an exception.
        /// </summary>
        public async Task<JsonResult> OnPostConvertImageIntoJson(string imageData)
        {
            try
            {
                string apiUrl = Configuration["OCRReader:ImageIntoJsonURl"];
                // Create an HttpClient instance
                using (var client = new HttpClient())
                {
                    try
                    {
                        using (var formData = new MultipartFormDataContent())
                        {
                            var imageFolder = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/OCRReader/";
                            // imageData comes from the client, so it is resolved and required to
                            // lie inside the current org's OCRReader folder before any bytes are
                            // read. Paths outside it get a BadRequest error string.
                            if (!IsPathInsideFolder(imageData, imageFolder))
                            {
                                return new JsonResult($"Error: {HttpStatusCode.BadRequest}");
                            }
                            // A relative path is resolved against the process's current directory,
                            // the same base IsPathInsideFolder uses.
                            var imageDataBytes = await System.IO.File.ReadAllBytesAsync(imageData);
                            var imageDataContent = new ByteArrayContent(imageDataBytes, 0, imageDataBytes.Length);
                            string imageName = Path.GetFileName(imageData);
                            formData.Add(imageDataContent, "file", imageName);
                            // Fixed form fields sent to the OCR service with every image.
                            formData.Add(new StringContent("false"), "isCSV");
                            formData.Add(new StringContent("6"), "time");

                            using (var httpClientHandler = new HttpClientHandler())
                            {
                                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                                using (var httpClient = new HttpClient(httpClientHandler))
                                {
                                    // Send the HTTP POST request with form data
                                    var response = await httpClient.PostAsync(apiUrl, formData);
                                    if (response.IsSuccessStatusCode)
                                    {
                                        var responseData = await response.Content.ReadAsStringAsync();
                                        // The body is returned as a JSON string value, so the
                                        // client receives the service's JSON wrapped in a string
                                        // and must parse it again.
                                        return new JsonResult(responseData);
                                    }
                                    else
                                    {
                                        return new JsonResult($"Error: {response.StatusCode}");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        return new JsonResult("Error: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                return new JsonResult("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Both paths go through Path.GetFullPath, which resolves them against the current
        /// directory and collapses segments such as "..". Only then is the prefix compared, without
        /// regard to case.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folder)
        {
            // The trailing separator makes the match cover whole folder names. For example, with
            // folder ".../OCRReader", the path ".../OCRReaderX/a.jpg" fails because it does not
            // start with ".../OCRReader/".
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fetches every test parameter for the session's org (id 0 and empty code and title act as
        /// no filter) and returns the whole DataSet serialized to a JSON string. Any failure
        /// returns 400 with the exception message.
        /// </summary>
        public async Task<IActionResult> OnPostChangeTestParameterDropDown()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("sOrderEntry.pTestParameterGet", CommandType.StoredProcedure, new SqlParameter[] {
            clConnObj.GetSqlParam("@rId",SqlDbType.Int,"0"),
          clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,""),
          clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,""),
          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId)});
                var jsonResult = ConvertDataSetToJson(ds);
                // ConvertDataSetToJson already yields a JSON string, so the client receives that
                // string encoded once more as a JSON string value.
                return new JsonResult(jsonResult);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        private string ConvertDataSetToJson(DataSet dataSet)
        {
            // Convert the DataSet to JSON format
            return Newtonsoft.Json.JsonConvert.SerializeObject(dataSet, Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The body is parsed as a dynamic JObject. A missing property such as code or etyp fails
        /// when .Value is read, and the catch returns an empty string.
        /// </summary>
        public async Task<JsonResult> OnPostGetDocuments([FromBody] object Obj)
        {
            try
            {
                dynamic _object = JObject.Parse(Obj.ToString());
                // Each "?" in the code is turned into a backslash before the code is passed to the
                // search procedure.
                var code = Convert.ToString(_object.code.Value).Replace("?", "\\");
                var name = Convert.ToString(_object.Name.Value);
                var docName = Convert.ToString(_object.DocName.Value);
                var mainTypeId = Convert.ToInt32(_object.etyp.Value);
                var setupId = Convert.ToInt32(_object.setup.Value);
                var storeLocationId = Convert.ToInt32(_object.storelocationid.Value);
                // The user's read and delete permissions on the OCR reader task are passed to the
                // procedure, so the results depend on the caller's rights.
                bool readPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.OCRReader, PermissionType.Read);
                bool deletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.OCRReader, PermissionType.Delete);
                int configurationValue = 0;
                // This numbering differs from ConfigType. Null, empty or "Local Drive" gives 0,
                // "Different Drive" gives 1, and anything else, including "Azure", gives 2. The
                // value is also returned to the client.
                if (string.IsNullOrEmpty(UploadConfiguration))
                {
                    configurationValue = 0;
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    configurationValue = 0;
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    configurationValue = 1;
                }
                else
                {
                    configurationValue = 2;
                }
                DataSet ds = await clConnObj.getDataSetAsync("prc_getDocuments_newsearchNew", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, Convert.ToString(mainTypeId)),
                    clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, Convert.ToString(setupId)),
                    clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                    clConnObj.GetSqlParam("@Name", SqlDbType.VarChar, 300, name),
                    clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, Convert.ToString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId)),
                    clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, Convert.ToString(readPermission)),
                    clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, Convert.ToString(deletePermission)),
                    clConnObj.GetSqlParam("@DocName", SqlDbType.VarChar, 300, docName),
                    clConnObj.GetSqlParam("@ruserid", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rConfigurationValue", SqlDbType.Int, Convert.ToString(configurationValue)));

                // The search is written to the audit log only when CheckDsIsNull reports true for
                // the result.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20339, "Search", 0, "", 3, 2023, false, false);
                }
                // Only the first table is returned; a DataSet without tables throws here and the
                // handler returns an empty string.
                return new JsonResult(new { data = clConnObj.DataTableToJSONArray(ds.Tables[0]), configurationValue });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #region Session
        /// <summary>
        /// Returns the session's org id as a string, or "0" when there is no signed-in profile.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            try
            {
                string OrgId = SessionHelper.SecuritySession.UserProfile != null ? (SessionHelper.SecuritySession.UserProfile.OrgId).ToString() : "0";
                return new JsonResult(OrgId);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion

        /// <summary>
        /// Returns the upload configuration to the client. When the constructor left it null, it is
        /// read again directly for cOrgId. Path.Combine with a single argument returns that
        /// argument unchanged.
        /// </summary>
        public async Task<JsonResult> OnPostGetConfiguration()
        {
            try
            {
                string ConfVal = string.Empty;
                if (UploadConfiguration == null)
                {
                    ConfVal = Path.Combine(helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration"));
                }
                else
                {
                    ConfVal = UploadConfiguration;
                }
                // Logged as a "Download" activity. Without a session profile this line throws and
                // the client receives an empty string.
                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20339, "Download", 0, "", 3, 2023, false, false);

                return new JsonResult(ConfVal);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Shared by all instances for RandomString; GenerateRandomString creates its own Random
        /// instead.
        /// </summary>
        private static Random random = new Random();

        /// <summary>
        /// Stores bulk-uploaded files and records one history row per stored file. The key
        /// parameters are etype and sid (folder segments), eid (main type id saved in the row),
        /// code (employee code, or empty to take it from the file name), allow (at most one stored
        /// file per employee folder), Status and RequestID. The return value is 1 or 0 as JSON, or
        /// a redirect to the dashboard. OnPostSendMultipleFile calls it once per file with the
        /// shared FileArray and ignores the result.
        /// </summary>
        public async Task<ActionResult> OnPostImportBulkPdf(long _IdVal, int q, string eid, string sid, string etype, string code, string setup, bool allow, string letter, IFormFile fileData, List<UploadedFile> FileArray, List<IFormFile> file, string Status, string RequestID)
        {

            DateTime CreatedDateTime = DateTime.Now;
            try
            {

                // Resets the status kept in session to 200; later steps overwrite it with 413 or
                // the upload result when something fails.
                httpContextAccessor.HttpContext.Session.SetInt32("StatusCode", 200);
                string entryType = RandomString();
                // Only when no files arrived in the file list: each FileArray entry whose
                // extension (compared in upper case) is in the allowed list is moved into it, and
                // IdVal and q are taken from the posted form.
                if (file.Count == 0 && FileArray.Count > 0)
                {
                    string[] allowedExtensions = { ".PNG", ".JPG", ".JPEG", ".BMP", ".GIF", ".WAV", ".MID", ".MIDI", ".WMA", ".MP3", ".OGG", ".RMA", ".AVI", ".MP4", ".DIVX", ".WMV", ".DOC", ".DOCX", ".PDF", ".XLS", ".XLSX", ".PPT", ".PPTX" };
                    for (int g = 0; g < FileArray.Count; g++)
                    {
                        IFormFile uploadedFile = FileArray[g].FileData;
                        if (!allowedExtensions.Contains(Path.GetExtension(uploadedFile.FileName).ToUpper()))
                        {
                            entryType = "";
                        }
                        else
                        {
                            file.Add(uploadedFile);
                        }
                    }
                    if (Request.Form.Count > 0)
                    {
                        _IdVal = Convert.ToInt64(Request.Form["IdVal"].ToString());
                        q = int.Parse(Request.Form["q"].ToString());
                    }
                }
                int StatusCode = 200;
                // Any FileArray name rejected by ValidateDefaultExtension marks the whole batch as
                // 413. No file is then stored, because the store steps below require 200.
                for (int k = 0; k < FileArray.Count; k++)
                {
                    if (!LordeFen.Core.Common.Common.ValidateDefaultExtension(FileArray[k].FileName))
                    {
                        StatusCode = (int)HttpStatusCode.RequestEntityTooLarge;
                        httpContextAccessor.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                    }
                }
                // FileCount counts down once per FileArray entry. When it reaches 0 on the last
                // expected entry, the method returns 1.
                int FileCount = file.Count;
                long totalSize = 0; for (int i = 0; i < file.Count; i++)
                {
                    totalSize += file[i].Length;
                }
                string errorcode = "&errorcode=";
                // The size limit is skipped when letter is null or "OCRdocument", which is
                // OnPostSendMultipleFile's default.
                if (totalSize > Convert.ToInt64(ContentLength) && letter != null && letter != "OCRdocument")
                {
                    StatusCode = (int)HttpStatusCode.RequestEntityTooLarge;
                }
                List<string> newFileNamelist = new List<string>();

                string path1 = "";
                for (int i = 0; i < FileArray.Count; i++)
                {
                    FileCount = FileCount - 1;

                    CloudStorageAccount storageAccount1;
                    string fileName;
                    CloudBlobClient blobClient;
                    CloudBlobContainer container;
                    string DocName, Extension;
                    string OrgId;
                    // Azure branch. The blob name follows
                    // "Content/{org}/OCRData/{etype}/{sid}/{employee segment}/{file name}", the
                    // same layout OnGetViewAzure reads back. Work is done only when q is 0; for
                    // other q values the iteration does nothing.
                    if (UploadConfiguration == "Azure")
                    {
                        storageAccount1 = CloudStorageAccount.Parse(StorageConnection);
                        fileName = Path.GetFileName(FileArray[i].FileName);
                        blobClient = storageAccount1.CreateCloudBlobClient();
                        container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        OrgId = cOrgId.ToString();
                        DocName = Path.GetFileName(FileArray[i].FileName);
                        Extension = Path.GetExtension(fileName).Replace(".", "");
                        DocName = DocName.Replace("." + Extension, "");
                        if (q == 0)
                        {
                            string middleBit = "";
                            bool validA = false;

                            // The employee segment is code when given. Otherwise it is the text
                            // before the first underscore, for example "E123_Scan1_X.pdf" gives
                            // "E123". A name without an underscore gives the whole name minus its
                            // extension.
                            if (string.IsNullOrEmpty(code))
                            {
                                if (fileName.Contains("_"))
                                {
                                    middleBit = fileName.Split('_')[0];

                                }
                                else
                                {
                                    Extension = Path.GetExtension(fileName).Replace(".", "");
                                    middleBit = fileName.Replace("." + Extension, "");
                                }
                            }
                            else
                            {
                                middleBit = code;
                            }
                            fileName = fileName.Replace("." + Extension, "");
                            fileName = fileName + "." + Extension.ToString();
                            long empid = 0;
                            if (string.IsNullOrEmpty(code))
                            {
                                if (!validA)
                                {
                                    // long.Parse throws if the procedure's scalar is not numeric
                                    // text. The outer catch then logs the error and redirects to
                                    // the dashboard.
                                    empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode",
                      CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, middleBit),
                      clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId)));
                                }

                            }
                            else
                            {
                                empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode",
                      CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                      clConnObj.GetSqlParam("@orgId", SqlDbType.Int, OrgId)));

                            }
                            string blobName = "Content/" + OrgId.ToString() + "/OCRData/" + etype + "/" + sid + "/" + middleBit + "/" + fileName;
                            // The blob is uploaded and the history row saved only while the batch
                            // status is 200; otherwise the status is stored in session and 0 is
                            // returned.
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(FileArray[i].FileData, blobName);
                                // The history row links the stored file name to the request id,
                                // employee, main type and setup. GetAllRequestIdFile later reads
                                // these rows back by RequestID.
                                clConnObj.ExecuteNonQuerySQL("prc_saveOCRHistoryDatas", new SqlParameter[]
    {
        clConnObj.GetSqlParam("@maintypeid",SqlDbType.Int, eid),
            clConnObj.GetSqlParam("@setupid",SqlDbType.Int,sid),
            clConnObj.GetSqlParam("@ConfigType",SqlDbType.Int,ConfigType.ToString()),
             clConnObj.GetSqlParam("@Status",SqlDbType.NVarChar,Status),
            clConnObj.GetSqlParam("@RequestID",SqlDbType.NVarChar,RequestID),
            clConnObj.GetSqlParam("@CreatedDateTime",SqlDbType.DateTime,CreatedDateTime.ToString()),
            clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.NVarChar,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
         clConnObj.GetSqlParam("@empid",SqlDbType.BigInt,empid.ToString()),
            clConnObj.GetSqlParam("@name",SqlDbType.VarChar,fileName)
    });
                            }
                            else
                            {
                                httpContextAccessor.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                    }
                    else
                    {
                        // Non-Azure branch. Creates wwwroot/Content/{org}/OCRData/{etype}/{sid}
                        // one level at a time, and path1 ends at that folder. This happens for
                        // every non-Azure mode, including "Different Drive".
                        path1 = "wwwroot/Content/";
                        if (!Directory.Exists(path1 + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId))
                        {
                            Directory.CreateDirectory(path1 + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                            path1 = path1 + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                        }
                        else
                        {
                            path1 = path1 + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                        }


                        if (!Directory.Exists(path1 + "/OCRData"))
                        {
                            Directory.CreateDirectory(path1 + "/OCRData");
                            path1 = path1 + "/OCRData";
                        }
                        else
                        {
                            path1 = path1 + "/OCRData";
                        }


                        if (!Directory.Exists(path1 + "/" + etype))
                        {
                            Directory.CreateDirectory(path1 + "/" + etype);
                            path1 = path1 + "/" + etype;
                        }
                        else
                        {
                            path1 = path1 + "/" + etype;
                        }


                        if (!Directory.Exists(path1 + "/" + sid))
                        {
                            Directory.CreateDirectory(path1 + "/" + sid);
                            path1 = path1 + "/" + sid;
                        }
                        else
                        {
                            path1 = path1 + "/" + sid;
                        }
                        string directoryPath = "";
                        // directoryPath is where the file is actually written: the wwwroot layout
                        // for null or "Local Drive", and the same layout under DocumentPath for
                        // "Different Drive". For any other value it stays empty.
                        if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                        {
                            directoryPath = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/";
                        }
                        else if (UploadConfiguration == "Different Drive")
                        {
                            directoryPath = DocumentPath + "/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/";
                        }
                        // From here OrgId holds the employee folder segment taken from the file
                        // name, not an organisation id.
                        OrgId = "";
                        bool validA = false;

                        if (code == null || code == "")
                        {

                            if (FileArray[i].FileName.Contains("_"))
                            {
                                // The employee segment is the text before the first underscore,
                                // for example "E123" from "E123_Scan1.pdf". A matching folder is
                                // created under the wwwroot path even when the file itself goes to
                                // DocumentPath.
                                OrgId = FileArray[i].FileName.Split('_')[0];
                                if (!Directory.Exists(path1 + "/" + OrgId))
                                {
                                    Directory.CreateDirectory(path1 + "/" + OrgId);

                                }
                            }
                            else
                            {
                                Extension = Path.GetExtension(FileArray[i].FileName).Replace(".", "");
                                OrgId = FileArray[i].FileName.Replace("." + Extension, "");
                                if (!Directory.Exists(path1 + "/" + OrgId + "/"))
                                {
                                    Directory.CreateDirectory(path1 + "/" + OrgId);

                                }
                            }
                            if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                            {
                                directoryPath = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + OrgId + "/";
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {

                                directoryPath = DocumentPath + "/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + OrgId + "/";
                            }
                        }
                        else
                        {
                            if (!Directory.Exists(path1 + "/" + code))
                            {
                                Directory.CreateDirectory(path1 + "/" + code);

                            }
                            if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                            {
                                directoryPath = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + code + "/";
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                directoryPath = DocumentPath + "/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + etype + "/" + sid + "/" + code + "/";
                            }
                        }
                        // Strips the extension so it can be added back after the allow check.
                        // String.Replace removes every occurrence of ".pdf" in the name, not just
                        // the final one.
                        fileName = FileArray[i].FileName;
                        Extension = Path.GetExtension(fileName).Replace(".", "");


                        fileName = fileName.Replace("." + Extension, "");

                        // Counts the files already in the employee folder so the allow rule can
                        // tell whether this employee already has a stored file. For local storage
                        // the count is taken under ContentRootPath, and Directory.GetFiles throws
                        // if that folder does not exist. For other modes a missing folder counts
                        // as 0.
                        int fcount = 0;
                        if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                        {
                            fcount = Directory.GetFiles(env.ContentRootPath + "/" + directoryPath).Length;
                        }
                        else
                        {
                            if (Directory.Exists(directoryPath))
                            {
                                fcount = Directory.GetFiles(directoryPath).Length;
                            }
                            else
                            {
                                fcount = 0;
                            }
                        }
                        // Stores the file when allow is false, or when allow is true and the
                        // folder is still empty. With allow true, a second upload for the same
                        // employee sees fcount 1 and is skipped.
                        if ((allow && fcount == 0) || (!allow))
                        {
                            fileName = fileName + "." + Extension.ToString();
                            if (StatusCode == 200)
                            {
                                // UploadImage's result replaces StatusCode, so a failed write
                                // (400) makes the check below return 0 instead of saving a history
                                // row.
                                StatusCode = await UploadImage(fileName, FileArray[i].FileData, directoryPath);
                            }
                        }

                        // The employee id is looked up by the explicit code or by the segment from
                        // the file name. A non-numeric scalar throws into the outer catch.
                        long empid = 0;
                        if (code == "" || code == null)
                        {
                            if (!validA)
                            {
                                empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode",
                  CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, OrgId),
                  clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId)));
                            }

                        }
                        else
                        {
                            empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode",
                  CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                  clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId)));
                        }
                        // These three branches (null, "Different Drive", everything else) all do
                        // the same thing: return 0 if the status is not 200, and otherwise save a
                        // history row under the same condition used for storing the file.
                        if (UploadConfiguration == null)
                        {
                            if (StatusCode != 200)
                            {
                                httpContextAccessor.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            else
                            {

                                if (allow && fcount == 0)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveOCRHistoryDatas", new SqlParameter[]
                                  {
                            clConnObj.GetSqlParam("@maintypeid",SqlDbType.Int, eid),
                              clConnObj.GetSqlParam("@setupid",SqlDbType.Int,sid),
                                clConnObj.GetSqlParam("@ConfigType",SqlDbType.Int,ConfigType.ToString()),
                              clConnObj.GetSqlParam("@Status",SqlDbType.NVarChar,Status),
                        clConnObj.GetSqlParam("@RequestID",SqlDbType.NVarChar,RequestID),
                        clConnObj.GetSqlParam("@CreatedDateTime",SqlDbType.DateTime,CreatedDateTime.ToString()),
                              clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.NVarChar,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),

                      clConnObj.GetSqlParam("@empid",SqlDbType.BigInt,empid.ToString()),
                              clConnObj.GetSqlParam("@name",SqlDbType.VarChar,fileName)
                                      });
                                }
                                else if (!allow)
                                {

                                    clConnObj.ExecuteNonQuerySQL("prc_saveOCRHistoryDatas", new SqlParameter[]
                                  {
                            clConnObj.GetSqlParam("@maintypeid",SqlDbType.Int, eid),
                              clConnObj.GetSqlParam("@setupid",SqlDbType.Int,sid),
                              clConnObj.GetSqlParam("@ConfigType",SqlDbType.Int,ConfigType.ToString()),
                         clConnObj.GetSqlParam("@Status",SqlDbType.NVarChar,Status),
                        clConnObj.GetSqlParam("@RequestID",SqlDbType.NVarChar,RequestID),
                        clConnObj.GetSqlParam("@CreatedDateTime",SqlDbType.DateTime,CreatedDateTime.ToString()),
                              clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.NVarChar,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                      clConnObj.GetSqlParam("@empid",SqlDbType.BigInt,empid.ToString()),
                              clConnObj.GetSqlParam("@name",SqlDbType.VarChar,fileName)
                                      });
                                }
                            }
                        }
                        else if (UploadConfiguration == "Different Drive")
                        {
                            if (StatusCode != 200)
                            {
                                httpContextAccessor.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            else
                            {

                                if (allow && fcount == 0)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveOCRHistoryDatas", new SqlParameter[]
                                  {
                            clConnObj.GetSqlParam("@maintypeid",SqlDbType.Int, eid),
                              clConnObj.GetSqlParam("@setupid",SqlDbType.Int,sid),
                                clConnObj.GetSqlParam("@ConfigType",SqlDbType.Int,ConfigType.ToString()),
                               clConnObj.GetSqlParam("@Status",SqlDbType.NVarChar,Status),
                       clConnObj.GetSqlParam("@RequestID",SqlDbType.NVarChar,RequestID),
                        clConnObj.GetSqlParam("@CreatedDateTime",SqlDbType.DateTime,CreatedDateTime.ToString()),
                              clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.NVarChar,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),

                      clConnObj.GetSqlParam("@empid",SqlDbType.BigInt,empid.ToString()),
                              clConnObj.GetSqlParam("@name",SqlDbType.VarChar,fileName)
                                      });
                                }
                                else if (!allow)
                                {

                                    clConnObj.ExecuteNonQuerySQL("prc_saveOCRHistoryDatas", new SqlParameter[]
                                  {
                            clConnObj.GetSqlParam("@maintypeid",SqlDbType.Int, eid),
                              clConnObj.GetSqlParam("@setupid",SqlDbType.Int,sid),
                               clConnObj.GetSqlParam("@ConfigType",SqlDbType.Int,ConfigType.ToString()),
                               clConnObj.GetSqlParam("@Status",SqlDbType.NVarChar,Status),
                        clConnObj.GetSqlParam("@RequestID",SqlDbType.NVarChar,RequestID),
                        clConnObj.GetSqlParam("@CreatedDateTime",SqlDbType.DateTime,CreatedDateTime.ToString()),
                              clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.NVarChar,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                      clConnObj.GetSqlParam("@empid",SqlDbType.BigInt,empid.ToString()),
                              clConnObj.GetSqlParam("@name",SqlDbType.VarChar,fileName)
                                      });
                                }
                            }

                        }
                        else
                        {
                            if (StatusCode != 200)
                            {
                                httpContextAccessor.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            else
                            {

                                if (allow && fcount == 0)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveOCRHistoryDatas", new SqlParameter[]
                                  {
                            clConnObj.GetSqlParam("@maintypeid",SqlDbType.Int, eid),
                              clConnObj.GetSqlParam("@setupid",SqlDbType.Int,sid),
                               clConnObj.GetSqlParam("@ConfigType",SqlDbType.Int,ConfigType.ToString()),
                               clConnObj.GetSqlParam("@Status",SqlDbType.NVarChar,Status),
                        clConnObj.GetSqlParam("@RequestID",SqlDbType.NVarChar,RequestID),
                        clConnObj.GetSqlParam("@CreatedDateTime",SqlDbType.DateTime,CreatedDateTime.ToString()),
                              clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.NVarChar,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),

                      clConnObj.GetSqlParam("@empid",SqlDbType.BigInt,empid.ToString()),
                              clConnObj.GetSqlParam("@name",SqlDbType.VarChar,fileName)
                                      });
                                }
                                else if (!allow)
                                {

                                    clConnObj.ExecuteNonQuerySQL("prc_saveOCRHistoryDatas", new SqlParameter[]
                                  {
                            clConnObj.GetSqlParam("@maintypeid",SqlDbType.Int, eid),
                              clConnObj.GetSqlParam("@setupid",SqlDbType.Int,sid),
                                 clConnObj.GetSqlParam("@ConfigType",SqlDbType.Int,ConfigType.ToString()),
                                  clConnObj.GetSqlParam("@Status",SqlDbType.NVarChar,Status),
                        clConnObj.GetSqlParam("@RequestID",SqlDbType.NVarChar,RequestID),
                        clConnObj.GetSqlParam("@CreatedDateTime",SqlDbType.DateTime,CreatedDateTime.ToString()),
                              clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.NVarChar,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                      clConnObj.GetSqlParam("@empid",SqlDbType.BigInt,empid.ToString()),
                              clConnObj.GetSqlParam("@name",SqlDbType.VarChar,fileName)
                                      });
                                    // Only this branch clears FileArray when allow is false. That
                                    // ends the loop, so the method falls through to the final
                                    // clear and redirect.
                                    FileArray.Clear();
                                }
                            }
                        }
                        // With allow true the method returns 1 after the first FileArray entry,
                        // without clearing the list. With allow false it returns 1 once FileCount
                        // reaches 0, and otherwise moves to the next entry.
                        if (allow)
                        {
                            return new JsonResult(1);
                        }
                        else if (!allow && FileCount == 0)
                        {
                            return new JsonResult(1);
                        }

                    }

                }
                // Reached when the loop ends without returning, including when FileArray is empty.
                // The shared list is cleared and a dashboard redirect is returned.
                FileArray.Clear();
                return LocalRedirect($"~/main/baseframework/MyDashboard");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return LocalRedirect($"~/main/baseframework/MyDashboard");
            }
        }

        /// <summary>
        /// Writes the upload to FolderPath/strFileName, overwriting any file of that name because
        /// of FileMode.Create. It returns 200 on success, and 400 when the file is null or empty or
        /// the write throws.
        /// </summary>
        public async Task<int> UploadImage(string strFileName, IFormFile file, string FolderPath)
        {
            try
            {
                if (file == null || file.Length == 0)
                {
                    return (int)HttpStatusCode.BadRequest;
                }
                // A relative FolderPath is combined with the current directory. If FolderPath is
                // rooted, such as a DocumentPath folder, Path.Combine discards the current
                // directory and uses FolderPath as given.
                var filePath = Path.Combine(Directory.GetCurrentDirectory(), FolderPath, strFileName);
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }
                return (int)HttpStatusCode.OK;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return (int)HttpStatusCode.BadRequest;
            }
        }

        /// <summary>
        /// Returns five characters, each picked from the 36 uppercase letters and digits using the
        /// shared static Random.
        /// </summary>
        public static string RandomString()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, 5).Select(s => s[random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Lists stored OCR documents for an employee code and round, filtered by the org and the
        /// numeric storage mode. Failures return 400 with the exception message.
        /// </summary>
        public async Task<IActionResult> OnGetImportBulk(string EMpCode, string Round)
        {
            try
            {
                DataSet AvailableListOCR = await clConnObj.getDataSetAsync("sExamination.pGetOCRDocument", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@EmpCode", SqlDbType.VarChar, 300, EMpCode),

                       clConnObj.GetSqlParam("@Round", SqlDbType.VarChar, 300, Round),

                       clConnObj.GetSqlParam("@ConfigType", SqlDbType.VarChar, 300, ConfigType.ToString()),

                       clConnObj.GetSqlParam("@orgid", SqlDbType.Int,4, Convert.ToString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId)));

                var returnObj = new
                {
                    data = clConnObj.DataTableToJSONArray(AvailableListOCR.Tables[0])
                };

                return new JsonResult(returnObj);
            }
            catch (Exception ex)
            {
                return BadRequest(new { message = ex.Message });
            }
        }
        /// <summary>
        /// Returns the history rows saved under a request id. On error it returns an empty DataSet
        /// with no tables, so a caller that reads Tables[0] will throw.
        /// </summary>
        public async Task<DataSet> GetAllRequestIdFile(string requestId)
        {
            DataSet requestDataSet = new DataSet();
            try
            {
                requestDataSet = await clConnObj.getDataSetAsync(
                    "sExamination.pGetOCRDocumentOnRequestId",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@ReqId", SqlDbType.NVarChar, 300, requestId)
                );

                return requestDataSet;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return requestDataSet;
            }
        }
        /// <summary>
        /// Has no try, so any exception, including one from reading Tables[0], goes to the
        /// framework's error handling.
        /// </summary>
        public async Task<JsonResult> OnGetAllRecord(DateTime? FromDate, DateTime? ToDate, string status, int mainTypeId, int roundId)
        {
           
            // Dates are formatted as year, day, month ("yyyy-dd-MM") and passed as DateTime
            // parameters; a missing date is passed as null.
            var FDate = FromDate != null ? Convert.ToDateTime(FromDate.Value).ToString("yyyy-dd-MM") : null;
            var TDate = ToDate != null ? Convert.ToDateTime(ToDate.Value).ToString("yyyy-dd-MM") : null;
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pGetAllOCRDocument", CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, FDate),

                      clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, TDate),

                      clConnObj.GetSqlParam("@rConfigType", SqlDbType.VarChar, 300, ConfigType.ToString()),

                      clConnObj.GetSqlParam("@rStatus", SqlDbType.VarChar, status),
                      clConnObj.GetSqlParam("@rRoundId", SqlDbType.VarChar, roundId),

                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, mainTypeId));

            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
            {
                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20339, "Search", 0, "", 3, 2023, false, false);
            }
            var returnObj = new
            {
                data = clConnObj.DataTableToJSONArray(ds.Tables[0])
            };
            return new JsonResult(returnObj);

        }
        /// <summary>
        /// Looks the extension up in GetMimeTypes after lower-casing it; an extension not in the
        /// table throws KeyNotFoundException.
        /// </summary>
        private string GetContentType(string path)
        {
            var types = GetMimeTypes();
            var ext = Path.GetExtension(path).ToLowerInvariant();
            return types[ext];
        }
        /// <summary>
        /// Builds a new table on each call. It covers eleven extensions; ".ppt" and ".pptx" are not
        /// among them.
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
        /// Streams a stored document straight into the response and returns null, so the page does
        /// not render a result of its own. Browser requests without a session are redirected to
        /// login. API calls and signed-in users proceed.
        /// </summary>
        public async Task<ActionResult> OnGetViewDocument(int flag, string code, string title, string name, string setupid)
        {
            string webRoot = env.WebRootPath;
            string imagePath = Path.Combine(webRoot, "images", "no_image.png");
            try
            {

                bool flag2 = false;
                if (!IsSendByAPI)
                {
                    if (LordeFen.SessionHelper.SecuritySession.UserProfile == null)
                    {
                        Response.Redirect(Url.Content("~/Pages/Baseframework/Security/Login"));
                    }
                    else { flag2 = true; }
                }
                else { flag2 = true; }
                if (flag2)
                {
                    string filePath = "";
                    string baseFolder = "";
                    string DocName = null;
                    string Extension = "";

                    // DocName is always null at this point, so this block always runs.
                    if (DocName == null)
                    {
                        string fileName = "";
                        // Only flag 1 sets a file name and path. Any other flag leaves both empty,
                        // which fails the extension check and writes nothing.
                        if (flag == 1)
                        {
                            fileName = name;

                            // Only "Local Drive" reads from wwwroot. Every other value, including
                            // null and "Azure", reads from DocumentPath using the same
                            // OCRData/{title}/{setupid}/{code}/{name} layout as
                            // OnPostImportBulkPdf.
                            if (UploadConfiguration == "Local Drive")
                            {
                                baseFolder = Path.Combine(webRoot, "Content", LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString(), "OCRData");
                                filePath = Path.Combine(webRoot, "Content", LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString(), "OCRData", title, setupid, code, fileName);
                            }
                            else
                            {
                                baseFolder = DocumentPath + "/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/" + "OCRData";
                                filePath = DocumentPath + "/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/" + "OCRData" + "/" + title + "/" + setupid + "/" + code + "/" + name;
                            }
                        }
                        if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                        {
                            // title, setupid, code and name come from the query string, so the
                            // combined path must also lie inside the org's OCRData folder. A name
                            // containing ".." that resolves outside it gets the no-file image
                            // instead.
                            if (System.IO.File.Exists(filePath) && IsPathInsideFolder(filePath, baseFolder))
                            {
                                // WebClient.DownloadData given a local path reads the file from
                                // disk.
                                WebClient client = new WebClient();
                                var lstBytes = client.DownloadData(filePath);
                                Response.ContentType = GetContentType(filePath);
                                Response.ContentLength = lstBytes.Length;
                                // Office and PDF files get an inline Content-Disposition with the
                                // file name, so the browser can display them instead of only
                                // downloading.
                                if (Path.GetExtension(filePath).ToLowerInvariant().ToString() == ".doc" || Path.GetExtension(filePath).ToLowerInvariant().ToString() == ".docx" || Path.GetExtension(filePath).ToLowerInvariant().ToString() == ".ppt"
                                    || Path.GetExtension(filePath).ToLowerInvariant().ToString() == ".pptx" || Path.GetExtension(filePath).ToLowerInvariant().ToString() == ".pdf" || Path.GetExtension(filePath).ToLowerInvariant().ToString() == ".xlsx")
                                {
                                    Response.Headers.Add("Content-Disposition", "inline; filename=" + fileName);
                                }
                                await Response.Body.WriteAsync(lstBytes, 0, lstBytes.Length);
                                Response.Body.Flush();
                                client.Dispose();
                            }
                            else
                            {
                                // A missing or disallowed file gets the nofile.png image with
                                // status 200 and an image/jpeg content type instead of an error
                                // status.
                                string filePathNofile = Path.Combine(webRoot, "Images", "nofile.png");
                                Response.StatusCode = (int)HttpStatusCode.OK;
                                Response.ContentType = "image/jpeg";

                                await Response.SendFileAsync(filePathNofile);

                                Response.Body.Flush();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Serves a document from Azure storage using the same blob layout as the Azure upload
        /// branch. Any error, including a file name without a dot, redirects to the login page.
        /// </summary>
        public async Task OnGetViewAzure(int flag, string code, string title, string name, string setupid)
        {
            try
            {
                string azurePath = "";
                bool flag2 = false;
                if (!IsSendByAPI)
                {
                    if (LordeFen.SessionHelper.SecuritySession.UserProfile == null)
                    {
                        Response.Redirect(Url.Content("~/Pages/Baseframework/Security/Login"));
                    }
                    else { flag2 = true; }
                }
                else { flag2 = true; }

                if (flag2)
                {
                    azurePath = AzureStorageProvider.GetAzureFile("Content/" + (LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId).ToString() + "/OCRData/" + title + "/" + setupid + "/" + code + "/" + name);
                }

                // Takes the text after the first dot, for example "E123_Scan1.pdf" gives "pdf". A
                // name with no dot throws IndexOutOfRangeException into the catch.
                var File_Type = name.Split('.')[1];
                string content = string.Empty;
                if (File_Type == "pdf")
                {
                    content = "application/" + File_Type.Replace(".", "");
                }
                else
                {
                    content = "image/" + File_Type.Replace(".", "");
                }
                WebClient client = new WebClient();
                var lstBytes = client.DownloadData(azurePath);
                // The type comes from the URL returned by GetAzureFile, not from name, which is
                // why the helper below strips any query part.
                Response.ContentType = GetContentTypeonAzure(azurePath);
                Response.ContentLength = lstBytes.Length;
                if (File_Type == "doc" || File_Type == "docx" || File_Type == "ppt"
                                    || File_Type == "pptx" || File_Type == "pdf" || File_Type == "xlsx")
                {
                    Response.Headers.Add("Content-Disposition", "inline; filename=" + name);
                }
                await Response.Body.WriteAsync(lstBytes, 0, lstBytes.Length);

                Response.Body.Flush();

                client.Dispose();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Response.Redirect(Url.Content("/Pages/Baseframework/Security/Login"));
            }
        }
        /// <summary>
        /// Like GetContentType, but for a URL. An extension longer than eight characters is cut at
        /// "?", so "file.pdf?token=abc" gives ".pdf". A suffix of eight characters or fewer is not
        /// split and must match the table exactly.
        /// </summary>
        private string GetContentTypeonAzure(string path)
        {
            var types = GetMimeTypes();
            var ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext.Length > 8)
            {
                string[] PathParts = ext.Split("?");
                ext = PathParts[0];
            }
            return types[ext];
        }

        /// <summary>
        /// Type 1 draws from digits only and any other type from uppercase letters and digits. For
        /// example, (9, 1) gives nine digits, which is used as a bulk request id. A new Random is
        /// created on each call.
        /// </summary>
        public string GenerateRandomString(int length, int type = 2)
        {
            Random random = new Random();
            StringBuilder result = new StringBuilder();
            if (type == 1)
            {
                const string chars = "0123456789";
                for (int i = 0; i < length; i++)
                {
                    int index = random.Next(chars.Length);
                    result.Append(chars[index]);
                }
                return result.ToString();
            }
            else {
                const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                for (int i = 0; i < length; i++)
                {
                    int index = random.Next(chars.Length);
                    result.Append(chars[index]);
                }
            }
           
            return result.ToString();
        }

        /// <summary>
        /// Bulk OCR entry point. Files are checked in a fixed order: the employee code must exist,
        /// then each employee may appear only once, then the name format must match. Failures
        /// return statusCode 409 in the JSON body, while the HTTP status stays 200. Valid files are
        /// stored through OnPostImportBulkPdf, read back by request id, and posted together to the
        /// OCR endpoint selected by ocrType.
        /// </summary>
        public async Task<JsonResult> OnPostSendMultipleFile(long _IdVal, int q, string eid, string sid, string etype, string code, string setup, int ocrType, List<IFormFile> multipleFile, bool allowMultiple = false, string letter = "OCRdocument")
        {
            try
            {
                using (var httpClientHandler = new HttpClientHandler())
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    var requestId = GenerateRandomString(9, 1);
                    // ocrType 1 and 2 pick their own endpoints; any other value uses the vision
                    // endpoint.
                    var apiUrl = ocrType == 1 ?Configuration["OCRReader:UploadBulkPdf"] : ocrType == 2 ? Configuration["OCRReader:UploadBulkPdfWithGemini"] : Configuration["OCRReader:UploadBulkPdfWithGeminiVision"];
                    
                    var responseData = "";

                    int invalidEmployeeCount = 0;
                    StringBuilder invalidEmployeeMassage = new StringBuilder();
                    List<string> formattedFileNameList = new List<string>();
                    List<IFormFile> verfiedFiles = new List<IFormFile>();
                    // An empty upload returns an empty responseData without contacting the
                    // service.
                    if (multipleFile.Count > 0)
                    {
                        using (var httpClient = new HttpClient(httpClientHandler))
                        {

                        
                            List<string> employeeCodeList = new List<string>();
                            foreach (var singleFile in multipleFile) {
                               
                                // The employee code is the text before the first underscore; a
                                // name without an underscore uses the whole name including its
                                // extension.
                                string[] parts = singleFile.FileName.Split('_');
                                string searchEmployeeCode = parts[0];
                                long empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode",
                                   CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, searchEmployeeCode),
                                   clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId)));
                                // A result of 0 marks the code as unknown. Unknown codes are
                                // collected with trailing commas, for example "E1,E2,", which
                                // gives the message "Employee Code E1,E2,Doesn't Exist.!".
                                if (empid == 0) {
                                    invalidEmployeeCount++;
                                    searchEmployeeCode = searchEmployeeCode + ",";
                                    invalidEmployeeMassage.Append(searchEmployeeCode);
                                } else {
                                    employeeCodeList.Add(searchEmployeeCode);
                                    verfiedFiles.Add(singleFile);
                                }

                            }
                            if (!string.IsNullOrWhiteSpace(invalidEmployeeMassage.ToString()) && invalidEmployeeCount > 0)
                            {
                                string massageChnage = invalidEmployeeMassage.ToString();
                                invalidEmployeeMassage.Clear();
                                invalidEmployeeMassage.Append("Employee Code " + massageChnage + "Doesn't Exist.!");
                                return new JsonResult(new
                                {
                                    statusCode = 409,
                                    StatusMessage = invalidEmployeeMassage.ToString()
                                });
                            }

                            // With two or more valid files, each employee code may appear only
                            // once per request; a repeated code returns 409 naming the duplicates.
                            if (employeeCodeList.Count > 1)
                            {
                                List<string> duplicates = employeeCodeList
                                    .GroupBy(name => name)
                                    .Where(group => group.Count() > 1)
                                    .Select(group => group.Key)
                                    .ToList();

                                if (duplicates.Any())
                                {
                                    string massage = "More than one file for same Employee Code are not allowed in same request. " + string.Join(", ", duplicates);
                                    return new JsonResult(new
                                    {
                                        statusCode = 409,
                                        StatusMessage = massage
                                    });
                                }
                            }

                            

                            List<string> invalidFileList = new List<string>();
                            foreach (var singleFile in multipleFile)
                            {
                                // A name must end in ".pdf" (any case), and its remaining part
                                // must be letters or digits, one underscore, then letters or
                                // digits. "E123_Scan1.pdf" passes; "E123_Scan-1.pdf", "E123.pdf"
                                // and any non-PDF fail, since a non-PDF leaves an empty string to
                                // match.
                                string pattern = @"^[a-zA-Z0-9]+_[a-zA-Z0-9]+$";
                                string fileExtensionWithoutDot = string.Empty;
                                Regex regex = new Regex(pattern);
                                if (singleFile.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                                {
                                    fileExtensionWithoutDot = singleFile.FileName.Substring(0, singleFile.FileName.Length - ".pdf".Length);
                                }

                                Match match = regex.Match(fileExtensionWithoutDot);
                                if (!match.Success)
                                { invalidFileList.Add(singleFile.FileName); }

                            }

                            if (invalidFileList.Count > 0)
                            {
                                string massage = "Following are invalid file format please read note. " + string.Join(", ", invalidFileList);
                                return new JsonResult(new
                                {
                                    statusCode = 409,
                                    StatusMessage = massage
                                });

                            }



                            foreach (var singleFile in multipleFile)
                            {
                                // Drops the last four characters (".pdf") and appends "_" plus 16
                                // random letters and digits. For example "E123_Scan1.pdf" becomes
                                // "E123_Scan1_" followed by 16 characters and ".pdf". This is the
                                // name stored on disk and in the history row.
                                string extensionWithoutDot = singleFile.FileName.Substring(0, singleFile.FileName.Length - 4) + "_";
                                string formattedFileName = extensionWithoutDot + GenerateRandomString(16, 2).ToString();
                                formattedFileNameList.Add(formattedFileName + ".pdf");

                            }

                            // Each file is appended to the shared FileArray before
                            // OnPostImportBulkPdf runs, which clears the list at several points.
                            // allowMultiple is passed as allow, and the whole upload list as its
                            // file list. The import's result is ignored; success is judged later
                            // by what can be read back from disk.
                            int currentFileIndex = 0;
                            foreach (var singleFile in multipleFile)
                            {
                                PdfStatus pdfStatus = new PdfStatus();
                                pdfStatus.FileName = Path.GetFileName(singleFile.FileName);
                                pdfStatus.Status = "Pending";
                                var fileData = singleFile;
                                FileArray.Add(new UploadedFile
                                {
                                    FileName = formattedFileNameList[currentFileIndex],
                                    FileData = fileData
                                });

                                var uploadStatus = await OnPostImportBulkPdf(_IdVal, q, eid, sid, etype, code, setup, allowMultiple, letter, singleFile, FileArray, multipleFile,
                                    pdfStatus.Status, requestId);
                                currentFileIndex++;
                            }
                            FileArray.Clear();
                            List<IFormFile> savedFileList = new List<IFormFile>();
                            List<MultipartFormDataContent> formData = new List<MultipartFormDataContent>();
                            // Reads back the history rows saved under this request id to find the
                            // files that were actually stored.
                            var ds = await GetAllRequestIdFile(requestId);
                            var requestDataSet = ds;
                            var dataTable = requestDataSet.Tables[0];
                            if (dataTable.Rows.Count > 0)
                            {
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    var fileName = row["FileName"].ToString();
                                    // Always rebuilds the local wwwroot layout from the row's
                                    // MainType, SetupId and EmployeeCode columns, whatever the
                                    // upload configuration. Only rows whose file exists at that
                                    // path are added.
                                    string directoryPath = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId + "/OCRData/" + row["MainType"]?.ToString() + "/" + row["SetupId"].ToString() + "/" + row["EmployeeCode"].ToString();
                                    string filePath = Path.Combine(Directory.GetCurrentDirectory(), directoryPath, fileName);
                                    if (System.IO.File.Exists(filePath))
                                    {
                                        FileInfo selectedFile = new FileInfo(filePath);
                                        string fileName1 = selectedFile.Name;
                                        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                                        var formFile = new FormFile(fileStream, 0, fileStream.Length, null, fileName1)
                                        {
                                            Headers = new HeaderDictionary(),
                                            ContentType = "application/octet-stream"
                                        };
                                        savedFileList.Add(formFile);
                                    }
                                }
                            }
                            // The batch is posted only if every uploaded file was found on disk.
                            // For example, if three files were uploaded and two found, nothing is
                            // sent and responseData stays empty.
                            if (multipleFile.Count == savedFileList.Count)
                            {
                                MultipartFormDataContent content = new MultipartFormDataContent();
                                foreach (var currentFile in savedFileList)
                                {
                                    var fileContent = new StreamContent(currentFile.OpenReadStream());
                                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(currentFile.ContentType);

                                    content.Add(fileContent, "file", currentFile.FileName);

                                }
                                // The request id is sent with the files so later calls such as
                                // OnPostBulkRequest can fetch the mapping results under the same
                                // id.
                                content.Add(new StringContent(requestId), "requestID");
                                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                                var response = await httpClient.PostAsync(apiUrl, content);
                                if (response.IsSuccessStatusCode)
                                {
                                    responseData = await response.Content.ReadAsStringAsync();

                                }
                            }

                            // Returns the OCR service's body text, or an empty string if the batch
                            // was not sent or the service returned a failure status.
                            return new JsonResult(new { responseData });
                        }
                    }
                    return new JsonResult(new { responseData });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { message = "An exception occurred!" });
            }
        }
        /// <summary>
        /// Looks up a test parameter by code and returns its value type. The custom mapping renames
        /// the TypeName column onto Test.ParameterValueType. When no row matches, paramType is
        /// null. Exceptions are logged and rethrown rather than turned into JSON.
        /// </summary>
        public async Task<JsonResult> OnGetTestParameterList(string Code)
        {
            try
            {
                Dictionary<string, string> customProps = new Dictionary<string, string>()
                    {
                        {"TypeName", "ParameterValueType"},
                        {"TestParameterCode", "Code"}
                    };
                this.clConnObj.customMapper<Test>(customProps);
                IEnumerable<Test> data = await clConnObj.ExecuteSQLAsync<Test>(@"[sOrderEntry].[pTestParameterListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.VarChar, 0.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 9999),

                clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, 0.ToString()),

                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 0.ToString()),

                clConnObj.GetSqlParam("@rSampleId", SqlDbType.VarChar, 0.ToString()),

                 clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.VarChar, 0.ToString()),

                clConnObj.GetSqlParam("@rNormalRange", SqlDbType.VarChar, ""),

                clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.VarChar, 0.ToString()),

                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, Code),

                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ""));


                var result = data.FirstOrDefault();
                var paramType = result?.ParameterValueType;

                return new JsonResult(new { paramType });


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Fetches the mapped OCR parameters for one employee, request and file, then validates
        /// them as examination data with Type 1. It returns the validator's error list and its
        /// base64 Excel output, or an empty errorVal with a message when there are no rows or an
        /// error occurs.
        /// </summary>
        public async Task<IActionResult> OnPostExport(string empID, string requestID, string fileName, string isformated = "true")
        {
            try
            {
                if (SessionHelper.SecuritySession.UserProfile != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20700, "Export", 0, " ", 3, 2023, false, false);
                }
                ExportParameterRequest exportParameterRequest = new ExportParameterRequest();
                exportParameterRequest.EmployeeID = empID;
                exportParameterRequest.RequestID = requestID;
                exportParameterRequest.FileName = fileName;
                exportParameterRequest.IsFormated = isformated;

                DataSet ds = await DataAccessObjectOcrReader.GetMappingParameterData(exportParameterRequest, SessionHelper.SecuritySession.UserProfile.StoreLocationName, SessionHelper.SecuritySession.UserProfile.UserId);
                DataSet dataSet = ds;
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    var jsonresult1 = await commonObjExam.ValidateExaminationAllDetails(dataSet, new CommonExaminationValidation.ValidateExaminationDetail
                    {
                        ExaminationTypeId = 1,
                        OrgId = (short)LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                        Type = 1,
                        EntryType = "OCR",
                        SetupGroupId = 0,
                        IsMandatoryDoctor = false
                    });
                    // The validator's result is serialized and parsed again so its Value.ErrorList
                    // and Value.ExcelBase64 can be read dynamically; a result without that shape
                    // throws into the catch.
                    var jsonstring1 = JsonConvert.SerializeObject(jsonresult1);
                    dynamic jsonresult = JObject.Parse(jsonstring1);
                    string Message = jsonresult.Value.ErrorList.ToString();
                    string errorVal = jsonresult.Value.ExcelBase64.ToString();
                   
                    return new JsonResult(new { errorVal, Message });
                }
                else
                {
                    return new JsonResult(new { errorVal = String.Empty, Message = "No data found in selected file!" });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Something went wrong!";
            }

            return new JsonResult(new {errorVal = String.Empty, Message = "Something went wrong!" });
        }
        /// <summary>
        /// Like OnPostExport, but for a whole request id. Repeated dash-separated segments are
        /// removed, so "123-456-123" becomes "123-456". A null requestID throws before the try. The
        /// type text is converted to the validator's Type, and Convert.ToInt32 turns null into 0.
        /// </summary>
        public async Task<IActionResult> OnPostBulkRequest(string requestID,string type, int ExaminationType, string isMapping = "true")
        {
            var uniqueString = requestID.Split('-');
            var uniqueStrings = uniqueString.Distinct().ToArray();
            string result = string.Join("-", uniqueStrings);

          
            requestID =result;
            try
            {
                if (SessionHelper.SecuritySession.UserProfile != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20700, "Export", 0, "", 3, 2023, false, false);
                }

                DataSet ds = await DataAccessObjectOcrReader.GetBulkMappingParameterData(requestID, SessionHelper.SecuritySession.UserProfile.StoreLocationName, SessionHelper.SecuritySession.UserProfile.UserId);
                DataSet dataSet = ds;

                // Unlike OnPostExport, the data set is not checked for rows before validation.
                var jsonresult1 = await commonObjExam.ValidateExaminationAllDetails(dataSet, new CommonExaminationValidation.ValidateExaminationDetail
                {
                    ExaminationTypeId = 1,
                    OrgId = (short)LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                    Type = Convert.ToInt32(type),
                    EntryType = "OCR",
                    SetupGroupId = 0,
                    IsMandatoryDoctor = false
                });
                var jsonstring1 = JsonConvert.SerializeObject(jsonresult1);
                dynamic jsonresult = JObject.Parse(jsonstring1);
                string Message = jsonresult.Value.ErrorList.ToString();
                string errorVal = jsonresult.Value.ExcelBase64.ToString();


                return new JsonResult(new { errorVal, Message });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Something went wrong!";
            }

            return new JsonResult(new { errorVal = String.Empty, Message = "Something went wrong!" });
        }
        /// <summary>
        /// Validates an Excel file whose path relative to the web root was stored in session under
        /// "ImagePath". The file is deleted right after it is read, so validating again needs a
        /// fresh import. maintypeid in the body must parse as a short.
        /// </summary>
        public async Task<JsonResult> OnPostValidateExaminationDetails([FromBody] object _str)
        {
            DataSet dataSet = new DataSet();
            var feedbackMsg = string.Empty;
            try
            {
                if (String.IsNullOrEmpty(HttpContext.Session.GetString("ImagePath")))
                {
                    return new JsonResult(new { errorVal = String.Empty, Message = "File not exists, Please import file again!" });
                }
                dynamic _object = JObject.Parse(_str.ToString());
                if (HttpContext.Session.GetString("ImagePath") != null)
                {
                    string filePath = env.WebRootPath + "/" + HttpContext.Session.GetString("ImagePath");

                    bool exists = System.IO.File.Exists(filePath);
                    if (exists)
                    {
                        // Reading happens before the delete, so the data set survives the file's
                        // removal even if validation then fails.
                        dataSet =  ExportToExcelCommon.ReadExcelDataSet(filePath);
                        System.IO.File.Delete(filePath);
                        var jsonresult1 = await commonObjExam.ValidateExaminationAllDetails(dataSet, new CommonExaminationValidation.ValidateExaminationDetail
                        {
                            ExaminationTypeId = short.Parse(_object.maintypeid.Value.ToString()),
                            OrgId = (short)LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                            Type = 2,
                            EntryType = "OCR",
                            SetupGroupId = 0,
                            IsMandatoryDoctor = false
                        });
                        var jsonstring1 = JsonConvert.SerializeObject(jsonresult1);
                        dynamic jsonresult = JObject.Parse(jsonstring1);
                        string Message = jsonresult.Value.ErrorList.ToString();
                        string errorVal = jsonresult.Value.ExcelBase64.ToString();
                        return new JsonResult(new { errorVal, Message });
                    }
                    else
                    {
                        return new JsonResult(new { errorVal = String.Empty, Message = "File not exists, Please import file again!" });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after a caught exception; also returns the generic message.
            return new JsonResult(new { errorVal = String.Empty, Message = "Something went wrong!" });
        }
    }
}
