/*
 * Exposes medical team review operations as versioned, Bearer-authorised POST actions: status
 * dropdown lookup, provider and round-group master loads, review listing, approve/reject, and
 * fetching appointment documents from Azure Blob storage. Every action reads the raw request body
 * itself, deserializes it with Newtonsoft.Json, and calls a fresh MedicalTeamReviewDB or the
 * storage client. Results are serialized to JSON, passed through Common.EncryptAPIData_unicode,
 * and wrapped in a CommonDataOut whose StatusCode is 1 on success and 0 otherwise. Exceptions are
 * logged through Serilog and never propagate; the caller gets a StatusCode 0 response instead. The
 * storage connection string lives in a static property that every constructor call overwrites, so
 * all instances share the last configured value.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using Common = LordeFen.Core.Common.Common;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Asp.Versioning;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve as api/v{version}/MedicalTeamReview/{action}, so the method name is the URL
    /// segment. The numeric arguments of DecryptAPIRequest are passed through as they stand.
    /// </summary>
    [ApiController]
    [DecryptAPIRequest(2, 5, 4, 10)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class MedicalTeamReviewController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Static, so it is shared by every request and instance; it is reassigned from
        /// configuration each time the controller is constructed, which happens per request.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public MedicalTeamReviewController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            // A missing appSettings:StorageConnection key yields null here, and the failure only
            // surfaces later when CloudStorageAccount.Parse runs in OnGetAzureFileRenamedDoc.
            StorageConnection = configuration["appSettings:StorageConnection"];
        }
        private MedicalTeamReviewDB medicalTeamReviewDB
        {
            // Each access builds a new MedicalTeamReviewDB from the injected options and
            // configuration, so no data-access state carries over between calls, even within one
            // action.
            get
            {
                return new MedicalTeamReviewDB(strConnectionString, _Configuration);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetStatusDropdownList()
        {
            try
            {
                string safeReadBody;

                // The body is read to its end and the reader is disposed, which also disposes
                // Request.Body, so the stream cannot be read a second time in this action.
                using (var sr = new StreamReader(Request.Body))
                {
                    safeReadBody = await sr.ReadToEndAsync();
                }

                // A body of "null" deserializes to null, and the StatusTypeId access then throws;
                // malformed JSON also throws, and both cases reach the catch and return the
                // generic failure response.
                var unSafeBodyData = JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.HealthCheckupBE.MedicalTeamReview>(safeReadBody.ToString());
                List<SelectListItem> MedicalTeamReviewResponse = new List<SelectListItem>();
                MedicalTeamReviewResponse = await medicalTeamReviewDB.GetStatusDropdownList(unSafeBodyData.StatusTypeId);
                // A null list gives StatusCode 0 with "No record found!!!" and Data null, while an
                // empty list is non-null and still reports Success with an encrypted "[]".
                return new CommonDataOut()
                {
                    Data = MedicalTeamReviewResponse != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(MedicalTeamReviewResponse)) : null,
                    StatusCode = (MedicalTeamReviewResponse != null) ? 1 : 0,
                    StatusMessage = (MedicalTeamReviewResponse != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so control falls through to the failure
                // response below rather than returning an HTTP error.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadProviderMaster()
        {
            try
            {
                string safeReadBody;

                using (var sr = new StreamReader(Request.Body))
                {
                    safeReadBody = await sr.ReadToEndAsync();
                }

                // Unlike the other list actions, this one binds the body to SetupGroupWiseProvider
                // and passes the whole object to the data layer.
                var unSafeBodyData = JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.HealthCheckupBE.SetupGroupWiseProvider>(safeReadBody.ToString());
                DataSet MedicalTeamReviewResponse = new DataSet();
                MedicalTeamReviewResponse = await medicalTeamReviewDB.LoadProviderMaster(unSafeBodyData);
                // Success is returned only when Common.CheckDsIsNull returns true for the DataSet;
                // any other result falls through to the "Please try again" response with no Data.
                if (Common.CheckDsIsNull(MedicalTeamReviewResponse))
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(MedicalTeamReviewResponse)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadRoundGroupMaster()
        {
            try
            {
                string safeReadBody;

                using (var sr = new StreamReader(Request.Body))
                {
                    safeReadBody = await sr.ReadToEndAsync();
                }

                var unSafeBodyData = JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.HealthCheckupBE.MedicalTeamReview>(safeReadBody.ToString());
                DataSet RoundGroupMasterResponse = new DataSet();
                RoundGroupMasterResponse = await medicalTeamReviewDB.LoadRoundGroupMaster(unSafeBodyData);
                // Uses the same CheckDsIsNull gate as LoadProviderMaster, so a DataSet that fails
                // it is reported exactly like an exception.
                if (Common.CheckDsIsNull(RoundGroupMasterResponse))
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(RoundGroupMasterResponse)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        public async Task<CommonDataOut> GetMedicalTeamReviewList()
        {
            try
            {
                string safeReadBody;

                using (var sr = new StreamReader(Request.Body))
                {
                    safeReadBody = await sr.ReadToEndAsync();
                }

                var unSafeBodyData = JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.HealthCheckupBE.MedicalTeamReview>(safeReadBody.ToString());
                List<LordeFen.Core.Business.Support.HealthCheckupBE.MedicalTeamReview> MedicalTeamReviewResponse = new List<LordeFen.Core.Business.Support.HealthCheckupBE.MedicalTeamReview>();
                // The list returned by the data layer replaces the empty list created above, so
                // the null check in the response reflects only that call's result.
                MedicalTeamReviewResponse = await medicalTeamReviewDB.GetMedicalTeamReviewList(unSafeBodyData);

                return new CommonDataOut()
                {
                    Data = MedicalTeamReviewResponse != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(MedicalTeamReviewResponse)) : null,
                    StatusCode = (MedicalTeamReviewResponse != null) ? 1 : 0,
                    StatusMessage = (MedicalTeamReviewResponse != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> ApproveRejectByMedicalTeam()
        {
            try
            {
                string safeReadBody;

                using (var sr = new StreamReader(Request.Body))
                {
                    safeReadBody = await sr.ReadToEndAsync();
                }

                var unSafeBodyData = JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.HealthCheckupBE.MedicalTeamReview>(safeReadBody.ToString());
                int MedicalTeamReviewResponse = 0;
                MedicalTeamReviewResponse = await medicalTeamReviewDB.ApproveRejectByMedicalTeam(unSafeBodyData);

                // Only a positive count counts as success. For example, 1 is serialized as "1",
                // encrypted, and returned with StatusCode 1, while 0 or a negative value returns
                // "Please try again".
                if (MedicalTeamReviewResponse > 0)
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(MedicalTeamReviewResponse)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> OnGetAzureFile()
        {
            string encodedImage = "";
            try
            {

                string safeReadBody;

                using (var sr = new StreamReader(Request.Body))
                {
                    safeReadBody = await sr.ReadToEndAsync();
                }


                // The body must be a flat JSON object of string values. A missing key makes the
                // dictionary indexer below throw KeyNotFoundException, which ends in the failure
                // response.
                var unSafeBodyData = JsonConvert.DeserializeObject<Dictionary<string, string>>(safeReadBody);
                // Path.GetFileName keeps only the last path segment, so "../x/report.pdf" becomes
                // "report.pdf". Neither value can add folders to the blob path built below.
                string ProviderAppointmentId = Path.GetFileName(unSafeBodyData["ProviderAppointmentId"]);
                string FileName = Path.GetFileName(unSafeBodyData["FileName"]);
                // The organisation segment comes from the signed-in user's session profile, not
                // from the request body, so the path is scoped to that user's organisation.
                string _OrgID = SecuritySession.UserProfile.OrgId.ToString();
                // Builds the path
                // Content/{OrgId}/ProviderAppointmentDocuments/{ProviderAppointmentId}/{FileName};
                // the string that AzureStorageProvider returns is JSON-serialized and encrypted as
                // the response Data.
                encodedImage = AzureStorageProvider.GetAzureFile("Content/" + _OrgID + "/ProviderAppointmentDocuments/" + ProviderAppointmentId + "/" + FileName + "");

                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(encodedImage)), StatusCode = 1, StatusMessage = "Success" };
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
        public async Task<CommonDataOut> OnGetAzureFileRenamedDoc()
        {
            string encodedImage = "";
            try
            {
                string safeReadBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    safeReadBody = await sr.ReadToEndAsync();
                }

                var unSafeBodyData = JsonConvert.DeserializeObject<Dictionary<string, string>>(safeReadBody);
                string ProviderAppointmentId = Path.GetFileName(unSafeBodyData["ProviderAppointmentId"]);
                string FileName = Path.GetFileName(unSafeBodyData["FileName"]);
                // ConcatenatedName is reduced to its last segment as well. It is used only to name
                // the copied blob, so "A/B" ends up as "B.pdf".
                string ConcatenatedName = Path.GetFileName(unSafeBodyData["ConcatenatedName"]);
                string _OrgID = SecuritySession.UserProfile.OrgId.ToString();
                // The storage client is rebuilt from the static connection string on every call;
                // an invalid or null string makes Parse throw into the catch.
                CloudStorageAccount cloudStorageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient cloudBlobClient = cloudStorageAccount.CreateCloudBlobClient();
                // Source and copy both live in the same container, so only the blob names differ
                // between the original and the renamed document.
                CloudBlobContainer blobContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                string blobName = "Content/" + _OrgID + "/ProviderAppointmentDocuments/" + ProviderAppointmentId + "/" + FileName + "";
                CloudBlockBlob blockBlob = blobContainer.GetBlockBlobReference(blobName);

                using (var memoryStream = new MemoryStream())
                {
                    // The whole blob is buffered in memory before anything is written to disk, so
                    // memory use grows with the document size.
                    await blockBlob.DownloadToStreamAsync(memoryStream);
                    // Path.GetTempFileName creates a new empty file with a unique name, and that
                    // file is what gets written. The user-supplied fileName only names the
                    // uploaded copy.
                    string tempFilePath = Path.GetTempFileName();
                    string fileName = ConcatenatedName + ".pdf";
                    string tempDirectory = Path.GetFullPath(Path.GetDirectoryName(tempFilePath));
                    string filePath = Path.GetFullPath(tempFilePath);
                    // Confirms that the resolved temp file path sits directly under its own temp
                    // directory, using an ordinal prefix comparison. If it does not, the thrown
                    // exception ends in the failure response.
                    if (!filePath.StartsWith(tempDirectory + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                    {
                        throw new UnauthorizedAccessException("The document name must stay within the temporary folder.");
                    }
                    // FileMode.Create truncates the empty temp file, and WriteTo copies the entire
                    // MemoryStream buffer regardless of its current position.
                    using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        memoryStream.WriteTo(fileStream);
                    }
                    // The copy is stored as
                    // RenamedDocuments/{OrgId}/{UserId}/{ConcatenatedName}.pdf, so a second
                    // request with the same name from the same user replaces the earlier copy.
                    CloudBlockBlob newBlob = blobContainer.GetBlockBlobReference("RenamedDocuments/" + _OrgID + "/" + SecuritySession.UserProfile.UserId + "/" + fileName);
                    using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        await newBlob.UploadFromStreamAsync(fileStream);
                    }
                    // The returned value is the new blob's absolute URI, not file content. The
                    // client receives it serialized and encrypted in Data.
                    encodedImage = newBlob.Uri.AbsoluteUri;
                }
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(encodedImage)), StatusCode = 1, StatusMessage = "Success" };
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
