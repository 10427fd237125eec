/*
 * Serves two POST actions for check item groups: a filtered list and a create-or-update. Both read
 * the whole request body, deserialize it with Newtonsoft.Json into CheckItemGroupMaster, and pass
 * it to a CheckItemGroupDB. That DB object is built on the connection string the constructor
 * picked from the OrgId header or the session profile. Results go out as CommonDataOut, with
 * payloads encrypted through Common.EncryptAPIData_unicode and the outcome carried by StatusCode;
 * exceptions are logged with Serilog and become status -1. When an existing group is marked
 * obsolete, CommonFunction is first asked whether any transaction refers to it, and the save runs
 * only if none does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached by POST at api/v{version}/CheckItemGroup/{action}, for example
    /// api/v1.0/CheckItemGroup/GetCheckItemGroupMasterList, and need a Bearer-authenticated caller.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [DecryptAPIRequest(2, 5)]
    public class CheckItemGroupController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor; every CheckItemGroupDB and CommonFunction this instance
        /// creates shares it, so one request works against one org's connection string.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _context;
        private IConfiguration _Configuration;
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;

        private CheckItemGroupDB _CheckItemGroupDB
        {
            get
            {
                return new CheckItemGroupDB(strConnectionString);
            }
        }
        public CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }

        public CheckItemGroupController(IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The header decides the org only while no session profile exists; once a profile is
            // present, its OrgId is used even if the header is also sent.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header such as "abc", which fails construction
                // before any action runs.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserId = SecuritySession.UserProfile.UserId;
            }

        }


        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemGroupMasterList()
        {
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                CheckItemGroupMaster jsonResult = JsonConvert.DeserializeObject<CheckItemGroupMaster>(body.ToString());

                List<CheckItemGroupMaster> Result = await _CheckItemGroupDB.GetCheckItemGroupMasterList(jsonResult);

                // Null and empty results are treated alike: 3 groups give status 1 with the
                // encrypted JSON array, while 0 groups or null give status 3 and null Data.
                return new CommonDataOut
                {
                    Data = (Result != null && Result.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = (Result != null && Result.Count > 0) ? 1 : 3,
                    StatusMessage = (Result != null && Result.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after a caught exception; status -1 with no Data keeps it apart from
            // the status 3 empty-list reply.
            return new CommonDataOut
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateCheckItemGroup()
        {
            CommonDataOut result = new CommonDataOut();
            CommonDataOut response;
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                CheckItemGroupMaster jsonResult = JsonConvert.DeserializeObject<CheckItemGroupMaster>(body.ToString());
                int statusCode = 0;
                string statusMessage = string.Empty;
                int Id = 0;
                bool isobs = false;
                // Only an existing group (Id above 0) that is being marked obsolete is checked;
                // new groups and active updates go straight to the save. An empty body
                // deserializes to null, so this Id access throws into the catch.
                if (jsonResult.Id > 0 && jsonResult.IsObsolete)
                {
                    //Check whether the group is referred in any transaction or not
                    isobs = await commonFunction.IsReferedInTransaction(jsonResult.Id, TableEnum.sSupport_tCheckItemGroupMaster, true);
                    if (isobs)
                    {
                        // A referenced group is refused before the database save is called, with
                        // -104 as both StatusCode and the encrypted Data.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                            StatusCode = -104,
                            StatusMessage = "Record referred cannot be InActive"
                        };
                    }
                }
                Id = await _CheckItemGroupDB.CreateorUpdateCheckItemGroup(jsonResult);
                if (Id > 0)
                {
                    // Saved or updated is judged from the incoming Id, not the returned one: Id 0
                    // returning 57 says "Saved Successfully", and Id 12 returning 12 says "Updated
                    // Successfully".
                    if (jsonResult.Id <= 0)
                        statusMessage = "Saved Successfully";
                    else
                        statusMessage = "Updated Successfully";
                    statusCode = 1;
                }
                else if (Id == -103)
                {
                    statusCode = 3;
                    statusMessage = "No record found!!!";
                }
                else if (Id == -101)
                {
                    // The two duplicate codes, -101 for code and -102 for title, share status 0,
                    // so only StatusMessage tells them apart.
                    statusCode = 0;
                    statusMessage = "Code already exist";
                }
                else if (Id == -102)
                {
                    statusCode = 0;
                    statusMessage = "Title already exist";
                }
                else
                {
                    // Any other result, including 0 or an unlisted negative, becomes status -1
                    // with wording chosen by the incoming Id.
                    if (jsonResult.Id <= 0)
                        statusMessage = "Error in Saving";
                    else
                        statusMessage = "Error in Updation";
                    statusCode = -1;
                }


                // Data always carries the encrypted DB return value, whether that is a new id or a
                // negative code.
                response = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                    StatusCode = statusCode,
                    StatusMessage = statusMessage

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return response;
        }
    }
}
