/*
 * Reads, saves and deletes containment actions and their details for safety incidents. Every
 * action requires a bearer token. Each action reads the request body as JSON into a
 * ContainmentAction and takes the organization, and for saves also the user and store location,
 * from request headers. It passes them to a fresh ContainmentActionDB and answers with
 * CommonDataOut, where Data is encrypted JSON. The cOrgId, cUserId and cStoreLocationId fields are
 * first filled from the session profile in the constructor, but each action overwrites the ones it
 * uses with header values before calling the database. Exceptions are logged and reported as
 * status -1 with a fixed message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2,5,4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    
    public class ContainmentActionController : ControllerBase
    {
        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;

        public IHttpContextAccessor _context;

        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;

        public int cOrgId = 0;
        public int cStoreLocationId = 0;
        public long cUserId = 0;

        /// <summary>
        /// The connection string is chosen from the OrgId header only when there is no session
        /// profile. With a profile, the profile's OrgId decides, whatever the header says.
        /// </summary>
        public ContainmentActionController(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString,
                                    IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            _context = context;
            
            _Configuration = configuration;
            
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            } 
            

            // These defaults apply only when a profile exists; otherwise the fields stay 0 until
            // an action reads the headers.
            if (SecuritySession.UserProfile != null)
            { 
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
        }

        /// <summary>
        /// A new ContainmentActionDB is built on every read, so each database call in a loop gets
        /// its own instance.
        /// </summary>
        private ContainmentActionDB _containmentActionDB
        {
            get
            {
                return new ContainmentActionDB(this.strConnectionString);
            }
        }

        #region ContainmentAction Methods
        [HttpPost]
        public async System.Threading.Tasks.Task<CommonDataOut> GetContainmentAction()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                ContainmentAction ContainmentActionObj = new ContainmentAction();

                //get input request
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    // An empty body deserializes to null, which the null check below handles by
                    // skipping the query.
                    ContainmentActionObj = JsonConvert.DeserializeObject<ContainmentAction>(body.ToString());
                }
                // Convert.ToInt32 throws on an empty or non-numeric OrgId header, so a missing
                // header gives the -1 response, not "Data Not Found".
                cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                List<ContainmentAction> ContainmentActionList = new List<ContainmentAction> { };
                // When the body is null the list stays the empty initializer, which routes the
                // request to the "Data Not Found" branch.
                if (ContainmentActionObj != null)
                {
                    ContainmentActionList = await _containmentActionDB.ContainmentActionGet(ContainmentActionObj, cOrgId);
                }
                if (ContainmentActionList != null && ContainmentActionList.Count > 0)
                {
                    // A positive Id asks for a single action; an Id of 0 or less returns the whole
                    // list with details attached.
                    if (ContainmentActionObj.Id > 0)
                    {
                        // FirstOrDefault runs the predicate before the assignment completes, so
                        // e.Id is compared with the requested Id, not with the result. If no
                        // listed item matches, the variable becomes null.
                        ContainmentActionObj = ContainmentActionList.AsEnumerable().Where(e => e.Id == ContainmentActionObj.Id).FirstOrDefault();

                        // With no match the detail lookup is skipped, and the success response
                        // below carries serialized null as its Data.
                        if (ContainmentActionObj != null)
                            ContainmentActionObj.ContainmentActionDetail = await _containmentActionDB.ContainmentActionDetailGet(ContainmentActionObj, cOrgId);

                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ContainmentActionObj));
                        return commonDataOutObj;
                    }
                    else
                    {
                        // Each listed action is copied into a new object holding only Id,
                        // IncidentId, ActionDescription and IncidentNo, so other fields from the
                        // list query are not sent.
                        List<ContainmentAction> ContainmentActionR = new List<ContainmentAction>();
                        foreach (ContainmentAction cusR in ContainmentActionList)
                        {
                            ContainmentActionObj = new ContainmentAction();
                            ContainmentActionObj.Id = cusR.Id;
                            ContainmentActionObj.IncidentId = cusR.IncidentId;
                            ContainmentActionObj.ActionDescription = cusR.ActionDescription;
                            ContainmentActionObj.IncidentNo = cusR.IncidentNo;
                            ContainmentActionObj.Id = cusR.Id;
                            // Details are fetched one database call per listed action; a list of
                            // 20 actions makes 20 detail calls after the first query.
                            ContainmentActionObj.ContainmentActionDetail = await _containmentActionDB.ContainmentActionDetailGet(cusR, cOrgId);
                            ContainmentActionR.Add(ContainmentActionObj);
                        }

                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ContainmentActionR));
                        return commonDataOutObj;
                    }
                }
                else if (ContainmentActionObj == null || ContainmentActionList == null || ContainmentActionList.Count == 0)
                {
                    commonDataOutObj.StatusCode = 3;
                    commonDataOutObj.StatusMessage = "Data Not Found";
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            // This return is reached only after an exception, since every other path returns
            // inside the try.
            return commonDataOutObj;
        }
        #endregion

        #region ContainmentActionDetail

        #region ContainmentActionDetailMethods
        [HttpPost]
        public async System.Threading.Tasks.Task<CommonDataOut> GetContainmentActionDetail()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                ContainmentAction ContainmentActionObj;

                //get input request
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ContainmentActionObj = JsonConvert.DeserializeObject<ContainmentAction>(body.ToString());
                }
                // The detail starts as an empty object, so a null request body skips the lookup
                // yet still returns status 1 with that empty detail.
                ContainmentActionDetail ContainmentActionDetailObj = new ContainmentActionDetail();

                if (ContainmentActionObj != null)
                {
                    // The OrgId header is read only for a non-null body; for a null body an
                    // invalid header is never parsed.
                    cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                    ContainmentActionDetailObj = await _containmentActionDB.ContainmentActionDetailGet(ContainmentActionObj, cOrgId);
                }
                // Status 3 results only when the database returns null for a real request.
                if (ContainmentActionDetailObj == null)
                {
                    commonDataOutObj.StatusCode = 3;
                    commonDataOutObj.StatusMessage = "Data Not Found";
                    return commonDataOutObj;
                }
                else
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ContainmentActionDetailObj));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion

        #region ContainmentActionAddUpdate
        [HttpPost]
        public async System.Threading.Tasks.Task<CommonDataOut> SaveOrUpdateContainmentAction()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                long Res = 0;
                ContainmentAction ContainmentActionReq;

                //get input request
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ContainmentActionReq = JsonConvert.DeserializeObject<ContainmentAction>(body.ToString());
                    
                }
                // All three headers must be present and numeric; Convert throws on an empty or
                // malformed value, which yields the -1 response without calling the database.
                cUserId = System.Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                // One call serves both insert and update; the request Id selects between them, as
                // the messages below show.
                Res = await _containmentActionDB.ContainmentActionAdd(ContainmentActionReq, cOrgId, cUserId, cStoreLocationId);

                // A result below 1 counts as failure; any positive value counts as success and is
                // returned as Data.
                if (Res < 1)
                {
                    commonDataOutObj.StatusCode = -1;
                    // An Id of 0 gets "Error on saving" and any other Id gets "Error on updation".
                    // A null body makes this read throw, which gives the generic -1 message
                    // instead.
                    commonDataOutObj.StatusMessage = ContainmentActionReq.Id == 0 ? "Error on saving" : "Error on updation";
                    return commonDataOutObj;
                }
                else
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    // The numeric result is serialized on its own; for example, a result of 42 is
                    // sent as the encrypted text "42".
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Res));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion

        #region ContainmentActionDelete
        [HttpPost]
        public async System.Threading.Tasks.Task<CommonDataOut> DeleteContainmentAction()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                int Res = 0;
                ContainmentAction ContainmentActionReq;

                //get input request
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ContainmentActionReq = JsonConvert.DeserializeObject<ContainmentAction>(body.ToString());
                }
                cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // The delete result is an int code that the branches below map to messages.
                Res = await _containmentActionDB.ContainmentActionDelete(ContainmentActionReq, cOrgId);

                // Codes -1 and 11 are copied straight into StatusCode, so a caller sees 11 for a
                // missing record and -1 for a failed delete.
                if (Res == -1)
                {
                    commonDataOutObj.StatusCode = Res;
                    commonDataOutObj.StatusMessage = "Error on deletion";
                    return commonDataOutObj;
                }
                else if (Res == 11)
                {
                    commonDataOutObj.StatusCode = Res;
                    commonDataOutObj.StatusMessage = "Record not exists";
                    return commonDataOutObj;
                }
                else if (Res == -101)
                {
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "Record referred can not be deleted";
                    return commonDataOutObj;
                }
                else
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Res));
                }
            }
            catch (Exception ex)
            {
                // Exceptions share status -1 with the "Error on deletion" code and differ from it
                // only in the message text.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion

        #endregion
    }
}
