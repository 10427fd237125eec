/*
 * Exposes an authenticated, versioned API for checklist lookups and for saving checkpoint records,
 * each scoped to one organization's database. The constructor picks the connection string from the
 * OrgId request header or from the session profile, and both data-access helpers are built on that
 * string. Each action reads the raw request body, deserializes its JSON into an input entity,
 * calls one data-access method, and wraps the outcome in a CommonDataOut. Lookups serialize their
 * result list, pass it through Common.EncryptAPIData_unicode, and report status 1 for rows found
 * or 3 for none. A caught exception is logged and answered with status -1 and a generic message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using System.Net;
using Serilog;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class MyCheckPointController : ControllerBase
    {
        /// <summary>
        /// Per-organization connection settings chosen once in the constructor and handed to every
        /// data-access helper this controller creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// Runs once per request because controllers are created per request, so the organization
        /// is resolved from that request's headers or session.
        /// </summary>
        public MyCheckPointController(IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The header wins only when it is non-empty and there is no session profile; a session
            // profile always takes precedence. For example, header "12" with no profile selects
            // org 12, while header "12" with a profile whose OrgId is 7 selects org 7.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header, and that exception is raised here in
                // the constructor, outside any action's try/catch, so it never becomes a
                // CommonDataOut.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
        }
        /// <summary>
        /// A new MyCheckPointDB is built on every access; each action touches it once, so one
        /// request uses one instance.
        /// </summary>
        private MyCheckPointDB _MyCheckPointDB
        {
            get { return new MyCheckPointDB(this.strConnectionString); }
        }

        /// <summary>
        /// Same per-access construction as _MyCheckPointDB, on the same connection string, for the
        /// check-item group queries.
        /// </summary>
        private CheckItemDB _CheckItemDB
        {
            get { return new CheckItemDB(this.strConnectionString); }
        }

        #region CheckListMaster

        /// <summary>
        /// Get CheckItemMasterList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterList()
        {
            // Reading, deserializing and the database call all sit inside this try, so any failure
            // among them ends at the -1 response below.
            try
            {
                // The body is read directly as text rather than through model binding, so the JSON
                // shape must match CheckItemMaster exactly as Newtonsoft maps it.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    var inputData = JsonConvert.DeserializeObject<CheckItemMaster>(objectArray.ToString());
                    // The filtering applied to the result depends on whichever CheckItemMaster
                    // fields the caller supplied.
                    var objResult = await _MyCheckPointDB.GetCheckItemMasterList(inputData);
                    // The same test picks all three fields: a list of 3 rows gives encrypted JSON
                    // with StatusCode 1, while a null or empty list gives Data null with
                    // StatusCode 3 and "No record found!!!".
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                // The full exception goes only to the log; the caller sees only the generic
                // message returned next.
                Log.Error(Ex, Ex.Message);
            }
            // Reached only after a caught exception, because every path through the try returns
            // its own response.
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        /// <summary>
        /// Get CheckItemGroupMasterList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemGroupMasterList()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var content = await reader.ReadToEndAsync();
                    var objectArray = content;
                    var inputData = JsonConvert.DeserializeObject<CheckItemGroupMaster>(objectArray.ToString());
                    // The only lookup in this controller served by CheckItemDB rather than
                    // MyCheckPointDB; the response mapping is otherwise identical.
                    var objResult = await _CheckItemDB.GetCheckItemGroupMasterList(inputData);
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                // Logged the same way as the other actions, so failures in either data-access
                // helper look alike to the caller.
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        /// <summary>
        /// Get CheckListddlType
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckListddlType()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var content = await reader.ReadToEndAsync();
                    var objectArray = content;
                    // This lookup alone takes a CheckItemCheckPoint body; every other lookup
                    // except the two master-list actions takes MyCheckPoint.
                    var inputData = JsonConvert.DeserializeObject<CheckItemCheckPoint>(objectArray.ToString());
                    // An empty list and a null result both map to status 3, so callers cannot tell
                    // "no matches" from "nothing returned".
                    var objResult = await _MyCheckPointDB.GetCheckListddlType(inputData);
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Get MyCheckPointList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetMyCheckPointList()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    // GetMyCheckPointList, GetMyCheckPointSearchList and GetMyCheckPointDetailList
                    // all accept the same MyCheckPoint body; only the data-access method called
                    // differs.
                    var inputData = JsonConvert.DeserializeObject<MyCheckPoint>(objectArray.ToString());
                    var objResult = await _MyCheckPointDB.GetMyCheckPointList(inputData);
                    // Rows are serialized with Newtonsoft defaults before encryption, so the field
                    // names the client sees are the entity's property names.
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Get MyCheckPointSearchList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetMyCheckPointSearchList()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    var inputData = JsonConvert.DeserializeObject<MyCheckPoint>(objectArray.ToString());
                    // The search variant differs from GetMyCheckPointList only in the data-access
                    // method it calls.
                    var objResult = await _MyCheckPointDB.GetMyCheckPointSearchList(inputData);
                    // Same encrypted-or-null payload and 1/3 status mapping as the other lookups.
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        /// <summary>
        /// Get MyCheckPointDetailList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetMyCheckPointDetailList()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    var inputData = JsonConvert.DeserializeObject<MyCheckPoint>(objectArray.ToString());
                    // Detail rows come back through the same envelope, so the client decrypts Data
                    // the same way it does for list results.
                    var objResult = await _MyCheckPointDB.GetMyCheckPointDetailList(inputData);
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion

        #region ddl
        /// <summary>
        /// Get CheckItemMaster by CheckItemGroup
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterByCheckItemGroup()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    // Takes the same MyCheckPoint body as the list actions; which of its fields
                    // carry the selection is up to the data-access method.
                    var inputData = JsonConvert.DeserializeObject<MyCheckPoint>(objectArray.ToString());
                    // A non-matching selection yields status 3 rather than an error, so the client
                    // can show an empty selection list.
                    var objResult = await _MyCheckPointDB.GetCheckItemMasterByCheckItemGroup(inputData);
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        /// <summary>
        /// Get CheckPointGroup by CheckItemMaster
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckPointGroupByCheckItemMaster()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    var inputData = JsonConvert.DeserializeObject<MyCheckPoint>(objectArray.ToString());
                    // Like the neighbouring drop-down actions, this one is a single query driven
                    // by the posted MyCheckPoint.
                    var objResult = await _MyCheckPointDB.GetCheckPointGroupByCheckItemMaster(inputData);
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Get CheckPoint by CheckPointGroup
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckPointByCheckPointGroup()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    var inputData = JsonConvert.DeserializeObject<MyCheckPoint>(objectArray.ToString());
                    // Same single-query pattern; a failure here is logged and returned as -1 like
                    // every other action.
                    var objResult = await _MyCheckPointDB.GetCheckPointByCheckPointGroup(inputData);
                    return new CommonDataOut()
                    {
                        Data = (objResult != null && objResult.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)) : null,
                        StatusCode = (objResult != null && objResult.Count > 0) ? 1 : 3,
                        StatusMessage = (objResult != null && objResult.Count > 0) ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        #endregion
        #region Insert Update

        /// <summary>
        /// Saves a batch of checkpoints in one call and reports the data-access method's integer
        /// outcome.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateMyCheckPoint()
        {
            var result = new CommonDataOut();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var objectArray = content;
                    // The body must be a JSON array of MyCheckPoint objects; a single object fails
                    // to deserialize into a list and ends in the -1 catch path.
                    var inputData = JsonConvert.DeserializeObject<List<MyCheckPoint>>(objectArray.ToString());
                    // Placeholders that every branch of the if/else below overwrites before they
                    // are used.
                    int statuscode = 0;
                    string message = string.Empty;
                    // The whole list goes to one data-access call, and only its single integer
                    // result decides the response.
                    var objResult = await _MyCheckPointDB.CreateorUpdateMyCheckPoint(inputData);
                    // A positive return counts as a successful save regardless of its size.
                    if (objResult > 0)
                    {
                        message = "Saved Successfully";
                        statuscode = 1;
                    }
                    else if (objResult == -103)
                    {
                        statuscode = 3;
                        message = "No record found!!!";
                    }
                    else
                    {
                        message = "Error in Saving";
                        statuscode = -1;
                    }
                    // Unlike the lookups, Data is always filled with the encrypted integer result,
                    // even on failure; a result of 5 is serialized as "5" before encryption.
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
                        StatusCode = statuscode,
                        StatusMessage = message
                    };
                }
            }
            catch (Exception Ex)
            {
                // A deserialization or database failure is logged here, and the request falls
                // through to the generic -1 response.
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion
    }
}
