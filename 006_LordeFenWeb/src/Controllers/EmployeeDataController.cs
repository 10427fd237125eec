/*
 * Serves employee-related HTTP endpoints that read organisation-scoped data and reshape it into
 * JSON, and that forward calls to external health-insurance and e-card services. The constructor
 * reads the OrgId request header once per request, picks that organisation's connection string and
 * stores an effective org id. Each service property then builds a fresh object from that
 * connection string every time it is read. Most data endpoints fetch a DataTable or DataSet,
 * round-trip it through Newtonsoft JSON and return the text, logging any exception and answering
 * 500. The document endpoint builds view and download links per row from the organisation's upload
 * configuration.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Portal.Portal.Service;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using System.Data;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using Asp.Versioning;    
using Microsoft.AspNetCore.Authorization;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a bearer token and is routed as api/v{version}/EmployeeData/{action}.
    /// The action segment is the ActionName when one is given and otherwise the method name.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EmployeeDataController : ControllerBase
    {
        /// <summary>
        /// Read for the per-organisation connection string, the default org id, the blob storage
        /// connection and the e-card API settings.
        /// </summary>
        public readonly IConfiguration configuration;
        public readonly IHttpContextAccessor _context;
        private readonly IWebHostEnvironment _env;
        /// <summary>
        /// Starts as the injected value but the constructor replaces it with the connection string
        /// chosen for the request's organisation, so every service property below works against
        /// that database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;

        public readonly string UploadConfiguration;
        /// <summary>
        /// Effective organisation id for the request. The export endpoints write it over the OrgId
        /// in the request body, so the value the caller sent there does not reach the export
        /// queries.
        /// </summary>
        int cOrgId;
        public EmployeeDataController(IConfiguration _configuration, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IOptions<AppSettings> _appSettings, IWebHostEnvironment env)
        {
            _context = context;
            configuration = _configuration; 
            strConnectionString = _strConnectionString;
            appSettings = _appSettings;
            _env = env;
            // A missing or empty OrgId header means 1. A non-numeric header makes int.Parse throw,
            // so construction fails before any action runs.
            int OrgId = !string.IsNullOrEmpty((String)_context.HttpContext.Request.Headers["OrgId"]) ? int.Parse((String)_context.HttpContext.Request.Headers["OrgId"]) : 1;
            strConnectionString = Common.GetConnectionStringByOrgId(OrgId, configuration);
            // Ids of 1 or less are replaced by appSettings:DefaultOrgId. For example, header "7"
            // gives 7, while no header gives the configured default, even though the connection
            // string above was still chosen with 1.
            cOrgId = OrgId > 1 ? OrgId : int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value);
        }
        /// <summary>
        /// Each read constructs a new export object bound to the organisation's connection string
        /// and app settings, so nothing is carried between calls; the properties below follow the
        /// same rule.
        /// </summary>
        private ExportOpdExaminationDB ExportOPDExaminationDBObj
        {
            get { return new ExportOpdExaminationDB(strConnectionString, appSettings); }
        }
        private EmployeeSearchService EmployeeSearchServiceClient
        {
            get { return new EmployeeSearchService(strConnectionString); }
        }
        private LordeFen.Core.Helper helperObj
        {
            get { return new Helper(strConnectionString); }
        }

        /// <summary>
        /// Unlike the other services, this one also receives the configuration.
        /// </summary>
        private HealthInsuranceService HealthInsuranceServiceobj
        {
            get { return new HealthInsuranceService(strConnectionString, configuration); }
        }

        /// <summary>
        /// Takes the date filter from the request body, forces its OrgId to cOrgId and returns only
        /// the first table of the exported DataSet.
        /// </summary>
        [ActionName("GetExaminationDataBasedOnDate")]
        [HttpGet]
        ///// <summary>
        /// GetExaminationBasedOnDate
        /// </summary>
        public async Task<IActionResult> GetExaminationDataBasedOnDate([FromBody] ExportOpdExamination ExportOPDExaminationDetailsNewObj)
        {
            object ResultSet = null;
            DataSet dsExaminationDetails = new DataSet();
            try
            {
                ExportOPDExaminationDetailsNewObj.OrgId = cOrgId;
                DataSet dt = await ExportOPDExaminationDBObj.ExportExaminationBasedOnDate(ExportOPDExaminationDetailsNewObj);
                dsExaminationDetails = dt;

                // Serialising a DataTable yields a JSON array of row objects. Parsing it back
                // gives a JToken whose ToString reproduces that indented JSON, and the client
                // receives this as a string. A DataSet with no tables throws here and becomes a
                // 500.
                string jsonString = JsonConvert.SerializeObject(dsExaminationDetails.Tables[0], Formatting.Indented);
                ResultSet = JsonConvert.DeserializeObject(jsonString);
            }
            catch (Exception ex)
            {
                // The exception is logged with its message, and the client only gets a generic 500
                // with no details.
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
            return Ok(ResultSet.ToString());
        }
        /// <summary>
        /// Same flow as the examination export, but it runs the OPD export query.
        /// </summary>
        [ActionName("GetOPDDataBasedOnDate")]
        [HttpGet]
        ///// <summary>
        /// GetOPDDataBasedOnDate
        /// </summary>
        public async Task<IActionResult> GetOPDDataBasedOnDate([FromBody] ExportOpdExamination ExportOPDExaminationDetailsNewObj)
        {
            object ResultSet = null;
            DataSet dsExaminationDetails = new DataSet();
            try
            {
                ExportOPDExaminationDetailsNewObj.OrgId = cOrgId;
                DataSet dt = await ExportOPDExaminationDBObj.ExportOPDBasedOnDate(ExportOPDExaminationDetailsNewObj);
                dsExaminationDetails = dt;

                string jsonString = JsonConvert.SerializeObject(dsExaminationDetails.Tables[0], Formatting.Indented);
                ResultSet = JsonConvert.DeserializeObject(jsonString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
            return Ok(ResultSet.ToString());
        }
        /// <summary>
        /// Same flow again for claim intimations, using the same body type as the two exports
        /// above.
        /// </summary>
        [ActionName("GetClaimIntimationDataBasedOnDate")]
        [HttpGet]
        ///// <summary>
        /// GetClaimIntimationBasedOnDate
        /// </summary>
        public async Task<IActionResult> GetClaimIntimationDataBasedOnDate([FromBody] ExportOpdExamination ExportClaimIntimationDetails)
        {
            object ResultSet = null;
            DataSet dsExaminationDetails = new DataSet();
            try
            {
                ExportClaimIntimationDetails.OrgId = cOrgId;
                DataSet dt = await ExportOPDExaminationDBObj.ExportClaimIntimationBasedOnDate(ExportClaimIntimationDetails);
                dsExaminationDetails = dt;

                string jsonString = JsonConvert.SerializeObject(dsExaminationDetails.Tables[0], Formatting.Indented);
                ResultSet = JsonConvert.DeserializeObject(jsonString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
            return Ok(ResultSet.ToString());
        }

        /// <summary>
        /// Routed as GetAffiliatedHospitalList, not by the method name.
        /// </summary>
        [ActionName("GetAffiliatedHospitalList")]
        [HttpPost]
        public async Task<IActionResult> AffiliatedHospitalListGet([FromBody] AffiliatedHospitalIn affiliatedHospitalIn)
        {
            try
            {
                //in service class want to pass the data and want to get the result
                AffiliatedHospitalList result = await EmployeeSearchServiceClient.AffiliatedHospitalListGet(affiliatedHospitalIn);
                // Each hospital is projected to a fixed set of fields, so only these properties
                // are serialised. A null AffiliatedHospitalOut makes Select throw, and the request
                // ends in 500.
                var affiliatedHospitalListvar = result.AffiliatedHospitalOut.Select(x => new
                {
                    x.HospitalName,
                    x.AffiliatedService,
                    x.StreetOne,
                    x.StreetTwo,
                    x.StreetThree,
                    x.City,
                    x.State,
                    x.Country,
                    x.ZipCode,
                    x.ContactNo,
                    x.Speciality,
                    x.IsCashLess,
                    x.Timings,
                    x.ColorCode,
                    x.website,x.Email
                })
                .ToList();
                // The service's own status code and message travel in the body next to the list,
                // while the HTTP status stays 200.
                return Ok(new
                {
                    status = result.StatusCode,
                    message = result.StatusMessage,
                    values = affiliatedHospitalListvar
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
        }

        [ActionName("GetEmployeeHealthIndex")]
        [HttpPost]
        public async Task<IActionResult> GetEmployeeHealthIndex([FromBody] HealthIndexSearchIn healthIndexSearchIn)
        {
            // The search input reaches the service unchanged, with no org override. The table is
            // returned as JSON array text through the same round trip as the export endpoints.
            object ResultSet = null;
            try
            {
                //in service class want to pass the data and want to get the result
                DataTable result = await EmployeeSearchServiceClient.GetEmployeeHealthIndex(healthIndexSearchIn);
                string jsonString = JsonConvert.SerializeObject(result, Formatting.Indented);
                ResultSet = JsonConvert.DeserializeObject(jsonString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
            return Ok(ResultSet.ToString());
        }

        // document

        [HttpPost]
        public async Task<IActionResult> GetEmployeeDocuments(
    [FromBody] EmployeeDocumentSearchIn input)
        {
            DataTable dt;
            int ConfigurationValue;
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                // =========================
                // 0. Get URL CONFIGURATION
                // =========================
                var baseUrl = $"{Request.Scheme}://{Request.Host}";

                // The upload mode is read with the OrgId sent in the body, not with cOrgId.
                var Config = helperObj.GetUserConfigurationValueDirect(
                                        (int)input.OrgId,
                                        0,
                                        "Utility.UploadConfiguration",
                                        0
                                    )?.ToString();

                // "Different Drive" maps to 2 and "Local Drive" to 1. Any other text, including a
                // null lookup result, falls to 3, which the row builder below treats as Azure blob
                // storage.
                ConfigurationValue = Config switch
                {
                    "Different Drive" => 2,
                    "Local Drive" => 1,
                    _ => 3 // default
                };
                // =========================
                // 1. GET RAW DATA
                // =========================
                DataTable dataTable = await EmployeeSearchServiceClient
                    .GetEmployeeDocuments(input);

                dt = dataTable;
                // =========================
                // 2. CONVERT TO RICH OBJECTS
                // =========================
                var rawData = dataTable.AsEnumerable()
                    .Select(row => dataTable.Columns.Cast<DataColumn>()
                        .ToDictionary(
                            col => col.ColumnName,
                            col => row[col] == DBNull.Value ? null : row[col]
                        ))
                    .Select(row =>
                    {
                        // Values are read as strings; a null value interpolates as an empty
                        // segment in the URLs built below.
                        var orgId = row["Orgid"]?.ToString();
                        var mtTitle = row["MTTitle"]?.ToString();
                        var smId = row["SMId"]?.ToString();
                        var code = row["Code"]?.ToString();     // ✅ empCode (primary)
                        var fileName = row["Name"]?.ToString();
                        var opdId = row["OpdId"]?.ToString();  // ✅ ONLY FOR FOLDER NAME

                        // =========================
                        // URL BUILD (OpdId ONLY IN FOLDER)
                        // =========================
                        string viewUrl = "";
                        string downloadUrl = "";
                        string source = "";

                        // Local mode points at files under /Content on this site. The folder below
                        // the setup id is the OpdId for ordinary titles and the employee code for
                        // "Periodic" ones. Example: org 3, title "Annual", setup 12, OpdId 45 and
                        // file a.pdf give {baseUrl}/Content/3/HistoryData/Annual/12/45/a.pdf.
                        if (ConfigurationValue == 1)
                        {
                            source = "Local";
                            if (mtTitle != "Periodic")
                            {
                                viewUrl = $"{baseUrl}/Content/{orgId}/HistoryData/{mtTitle}/{smId}/{opdId}/{fileName}";
                            }else {
                                viewUrl = $"{baseUrl}/Content/{orgId}/HistoryData/{mtTitle}/{smId}/{code}/{fileName}";
                            }

                            // The download link carries the employee code for Periodic titles and
                            // the OpdId otherwise, when the OpdId is not null. A non-Periodic row
                            // with a null OpdId falls back to the code here, while its view path
                            // gets an empty folder segment.
                            var sendCode = code;

                            if(mtTitle != "Periodic" && row.ContainsKey("OpdId")  &&  row["OpdId"] != null)
                            {
                                sendCode = row["OpdId"].ToString();
                            }
                         
                             downloadUrl =
                                $"{baseUrl}/CommonDocumentDownload/DownloadDocument" +
                                $"?flag=1&code={sendCode}&title={mtTitle}&name={fileName}&orgid={orgId}&setupid={smId}";
                        }
                        else if (ConfigurationValue == 2)
                        {
                            // Drive mode routes both links through this site's document endpoints.
                            // They use the employee code, never the OpdId, with flag=0 on the view
                            // link and flag=1 on the download link.
                            source = "Drive";
                             viewUrl =
                                $"{baseUrl}/CommonDocumentView/DocumentShow" +
                                $"?flag=0&mtitle={mtTitle}&setupid={smId}&code={code}&name={fileName}";

                            downloadUrl =
                                $"{baseUrl}/CommonDocumentDownload/DownloadOutsideDocument" +
                                $"?flag=1&code={code}&title={mtTitle}&name={fileName}&orgid={orgId}&setupid={smId}";
                        }
                        else
                        {
                            // A missing StorageConnection throws out of the projection, so the
                            // whole response becomes 500 rather than one row failing.
                            source = "Azure";

                            var connStr = configuration["appSettings:StorageConnection"];
                            if (string.IsNullOrWhiteSpace(connStr))
                            {
                                throw new Exception("StorageConnection is missing in appSettings");
                            }
                            // The account, client and container reference are rebuilt for every
                            // row.
                            var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(connStr);
                            var blobClient = storageAccount.CreateCloudBlobClient();
                            var container = blobClient.GetContainerReference("lordefencontainer");

                             string folderKey = "";

                                    // The folder is a positive numeric OpdId when there is one,
                                    // and otherwise the employee code. For example, OpdId "0" or
                                    // "abc" fails the check, so a row with Code "E100" uses E100.
                                    if (row.ContainsKey("OpdId") && row["OpdId"] != null
                                        && int.TryParse(row["OpdId"].ToString(), out int opdIdValue)
                                        && opdIdValue > 0)
                                    {
                                        folderKey = opdIdValue.ToString();
                                    }
                                    else
                                    {
                                        folderKey = row.ContainsKey("Code") && row["Code"] != null
                                            ? row["Code"].ToString()
                                            : "";
                                    }

                                    // A row with neither key gets empty links and an error note
                                    // and skips the blob lookup. The error text is not copied into
                                    // the final response, so such rows reach the client with null
                                    // links.
                                    if (string.IsNullOrEmpty(folderKey))
                                    {
                                        row["viewUrl"] = "";
                                        row["downloadUrl"] = "";
                                        row["error"] = "Invalid folder (OpdId/Code missing)";
                                        return row;
                                    }


                            // Uses the same
                            // Content/{org}/HistoryData/{title}/{setup}/{folder}/{file} layout as
                            // local mode. Here, though, the folder choice does not depend on
                            // whether the title is Periodic.
                            var blockBlob = container.GetBlockBlobReference(
                                $"Content/{orgId}/HistoryData/{mtTitle}/{smId}/{folderKey}/{fileName}"
                            );

                            // Exists makes one synchronous storage request per row. A missing blob
                            // gets empty links and an error note instead of failing the whole
                            // request.
                            if (!blockBlob.Exists())
                            {
                                row["viewUrl"] = "";
                                row["downloadUrl"] = "";
                                row["error"] = "File not found in Azure";
                                return row;
                            }

                            // Grants read-only access that expires one hour after the link is
                            // built, so the client must fetch the file within that window. The
                            // same signed URL serves as both view and download link.
                            var sas = blockBlob.GetSharedAccessSignature(
                                new Microsoft.Azure.Storage.Blob.SharedAccessBlobPolicy
                                {
                                    Permissions =
                                        Microsoft.Azure.Storage.Blob.SharedAccessBlobPermissions.Read,
                                    SharedAccessExpiryTime =
                                        DateTimeOffset.UtcNow.AddHours(1)
                                });

                            var finalUrl = blockBlob.Uri.ToString() + sas;
                            viewUrl = finalUrl;
                            downloadUrl = finalUrl;
                        }

                        // These keys are added to the same dictionary as the column values and are
                        // read back by the response projection below.
                        row["viewUrl"] = viewUrl;
                        row["downloadUrl"] = downloadUrl;
                        row["source"] = source; // optional (for debugging)

                        return row;
                    })
                    .ToList();


                // =========================
                // 3. FINAL RESPONSE MODEL
                // =========================
                var result = rawData.Select(x => new
                {
                    mtTitle = x.ContainsKey("MTTitle") && x["MTTitle"] != null ? x["MTTitle"].ToString() : string.Empty,
                    smTitle = x.ContainsKey("SMTitle") && x["SMTitle"] != null ? x["SMTitle"].ToString() : string.Empty,
                    code = x.ContainsKey("Code") && x["Code"] != null ? x["Code"].ToString() : string.Empty,
                    employeeName = x.ContainsKey("EmployeeName") && x["EmployeeName"] != null ? x["EmployeeName"].ToString() : string.Empty,
                    fileName = x.ContainsKey("Name") && x["Name"] != null ? x["Name"].ToString() : string.Empty,
                    viewUrl = x.ContainsKey("viewUrl") && !string.IsNullOrEmpty(x["viewUrl"]?.ToString()) ? x["viewUrl"].ToString() : null,
                    downloadUrl = x.ContainsKey("downloadUrl") && !string.IsNullOrEmpty(x["downloadUrl"]?.ToString()) ? x["downloadUrl"].ToString() : null
                })
                .ToList();
                var JsonData = JsonConvert.SerializeObject(result);
                // The list is wrapped in a values property and serialised by the JSON result. The
                // other endpoints here return pre-serialised text instead.
                return new JsonResult(new
                {
                    values = result
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
        }


        /// <summary>
        /// Uses the same input type as the health index endpoint and the same table-to-JSON-string
        /// round trip.
        /// </summary>
        [ActionName("GetEmployeeTestParameter")]
        [HttpPost]
        public async Task<IActionResult> GetEmployeeTestParameter([FromBody] HealthIndexSearchIn healthIndexSearchIn)
        {
            object ResultSet = null;
            try
            {
                //in service class want to pass the data and want to get the result
                DataTable result = await EmployeeSearchServiceClient.GetEmployeeTestParameter(healthIndexSearchIn);
                string jsonString = JsonConvert.SerializeObject(result, Formatting.Indented);
                ResultSet = JsonConvert.DeserializeObject(jsonString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
            return Ok(ResultSet.ToString());
        }

        /// <summary>
        /// Returns the service result directly instead of an IActionResult. Any failure is
        /// therefore reported inside an HTTP 200 response, as StatusCode -1 with a fixed message.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> GethealthInsuranceState()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceIn healthInsuranceIn = new healthInsuranceIn();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                }

                // The state lookup is called without any input taken from the caller.
                commonDataOutObj = await HealthInsuranceServiceobj.HealthInsuranceStateGetWithheaderExternalapi();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// The raw body is read and deserialised with Newtonsoft into the city filter, without
        /// model binding. An empty body deserialises to null and is passed to the service as is,
        /// while malformed JSON throws into the -1 response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GethealthInsuranceCity()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceCityIn healthInsuranceCityIn = new healthInsuranceCityIn();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    healthInsuranceCityIn = Newtonsoft.Json.JsonConvert.DeserializeObject<healthInsuranceCityIn>(json.ToString());

                }
                commonDataOutObj = await HealthInsuranceServiceobj.HealthInsuranceCityGetWithHeaderExternalApi(healthInsuranceCityIn);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Same body-reading pattern as the city lookup, here for the hospital filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GethealthInsuranceHospital()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceHospitalIn healthInsuranceHospitalIn = new healthInsuranceHospitalIn();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    healthInsuranceHospitalIn = Newtonsoft.Json.JsonConvert.DeserializeObject<healthInsuranceHospitalIn>(json.ToString());

                }
                commonDataOutObj = await HealthInsuranceServiceobj.HealthInsuranceHospitalGetwithHeaderExternalApi(healthInsuranceHospitalIn);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Every outcome is returned as HTTP 200, with the real result in a statusCode field. That
        /// field is 400 for a missing code or a rejected call, 500 for missing configuration or
        /// unexpected errors, and 408 or 503 for the two mapped exception types.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetMediclaimCard([FromBody] MediclaimCardController.MediclaimCardRequest request)
        {
            try
            {
                if (request == null || string.IsNullOrEmpty(request.employeeCode))
                {
                    return Ok(new { statusCode = 400, statusMessage = "Employee code is required" });
                }

                // Get API configuration from appsettings
                var apiUrl = configuration["MediclaimCard:MediclaimCardApiUrl"];
                // The endpoint URL and the identifier header value both come from the
                // MediclaimCard configuration section. If either is missing, the method returns
                // before any request is sent.
                var apiIdentifier = configuration["MediclaimCard:Header-Identifier-Value"];

                if (string.IsNullOrEmpty(apiUrl) || string.IsNullOrEmpty(apiIdentifier))
                {
                    Serilog.Log.Error("MediclaimCard API configuration is missing");
                    return Ok(new { statusCode = 500, statusMessage = "API configuration is missing" });
                }

                // A new HttpClient is created and disposed on each call, with a 30-second timeout.
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(30);

                    // Clear any existing headers
                    httpClient.DefaultRequestHeaders.Clear();
                    httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("Lordefen-Web-Portal/1.0");
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    // Add the required Identifier Value header
                    httpClient.DefaultRequestHeaders.Add("Header-Identifier-Value", apiIdentifier);

                    // Prepare request body
                    var requestBody = new
                    {
                        employeeCode = request.employeeCode,
                        isFamilyEcardRequired = request.isFamilyEcardRequired
                    };

                    // Convert to JSON
                    var jsonContent = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
                    var stringContent = new System.Net.Http.StringContent(jsonContent, System.Text.Encoding.UTF8, "application/json");

                    Serilog.Log.Error($"Calling MediclaimCard API for employee: {request.employeeCode}, IsFamily: {request.isFamilyEcardRequired}");

                    // Call the external API
                    var response = await httpClient.PostAsync(apiUrl, stringContent);
                    var responseContent = await response.Content.ReadAsStringAsync();

                    Serilog.Log.Error($"MediclaimCard API Response Status: {response.StatusCode}, Response: {responseContent}");

                    // A success HTTP status is not enough. The body must also deserialise to a
                    // response with IsSuccess true; otherwise its Message, or a fixed text, is
                    // returned with statusCode 400 alongside whatever was parsed.
                    if (response.IsSuccessStatusCode)
                    {
                        var mediclaimResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MediclaimCardResponse>(responseContent);

                        if (mediclaimResponse != null && mediclaimResponse.IsSuccess)
                        {
                            return Ok(new
                            {
                                statusCode = 200,
                                response = mediclaimResponse
                            });
                        }
                        else
                        {
                            return Ok(new
                            {
                                statusCode = 400,
                                statusMessage = mediclaimResponse?.Message ?? "Failed to fetch Mediclaim card",
                                response = mediclaimResponse
                            });
                        }
                    }
                    else
                    {
                        // The upstream status is not forwarded as a code; only its enum name
                        // appears in the message, e.g. "Status: NotFound".
                        return Ok(new
                        {
                            statusCode = 400,
                            statusMessage = $"Failed to fetch Mediclaim card. Status: {response.StatusCode}"
                        });
                    }
                }
            }
            catch (TimeoutException tex)
            {
                // The specific catches must come before the general one. Anything else, including
                // a JSON parse failure, becomes statusCode 500.
                Serilog.Log.Error(tex, "Timeout while fetching Mediclaim card");
                return Ok(new { statusCode = 408, statusMessage = "Request timeout. Please try again." });
            }
            catch (System.Net.Http.HttpRequestException httpEx)
            {
                Serilog.Log.Error(httpEx, "HTTP error while fetching Mediclaim card");
                return Ok(new { statusCode = 503, statusMessage = "Service unavailable. Please try again later." });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error fetching Mediclaim card");
                return Ok(new
                {
                    statusCode = 500,
                    statusMessage = "An error occurred while fetching Mediclaim card"
                });
            }
        }

        /// <summary>
        /// Fetches a PDF from a URL in the request body and returns it as an attachment. Only a
        /// null body gets a real 400; the other validation failures come back as HTTP 200 with
        /// statusCode 400.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DownloadMediclaimCard([FromBody] MediclaimCardController.MediclaimCardRequest request)
        {
            try
            {
                if (request == null)
                    return BadRequest("Invalid request");
                if (string.IsNullOrEmpty(request.eCardUrl))
                    return Ok(new { statusCode = 400, statusMessage = "URL is required" });
                if (!Uri.TryCreate(request.eCardUrl, UriKind.Absolute, out Uri eCardUri)
                    || (eCardUri.Scheme != Uri.UriSchemeHttp && eCardUri.Scheme != Uri.UriSchemeHttps))
                    return Ok(new { statusCode = 400, statusMessage = "Invalid URL" });
                if (string.IsNullOrEmpty(request.cardType))
                    return Ok(new { statusCode = 400, statusMessage = "Card Type is required" });
                if (string.IsNullOrEmpty(request.employeeCode))
                    return Ok(new { statusCode = 400, statusMessage = "Employee code is required" });

                // The connect callback resolves the host itself and connects to the first address
                // IsPublicAddress accepts, so the address that is checked is the one actually
                // dialled. If every resolved address is rejected, the thrown HttpRequestException
                // ends in the 500 response.
                var handler = new System.Net.Http.SocketsHttpHandler
                {
                    ConnectCallback = async (context, cancellationToken) =>
                    {
                        var addresses = await Dns.GetHostAddressesAsync(context.DnsEndPoint.Host, cancellationToken);
                        var address = addresses.FirstOrDefault(IsPublicAddress);
                        if (address == null)
                            throw new System.Net.Http.HttpRequestException("E-card host is not reachable");
                        var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                        try
                        {
                            await socket.ConnectAsync(new IPEndPoint(address, context.DnsEndPoint.Port), cancellationToken);
                            // On success the NetworkStream owns the socket and disposes it with
                            // the connection. On failure the socket is disposed here before the
                            // exception is rethrown.
                            return new NetworkStream(socket, ownsSocket: true);
                        }
                        catch
                        {
                            socket.Dispose();
                            throw;
                        }
                    }
                };

                using (var httpClient = new System.Net.Http.HttpClient(handler))
                {
                    // Every connection this client opens goes through the callback above,
                    // including one opened after a redirect to another host.
                    var response = await httpClient.GetAsync(eCardUri);
                    // An upstream failure status is passed through as this response's HTTP status.
                    if (!response.IsSuccessStatusCode)
                        return StatusCode((int)response.StatusCode, "Failed to download PDF");

                    // The whole file is buffered in memory and returned as application/pdf,
                    // whatever content type the remote server reported.
                    var fileBytes = await response.Content.ReadAsByteArrayAsync();

                    // Create filename: "health_card_EMP00001.pdf"
                    var fileName = string.IsNullOrEmpty(request.employeeCode)
                        ? $"{request.cardType}.pdf"
                        : $"{request.cardType}_{request.employeeCode}.pdf";

                    // Set headers to force download
                    Response.Headers.Append("Content-Disposition", $"attachment; filename={fileName}");

                    return File(fileBytes, "application/pdf");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Download E-card failed");
                return StatusCode(500, new { statusCode = 500, statusMessage = "An error occurred while downloading e-card" });
            }
        }

        private static bool IsPublicAddress(IPAddress address)
        {
            if (address.IsIPv4MappedToIPv6)
                address = address.MapToIPv4();
            if (IPAddress.IsLoopback(address) || address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any) || address.Equals(IPAddress.None))
                return false;
            // An IPv6 address is rejected only for link-local, site-local, multicast or
            // unique-local scope; any other IPv6 address counts as public.
            if (address.AddressFamily == AddressFamily.InterNetworkV6)
                return !(address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || address.IsIPv6Multicast || address.IsIPv6UniqueLocal);
            var b = address.GetAddressBytes();
            return !(b[0] == 0 || b[0] == 10 || b[0] >= 224
                || (b[0] == 172 && b[1] >= 16 && b[1] <= 31)
                || (b[0] == 192 && b[1] == 168)
                || (b[0] == 169 && b[1] == 254)
                || (b[0] == 100 && b[1] >= 64 && b[1] <= 127));
        }



        //Cobotics Code

        [ActionName("CoboticsClaimIntimationList")]
        [HttpPost]

        public async Task<IActionResult> CoboticsClaimIntimationList([FromBody] CoboticsSearchIn coboticsSearchIn)
        {
            // Passes the search input to the service unchanged and returns the table as JSON array
            // text through the same round trip as the other list endpoints.
            object ResultSet = null;
            try
            {
                //in service class want to pass the data and want to get the result
                DataTable result = await EmployeeSearchServiceClient.CoboticsClaimIntimationList(coboticsSearchIn);
                string jsonString = JsonConvert.SerializeObject(result, Formatting.Indented);
                ResultSet = JsonConvert.DeserializeObject(jsonString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
            return Ok(ResultSet.ToString());
        }

        [ActionName("CoboticsAHCList")]
        [HttpPost]

        public async Task<IActionResult> CoboticsAHCList([FromBody] CoboticsSearchIn coboticsSearchIn)
        {
            // Serialises the whole DataSet rather than one table, so the returned text is a JSON
            // object with one array per table, keyed by table name.
            object ResultSet = null;
            try
            {
                //in service class want to pass the data and want to get the result
                DataSet result = await EmployeeSearchServiceClient.CoboticsAHCList(coboticsSearchIn);
                string jsonString = JsonConvert.SerializeObject(result, Formatting.Indented);
                ResultSet = JsonConvert.DeserializeObject(jsonString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, "Internal server error");
            }
            return Ok(ResultSet.ToString());
        }

    }
}
