/*
 * Serves bearer-authenticated POST endpoints that read, save and delete an incident team formation
 * and its detail and reviewer lists. Each action reads the raw request body and deserialises it
 * with Newtonsoft.Json into one InitialIncidentTeamFormation object. It takes the organisation
 * from the OrgId header (and, for saves, the user from the UserId header), then calls a
 * data-access object built from the connection string chosen in the constructor. Replies come back
 * in a CommonDataOut: StatusCode 1 with the JSON result passed through EncryptAPIData_unicode, 3
 * when a read finds nothing, or -1 on failure or exception.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System.Net;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action shares the route template, so with version 1.0 the reviewer read is reached at
    /// api/v1.0/IncidentTeamFormation/GetTeamFormationReviewer, and each call needs a Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4)]
    public class IncidentTeamFormationController : ControllerBase
    {
        /// <summary>
        /// Fixed once in the constructor; every data-access object this controller creates uses it,
        /// whatever OrgId a later header carries.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;
        /// <summary>
        /// cOrgId and cUserId start from the session profile (or stay 0 without one), but each
        /// action overwrites them from request headers before use.
        /// </summary>
        public int cOrgId = 0;
        public long cUserId = 0;
        public IncidentTeamFormationController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            Cache = cache;

            // The OrgId header is used only when it is non-empty and there is no session profile;
            // in every other case the profile's OrgId picks the connection string. int.Parse runs
            // here, outside any action's try/catch, so a non-numeric header fails construction
            // instead of producing a -1 CommonDataOut.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }

            // Without a profile both ids keep their default of 0 until an action reads the
            // headers.
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
        }
        /// <summary>
        /// Expression-bodied, so each access builds a fresh data-access object;
        /// GetIncidentTeamFormation touches it three times and gets three instances sharing
        /// strConnectionString.
        /// </summary>
        InitialIncidentTeamFormationDB _InitialIncidentTeamFormationDB =>
                                            new InitialIncidentTeamFormationDB(strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> GetIncidentTeamFormation()
        {
            // Data is set only on the success path, so replies with status 3 or -1 carry no
            // payload.
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                #region "Body Stream to Parameter convert"
                using StreamReader reader = new StreamReader(Request.Body);
                string body = await reader.ReadToEndAsync();
                // The body object acts only as the lookup filter passed to the header query.
                var _InitialIncidentTeamFormation = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation>(body.ToString());
                #endregion "Body Stream to Parameter convert End"

                // A missing OrgId header gives an empty string, which Convert.ToInt32 rejects with
                // a FormatException; the catch then turns it into status -1.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                var InitialIncidentTeamFormationList = await _InitialIncidentTeamFormationDB.InitialIncidentTeamFormationGet(_InitialIncidentTeamFormation, cOrgId);

                // This is the same reference, not a copy, so the lists assigned below are filled
                // on the object returned by the query.
                var initialIncidentReport = InitialIncidentTeamFormationList;

                // Child lists are loaded only for a found header with a positive Id; a header with
                // Id 0 is returned without them.
                if (InitialIncidentTeamFormationList != null && InitialIncidentTeamFormationList.Id > 0)
                {
                    // Details and reviewers are fetched one after the other, both keyed by the
                    // header Id just read from the database, not by the Id in the body.
                    var Details = await _InitialIncidentTeamFormationDB.InitialTeamFormationDetailGet(InitialIncidentTeamFormationList.Id, cOrgId);
                    if (initialIncidentReport.InitialTeamFormationDetailsList == null)
                        initialIncidentReport.InitialTeamFormationDetailsList = new List<Core.Business.Safety.InitialIncidentReportBE.InitialTeamFormationDetail>();
                    initialIncidentReport.InitialTeamFormationDetailsList = Details;

                    var Reviewers = await _InitialIncidentTeamFormationDB.InitialTeamFormationReviewerGet(InitialIncidentTeamFormationList.Id, cOrgId);
                    if (initialIncidentReport.InitialTeamFormationReviewerList == null)
                        initialIncidentReport.InitialTeamFormationReviewerList = new List<Core.Business.Safety.InitialIncidentReportBE.InitialTeamFormationReviewer>();
                    initialIncidentReport.InitialTeamFormationReviewerList = Reviewers;
                }

                // Only a null header gives status 3; any non-null header, even one with no child
                // rows, counts as success.
                if (initialIncidentReport == null)
                {
                    CommonDataOut.StatusCode = 3;
                    CommonDataOut.StatusMessage = "Data Not Found";
                    return CommonDataOut;
                }

                #region 
                CommonDataOut.StatusCode = 1;
                CommonDataOut.StatusMessage = "Success";
                // The whole composite, header plus both lists, is serialised as one JSON document
                // before encryption.
                CommonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(initialIncidentReport));
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged through Serilog, and the client gets a fixed message
                // without the exception text.
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return CommonDataOut;
        }


        [HttpPost]
        public async Task<CommonDataOut> GetTeamFormationDetail()
        {
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                #region "Body Stream to Parameter convert"
                using StreamReader reader = new StreamReader(Request.Body);
                string body = await reader.ReadToEndAsync();
                // Only the Id of the deserialised object is used below; other fields in the body
                // are ignored.
                var _InitialIncidentTeamFormation = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation>(body.ToString());
                #endregion "Body Stream to Parameter convert End"

                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // Looks up detail rows by the Id sent in the body, with the organisation from the
                // header.
                var InitialIncidentTeamFormationList = await _InitialIncidentTeamFormationDB.InitialTeamFormationDetailGet(_InitialIncidentTeamFormation.Id, cOrgId);


                // An empty list is treated the same as null, so a formation with no detail rows
                // yields status 3 rather than an empty success.
                if (InitialIncidentTeamFormationList == null || InitialIncidentTeamFormationList.Count == 0)
                {
                    CommonDataOut.StatusCode = 3;
                    CommonDataOut.StatusMessage = "Data Not Found";
                    return CommonDataOut;
                }

                #region 
                CommonDataOut.StatusCode = 1;
                CommonDataOut.StatusMessage = "Success";
                CommonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InitialIncidentTeamFormationList));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return CommonDataOut;
        }


        [HttpPost]
        public async Task<CommonDataOut> GetTeamFormationReviewer()
        {
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                #region "Body Stream to Parameter convert"
                using StreamReader reader = new StreamReader(Request.Body);
                string body = await reader.ReadToEndAsync();
                var _InitialIncidentTeamFormation = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation>(body.ToString());
                #endregion "Body Stream to Parameter convert End"

                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // Same lookup as GetTeamFormationDetail but for reviewer rows; an empty result
                // again maps to status 3.
                var InitialIncidentTeamFormationList = await _InitialIncidentTeamFormationDB.InitialTeamFormationReviewerGet(_InitialIncidentTeamFormation.Id, cOrgId);


                if (InitialIncidentTeamFormationList == null || InitialIncidentTeamFormationList.Count == 0)
                {
                    CommonDataOut.StatusCode = 3;
                    CommonDataOut.StatusMessage = "Data Not Found";
                    return CommonDataOut;
                }

                #region 
                CommonDataOut.StatusCode = 1;
                CommonDataOut.StatusMessage = "Success";
                CommonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InitialIncidentTeamFormationList));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return CommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateTeamFormationDetail()
        {
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                // Stays 0 when the body deserialises to null, which sends the request down the
                // failure branch below.
                int DetailId = 0;

                #region "Body Stream to Parameter convert"
                using StreamReader reader = new StreamReader(Request.Body);
                string body = await reader.ReadToEndAsync();
                var _InitialIncidentTeamFormation = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation>(body.ToString());
                #endregion "Body Stream to Parameter convert End"

                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // Write actions also need a numeric UserId header, parsed with the same
                // FormatException behaviour as OrgId.
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                if (_InitialIncidentTeamFormation != null)
                {
                    var items = _InitialIncidentTeamFormation.InitialTeamFormationDetailsList;

                    // The whole detail list is handed over together with the parent formation Id,
                    // so one call covers every row in the request.
                    var result = await _InitialIncidentTeamFormationDB.TeamFormationDetailAdd(items, _InitialIncidentTeamFormation.Id, cOrgId, cUserId);
                    DetailId = result;
                }


                // Any result below 1, such as 0 or -1, is treated as failure: status -1, no Data,
                // and the cache is left untouched.
                if (DetailId < 1)
                {
                    CommonDataOut.StatusCode = -1;
                    // The message depends on the Id in the body: Id 0 gives "Error on saving", any
                    // other Id gives "Error on updation".
                    CommonDataOut.StatusMessage = _InitialIncidentTeamFormation.Id == 0 ? "Error on saving" : "Error on updation";
                    return CommonDataOut;
                }

                // Runs only after a successful save; for cOrgId 12 it removes the key
                // GetEmployeeDrpCorrectiveActionValidation_12, so other organisations' entries
                // stay.
                Cache.Remove("GetEmployeeDrpCorrectiveActionValidation_" + cOrgId);
                #region 
                CommonDataOut.StatusCode = 1;
                CommonDataOut.StatusMessage = "Success";
                // The returned id is serialised on its own, so a result of 42 becomes the JSON
                // text 42 before encryption.
                CommonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DetailId));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return CommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateTeamFormationReviewer()
        {
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                int DetailId = 0;

                #region "Body Stream to Parameter convert"
                using StreamReader reader = new StreamReader(Request.Body);
                string body = await reader.ReadToEndAsync();
                var _InitialIncidentTeamFormation = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation>(body.ToString());
                #endregion "Body Stream to Parameter convert End"

                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                if (_InitialIncidentTeamFormation != null)
                {
                    // Mirrors SaveOrUpdateTeamFormationDetail but takes the reviewer list from the
                    // body.
                    var items = _InitialIncidentTeamFormation.InitialTeamFormationReviewerList;

                    // The reviewer list is sent with the parent formation Id; the returned int is
                    // judged by the same below-1 failure rule.
                    var result = await _InitialIncidentTeamFormationDB.TeamFormationReviewerAdd(items, _InitialIncidentTeamFormation.Id, cOrgId, cUserId);
                    DetailId = result;
                }


                if (DetailId < 1)
                {
                    CommonDataOut.StatusCode = -1;
                    CommonDataOut.StatusMessage = _InitialIncidentTeamFormation.Id == 0 ? "Error on saving" : "Error on updation";
                    return CommonDataOut;
                }

                // Removes the same per-organisation key as the detail save, only after success.
                Cache.Remove("GetEmployeeDrpCorrectiveActionValidation_" + cOrgId);
                #region 
                CommonDataOut.StatusCode = 1;
                CommonDataOut.StatusMessage = "Success";
                CommonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DetailId));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return CommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateInitialIncidentTeamFormation()
        {
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                // A long here, unlike the int used by the list saves, because
                // IncidentTeamFormationAdd's result is stored directly.
                long IncidentTeamFormationId = 0;

                #region "Body Stream to Parameter convert"
                using StreamReader reader = new StreamReader(Request.Body);
                string body = await reader.ReadToEndAsync();
                Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation _InitialIncidentTeamFormation = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation>(body.ToString());
                #endregion "Body Stream to Parameter convert End"

                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());

                if (_InitialIncidentTeamFormation != null)
                {
                    // The whole deserialised formation, including its Id, goes to a single add
                    // call, and the status message below distinguishes a new record (Id 0) from an
                    // existing one.
                    IncidentTeamFormationId = await _InitialIncidentTeamFormationDB.IncidentTeamFormationAdd(_InitialIncidentTeamFormation, cOrgId, cUserId);
                }

                // A returned id below 1 is the failure signal; 0 is also what remains when the
                // body deserialised to null.
                if (IncidentTeamFormationId < 1)
                {
                    CommonDataOut.StatusCode = -1;
                    CommonDataOut.StatusMessage = _InitialIncidentTeamFormation.Id == 0 ? "Error on saving" : "Error on updation";
                    return CommonDataOut;
                }

                // Only the formation-level save reaches this eviction, after a positive id comes
                // back.
                Cache.Remove("GetEmployeeDrpCorrectiveActionValidation_" + cOrgId);
                #region 
                CommonDataOut.StatusCode = 1;
                CommonDataOut.StatusMessage = "Success";
                CommonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IncidentTeamFormationId));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return CommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteInitialIncidentTeamFormation()
        {
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                long IncidentTeamFormationId = 0;

                #region "Body Stream to Parameter convert"
                using StreamReader reader = new StreamReader(Request.Body);
                string body = await reader.ReadToEndAsync();
                // The full object is deserialised even though deletion hands the whole object to
                // the data layer rather than just an Id.
                Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation _InitialIncidentTeamFormation = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Safety.InitialIncidentReportBE.InitialIncidentTeamFormation>(body.ToString());
                #endregion "Body Stream to Parameter convert End"

                // Deletion reads only OrgId; unlike the saves, it does not read the UserId header.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // The delete call's result is reused as the success indicator and echoed back to
                // the caller.
                var result = await _InitialIncidentTeamFormationDB.InitialIncidentTeamFormationDelete(_InitialIncidentTeamFormation, cOrgId);
                IncidentTeamFormationId = result;
                // A result below 1 is reported as "Error on deletion"; success does not evict the
                // cache entry the save actions remove.
                if (IncidentTeamFormationId < 1)
                {
                    CommonDataOut.StatusCode = -1;
                    CommonDataOut.StatusMessage = "Error on deletion";
                    return CommonDataOut;
                }
                #region 
                CommonDataOut.StatusCode = 1;
                CommonDataOut.StatusMessage = "Success";
                CommonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IncidentTeamFormationId));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return CommonDataOut;
        }
    }
}
