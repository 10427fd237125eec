/*
 * Exposes versioned, JWT-authorized POST endpoints that return dropdown lists and location-wise or
 * state-wise privilege health data. The constructor picks an organization's connection string once
 * per request, and each data-access property builds a fresh helper from it. Each action reads any
 * JSON input from the request body and calls a helper. It then serializes the result with
 * Newtonsoft.Json, passes that text through EncryptAPIData_unicode and wraps it in a CommonDataOut
 * with StatusCode 1. Exceptions are logged through Serilog and turned into a StatusCode 0 "Please
 * try again" reply.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.OpenApi.Expressions;
using Asp.Versioning;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Newtonsoft.Json;
using Serilog;
using System.IO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using LordeFen.Web.Pages.Pages.Common;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template plus the version attribute gives URLs such as
    /// api/v1/PrivilegeHealthService/LoadValueList, where [action] is the method name. The JWT
    /// bearer scheme supplies the User claims ("UserId", "OrgId") that some actions read.
    /// DecryptAPIRequest runs with its two arguments on every action here.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PrivilegeHealthServiceController : ControllerBase
    {
        public int cOrgId;

        /// <summary>
        /// Set only in the constructor; every helper property below is built from it, so all
        /// database calls in one request go to the same organization's connection.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IHttpContextAccessor context;
        #region "Constructor"

        /// <summary>
        /// The constructor runs once per request, so the organization choice can differ between
        /// requests.
        /// </summary>
        public PrivilegeHealthServiceController(IConfiguration configuration, IHttpContextAccessor _context)
        {
            context = _context;
            // The OrgId header is used only when it is non-empty and there is no session profile;
            // otherwise the profile's OrgId wins. For example, header "5" with no profile gives
            // GetConnectionStringByOrgId(5, configuration). A non-numeric header makes int.Parse
            // throw FormatException, so the controller cannot be built.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, configuration);
            }

            this.configuration = configuration;
        }

        /// <summary>
        /// Each read creates a new clConn; nothing is cached between reads.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        /// <summary>
        /// Each read builds a new CommonFunction from the connection options and configuration. The
        /// actions read it once each, so each call gets its own instance.
        /// </summary>
        public LordeFen.Web.Pages.Pages.Common.CommonFunction _commonFunctionObj
        {
            get { return new CommonFunction(strConnectionString, configuration); }
        }
        /// <summary>
        /// A new SecurityDB on each read; LoadReportDropDownList reads it once.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }
        /// <summary>
        /// A new EmployeeDetailDashboardDB on each read; used by the location-wise and state-wise
        /// actions.
        /// </summary>
        public EmployeeDetailDashboardDB EmployeeDetailDB
        {
            get
            {
                return new EmployeeDetailDashboardDB(strConnectionString);
            }
        }
        #endregion

        #region Location Dropdown List (for filter dropdown) for Stock Physical location
        /// <summary>
        /// UserId and OrgId are those of the bearer token, LocationId is read from the request body
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadLocationDropDownList()
        {
            // The user and organization come from token claims, not the body. A missing claim
            // gives Convert a null string, which converts to 0.
            try
            {
                string body;
                // Disposing the reader also disposes Request.Body, so the body can be read only
                // once per request.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                // The body must be a flat JSON object. An empty body deserializes to null, and a
                // missing "LocationId" key throws KeyNotFoundException. Either failure lands in
                // the catch and yields StatusCode 0.
                Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                long userId = Convert.ToInt64(User.FindFirst("UserId")?.Value);
                int orgId = Convert.ToInt32(User.FindFirst("OrgId")?.Value);
                int LocationId = Convert.ToInt32(values["LocationId"]);
                List<SelectListItem> savedValues = await _commonFunctionObj.LoadDropDownsLocationMaster(userId, orgId, LocationId);
                return new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(savedValues)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                // The exception message is logged and not returned; the client sees only the
                // generic failure below.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion #region Location Dropdown List (for filter dropdown) for Stock Physical location

        #region state Dropdown List (for filter dropdown) for Stock Physical location
        /// <summary>
        /// OrgId is read from the request body
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadStateDropDownList()
        {
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                // Unlike the location list, the organization here comes from the body, not the
                // token claims.
                int orgId = Convert.ToInt32(values["OrgId"]);
                List<CommonIDTitle<string, string>> savedValues = await _commonFunctionObj.LoadStateMasterDropDown(orgId);
                return new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(savedValues)),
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
        #endregion #region State Dropdown List (for filter dropdown) for Stock Physical location

        #region Value Dropdown List (for filter dropdown) for Privilege Health
        /// <summary>
        /// Loads the report filter values
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadValueList()
        {
            try
            {               
                // No request body is read; the helper takes no input.
                List<CommonIDTitle<string, string>> savedValues = await _commonFunctionObj.LoadReportFilterDropDown();
                return new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(savedValues)),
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
        #endregion #region Value Dropdown List (for filter dropdown) for Privilege Health
        #region Load Employee Report Dropdown List
        /// <summary>
        /// userId is that of the bearer token
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadReportDropDownList()
        {
            // Starts empty; it is replaced by the database result only when the body check passes.
            List<ReportDetail> list = new List<ReportDetail>();
            try
            {
                Dictionary<string, string> values;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    values = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }

                // The body's keys are never read, but only a non-empty object proceeds. A body of
                // {} or an empty body falls through to the "Please try again" reply.
                if (values != null && values.Count > 0)
                {                    
                    // A missing claim becomes "0", which converts to user id 0 rather than
                    // throwing.
                    var userId = User.FindFirst("UserId")?.Value ?? "0";
                    // The 38 is passed through unchanged to GetReportDropDownData.
                    list = SecurityServiceClient.GetReportDropDownData(Convert.ToInt64(userId), 38);
                    // Each ReportDetail becomes one unselected item, with Name as the text and Id
                    // as the value. Order and count are kept from the database list.
                    List<SelectListItem> reatItemsList = list.ConvertAll(reportDetail =>
                    {
                        return new SelectListItem()
                        {
                            Text = reportDetail.Name.ToString(),
                            Value = reportDetail.Id.ToString(),
                            Selected = false
                        };
                    });
                    return new CommonDataOut
                    {
                        Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(reatItemsList)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }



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
        #endregion #region Load Employee Report Dropdown List

        #region Privilege Health LocationWise
        /// <summary>
        /// Filter is read from the request body
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadPrivilegeLocationWise()
        {
            List<ReportDetail> list = new List<ReportDetail>();
            PrivilegeHealthDetail param = new PrivilegeHealthDetail();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    // An empty body deserializes to null, which skips the query and returns
                    // "Please try again".
                    param = JsonConvert.DeserializeObject<PrivilegeHealthDetail>(body.ToString());
                }
                if (param != null)
                {
                    // Any StatusId sent by the client is overwritten with 7 before the query.
                    param.StatusId = 7;                   
                    var ds = await EmployeeDetailDB.GetCommonDetailLocationWise(param);
                    // When CheckDsIsNull returns true, the whole dataset is serialized. When it
                    // returns false, the caller gets "No record found".
                    if (Common.CheckDsIsNull(ds))
                    {
                        return new CommonDataOut
                        {
                            Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    // Both "no data" and failure use StatusCode 0, so a caller can only tell them
                    // apart by StatusMessage.
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = $"No record found"
                    };
                }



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
        #endregion #region Privilege Health LocationWise

        #region Privilege Health StateWise
        /// <summary>
        /// Filter is read from the request body
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadPrivilegeStateWise()
        {
            // This mirrors LoadPrivilegeLocationWise step for step: StatusId is forced to 7 and
            // there is the same null-body and no-record handling. The only difference is that it
            // queries GetCommonDetailStateWise.
            List<ReportDetail> list = new List<ReportDetail>();
            PrivilegeHealthDetail param = new PrivilegeHealthDetail();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    param = JsonConvert.DeserializeObject<PrivilegeHealthDetail>(body.ToString());
                }
                if (param != null)
                {
                    param.StatusId = 7;
                    var ds = await EmployeeDetailDB.GetCommonDetailStateWise(param);
                    if (Common.CheckDsIsNull(ds))
                    {
                        return new CommonDataOut
                        {
                            Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = $"No record found"
                    };
                }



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
        #endregion #region Privilege Health StateWise

        #region Switch Organization Dropdown List
        /// <summary>
        /// Loads the switch organization list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadSwitchOrganizationDropDown()
        {
            try
            {                
                // Takes no input, so the reply depends only on the organization picked in the
                // constructor.
                List<CommonIDTitle<string, string>> savedValues = await _commonFunctionObj.LoadSwitchOrganizationDropDown();
                return new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(savedValues)),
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
        #endregion #region Switch Organization Dropdown List


    }


}
