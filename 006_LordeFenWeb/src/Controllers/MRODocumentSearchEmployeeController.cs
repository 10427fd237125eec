/*
 * Serves two authenticated POST endpoints that read a JSON search model from the raw request body
 * and return an encrypted, serialized result wrapped in CommonDataOut. The constructor picks the
 * organisation's connection string, and each document search builds a new database object from it.
 * The Azure endpoint instead builds a storage path from the model, checking each part with
 * IsPathSegment, and asks AzureStorageProvider for the file. Exceptions are logged and turned into
 * a status -1 reply.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using CoreCommon = LordeFen.Core.Common.Common;
using Serilog;
using LordeFen.SessionHelper;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MRODocumentSearchEmployeeController : Controller
    {
        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;
        /// <summary>
        /// Static, and rewritten by every controller construction, so all instances share the value
        /// last read from configuration.
        /// </summary>
        public static string? StorageConnection { get; private set; }

        public MRODocumentSearchEmployeeController(IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            StorageConnection = configuration["appSettings:StorageConnection"];

            // The OrgId header is used only when it is non-empty and no session profile exists;
            // otherwise the profile's OrgId is used. int.Parse throws on a non-numeric header.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = CoreCommon.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = CoreCommon.GetConnectionStringByOrgId(Convert.ToInt32(SecuritySession.UserProfile.OrgId), _Configuration);
            }
        }

        /// <summary>
        /// Each get creates a new instance, so no database object is kept between calls.
        /// </summary>
        private LordeFen.Infrastructure.Business.ClinicalInformation.MRODA.MRODocumentSearchEmployeeDB _MRODSEObj
        {
            get { return new LordeFen.Infrastructure.Business.ClinicalInformation.MRODA.MRODocumentSearchEmployeeDB(strConnectionString, _Configuration); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetDocuments()
        {
            try
            {
                string requestBody;
                MRODocumentSearchEmployee model;

                // The body is read as text and deserialized here instead of through model binding.
                using (var reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    model = JsonConvert.DeserializeObject<MRODocumentSearchEmployee>(requestBody)!;
                }
                var result = await _MRODSEObj.GetDocuments(model);

                // A result with items gives status 1 and "Success"; a null or empty result gives
                // status 3 and "No record found!!!". For example, two rows give status 1. Data is
                // always the encrypted JSON, so a null result is sent as the serialized "null".
                return new CommonDataOut()
                {
                    Data = CoreCommon.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result != null && result.Count > 0 ? 1 : 3,
                    StatusMessage = result != null && result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, because the try block otherwise returns.
            return new CommonDataOut() { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetAzureDocuments()
        {
            try
            {
                MRODocumentSearchEmployee? model;
                string Data = string.Empty;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    model = JsonConvert.DeserializeObject<MRODocumentSearchEmployee>(body!);
                }
                Data = GetAzureFile(model!);

                // StatusCode stays 1 even when no file was found; only the message differs.
                return new CommonDataOut()
                {
                    Data = CoreCommon.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)),
                    StatusCode = 1,
                    StatusMessage = Data != string.Empty ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Hidden from API descriptions. It returns an empty string on invalid input or any
        /// exception.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public string GetAzureFile(MRODocumentSearchEmployee mRODocumentSearchEmployee)
        {
            try
            {
                string MainType = mRODocumentSearchEmployee.MainType!;
                string SetupId = mRODocumentSearchEmployee.SetupId.ToString();
                string Code = mRODocumentSearchEmployee.Code!;
                string Title = mRODocumentSearchEmployee.Title!;
                long OpdId = mRODocumentSearchEmployee.OpdId;
                string docUrl = string.Empty;
                // The session profile's OrgId takes precedence. The model's OrgId is used only
                // when there is no profile or its OrgId is null.
                string OrgId = (SecuritySession.UserProfile?.OrgId ?? mRODocumentSearchEmployee.OrgId).ToString();
                // Code is checked only when OpdId is not positive, because only then does it
                // become part of the path. Any failed check returns an empty string, which the
                // caller reports as "No record found!!!".
                if (!IsPathSegment(MainType) || !IsPathSegment(Title) || (OpdId <= 0 && !IsPathSegment(Code)))
                {
                    return "";
                }
                // For example, OpdId 15 gives
                // Content/{OrgId}/HistoryData/{MainType}/{SetupId}/15/{Title}, while OpdId 0 puts
                // Code in that position.
                if (OpdId > 0)
                {
                    docUrl = AzureStorageProvider.GetAzureFile($"Content/{OrgId}/HistoryData/{MainType}/{SetupId}/{OpdId}/{Title}");
                }
                else
                {
                    docUrl = AzureStorageProvider.GetAzureFile($"Content/{OrgId}/HistoryData/{MainType}/{SetupId}/{Code}/{Title}");
                }
                return docUrl;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Accepts null and any string without '/' or '\\' other than "." or "..". For example,
        /// "report.pdf" passes, while "a/b" and ".." fail, so a value cannot add or climb path
        /// levels.
        /// </summary>
        private static bool IsPathSegment(string? value)
        {
            return value == null || (value.IndexOfAny(new[] { '/', '\\' }) < 0 && value != "." && value != "..");
        }
    }
}
