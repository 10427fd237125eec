/*
 * Serves two authenticated POST actions that read a flat JSON object of string values, convert
 * selected entries to numbers and return a DataSet from the examination data layer.
 * BindGeneralTemplates builds a GeneralTemplateExamination for an examination source and passes
 * it, with the extra ids, to GeneralTemplateExaminationDB. BindParameterList sends a setup and a
 * target group to ExaminationGeneralAllDB. The constructor chooses the connection settings once,
 * from the OrgId header or the session user profile, and both data objects are built over them.
 * Results are serialized, passed through Common.EncryptAPIData_unicode and returned with status 1,
 * and any exception gives status 0.
 */
#region NameSpaces
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using SecurityHelper = LordeFen.SessionHelper.SecuritySession;
#endregion

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationGeneralAllController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        public ExaminationGeneralAllController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options
            , IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The header is used only when it is non-empty and no user profile exists: header "7"
            // with no profile selects organisation 7, but header "7" with a signed-in profile uses
            // the profile's OrgId instead. The else branch reads the profile, so it needs one to
            // be present.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecurityHelper.UserProfile == null)
            {
                this.strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                this.strConnectionString = Common.GetConnectionStringByOrgId(SecurityHelper.UserProfile.OrgId, _Configuration);
            }
        }
        /// <summary>
        /// New ExaminationGeneralAllDB on each read; only BindParameterList uses it.
        /// </summary>
        public ExaminationGeneralAllDB _ExaminationGeneralAllDB => new ExaminationGeneralAllDB(strConnectionString);
        #region BindGeneralTemplates
        [HttpPost]
        public async Task<CommonDataOut> BindGeneralTemplates()
        {
            CommonDataOut generalTemplateExaminationList = new CommonDataOut();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            try
            {
                string content;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                    // Each key below must be present with exactly the case shown, because the
                    // dictionary compares keys case-sensitively, and a missing key throws and ends
                    // in status 0. A JSON null value becomes a null string, which Convert turns
                    // into 0, while a non-numeric string throws.
                    dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                }
                long examinationId = Convert.ToInt64(dictionary["examinationid"]);
                int serviceId = Convert.ToInt32(dictionary["serviceid"]);
                int processId = Convert.ToInt32(dictionary["processid"]);
                int setupId = Convert.ToInt32(dictionary["setupid"]);
                int flg = Convert.ToInt32(dictionary["flg"]);
                int flgDefault = Convert.ToInt32(dictionary["flgdefault"]);
                // Note the mixed casing: TargetGroupId is capitalised while the other keys are
                // lower case.
                int targetGroupId = Convert.ToInt32(dictionary["TargetGroupId"]);

                GeneralTemplateExamination generalTemplateExaminationIn = new GeneralTemplateExamination();
                GeneralTemplateExaminationDB generalTemplateExaminationDB = new GeneralTemplateExaminationDB(strConnectionString);
                // The service id is stored as the template id, and the examination id as the
                // source id under the examination source type.
                generalTemplateExaminationIn.GeneralTemplateId = serviceId;
                generalTemplateExaminationIn.SourceTypeId = Convert.ToInt32(SourceTypeMasterEnums.sExamination_tExamination);
                generalTemplateExaminationIn.SourceId = examinationId;
                generalTemplateExaminationIn.Age = 0;
                generalTemplateExaminationIn.GenderId = 0;
                // The org id here comes from the session profile, not from the OrgId header that
                // may have chosen the connection, so this line needs a current user profile.
                generalTemplateExaminationIn.OrgId = SecurityHelper.UserProfile.OrgId;

                DataSet generalTemplateExaminationData = await generalTemplateExaminationDB.BindGeneralTemplates(generalTemplateExaminationIn, processId, setupId, flg, flgDefault, targetGroupId);
                DataSet dsGeneralTemplates = generalTemplateExaminationData;
                // Status 1 is returned for whatever DataSet comes back, even one with no tables or
                // rows.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsGeneralTemplates)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region BindParameterList
        /// <summary>
        /// BindParameterList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> BindParameterList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            try
            {
                string content;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                    dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                }
                // This action expects the camel-case keys setupId and targetGroupId, unlike the
                // lower-case setupid and capitalised TargetGroupId of BindGeneralTemplates.
                int setupId = Convert.ToInt32(dictionary["setupId"]);
                int targetGroupId = Convert.ToInt32(dictionary["targetGroupId"]);
                DataSet examinationGeneralAllData = await _ExaminationGeneralAllDB.BindParameterList(setupId, targetGroupId);
                DataSet dsExaminationGeneralAll = examinationGeneralAllData;
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsExaminationGeneralAll));
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The failure response is returned from inside the catch here rather than after
                // it, with the same status 0 and text.
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }
        #endregion
    }
}
