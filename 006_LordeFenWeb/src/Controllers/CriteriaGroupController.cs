/*
 * Exposes criteria-group maintenance as versioned, bearer-authenticated POST actions that the
 * DecryptAPIRequest attribute also wraps. Each action reads its own JSON body, calls
 * CriteriaGroupDB or CommonController, serializes the result with Json.NET, encrypts it with
 * Common.EncryptAPIData_unicode and returns it in a CommonDataOut whose StatusCode is 1 on success
 * and 0 or -1 otherwise. Any exception is logged through Serilog and turned into StatusCode 0 with
 * "Please try again". Actions that change groups remove the organisation's cached
 * "_CriteriaGroupDropDownNg" entry, so a cached list of groups is built again on its next read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using static LordeFen.Core.Business.ClinicalInformationBE.CriteriaGroup;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route takes the version and the action name, so each method below is reached at
    /// api/v1.0/CriteriaGroup/&lt;MethodName&gt; and accepts only POST.
    /// </summary>
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    [DecryptAPIRequest(new object[] { 2, 5, 4 })]
    public class CriteriaGroupController : ControllerBase
    {
        // Passed on to every helper object built below; the controller never opens a connection
        // itself.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        // Used only to remove the per-organisation key "<OrgId>_CriteriaGroupDropDownNg" after a
        // save or delete succeeds, or after a failed detail save.
        private readonly ICache Cache;
        private readonly IWebHostEnvironment env;
        private readonly IConfiguration _configuration;
        private IHttpContextAccessor _httpContextAccessor;
        // Two AppSettings options are injected; only the one named options is stored and handed to
        // CriteriaGroupDB.
        public CriteriaGroupController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSetting, IWebHostEnvironment _env, IOptions<AppSettings> options, ICache cache)
        {
            strConnectionString = _strConnectionString;
            this.options = options;
            _configuration = configuration;
            _httpContextAccessor = httpContextAccessor;
            this.Cache = cache;
            env = _env;
        }
        // These are expression-bodied properties, so every access builds a new instance; an action
        // that touches _criteriaGroupDB twice works with two separate objects.
        clConn clConnObj => new clConn(strConnectionString);
        public CriteriaGroupDB _criteriaGroupDB => new CriteriaGroupDB(strConnectionString, options);
        // CommonController is built by hand here, not injected, and receives only connection
        // strings, the context accessor, configuration and the host environment.
        public CommonController _commonController => new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
        // Returns the examination main types for a dropdown, with the filter string passed to
        // CommonController exactly as written.
        [HttpPost]
        public async Task<CommonDataOut> LoadMainTypeDropDownLists()
        {
            try
            {
                List<SelectListItem> data = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");

                // A null list throws at data.Count and ends in the catch block, so the caller gets
                // "Please try again" instead of "No record found!!!".
                CommonDataOut commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = (data.Count > 0) ? 1 : 0,
                    StatusMessage = (data.Count > 0) ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        // Takes no body; the single CriteriaGroup returned by the data layer carries the checkbox
        // lists and is sent back whole.
        [HttpPost]
        public async Task<CommonDataOut> GetCheckBoxLists()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                CriteriaGroup? data = await _criteriaGroupDB.GetCheckBoxLists();

                // Only null counts as "no record"; a non-null object with empty lists still
                // reports success.
                if (data != null)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        // Expects a body such as {"CheckboxValues":"..."}; the string is passed to the data layer
        // unchanged.
        [HttpPost]
        public async Task<CommonDataOut> DepartmentGroupCheckBoxChanged()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            object data = "";
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    // The untyped deserialize gives a JToken, which is turned back into text and
                    // parsed again as a JObject so the property can be read dynamically.
                    data = JsonConvert.DeserializeObject(bodyStr);
                }
                dynamic jsonObj = JObject.Parse(data.ToString());
                // If CheckboxValues is missing, the dynamic member is null and reading .Value
                // throws, which the catch turns into "Please try again"; a non-string value fails
                // the string assignment the same way.
                string ids = jsonObj.CheckboxValues.Value;

                List<CommonIDTitle<int, string>> list = await _criteriaGroupDB.DepartmentGroupCheckBoxChanged(ids);

                if (list != null && list.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Lists the areas for one area type within the caller's organisation, marked against an
        // existing group when one is given.
        [HttpPost]
        public async Task<CommonDataOut> GetAvailableCriteriaGroupArea()
        {
            var kvDict = new Dictionary<string, string>();
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    kvDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(bodyStr);
                }
                // A missing key throws KeyNotFoundException, a JSON null becomes 0 through
                // Convert.ToInt32, and non-numeric text throws FormatException; all of these end
                // in the catch block.
                int id = Convert.ToInt32(kvDict["IdHiddenField"]);
                int areaTypeId = Convert.ToInt32(kvDict["AreaTypeId"]);
                int criteriaGroupId = 0; //Zero comes from Edit or Duplicate this should blank/0 for create
                // Any id of zero or below is sent as 0, so an IdHiddenField of "-3" behaves
                // exactly like "0".
                if (id > 0)
                {
                    criteriaGroupId = id;
                }

                // The organisation always comes from the server-side session profile, never from
                // the request body.
                List<CriteriaGroup> list = await _criteriaGroupDB.GetCriteriaGroupAreaList(criteriaGroupId, SecuritySession.UserProfile.OrgId, areaTypeId);

                // The list is serialized even when it is null, so Data holds the encrypted text
                // "null" next to StatusCode 0.
                CommonDataOut commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = (list != null && list.Count > 0) ? 1 : 0,
                    StatusMessage = (list != null && list.Count > 0) ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // The whole body is bound to CriteriaGroup and used as the search filter, so the fields
        // that matter are decided by GetCriteriaGroupList.
        [HttpPost]
        public async Task<CommonDataOut> GetAvailableCriteriaGroup()
        {
            CriteriaGroup criteriaGroup = new CriteriaGroup();
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    criteriaGroup = JsonConvert.DeserializeObject<CriteriaGroup>(bodyStr);
                }
                List<CriteriaGroup> list = await _criteriaGroupDB.GetCriteriaGroupList(criteriaGroup);

                CommonDataOut commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = (list != null && list.Count > 0) ? 1 : 0,
                    StatusMessage = (list != null && list.Count > 0) ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Same shape as GetAvailableCriteriaGroup, but it fetches the sub-area rows for the filter
        // in the body.
        [HttpPost]
        public async Task<CommonDataOut> AvailableCriteriaGroupSubAreaList()
        {
            CriteriaGroup criteriaGroup = new CriteriaGroup();
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    criteriaGroup = JsonConvert.DeserializeObject<CriteriaGroup>(bodyStr);
                }
                List<CriteriaGroup> list = await _criteriaGroupDB.GetCriteriaGroupSubAreaList(criteriaGroup);

                CommonDataOut commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = (list != null && list.Count > 0) ? 1 : 0,
                    StatusMessage = (list != null && list.Count > 0) ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Returns every table the data layer puts in the DataSet; Json.NET writes it as an object
        // keyed by table name, with each table as an array of row objects.
        [HttpPost]
        public async Task<CommonDataOut> CriteriaGroupDetailListGet()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            var kvDict = new Dictionary<string, string>();
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    kvDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(bodyStr);
                }
                int id = Convert.ToInt32(kvDict["IdHiddenField"]);

                DataSet dataSet = await _criteriaGroupDB.CriteriaGroupDetailListGet(id);

                // Success is reported without checking whether any table or row came back, so an
                // empty result still has StatusCode 1.
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet));
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Saves the group header first, then each detail row against the returned Id; the body's
        // Id tells an edit (non-zero) from a new group (0).
        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateCriteriaGroup()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            CriteriaGroup criteriaGroup = new CriteriaGroup();
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    criteriaGroup = JsonConvert.DeserializeObject<CriteriaGroup>(bodyStr);
                }
                // The result carries Id and Code: a positive Id means the header was saved, and Id
                // 0 with a negative Code is a rejection reported by the data layer.
                var Resultdata = await _criteriaGroupDB.CreateCriteriaGroup(criteriaGroup);
                if (Resultdata != null && Resultdata.Id > 0)
                {
                    // Details are saved one call at a time in list order, not inside a single
                    // transaction in this method.
                    foreach (var item in criteriaGroup.CriteriaGroupDetailList)
                    {
                        DataSet statusResponse = await _criteriaGroupDB.CriteriaGroupDetailListAdd(Resultdata.Id, item);
                        // Only when Common.CheckDsIsNull returns true is the Result column read;
                        // otherwise that detail is treated as saved and the loop moves on.
                        if (Common.CheckDsIsNull(statusResponse))
                        {
                            // A negative Result stops the loop. A group created by this call is
                            // deleted again; an updated group and any earlier details stay saved, so
                            // the cache is cleared. A non-numeric Result throws in int.Parse.
                            if (int.Parse(statusResponse.Tables[0].Rows[0]["Result"].ToString()) < 0)
                            {
                                if (criteriaGroup.Id == 0)
                                {
                                    await _criteriaGroupDB.DeleteCriteriaGroup((int)Resultdata.Id, SecuritySession.UserProfile.OrgId);
                                }
                                Cache.Remove(SecuritySession.UserProfile.OrgId + "_CriteriaGroupDropDownNg");
                                return new CommonDataOut { StatusCode = 0, StatusMessage = "Error on saving!!!" };
                            }
                        }
                    }
                    // The cache is cleared only after every detail has been saved, so readers see
                    // the finished group on their next rebuild.
                    Cache.Remove(SecuritySession.UserProfile.OrgId + "_CriteriaGroupDropDownNg");
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Resultdata));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else if (Resultdata != null && Resultdata.Id == 0 && Resultdata.Code < 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Resultdata));
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "Error in Saving";
                }
                else
                {
                    // This branch covers a null result and a non-negative Code with Id 0, for
                    // example Id 0 and Code 0; no data is returned.
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on saving!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        // Sends the whole CriteriaGroupList from the body to the data layer in one call and leaves
        // the group cache untouched.
        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateCriteriaGroupSubArea()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            CriteriaGroup criteriaGroup = new CriteriaGroup();
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    criteriaGroup = JsonConvert.DeserializeObject<CriteriaGroup>(bodyStr);
                }
                int statusCode = 0;
                statusCode = await _criteriaGroupDB.CreateCriteriaGroupSubArea(criteriaGroup.CriteriaGroupList);

                // The number from the data layer decides success, and when it is positive that
                // same number, for example 3, is encrypted as Data.
                if (statusCode > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusCode));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "Error on saving!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        // Deletes the group named by IdHiddenField within the session user's organisation; parsing
        // IdHiddenField fails in the same ways as in GetAvailableCriteriaGroupArea.
        [HttpPost]
        public async Task<CommonDataOut> DeleteCriteriaGroup()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            var kvDict = new Dictionary<string, string>();
            try
            {
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var bodyStr = await sr.ReadToEndAsync();
                    kvDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(bodyStr);
                }
                int id = Convert.ToInt32(kvDict["IdHiddenField"]);
                int statusCode = 0;
                statusCode = await _criteriaGroupDB.DeleteCriteriaGroup(id, SecuritySession.UserProfile.OrgId);

                // The cache is cleared only when the delete returns a positive count, so a failed
                // delete keeps the cached group list.
                if (statusCode > 0)
                {
                    Cache.Remove(SecuritySession.UserProfile.OrgId + "_CriteriaGroupDropDownNg");
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusCode));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "Error on deletion!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

    }
}
