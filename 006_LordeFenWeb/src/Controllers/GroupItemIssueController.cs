/*
 * Provides versioned, bearer-authenticated POST endpoints for group item issues. Each action reads
 * a GroupItemIssue as JSON from the request body and hands it to a GroupItemIssueDB built from the
 * organization's connection string. It returns a CommonDataOut whose Data is the serialized result
 * encrypted by Common.EncryptAPIData_unicode. The constructor chooses that connection string from
 * the OrgId header or the session user profile. Three actions report status 1 whenever the data
 * call returns, saving lets the data layer supply status and message, deleting maps its result to
 * 1 or 0, and exceptions are logged and answered with status 0 and a retry message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.MaterialManagement.Procurement;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiVersion("1.0")]
    [DecryptAPIRequest(2, 5, 4)]
    public class GroupItemIssueController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        public GroupItemIssueController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The header's organization is used when it is present and either no profile exists or
            // it matches the profile's OrgId; otherwise the profile's organization is used. For
            // example, header 7 with a profile in org 3 connects to org 3's database, while header
            // 7 with no profile connects to org 7.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && (SecuritySession.UserProfile == null || int.Parse(_context.HttpContext.Request.Headers["OrgId"]) == SecuritySession.UserProfile.OrgId))
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            Environment = webHostEnvironment;
        }
        public CommonFunction commonFunction
        {
            // Recreated on each access, like _groupItemIssueDB below, from the connection string
            // fixed in the constructor.
            get { return new CommonFunction(strConnectionString, _Configuration); }
        }
        public GroupItemIssueDB _groupItemIssueDB
        {
            // Only the connection string is passed to this data layer, and each access yields a
            // fresh instance.
            get { return new GroupItemIssueDB(strConnectionString); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetGroupItemList()
        {
            string strGroupItemIssue;
            try
            {
                GroupItemIssue groupItemIssueDetails = new GroupItemIssue();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strGroupItemIssue = await sr.ReadToEndAsync();

                    // The body must be GroupItemIssue JSON; a parse error goes to the catch and
                    // returns status 0.
                    groupItemIssueDetails = JsonConvert.DeserializeObject<GroupItemIssue>(strGroupItemIssue);
                }


                var GroupItemIssueResult = await _groupItemIssueDB.GetGroupItemList(groupItemIssueDetails);

                // Status 1 is returned for any result, including an empty or null one, so callers
                // must inspect the decrypted Data to know whether items came back.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GroupItemIssueResult)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                // Errors are logged through Serilog's static logger before the generic status 0
                // reply.
                Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        [HttpPost]
        public async Task<CommonDataOut> SaveGroupItemIssueDetails()
        {
            string strGroupItemIssue;
            try
            {
                GroupItemIssue groupItemIssueDetails = new GroupItemIssue();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strGroupItemIssue = await sr.ReadToEndAsync();

                    groupItemIssueDetails = JsonConvert.DeserializeObject<GroupItemIssue>(strGroupItemIssue);
                }


                // The data layer returns a pair: its first item is both the StatusCode and the
                // encrypted Data, and its second is the message shown to the caller.
                var GroupItemIssueResult = await _groupItemIssueDB.SaveGroupItemIssueDetails(groupItemIssueDetails);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GroupItemIssueResult.Item1)),
                    StatusCode = GroupItemIssueResult.Item1,
                    StatusMessage = GroupItemIssueResult.Item2
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // When an exception occurs, the save's own status is replaced by status 0 and the
            // retry message.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        [HttpPost]
        public async Task<CommonDataOut> GroupItemIssueDetailsGet()
        {
            string strGroupItemIssue;
            try
            {
                GroupItemIssue groupItemIssueDetails = new GroupItemIssue();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strGroupItemIssue = await sr.ReadToEndAsync();

                    groupItemIssueDetails = JsonConvert.DeserializeObject<GroupItemIssue>(strGroupItemIssue);
                }


                // The request object carries whatever keys the data layer needs to load the issue
                // details.
                var GroupItemIssueResult = await _groupItemIssueDB.GroupItemIssueDetailsGet(groupItemIssueDetails);

                // As with the list call, success is assumed whenever the data call returns without
                // an exception.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GroupItemIssueResult)),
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

        [HttpPost]
        public async Task<CommonDataOut> BatchUpdateOnList()
        {
            string strGroupItemIssue;
            try
            {
                GroupItemIssue groupItemIssueDetails = new GroupItemIssue();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strGroupItemIssue = await sr.ReadToEndAsync();

                    groupItemIssueDetails = JsonConvert.DeserializeObject<GroupItemIssue>(strGroupItemIssue);
                }


                // The whole GroupItemIssue object is passed for the batch update, and its result
                // is returned encrypted with status 1 whatever it holds.
                var GroupItemIssueResult = await _groupItemIssueDB.BatchUpdateOnList(groupItemIssueDetails);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GroupItemIssueResult)),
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

        [HttpPost]
        public async Task<CommonDataOut> DeleteGroupItemIssueById()
        {
            string strGroupItemIssue;
            try
            {
                // Starts at 1 but is always overwritten by the delete result before use.
                var output = 1;
                GroupItemIssue groupItemIssueDetails = new GroupItemIssue();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strGroupItemIssue = await sr.ReadToEndAsync();
                    groupItemIssueDetails = JsonConvert.DeserializeObject<GroupItemIssue>(strGroupItemIssue);
                }

                var GroupItemIssueResult = await _groupItemIssueDB.DeleteGroupItemIssueById(groupItemIssueDetails);
                // A positive result gives status 1; 0 or a negative value gives status 0 with the
                // no-record message, while Data still holds the raw number.
                output = GroupItemIssueResult;
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output)),
                    StatusCode = output > 0 ? 1 : 0,
                    StatusMessage = output > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                // Because the failure reply also uses status 0, a failed delete and a delete that
                // matched nothing differ only in message and in Data being absent.
                Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }
    }
}
