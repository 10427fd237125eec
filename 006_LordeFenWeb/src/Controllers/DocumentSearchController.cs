/*
 * Serves an authenticated, versioned API action that searches stored documents. It reads a JSON
 * search filter from the raw request body and checks the caller's read and delete rights on the
 * document-search task. It then runs a stored procedure with those filters, the two rights and a
 * numeric storage code derived from the server-side upload setting. The resulting data set is
 * serialized, encrypted and wrapped in a status envelope, while any failure is logged and answered
 * with a generic retry message.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Data;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System.Net;
using System.IO;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.Administration;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public partial class DocumentSearchController : ControllerBase
    {
        /// <summary>
        /// Database helper built once in the constructor from the injected connection strings;
        /// GetDocumentsList uses it to run the search procedure.
        /// </summary>
        private readonly clConn clConnObj;
        public readonly string UploadConfiguration;
        private readonly IWebHostEnvironment Environment;
        private readonly IOptions<AppSettings> appset;
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IRuleEngineProvider _ruleEngineProvider;

        public DocumentSearchController(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context, IConfiguration Configuration, IWebHostEnvironment webHostEnvironment, IOptions<AppSettings> appset, IRuleEngineProvider ruleEngineProvider)
        {
            clConnObj = new clConn(strConnectionString);
            // Read once at construction from the user configuration store; GetDocumentsList
            // compares it against fixed labels to choose the storage code sent to the database.
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            Environment = webHostEnvironment;
            _strConnectionString = strConnectionString;
            this.appset = appset;
            _context = context;
            _Configuration = Configuration;
            _ruleEngineProvider = ruleEngineProvider;
        }
        /// <summary>
        /// Each of these properties builds a new data-access object on every get, so two reads
        /// never return the same instance.
        /// </summary>
        private ExaminationDB objExam
        {
            get { return new ExaminationDB(_strConnectionString, appset); }
        }
        private ExaminationDiagnosisDB EDObject
        {
            get { return new ExaminationDiagnosisDB(_strConnectionString); }
        }

        private ImportExaminationDB IEObject
        {
            get { return new ImportExaminationDB(_strConnectionString); }
        }

        private CommonExaminationValidation commonObjExam
        {
            get { return new CommonExaminationValidation(_strConnectionString, appset, _Configuration, _context, _ruleEngineProvider); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetDocumentsList()
        {
            try
            {
                string json = string.Empty;
                // The body is read by hand rather than bound as an action parameter, so the raw
                // JSON text is deserialized directly below.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                // If the body is empty or does not fit DocumentSearchEntity, this call or the
                // member reads below throw, and the catch returns the generic failure.
                var JSONObj = Newtonsoft.Json.JsonConvert.DeserializeObject<DocumentSearchEntity>(json.ToString());

                // Both flags come from the caller's own rights, not from the request, and are sent
                // to the procedure as bit parameters.
                bool isReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearch, PermissionType.R);
                bool isDeletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearch, PermissionType.D);
                int intUploadConfigurationValue = 0;

                // The request value only decides whether a code is chosen at all; the code itself
                // comes from the server setting. Example: an empty request value gives 0; a
                // non-empty value with UploadConfiguration "Different Drive" gives 1; any label
                // other than the two named gives 2.
                if (string.IsNullOrEmpty(JSONObj.UploadConfigurationValue))
                {
                    intUploadConfigurationValue = 0;
                }
                else
                {
                    if (UploadConfiguration == "Local Drive")
                    {
                        intUploadConfigurationValue = 0;
                    }
                    else if (UploadConfiguration == "Different Drive")
                    {
                        intUploadConfigurationValue = 1;
                    }
                    else
                    {
                        intUploadConfigurationValue = 2;
                    }
                }
                // Every filter is passed as a string, with numbers and booleans converted by
                // Convert.ToString, while GetSqlParam is given the SQL type of each parameter.
                var ds = await clConnObj.getDataSetAsync("prc_getDocuments_Contractor", CommandType.StoredProcedure,
          clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, Convert.ToString(JSONObj.MainTypeId)),
          clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, Convert.ToString(JSONObj.SetupId)),
          clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, JSONObj.Code),
          clConnObj.GetSqlParam("@Name", SqlDbType.VarChar, 300, JSONObj.Name),
          clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, Convert.ToString(JSONObj.OrgId)),
          clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, Convert.ToString(isReadPermission)),
          clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, Convert.ToString(isDeletePermission)),
          clConnObj.GetSqlParam("@DocName", SqlDbType.VarChar, 300, JSONObj.DocumentName),
          clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, 300, Convert.ToString(JSONObj.SublocationId)),
          clConnObj.GetSqlParam("@ruserid", SqlDbType.BigInt, JSONObj.UserId.ToString()),
          clConnObj.GetSqlParam("@rContractorId", SqlDbType.BigInt, JSONObj.ContractorId.ToString()),
          clConnObj.GetSqlParam("@rConfigurationValue", SqlDbType.Int, Convert.ToString(intUploadConfigurationValue)));

                // The whole data set, every table, is serialized and then encrypted, but only the
                // row count of the first table decides between StatusCode 1 with Success and 0
                // with No record found.
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Any exception, including one raised because the data set has no first table, is
                // logged here and control falls through to the generic response below.
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been caught; Data is left unset and StatusCode
            // is 0.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",

            };
        }
    }
}
