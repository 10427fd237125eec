/*
 * Exposes four versioned, bearer-authenticated POST actions for initial incident report screens,
 * each returning a CommonDataOut whose Data holds the result serialized to JSON and passed through
 * Common.EncryptAPIData_unicode. The constructor picks a per-organization connection string and
 * seeds user context fields from the session profile. The two private properties turn that
 * connection string into data-access objects. Each action reads JSON from the body and values from
 * headers, calls the data layer, and turns a null or empty result into NoContent and any exception
 * into a logged Error.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Business;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Net;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// With the [controller] token dropping the Controller suffix, actions are reached at paths
    /// such as api/v1.0/InitialIncidentReportCommon/CheckIfIIRExists.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class InitialIncidentReportCommonController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor and passed to every data-access object built by the
        /// properties below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// Seeded from the session profile when one exists; the actions then overwrite the ones
        /// they use with request header values, so within an action the headers win.
        /// </summary>
        public int cOrgId;
        public int cIncidentLog_AccessType;
        public int cEmployeeJobTitleId;
        public int cStoreLocationId;
        public long cUserSourceId;
        public long cUserId;
        public InitialIncidentReportCommonController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The OrgId header is used only when it is non-empty and there is no session profile;
            // for example, header "12" with no profile resolves the connection string for
            // organization 12, while a non-numeric header makes Int32.Parse throw and the
            // constructor fail.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);

            // Without a profile these fields keep their default of zero until an action fills them
            // from headers.
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cEmployeeJobTitleId = SecuritySession.UserProfile.EmployeeJobTitleId;
                cUserId = SecuritySession.UserProfile.UserId;
                cUserSourceId = SecuritySession.UserProfile.UserSourceId;
            }
        }
        /// <summary>
        /// Each read constructs a new instance from the same connection options, so no data-access
        /// object is reused between calls.
        /// </summary>
        private CommonIncidentTeamFormation _CommonIncidentTeamFormation
        {
            get
            {
                return new CommonIncidentTeamFormation(strConnectionString);
            }
        }
        private InitialIncidentLogDB _InitialIncidentLog
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetInitialIncidentSafetyPermissions()
        {
            CommonDataOut mdlCommonData = new CommonDataOut();
            try
            {                
                // A missing or non-numeric header makes Convert throw, which the catch below
                // reports as an Error response rather than reaching the data layer.
                cIncidentLog_AccessType = Convert.ToInt32(_context.HttpContext.Request.Headers["IncidentLog_AccessType"].ToString());
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cEmployeeJobTitleId = Convert.ToInt32(_context.HttpContext.Request.Headers["EmployeeJobTitleId"].ToString());
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                InitialIncidentSafetyPermission mdl = await _InitialIncidentLog.GetInitialIncidentSafetyPermissions(cUserId, cIncidentLog_AccessType, cEmployeeJobTitleId, cOrgId, cStoreLocationId);
                // A null result returns NoContent with Data left unset.
                if (mdl == null)
                {
                    mdlCommonData.StatusCode = (int)APIResponseType.NoContent;
                    mdlCommonData.StatusMessage = "Data Not Found";

                    return mdlCommonData;
                }

                mdlCommonData.StatusCode = (int)APIResponseType.Success;
                mdlCommonData.StatusMessage = "Success";
                mdlCommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(mdl));
            }
            catch (Exception ex)
            {

                // The exception is written only to the log; the caller gets a fixed message and
                // the Error status code.
                Log.Error(ex, ex.Message);
                mdlCommonData.StatusCode = (int)APIResponseType.Error;
                mdlCommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return mdlCommonData;
        }

        [HttpPost]
        public async Task<CommonDataOut> CheckIfIIRExists()
        {
            CommonDataOut mdlCommonData = new CommonDataOut();
            try
            {
                string bodyText;
                InitialIncidentLogDetail mdl;
                // The whole body is read as text before deserializing; an empty body deserializes
                // to null, so the later mdl.IIRNo access throws and ends in the Error response.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyText = await reader.ReadToEndAsync();
                    mdl = JsonConvert.DeserializeObject<InitialIncidentLogDetail>(bodyText);
                }
                // Only OrgId and StoreLocationId are taken from headers here; IIRNo and IncidentId
                // come from the body.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                // The boolean is returned as Success whether it is true or false, so this action
                // has no NoContent path; Data carries the encrypted JSON text true or false.
                bool IIRExists = await _InitialIncidentLog.CheckIfIIRExists(mdl.IIRNo, mdl.IncidentId, cOrgId, cStoreLocationId);

                mdlCommonData.StatusCode = (int)APIResponseType.Success;
                mdlCommonData.StatusMessage = "Success";
                mdlCommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IIRExists));
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                mdlCommonData.StatusCode = (int)APIResponseType.Error;
                mdlCommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return mdlCommonData;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetIncidentNoByIncidentId()
        {
            CommonDataOut mdlCommonData = new CommonDataOut();
            try
            {
                string bodyText;
                InitialIncidentTeamFormation mdl;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyText = await reader.ReadToEndAsync();
                    mdl = JsonConvert.DeserializeObject<InitialIncidentTeamFormation>(bodyText);
                }
                // Only the OrgId header is read; the incident id comes from the body.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                string IncidentNo = await _CommonIncidentTeamFormation.LoadIncidentNo(mdl.IncidentId, cOrgId);

                // Both a null and an empty incident number count as not found.
                if (string.IsNullOrEmpty(IncidentNo))
                {
                    mdlCommonData.StatusCode = (int)APIResponseType.NoContent;
                    mdlCommonData.StatusMessage = "Data Not Found";

                    return mdlCommonData;
                }
                mdlCommonData.StatusCode = (int)APIResponseType.Success;
                mdlCommonData.StatusMessage = "Success";
                // The number is serialized as a JSON string, so a value ABC is encrypted as "ABC"
                // including the quotes.
                mdlCommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IncidentNo));
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                mdlCommonData.StatusCode = (int)APIResponseType.Error;
                mdlCommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return mdlCommonData;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetSetCompletedScreen()
        {
            CommonDataOut mdlCommonData = new CommonDataOut();
            try
            {
                string bodyText;
                InvestigationView mdl;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyText = await reader.ReadToEndAsync();
                    mdl = JsonConvert.DeserializeObject<InvestigationView>(bodyText);
                }
                // The deserialized body is passed through whole; this action reads no headers.
                List<CompletedScreens> IncidentCompletedScreenList = await _InitialIncidentLog.GetSetCompletedScreenClass(mdl);
                if (IncidentCompletedScreenList == null || IncidentCompletedScreenList.Count == 0)
                {
                    mdlCommonData.StatusCode = (int)APIResponseType.NoContent;
                    mdlCommonData.StatusMessage = "Data Not Found";

                    return mdlCommonData;
                }

                // Picks the first screen in list order that is not completed; for screens A
                // (completed), B and C (both not completed), B is returned.
                CompletedScreens incidentCompletedScreen = IncidentCompletedScreenList.AsEnumerable().FirstOrDefault(s => s.Completed == false);

                mdlCommonData.StatusCode = (int)APIResponseType.Success;
                mdlCommonData.StatusMessage = "Success";
                // When every screen is completed, an empty CompletedScreens is serialized instead
                // of null, so a Success response always carries an object.
                mdlCommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(incidentCompletedScreen ?? new CompletedScreens()));
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                mdlCommonData.StatusCode = (int)APIResponseType.Error;
                mdlCommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return mdlCommonData;
        }
    }
}
