/*
 * Serves the screen-validation setup endpoints: listing screens, listing the fields of one screen,
 * saving per-field show and mandatory flags, and reading back the saved rules for a screen and
 * organization. Each action reads the raw request body as JSON, passes the values to a new
 * ScreenValidationDB created for that call, and wraps the returned DataSet in a CommonDataOut
 * whose Data is the encrypted JSON of the set. The status depends only on the first table: a null
 * set or an empty first table gives 0 with "No record found!!!", and any row gives 1. Any
 * exception is logged and becomes status 0 with "Please try again".
 */
#nullable disable
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a Bearer token and carries the DecryptAPIRequest attribute. Routes
    /// take the form api/v{version}/ScreenValidation/{action name}.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class ScreenValidationController : ControllerBase
    {
        /// <summary>
        /// The injected connection options are used unchanged for every database object this
        /// controller creates, so no per-organization connection is selected here.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly IOptions<AppSettings> appSetting;

        public ScreenValidationController(
             IOptions<ConnectionStrings> _strConnectionString
            , IHttpContextAccessor context
             , Microsoft.Extensions.Configuration.IConfiguration configuration
             , IOptions<AppSettings> _appSetting
            , IWebHostEnvironment hostingEnvironment)
        {
            strConnectionString = _strConnectionString;
            appSetting = _appSetting;
            _hostingEnvironment = hostingEnvironment;

        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns a new ScreenValidationDB on every access, so each action works with its own
        /// instance and nothing is shared between requests.
        /// </summary>
        private ScreenValidationDB screenValidationDB
        {
            get { return new ScreenValidationDB(strConnectionString); }
        }


        #region "LoadScreenNameLists"

        [HttpPost]
        public async Task<CommonDataOut> LoadScreenNameLists()
        {
            try
            {
                DataSet dataSetObj;
                // No request body is read, because the screen list does not depend on any caller
                // input.
                var res = await screenValidationDB.LoadScreenNameLists();
                dataSetObj = res;
                // Tables[0] is read without checking the table count, so a set with no tables
                // throws here and ends in the generic failure response. A null set is still
                // serialized (as JSON null) and encrypted, but it gets status 0.
                CommonDataOut CommonDataOutObj = new()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj)),
                    StatusCode = (dataSetObj == null || dataSetObj.Tables[0].Rows.Count <= 0) ? 0 : 1,
                    StatusMessage = (dataSetObj != null && dataSetObj.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);

            }

            // Reached only after an exception, so the response then carries no Data.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        #endregion "LoadScreenNameLists"

        #region "LoadFeildNameList"

        [HttpPost]
        public async Task<CommonDataOut> LoadFeildNameList()
        {
            try
            {
                DataSet dataSetObj;
                Dictionary<string, object> model;
                string requestBody, jsonString;
                // The body is expected to be a JSON object, and only its ScreenId entry is used.
                using (var reader = new StreamReader(Request.Body))
                {
                    jsonString = await reader.ReadToEndAsync();
                    requestBody = jsonString;
                    model = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestBody);
                }
                // A body without ScreenId throws KeyNotFoundException, and a JSON null body leaves
                // model null; both end in the catch below. A key that is present with a null value
                // passes null to the database call through the ?. operator.
                var res = await screenValidationDB.LoadFeildNameList(model["ScreenId"]?.ToString());
                dataSetObj = res;
                CommonDataOut CommonDataOutObj = new()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj)),
                    StatusCode = (dataSetObj == null || dataSetObj.Tables[0].Rows.Count <= 0) ? 0 : 1,
                    StatusMessage = (dataSetObj != null && dataSetObj.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);

            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        #endregion "LoadFeildNameList"


        #region "SaveScreenValidation"

        [HttpPost]
        public async Task<CommonDataOut> SaveScreenValidation()
        {
            try
            {
                List<Dictionary<string, object>> modelList;
                // The body must be a JSON array of objects, each holding ScreenId, OrgId, FieldId,
                // IsShow and IsMandatory.
                using (var reader = new StreamReader(Request.Body))
                {
                    string jsonString = await reader.ReadToEndAsync();
                    modelList = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(jsonString);
                }

                var resultList = new List<CommonDataOut>();
                // Items are saved one at a time, in array order, with one database call each. If
                // one throws, the loop stops, earlier items stay saved, and the caller only sees
                // "Please try again".
                foreach (var item in modelList)
                {
                    // Convert.ToInt32 accepts JSON numbers and numeric strings. A missing key, a
                    // value outside the Int32 range or a non-numeric string throws and is handled
                    // by the catch.
                    int ScreenId = Convert.ToInt32(item["ScreenId"]);
                    int OrgId = Convert.ToInt32(item["OrgId"]);
                    int FieldId = Convert.ToInt32(item["FieldId"]);
                    bool IsShow = Convert.ToBoolean(item["IsShow"]);
                    bool IsMandatory = Convert.ToBoolean(item["IsMandatory"]);

                    var res = await screenValidationDB.SaveScreenValidation(ScreenId, OrgId, FieldId, IsShow, IsMandatory);
                    DataSet dataSetObj = res;
                    // Each item gets its own status by the same first-table rule the other actions
                    // use.
                    var cdoj = new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj)),
                        StatusCode = (dataSetObj == null || dataSetObj.Tables[0].Rows.Count <= 0) ? 0 : 1,
                        StatusMessage = (dataSetObj != null && dataSetObj.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                    };
                    resultList.Add(cdoj);
                }
                // Unlike the per-item entries, the outer Data is plain JSON of the result list,
                // and each entry holds its own encrypted Data. Example: with three items where the
                // second returns an empty first table, the response is status 0 with "Some
                // failed". An empty array makes All true and gives status 1 with "All Success".
                return new CommonDataOut
                {
                    Data = JsonConvert.SerializeObject(resultList),
                    StatusCode = resultList.All(r => r.StatusCode == 1) ? 1 : 0,
                    StatusMessage = resultList.All(r => r.StatusCode == 1) ? "All Success" : "Some failed"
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

        #endregion "SaveScreenValidation"

        #region "GetScreenValidationList"

        [HttpPost]
        public async Task<CommonDataOut> GetScreenValidationList()
        {
            try
            {
                Dictionary<string, object> model;
                int ScreenId, orgId;
                DataSet dataSetObj;
                string requestBody, jsonString;
                using (var reader = new StreamReader(Request.Body))
                {
                    jsonString = await reader.ReadToEndAsync();
                    requestBody = jsonString;
                     model = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestBody);
                }
                    // OrgId comes from the body here, not from a header or the session, so the
                    // caller chooses which organization's rules are read. A missing key or a
                    // non-numeric value throws and ends in "Please try again".
                    ScreenId= Convert.ToInt32(model["ScreenId"]);
                    orgId= Convert.ToInt32(model["OrgId"]);

                var res = await screenValidationDB.GetScreenValidationList(ScreenId, orgId);
                dataSetObj = res;
                CommonDataOut CommonDataOutObj = new()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj)),
                    StatusCode = (dataSetObj == null || dataSetObj.Tables[0].Rows.Count <= 0) ? 0 : 1,
                    StatusMessage = (dataSetObj != null && dataSetObj.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);

            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        #endregion "GetScreenValidationList"
    }
}
