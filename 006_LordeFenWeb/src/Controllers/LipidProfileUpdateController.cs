/*
 * Serves the lookup data for a lipid-profile search panel. Each POST action reads the JSON body as
 * a string-to-string dictionary and converts the keys it needs to int. It calls the matching
 * LipidProfileUpdateDB method, serializes the returned DataSet with Newtonsoft, and passes the
 * result through Common.EncryptAPIData_unicode into CommonDataOut.Data with StatusCode 1. Any
 * exception is logged through Serilog and returned as StatusCode 0 with "Please try again", so
 * callers must inspect StatusCode rather than rely on the HTTP status. The organization's
 * connection string is fixed when the controller is constructed.
 */
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Class-level attributes apply to every action, so each one needs a bearer token and goes
    /// through DecryptAPIRequest; routes take the form api/v1/LipidProfileUpdate/{ActionName}, all
    /// POST.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [DecryptAPIRequest(2, 5, 4)]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class LipidProfileUpdateController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor and reused by every LipidProfileUpdateDB created during the
        /// request.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public LipidProfileUpdateController(IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            // The OrgId comes from the session user's profile rather than the request, so that
            // profile picks which organization's database all actions query.
            strConnectionString = Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, configuration);
        }

        /// <summary>
        /// Each read constructs a new LipidProfileUpdateDB over the stored connection string;
        /// nothing is cached between calls.
        /// </summary>
        public LipidProfileUpdateDB _lipidProfileUpdateDB
        {
            get
            {
                return new LipidProfileUpdateDB(strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadSearchPanelDropDownLists()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                // Needs no request body; the DB method takes no arguments.
                DataSet ds = await _lipidProfileUpdateDB.LoadSearchPanelDropDownLists();
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds));
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                // Only the log keeps the exception detail; the client sees the generic message
                // below.
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Please try again";
            }

            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> ExaminationTypeDropDownChanged()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                Dictionary<string, string> requestData;
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only once per action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string jsonData = body;
                    // An empty body deserializes to null, and the lookup below then throws inside
                    // the try; numeric JSON values such as 12 arrive as the string "12".
                    requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData.ToString());
                }

                // A missing key throws KeyNotFoundException and a non-numeric value such as "abc"
                // throws FormatException, both caught; a JSON null becomes 0 through
                // Convert.ToInt32. Example: {"DDlExaminationId":"7"} yields 7.
                int ddlExaminationValue = Convert.ToInt32(requestData["DDlExaminationId"]);

                DataSet ds = await _lipidProfileUpdateDB.ExaminationTypeDropDownChanged(ddlExaminationValue);
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds));
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Please try again";
            }

            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> SetupDropDownChanged()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                Dictionary<string, string> requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string jsonData = body;
                    requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData.ToString());
                }

                // Both keys must be present; the examination id is passed first, then the setup
                // id.
                int ddlExaminationValue = Convert.ToInt32(requestData["DDlExaminationId"]);
                int ddlSetupValue = Convert.ToInt32(requestData["DDlSetupId"]);

                DataSet ds = await _lipidProfileUpdateDB.SetupDropDownChanged(ddlExaminationValue, ddlSetupValue);
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds));
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Please try again";
            }

            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> DepartmentDropDownChanged()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                Dictionary<string, string> requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string jsonData = body;
                    requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData.ToString());
                }

                // Reads the key DDlDepartmentGroupId, so the client must send that name for this
                // action.
                int ddlDepartmentValue = Convert.ToInt32(requestData["DDlDepartmentGroupId"]);

                DataSet ds = await _lipidProfileUpdateDB.DepartmentDropDownChanged(ddlDepartmentValue);
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds));
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Please try again";
            }

            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> TestDropDownChanged()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                Dictionary<string, string> requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string jsonData = body;
                    requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData.ToString());
                }

                // Test and test-parameter ids are both required and are passed in that order.
                int ddlTestValue = Convert.ToInt32(requestData["DDlTestId"]);
                int ddlTestParameterValue = Convert.ToInt32(requestData["DDlTestParameterId"]);

                DataSet ds = await _lipidProfileUpdateDB.TestDropDownChanged(ddlTestValue, ddlTestParameterValue);
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds));
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Please try again";
            }

            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> TestParameterDropDownChanged()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                Dictionary<string, string> requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string jsonData = body;
                    requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData.ToString());
                }

                // Only the test-parameter id is read here, unlike TestDropDownChanged, which also
                // needs the test id.
                int ddlTestParameterValue = Convert.ToInt32(requestData["DDlTestParameterId"]);

                DataSet ds = await _lipidProfileUpdateDB.TestParameterDropDownChanged(ddlTestParameterValue);
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds));
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Please try again";
            }

            return CommonDataOutObj;
        }


        [HttpPost]
        public async Task<CommonDataOut> GetParameterValueTypeByTestId()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                Dictionary<string, string> requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string jsonData = body;
                    requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData.ToString());
                }
                // Uses the key TestParameterId without the DDl prefix the other actions expect.
                int testParameterId = Convert.ToInt32(requestData["TestParameterId"]);
                DataSet ds = await _lipidProfileUpdateDB.GetParameterValueTypeByTestId(testParameterId);
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds));
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Please try again";
            }

            return CommonDataOutObj;
        }


    }
}
