/*
 * Serves four POST actions over CheckListInchargeDB: a list of CheckItemMaster rows, a list of
 * check items as id and title pairs, a save of a CheckItemInChargeEmployee list, and a lookup that
 * returns such a list. Each action reads the full request body and deserializes it with
 * Newtonsoft.Json into CheckItemMaster or CheckItemInChargeEmployee. It then calls a
 * CheckListInchargeDB created on the connection string the constructor chose from the OrgId header
 * or the session profile. Replies are CommonDataOut objects whose payloads pass through
 * Common.EncryptAPIData_unicode; exceptions are logged with Serilog and answered with status -1
 * and no Data.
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
    /// Routes follow api/v{version}/CheckItemIncharge/{action}, all behind Bearer authentication;
    /// DecryptAPIRequest here gets a third argument, 4, which CheckItemGroupController does not
    /// pass.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [DecryptAPIRequest(2, 5, 4)]
    public class CheckItemInchargeController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private IConfiguration _Configuration;
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;
        /// <summary>
        /// A new CheckListInchargeDB is built on each access, so every action call gets its own
        /// instance bound to strConnectionString.
        /// </summary>
        private CheckListInchargeDB _CheckListInchargeDB
        {
            get
            {
                return new CheckListInchargeDB(strConnectionString);
            }
        }

        public CheckItemInchargeController(IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;

            // The header OrgId is used only when there is no session profile. With a profile, its
            // OrgId decides the connection string and also fills cOrgId, cStoreLocationId and
            // cUserId, which otherwise stay 0.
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
        public async Task<CommonDataOut> GetCheckListInChargeList()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                // The body is a CheckItemMaster used as the query filter; fields absent from the
                // JSON keep their defaults.
                CheckItemMaster jsonResult = JsonConvert.DeserializeObject<CheckItemMaster>(body.ToString());

                List<CheckItemMaster> Result = await _CheckListInchargeDB.GetCheckListInChargeList(jsonResult);

                // A null or empty list gives status 3 with null Data; any rows give status 1 and
                // the encrypted JSON array.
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

                // Returns lightweight id and title pairs instead of full CheckItemMaster rows,
                // using the same empty-versus-rows rule for status.
                List<Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> Result = await _CheckListInchargeDB.GetCheckItemMasterList(jsonResult);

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
        public async Task<CommonDataOut> CreateorUpdateCheckItem()
        {
            try
            {
                // Stays 0 when no employees are sent, so that case still returns status 1 with
                // Data holding the encrypted 0.
                int CheckItemInChargeEmployeeId = 0;
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                CheckItemMaster Result = JsonConvert.DeserializeObject<CheckItemMaster>(body.ToString());
                // Status is fixed at 1 and "Success" on this path; the returned id in Data is the
                // only outcome value the DB call feeds back.
                int statusCode = 1;
                string statusMessage = "Success";
                // The save runs only for a non-null, non-empty employee list; an empty array or a
                // missing property skips the database entirely.
                if (Result.CheckItemInChargeEmployeeList != null && Result.CheckItemInChargeEmployeeList.Count > 0)

                {
                    List<CheckItemInChargeEmployee> checkItemInChargeEmployees = Result.CheckItemInChargeEmployeeList;
                    // The whole list goes in one call together with the item's TypeId, and the
                    // single int result becomes the response Data.
                    CheckItemInChargeEmployeeId = await _CheckListInchargeDB.CreateorUpdateCheckItemInChargeEmployee(checkItemInChargeEmployees,Result.TypeId);
                }



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckItemInChargeEmployeeId)),
                    StatusCode = statusCode,
                    StatusMessage = statusMessage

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
        public async Task<CommonDataOut> GetCheckItemMasterListById()
        {
            try
            {
                // ResultItem is created here and never set to null, so the null checks below
                // always pass. Status is 1 with Data even when the employee list comes back empty
                // or null.
                CheckItemMaster ResultItem = new CheckItemMaster();
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                // The filter is a single CheckItemInChargeEmployee, and the matches are wrapped in
                // a CheckItemMaster, so the client receives an object with a
                // CheckItemInChargeEmployeeList property.
                CheckItemInChargeEmployee jsonResult = JsonConvert.DeserializeObject<CheckItemInChargeEmployee>(body.ToString());
                ResultItem.CheckItemInChargeEmployeeList = await _CheckListInchargeDB.GetCheckItemInChargeEmployeeList(jsonResult);
                return new CommonDataOut
                {
                    Data = ResultItem != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultItem)) : null,
                    StatusCode = ResultItem != null ? 1 : 3,
                    StatusMessage = ResultItem != null ? "Success" : "No record found!!!"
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
