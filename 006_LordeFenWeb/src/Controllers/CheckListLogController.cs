/*
 * Serves five POST actions over CheckListLogDB: check items as id and title pairs, two lists of
 * CheckListLog rows, a save of one CheckListLog, and MyCheckPoint rows filtered by a MyCheckPoint
 * body. Each action reads the full body and deserializes it with Newtonsoft.Json. It then calls a
 * CheckListLogDB built on the connection string the constructor picks from the OrgId header or the
 * session profile. Most actions share one reply scheme: status 1 for rows, 3 for none and -1 after
 * a logged exception, with payloads encrypted by Common.EncryptAPIData_unicode.
 * CheckListLogGetList departs from that scheme, and the save maps DB return codes to messages.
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
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes follow api/v{version}/CheckListLog/{action}, for example
    /// api/v1.0/CheckListLog/GetMyCheckPointList, behind Bearer authentication.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [DecryptAPIRequest(2, 5, 4)]
    public class CheckListLogController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private IConfiguration _Configuration;
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;

        /// <summary>
        /// Each access builds a new CheckListLogDB on strConnectionString, so no DB object is
        /// shared between actions.
        /// </summary>
        private CheckListLogDB _CheckListLogDB
        {
            get
            {
                return new CheckListLogDB(strConnectionString);
            }
        }

        public CheckListLogController(IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;

            // A session profile outranks the OrgId header, which is parsed with int.Parse only
            // when no profile exists; int.Parse throws on non-numeric text. cOrgId,
            // cStoreLocationId and cUserId stay 0 without a profile.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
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
        public async Task<CommonDataOut> GetCheckItemMasterList()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                CheckItemMaster jsonResult = JsonConvert.DeserializeObject<CheckItemMaster>(body.ToString());

                // Returns id and title pairs; null or empty gives status 3 with null Data, and any
                // rows give status 1.
                List<Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> Result = await _CheckListLogDB.GetCheckItemMasterList(jsonResult);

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
            return new CommonDataOut
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetMyCheckPointList()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                // The CheckListLog from the body acts as the filter; JSON fields it does not name
                // keep their defaults.
                CheckListLog jsonResult = JsonConvert.DeserializeObject<CheckListLog>(body.ToString());

                List<CheckListLog> Result = await _CheckListLogDB.GetMyCheckPointList(jsonResult);

                // Same reply rule as the other lists: 5 logs give status 1 and the encrypted
                // array, while none or null give status 3.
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
            return new CommonDataOut
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateMyCheckPoint()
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
                CheckListLog jsonResult = JsonConvert.DeserializeObject<CheckListLog>(body.ToString());
                int statusCode = 0;
                string statusMessage = string.Empty;
                int Id = 0;
                // A positive return counts as success; -103, -101 and -102 are codes the branches
                // below translate, and any other value is reported as an error.
                Id = await _CheckListLogDB.CreateorUpdateMyCheckPoint(jsonResult);
                if (Id > 0)
                {
                    // Saved or updated follows the incoming Id: Id 0 returning 8 reports "Saved
                    // Successfully", while Id 8 returning 8 reports "Updated Successfully".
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
                    // Code and title duplicates both give status 0, so only StatusMessage
                    // separates -101 from -102.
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
                    // Any other value, such as 0, gives status -1 with wording chosen by the
                    // incoming Id.
                    if (jsonResult.Id <= 0)
                        statusMessage = "Error in Saving";
                    else
                        statusMessage = "Error in Updation";
                    statusCode = -1;
                }


                // Data always holds the encrypted return value, so the client gets either the id
                // or the negative code; exceptions return early from the catch instead.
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
        [HttpPost]
        public async Task<CommonDataOut> CheckListLogGetList()
        {
            CommonDataOut response = new CommonDataOut();
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                CheckListLog jsonResult = JsonConvert.DeserializeObject<CheckListLog>(body.ToString());
                // Unlike the other lists, this one reports an empty result as status 0 and still
                // sends the encrypted empty array as Data. Result.Count is read without a null
                // check, so a null list ends in the catch.
                List<CheckListLog> Result = await _CheckListLogDB.CheckListLogGetList(jsonResult);

                response = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result.Count > 0 ? 1 : 0,
                    StatusMessage = Result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failure here is status 0, the same code as an empty list, so StatusMessage is
                // the only difference between them.
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return response;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetCheckPointByCheckPointGroup()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                // The body is a MyCheckPoint filter, answered with MyCheckPoint rows under the
                // usual rule: status 1 and encrypted Data for rows, status 3 and null Data for
                // none.
                MyCheckPoint jsonResult = JsonConvert.DeserializeObject<MyCheckPoint>(body.ToString());

                List<MyCheckPoint> Result = await _CheckListLogDB.GetCheckPointByCheckPointGroup(jsonResult);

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
            return new CommonDataOut
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
    }
}
