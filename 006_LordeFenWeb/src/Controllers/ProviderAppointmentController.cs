/*
 * Exposes bearer-authorized API actions that read a JSON body straight from the request stream and
 * wrap each result in a CommonDataOut whose Data is JSON passed through
 * Common.EncryptAPIData_unicode. Two list actions and a status update call a ProviderAppointmentDB
 * built per access from the connection-string options. OnGetAzureFile builds a blob path from the
 * OrgId header and body fields and returns the file content. CheckPdfPages either downloads a PDF
 * from an allowed URL or reads it from wwwroot, writes it to a temporary file, and returns its
 * page count. Every action catches all exceptions, logs them through Serilog, and answers with a
 * zero or negative StatusCode instead of throwing.
 */
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework;
using SkiaSharp;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Portal.Portal.Entity;
using Quartz;
using System.Net.Http;
using Microsoft.Azure.Storage.Blob;
using LordeFen.Infrastructure.Framework.HealthCheckupDA;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProviderAppointmentController : ControllerBase
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor context;
        /// <summary>
        /// Read only by CheckPdfPages, for the appSettings:ApplicationPath value.
        /// </summary>
        readonly IConfiguration configuration;
        public ProviderAppointmentController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor _context, IConfiguration _configuration)
        {
            context = _context;
            configuration=_configuration;
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
        }
        #region Start ProviderWiseAppointmentListGet
        /// <summary>
        /// Builds a new ProviderAppointmentDB on every read, so each action gets its own instance
        /// and no database object is shared between requests.
        /// </summary>
        private ProviderAppointmentDB providerAppointmentDB
        {
            get
            {
                return new ProviderAppointmentDB(strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> ProviderWiseAppointmentListGet()
        {   
            ProviderAppointmentFilter providerAppointmentFilter = new ProviderAppointmentFilter();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string body;
                using (StreamReader reader = new(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    // An empty body deserializes to null, which is passed on to the database call
                    // unchanged. Malformed JSON throws and ends in the -1 response.
                    providerAppointmentFilter = JsonConvert.DeserializeObject<ProviderAppointmentFilter>(body);
                }
                List<ProviderAppointmentDTO> appointmentList = await providerAppointmentDB.ProviderWiseAppointmentListGet(providerAppointmentFilter);
                // Rows give StatusCode 1 with encrypted JSON. An empty list gives StatusCode 0
                // with null Data, so callers must read 0 as "no rows" rather than as a failure.
                return new CommonDataOut()
                {
                    Data = appointmentList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentList)) : null,
                    StatusCode = appointmentList.Count > 0 ? 1 : 0,
                    StatusMessage = appointmentList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> BulkProviderAppointmentStatusUpdate()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ProviderAppointment providerAppointmentObj = new ProviderAppointment();

            try
            {
                int Result;
                string body;
                using (StreamReader reader = new(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    providerAppointmentObj = JsonConvert.DeserializeObject<ProviderAppointment>(body);
                }
                Result = await providerAppointmentDB.ChangeProviderAppointmentStatus(providerAppointmentObj);
                // Any positive value from ChangeProviderAppointmentStatus counts as success and is
                // itself returned, encrypted, in Data. Zero or a negative value falls to
                // StatusCode -101 and leaves Data null.
                if (Result > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Status Updated Successfully.";
                    return commonDataOutObj;
                }
                else
                {
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "Error in data";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            // Reached only from the else branch, returning the -101 response.
            return commonDataOutObj;
        }
        #endregion End ProviderWiseAppointmentListGet

        #region Start OnGetAzureFile
        [HttpPost]
        public async Task<CommonDataOut> OnGetAzureFile()
        {
            string data = "";
            try
            {
                Dictionary<string, string> request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Path.GetFileName keeps only the last segment of each value, so "a/../b.pdf"
                // becomes "b.pdf" and no value can add folders to the blob path. A missing
                // ProviderAppointmentId or FileName key throws KeyNotFoundException, which the
                // catch turns into StatusCode 0.
                var OrgId = Path.GetFileName(Request.Headers["OrgId"].ToString());
                var providerAppointmentId = Path.GetFileName(request["ProviderAppointmentId"]);
                var documentName = Path.GetFileName(request["FileName"]);

                // For example, OrgId 12, appointment 45 and file "x.pdf" give
                // "Content/12/ProviderAppointmentDocuments/45/x.pdf". The returned string is
                // serialized and encrypted as Data.
                data = AzureStorageProvider.GetAzureFile("Content/" + OrgId + "/ProviderAppointmentDocuments/" + providerAppointmentId + "/" + documentName);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };

            }
        }
        #endregion

        #region Check Total pdf pages
        /// <summary>
        /// The body must hold both "url" and "configType". A configType of "1" means url is a
        /// relative path under wwwroot, and any other value means an absolute URL to download. On
        /// success only StatusCode 1 and the encrypted page count are set, with no StatusMessage.
        /// </summary>
        public async Task<CommonDataOut> CheckPdfPages()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                Dictionary<string, string> request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                string url = request["url"];
                string configType = request["configType"];
                // The "N" format gives 32 hex digits without dashes, so concurrent requests write
                // distinct temporary files into the shared folder.
                string fileName = "CountPageFile_" + Guid.NewGuid().ToString("N") + ".pdf";
                // This relative path is resolved against the process working directory, the same
                // base that "wwwroot" uses further down.
                string strPath = "wwwroot/" + "Content/" + "ProviderPageCountAppointment";
                int pageCountNumber = 0;
                byte[] fileData = null;
                if (configType != "1")
                {
                    // Only a document's own address is fetched, as DocumentShow gives it: under ApplicationPath (different drive) or in the storage container (Azure).
                    string documentUrl = new Uri(url).AbsoluteUri, applicationPath = configuration["appSettings:ApplicationPath"];
                    // Both sides are compared in Uri's normalized AbsoluteUri form. The "/"
                    // appended to the container URI stops a container whose name only begins with
                    // the same text from matching. An empty or missing ApplicationPath disables
                    // the first test, leaving the storage container as the only accepted prefix. A
                    // relative url makes new Uri throw, which ends in -1.
                    if (!(!string.IsNullOrEmpty(applicationPath) && documentUrl.StartsWith(applicationPath, StringComparison.OrdinalIgnoreCase))
                        && !documentUrl.StartsWith(Microsoft.Azure.Storage.CloudStorageAccount.Parse(Startup.StorageConnection).CreateCloudBlobClient().GetContainerReference("lordefencontainer").Uri.AbsoluteUri + "/", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new UnauthorizedAccessException("The document must come from the document store.");
                    }
                    using (var httpClientHandler = new HttpClientHandler())
                    {
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                        using (var httpClient = new HttpClient(httpClientHandler))
                        {
                            // A non-success status leaves fileData null. The later
                            // WriteAllBytesAsync then throws ArgumentNullException and the request
                            // returns -1.
                            using (var httpResponseMessage = await httpClient.GetAsync(url))
                            {
                                if (httpResponseMessage.IsSuccessStatusCode)
                                {
                                    fileData = await httpResponseMessage.Content.ReadAsByteArrayAsync();
                                }
                            }
                        }
                    }
                }
                else
                {
                    using (var fileHandler = new HttpClientHandler())
                    {
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                        using (var httpClient = new HttpClient(fileHandler))
                        {
                            var basePath = Path.GetFullPath("wwwroot");
                            // For example, "../../../Content/a.pdf" becomes
                            // "wwwroot/Content/a.pdf" and resolves to a full path inside wwwroot.
                            // Requiring basePath plus a separator as the prefix rejects any path
                            // that resolves outside wwwroot, including wwwroot itself or a sibling
                            // folder such as "wwwroot2". A missing or rejected file leaves
                            // fileData null, with the same -1 outcome.
                            var filePath = Path.GetFullPath(url.Replace("../../../", "wwwroot/"));
                            if (filePath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal) && System.IO.File.Exists(filePath))
                            {
                                fileData = await System.IO.File.ReadAllBytesAsync(filePath);
                            }
                        }
                    }

                }
                if (!Directory.Exists(strPath))
                {
                    // Runs on first use. CreateDirectory does nothing if another request created
                    // the folder in the meantime.
                    Directory.CreateDirectory(strPath);
                }
                string filePath2 = Path.Combine(strPath, fileName);
                await System.IO.File.WriteAllBytesAsync(filePath2, fileData!);
                // If the bytes are not a readable PDF, Open throws, the Delete inside this block
                // is skipped, and the temporary file stays in the folder.
                using (PdfSharp.Pdf.PdfDocument document = PdfSharp.Pdf.IO.PdfReader.Open(filePath2, PdfSharp.Pdf.IO.PdfDocumentOpenMode.ReadOnly))
                {
                    pageCountNumber = document.PageCount;
                    System.IO.File.Delete(filePath2);
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(pageCountNumber));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        #endregion End Check Total pdf pages



        #region Start ProviderWiseAppointmentListGetForBUlkUpload
        [HttpPost]
        public async Task<CommonDataOut> ProviderWiseAppointmentListGetForBUlkUpload()
        {   
            ProviderAppointmentFilter providerAppointmentFilter = new ProviderAppointmentFilter();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string body;
                using (StreamReader reader = new(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    providerAppointmentFilter = JsonConvert.DeserializeObject<ProviderAppointmentFilter>(body);
                }
                // Same request parsing and status mapping as ProviderWiseAppointmentListGet. Only
                // the database method differs.
                List<ProviderAppointmentDTO> appointmentList = await providerAppointmentDB.ProviderWiseAppointmentListGetForBUlkUpload(providerAppointmentFilter);
                return new CommonDataOut()
                {
                    Data = appointmentList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentList)) : null,
                    StatusCode = appointmentList.Count > 0 ? 1 : 0,
                    StatusMessage = appointmentList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }
        #endregion End ProviderWiseAppointmentListGetForBUlkUpload
    }
}
