/*
 * Serves per-screen test case data for an online popup. It returns descriptions, dependent
 * functionality and configuration for a screen, and lists, saves and deletes that screen's test
 * cases. Each POST action reads the raw body, either a bare JSON integer or a string map for
 * saves, and calls a new OnlinePopupDB. It returns a CommonDataOut whose Data is the encrypted
 * JSON of the result. Exceptions are logged and mapped through the ErrorBlock label to a
 * StatusCode 0 "Please try again" reply.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    public class OnlinePopupController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IHttpContextAccessor context;
        public OnlinePopupController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.context = context;
        }
        /// <summary>
        /// Each access builds a new OnlinePopupDB over the injected connection strings. Unlike
        /// NursingListingController, the connection here is not chosen by the OrgId header.
        /// </summary>
        public OnlinePopupDB _OnlinePopupDB
        {
            get { return new OnlinePopupDB(strConnectionString); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetOnlinePopupMethod()
        {
            CommonDataOut common;
            try
            {
                int OrgId = 0;
                int ScreenId = 0;

                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    // The body must be a bare JSON number such as 42. An object body fails to
                    // deserialize and ends in ErrorBlock.
                    ScreenId = JsonConvert.DeserializeObject<int>(jsonData);
                }
                // The three lookups run one after another. OrgId is read only for the
                // configuration query, after the first two have already run.
                var ds1 = await _OnlinePopupDB.getTestCaseDescription(ScreenId);
                var ds = await _OnlinePopupDB.getDependentFunctionlity(ScreenId);
                // A missing OrgId header gives an empty string, which Convert.ToInt32 rejects with
                // a FormatException, sending the request to ErrorBlock.
                OrgId = Convert.ToInt32(context.HttpContext.Request.Headers["OrgId"].ToString());
                var dataTable = await _OnlinePopupDB.getConfiguration(ScreenId, OrgId);

                var _dt = dataTable;
                var _result = new Dictionary<string, dynamic>();
                _result.Add("TestCaseDescription", ds1);
                _result.Add("DependentFunctionlity", ds);
                _result.Add("Configuration", _dt);

                // Dictionary.ToString returns the type name and is never empty. So these checks
                // always pick the encrypted data, status 1 and "Success", even when all three
                // results are empty.
                common = new()
                {
                    Data = String.IsNullOrEmpty(_result.ToString()) ? "" : LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_result)),
                    StatusCode = !String.IsNullOrEmpty(_result.ToString()) ? 1 :
                   0,
                    StatusMessage = String.IsNullOrEmpty(_result.ToString()) ? "No record found!!!" : "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }


        [HttpPost]
        public async Task<CommonDataOut> getTestCaseList()
        {
            CommonDataOut common;
            try
            {
                int ScreenId = 0;

                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    ScreenId = JsonConvert.DeserializeObject<int>(jsonData);
                }
                var dt = await _OnlinePopupDB.getTestCaseList(ScreenId);


                // Status is 1 however many test cases come back, and only an exception changes it
                // to 0.
                common = new()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }



        [HttpPost]
        public async Task<CommonDataOut> getTestCaseSaveOrUpdate()
        {
            CommonDataOut common;
            try
            {
                Dictionary<string, string> postData;

                int ScreenId = 0;
                int Id;
                string TestCaseDescription;
                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    // The body is a flat JSON object such as
                    // {"ScreenId":"3","Id":"0","TestCaseDescription":"text"}. All three keys are
                    // required, because a missing one throws KeyNotFoundException and ends in
                    // ErrorBlock.
                    postData = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                }


                // Convert.ToInt32 maps a null value to 0 and throws a FormatException on
                // non-numeric text. The description is passed on as given, including null.
                ScreenId = Convert.ToInt32(postData["ScreenId"]);
                Id = Convert.ToInt32(postData["Id"]);
                TestCaseDescription = postData["TestCaseDescription"];


                var dt = await _OnlinePopupDB.getTestCaseSaveOrUpdate(ScreenId, Id, TestCaseDescription);

                common = new()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }

        [HttpPost]
        public async Task<CommonDataOut> getTestCaseDelete()
        {
            CommonDataOut common;
            try
            {
                int Id = 0;

                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    Id = JsonConvert.DeserializeObject<int>(jsonData);
                }
                // The reply is 1 and "Success" whatever the delete call returns, and that result
                // is only serialized into Data.
                var dt = await _OnlinePopupDB.getTestCaseDelete(Id);

                common = new()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }

    }
}
