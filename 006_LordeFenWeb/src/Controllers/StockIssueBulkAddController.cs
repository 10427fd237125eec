/*
 * Serves the bulk stock issue screen. Each POST action reads the JSON body into a stockissuereturn
 * model where one is needed, calls the matching StockIssueBulkAddDB method, and returns a
 * CommonDataOut whose Data is the serialised result passed through Common.EncryptAPIData_unicode.
 * The organisation id is resolved once in the constructor and fixes the connection string for
 * every DB call. Only the issue type list goes through the injected cache, keyed by organisation.
 * Data is encrypted even when the result is empty, and StatusCode 0 then signals that there are no
 * records.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockIssueBulkAddController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Cache used only by LoadIssueTypeDropDown; its key includes the organisation id, so each
        /// organisation has its own entry.
        /// </summary>
        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;
        public StockIssueBulkAddController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options, IHttpContextAccessor context, IConfiguration Configuration, Microsoft.AspNetCore.Hosting.IWebHostEnvironment hostingEnvironment, LordeFen.Core.Framework.BaseFrameworkBE.ICache cache)
        {
            _Configuration = Configuration;
            // The session profile's OrgId is used when a profile exists. Only without a profile is
            // the OrgId header parsed, and a missing or non-numeric header then throws during
            // construction, outside any action's error handling.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Cache = cache;
        }
        /// <summary>
        /// A new DB helper is created on every access, bound to the connection string chosen in the
        /// constructor.
        /// </summary>
        public StockIssueBulkAddDB stockIssueBulkAddService => new StockIssueBulkAddDB(strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> LoadIssueTypeDropDown()
        {
            CommonDataOut objCommonDataOut;

            try
            {
                // The key is the organisation id plus a fixed suffix; for example, organisation 12
                // gives "12_LoadIssueTypeDropDown". The lambda supplies the list from the database
                // for that key.
                var result = await Cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadIssueTypeDropDown",
                async () =>
                {
                    var obj = await stockIssueBulkAddService.LoadIssueTypeDropDown();
                    return obj;
                });
                // result.Count decides the status, so an empty list gives StatusCode 0 while Data
                // still carries the encrypted empty list.
                objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = result.Count > 0 ? 1 : 0, StatusMessage = result.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception ex)
            {
                // Failures in the cache, the query or serialisation are logged and collapsed into
                // the generic StatusCode 0 reply.
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> FirstAid_DropDownList_SelectedIndexChanged()
        {
            CommonDataOut objCommonDataOut;


            try
            {
                string json;
                stockissuereturn lstFirstAid_DropDownList_SelectedIndexChanged;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    // Malformed JSON throws here and is handled by the catch below. A body of
                    // literal null yields a null model, which is passed on to the DB method as it
                    // is.
                    lstFirstAid_DropDownList_SelectedIndexChanged = JsonConvert.DeserializeObject<stockissuereturn>(json);
                }

                List<DDlRoundDropDownList> obj = new List<DDlRoundDropDownList>();
                obj = await stockIssueBulkAddService.FirstAid_DropDownList_SelectedIndexChanged(lstFirstAid_DropDownList_SelectedIndexChanged);

                objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)), StatusCode = obj.Count > 0 ? 1 : 0, StatusMessage = obj.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> OnClickCheckBox_BindList()
        {
            CommonDataOut objCommonDataOut;


            try
            {
                string json;
                stockissuereturn lstOnClickCheckBox_BindList;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    lstOnClickCheckBox_BindList = JsonConvert.DeserializeObject<stockissuereturn>(json);
                }

                List<stockissuereturn> obj = new List<stockissuereturn>();
                // The result comes back as a list of stockissuereturn records; an empty list gives
                // StatusCode 0.
                obj = await stockIssueBulkAddService.OnClickCheckBox_BindList(lstOnClickCheckBox_BindList);

                objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)), StatusCode = obj.Count > 0 ? 1 : 0, StatusMessage = obj.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> Issue_New()
        {
            CommonDataOut objCommonDataOut;


            try
            {
                string json;
                stockissuereturn lstIssue_New;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    lstIssue_New = JsonConvert.DeserializeObject<stockissuereturn>(json);
                }

                // StatusCode is 1 whenever the call returns without an exception. The result is
                // not inspected, so any failure signalled inside it reaches the client only
                // through the encrypted Data.
                var obj = await stockIssueBulkAddService.Issue_New(lstIssue_New);

                objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)), StatusCode = 1, StatusMessage = "Success" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> TotalQuantitylink_Click()
        {
            CommonDataOut objCommonDataOut;


            try
            {
                string json;
                stockissuereturn lstTotalQuantitylink_Click;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    lstTotalQuantitylink_Click = JsonConvert.DeserializeObject<stockissuereturn>(json);
                }

                DataSet obj = new DataSet();
                obj = await stockIssueBulkAddService.TotalQuantitylink_Click(lstTotalQuantitylink_Click);

                // Only the first table's row count decides the status; a DataSet with no tables
                // throws on Tables[0] and ends in the generic error reply.
                objCommonDataOut = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)), StatusCode = obj.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = obj.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

    }
}
