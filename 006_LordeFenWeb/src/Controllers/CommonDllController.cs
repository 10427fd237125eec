/*
 * Serves versioned, JWT-authorized POST endpoints (routed as api/v{version}/CommonDll/{action})
 * that return lookup lists such as designations, grades, rounds, departments, companies and
 * locations for dropdowns. The constructor picks an organisation-specific connection string from
 * request headers or the session profile and stores it. Every lookup helper is built fresh from
 * that string on each property access. Each action reads an optional JSON body and calls
 * CommonFunction. It serializes the result with Newtonsoft, passes the JSON through
 * Common.EncryptAPIData_unicode and wraps it in CommonDataOut. Any exception is logged and turned
 * into StatusCode 0 with "Please try again".
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Infrastructure.Application;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;

using LordeFen.Portal.Portal.Service;
using LordeFen.Infrastructure.Business;
using Quartz.Impl;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Asp.Versioning;
using Newtonsoft.Json;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]

    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public partial class CommonDllController : ControllerBase
    {
        /// <summary>
        /// Filled from configuration in the constructor; no action here reads it.
        /// </summary>
        public string DocumentPath { get; set; }
        /// <summary>
        /// Static with a private setter, so every new controller instance overwrites the one value
        /// shared by all instances with the configured storage connection.
        /// </summary>
        public static string StorageConnection { get; private set; }
        /// <summary>
        /// Only MobLoadAllLocationDropDownLists sets cOrgId and cUserId, from token claims;
        /// cIsMobile is set in the constructor and stays false when the IsMobile header is absent.
        /// </summary>
        public int cOrgId;
        public int cLocationId;
        public int cStoreLocationId;
        public long cUserId;
        public bool cIsMobile;
        

        /// <summary>
        /// Per-organisation connection settings chosen once in the constructor; every helper
        /// property below is built from this value.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IConfiguration configuration;
        readonly IHttpContextAccessor context;
        readonly IOptions<AppSettings> appSettings;
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Runs once per request, because ASP.NET Core creates a controller instance for each
        /// request; the org-specific connection is fixed before any action runs.
        /// </summary>
        public CommonDllController(IWebHostEnvironment Environment, IConfiguration configuration, IHttpContextAccessor _context, IOptions<AppSettings> _appSettings)
        {
            // The OrgId header is used only when there is no session profile; when a profile
            // exists its OrgId wins even if the header is present.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header; this happens in the constructor,
                // outside any action's try/catch.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]!), configuration);

            }
            else
            {
                // Reached when the header is empty or a profile exists, and dereferences
                // SecuritySession.UserProfile to get the organisation.
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, configuration);
            }
            this.Environment = Environment;
            this.configuration = configuration;
            this.context = _context;
            this.appSettings = _appSettings;
            // Both settings are read with the null-forgiving operator, so a missing key leaves
            // null here without an error at this point.
            DocumentPath = configuration["appSettings:DocumentPath"]!;
            StorageConnection = configuration["appSettings:StorageConnection"]!;
            // Checking for a non-empty header first leaves cIsMobile at its default false unless
            // the client sends IsMobile.
            if (_context.HttpContext.Request.Headers["IsMobile"].ToString() != "")
            {
                cIsMobile = Common.ConvertToBool(_context.HttpContext.Request.Headers["IsMobile"].ToString());
            }
        }
        /// <summary>
        /// Returns a new clConn on every read, so two reads give two separate objects over the same
        /// connection settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region Common Function
        /// <summary>
        /// Each access creates a new CommonFunction, so no state is shared between calls; every
        /// action below reaches the data layer through this property.
        /// </summary>
        public Pages.Pages.Common.CommonFunction _commonFunctionObj
        {
            get
            {
                return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Builds a separate CommonController instance with this request's connection, accessor,
        /// configuration and environment on each access.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, context, configuration, Environment);
            }
        }

        /// <summary>
        /// Fresh EmployeeSearchDB per access, bound to the same org connection.
        /// </summary>
        public EmployeeSearchDB EmployeeSearchServiceObject
        {
            get
            {
                return new LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB(strConnectionString);
            }
        }

        #endregion
        /// <summary>
        /// Same constructor arguments as _generalExaminationUpdateDB; the two properties differ
        /// only in name and visibility.
        /// </summary>
        private CommonDocumentUploadController _commonDocumentUpload
        {
            get
            {
                return new CommonDocumentUploadController(Environment, strConnectionString, context, configuration);
            }
        }
        #region Object
        /// <summary>
        /// Expression-bodied, so a new service is constructed each time the property is evaluated.
        /// </summary>
        private CommonDllService _commonDllService => new CommonDllService(strConnectionString, context, configuration, appSettings);

        public SecurityCommonFunctionsDB SecurityObject => new SecurityCommonFunctionsDB(strConnectionString, context);
        private Helper helperObj => new Helper(strConnectionString);
        /// <summary>
        /// Public property building a CommonDocumentUploadController, identical in construction to
        /// the private _commonDocumentUpload.
        /// </summary>
        public CommonDocumentUploadController _generalExaminationUpdateDB
        {
            get
            {
                return new CommonDocumentUploadController(Environment, strConnectionString, context, configuration);
            }
        }
        /// <summary>
        /// Creates a new AHCCounsellingDB per access using the connection, configuration and app
        /// settings.
        /// </summary>
        private AHCCounsellingDB aHCCounselling
        {
            get
            {
                return new AHCCounsellingDB(strConnectionString, configuration, appSettings);
            }

        }
        #endregion

       
        /// <summary>
        /// Expects the body to be a bare JSON integer, e.g. 7, which becomes the type id passed to
        /// LoadOthertypeDropDownList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadOthertypeDropDownList()
        {
            try
            {
                int tid = 0;
                // Disposing the reader also disposes Request.Body; the body is read only once
                // here, so this does not affect the response.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strJson = await sr.ReadToEndAsync();
                    // A body that is not a JSON integer (for example an object) throws here and
                    // ends in the generic failure response.
                    tid = JsonConvert.DeserializeObject<int>(strJson.ToString());
                }
                
            List<CommonIDTitle<int, string>> commonIDTitle = await _commonFunctionObj.LoadOthertypeDropDownList(tid);
                // Always reports StatusCode 1 on success, even when the list is empty (Data then
                // carries the encrypted text of "[]").
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(commonIDTitle)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Converts SelectListItem entries into Id/Title pairs so the client gets a plain JSON
        /// shape instead of MVC select items.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDesignationList()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                List<SelectListItem> characterList = await _commonFunctionObj.LoadDropDownsEmployeeDesignationMaster();
                // Maps Value to Id and Text to Title in source order; other SelectListItem fields
                // such as Selected are dropped.
                foreach (var item in characterList)
                {
                    CommonIDTitle<string, string> commonIDTitle = new CommonIDTitle<string, string>();
                    commonIDTitle.Id = item.Value;
                    commonIDTitle.Title = item.Text;
                    List.Add(commonIDTitle);
                }
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Same conversion pattern as GetEmployeeDesignationList, applied to the employee-type
        /// master list; takes no body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsEmployeeTypeMaster()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                List<SelectListItem> characterList = await _commonFunctionObj.LoadDropDownsEmployeeTypeMaster();
                foreach (var item in characterList)
                {
                    CommonIDTitle<string, string> commonIDTitle = new CommonIDTitle<string, string>();
                    commonIDTitle.Id = item.Value;
                    commonIDTitle.Title = item.Text;
                    List.Add(commonIDTitle);
                }
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Grade master list, converted from SelectListItem to Id/Title pairs; StatusCode is 1
        /// whenever no exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsGradeMaster()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                List<SelectListItem> characterList = await _commonFunctionObj.LoadDropDownsGradeMaster();
                foreach (var item in characterList)
                {
                    CommonIDTitle<string, string> commonIDTitle = new CommonIDTitle<string, string>();
                    commonIDTitle.Id = item.Value;
                    commonIDTitle.Title = item.Text;
                    List.Add(commonIDTitle);
                }
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Takes no body; unlike most actions here, an empty result sets Data to null rather than
        /// an encrypted empty array.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RoundDropDownList()
        {
            try
            {
                List<CommonIDTitle<int, string>> List = await _commonFunctionObj.RoundDropDownList();
                // The count is checked three times: e.g. 3 rounds gives encrypted Data, StatusCode
                // 1, "Success"; 0 rounds gives null Data, StatusCode 0, "No record found!!!".
                return new CommonDataOut { Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null, StatusCode = List.Count > 0 ? 1 : 0, StatusMessage = List.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Body is a bare JSON integer used as the store location id, e.g. 12.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundDropDownLists()
        {
            try
            {
                int StoreLocationId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strJson = await sr.ReadToEndAsync();
                    StoreLocationId = JsonConvert.DeserializeObject<int>(strJson.ToString());
                }
                // The round group filter is fixed at 0 here; LoadRoundDropDownListsBySetupGroupId
                // is the variant that takes it from the body.
                int roundGroupForSearch = 0;
                List<CommonIDTitle<int, string>> List = await _commonFunctionObj.LoadRoundDropDownLists(StoreLocationId, roundGroupForSearch);
                // Data is always encrypted, so an empty list still sends the encrypted text of
                // "[]" together with StatusCode 0.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = List.Count > 0 ? 1 : 0, StatusMessage = List.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Body is a JSON object; its "MainTypeId" value is passed as the first argument under the
        /// local name StoreLocationId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSetupGroupDropDownLists()
        {
            try
            {
                Dictionary<string, object> data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strJson = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, object>>(strJson);
                }
                // Newtonsoft gives integer JSON values as long and quoted ones as string, and
                // Convert.ToInt32 accepts both, so {"MainTypeId": 5} and {"MainTypeId": "5"} both
                // give 5; a missing key throws KeyNotFoundException and ends in the failure
                // response.
                int StoreLocationId = Convert.ToInt32(data["MainTypeId"]);
                int roundGroupForSearch = 0;
                DataSet List = await _commonFunctionObj.LoadSetupGroupDropDownLists(StoreLocationId, roundGroupForSearch);
                // Serializes the whole DataSet, and success is judged by table count, not row
                // count, so a DataSet with one empty table still reports "Success".
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = List.Tables.Count > 0 ? 1 : 0, StatusMessage = List.Tables.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Body must contain both "StoreLocationId" and "roundGroupForSearch", e.g.
        /// {"StoreLocationId": 3, "roundGroupForSearch": 2}; either key missing throws and yields
        /// the generic failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundDropDownListsBySetupGroupId()
        {
            try
            {
                Dictionary<string, object> data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strJson = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, object>>(strJson.ToString());
                }
                int StoreLocationId = Convert.ToInt32(data["StoreLocationId"]);
                int roundGroupForSearch = Convert.ToInt32(data["roundGroupForSearch"]);
                List<CommonIDTitle<int, string>> List = await _commonFunctionObj.LoadRoundDropDownListsBySetupGroupId(StoreLocationId, roundGroupForSearch);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = List.Count > 0 ? 1 : 0, StatusMessage = List.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Takes no body; StatusCode follows the list count while Data is encrypted even when the
        /// list is empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDepartmentDropDownLists()
        {
            try
            {
                List<CommonIDTitle<int, string>> List = await _commonFunctionObj.LoadDepartmentMasterDropDown();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = List.Count > 0 ? 1 : 0, StatusMessage = List.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Company master list, converted from SelectListItem like the employee lookups, but here
        /// an empty result sets StatusCode 0 and "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCompanyDropDownLists()
        {
            try
            {
                List<CommonIDTitle<string, string>> CompanyList = new List<CommonIDTitle<string, string>>();
                List<SelectListItem> characterList = await _commonFunctionObj.LoadDropDownsEmployeeCompanyMaster();
                foreach (var item in characterList)
                {
                    CommonIDTitle<string, string> commonIDTitle = new CommonIDTitle<string, string>();
                    commonIDTitle.Id = item.Value;
                    commonIDTitle.Title = item.Text;
                    CompanyList.Add(commonIDTitle);
                }
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CompanyList)), StatusCode = CompanyList.Count > 0 ? 1 : 0, StatusMessage = CompanyList.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The list is declared before the try, yet the catch path does not return it; a failure
        /// still returns no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDepartmentGroupLists()
        {
            List<CommonIDTitle<int, string>> List = new List<CommonIDTitle<int, string>>();
            try
            {
                List = await _commonFunctionObj.LoadDepartmentGroupLists();
                // StatusCode 1 whenever the call returns, regardless of how many groups came back.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns CommonIDTitleN items rather than CommonIDTitle, which is why the list type
        /// differs from its neighbours.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDepartmentByDepartmentGroup()
        {
            List<CommonIDTitleN<int, string>> List = new List<CommonIDTitleN<int, string>>();
            try
            {
                Dictionary<string, int> data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strJson = await sr.ReadToEndAsync();
                    // Deserializing into Dictionary<string, int> makes every property in the body
                    // convert to int; one value that cannot, such as "abc", fails the whole
                    // request.
                    data = JsonConvert.DeserializeObject<Dictionary<string, int>>(strJson.ToString());
                }
                // Only "DepartmentGroupId" is read, e.g. {"DepartmentGroupId": 4}; extra keys are
                // accepted but ignored, a missing one throws KeyNotFoundException.
                List = await _commonFunctionObj.LoadDepartmentByDepartmentGroup(data["DepartmentGroupId"]);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Body is an object whose "LocationCSV" string is passed unchanged, e.g. {"LocationCSV":
        /// "1,4,7"}; the controller does not split or validate it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDepartmentDropDownByLocationsList()
        {
            try
            {
                Dictionary<string, string> LocationCSV;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strJson = await sr.ReadToEndAsync();
                    LocationCSV = JsonConvert.DeserializeObject<Dictionary<string, string>>(strJson.ToString());
                }
                // Status is based on the returned count, so locations that match no departments
                // produce StatusCode 0.
                List<CommonIDTitle<int, string>> List = await _commonFunctionObj.LoadDepartmentDropDownByLocationsList(LocationCSV["LocationCSV"]);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = List.Count > 0 ? 1 : 0, StatusMessage = List.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }




        /// <summary>
        /// Takes no body and uses only the org connection chosen in the constructor; success always
        /// reports StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadLocationDropDownLists()
        {
            List<CommonIDTitle<int, string>> List = new List<CommonIDTitle<int, string>>();
            try
            {
                List = await _commonFunctionObj.LoadLocationDropDownLists();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same shape as LoadLocationDropDownLists but calls LoadAllLocationDropDownLists.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllLocationDropDownLists()
        {
            List<CommonIDTitle<int, string>> List = new List<CommonIDTitle<int, string>>();
            try
            {
                List = await _commonFunctionObj.LoadAllLocationDropDownLists();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Filters locations by the caller's identity from the JWT claims rather than from the
        /// request body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobLoadAllLocationDropDownLists()
        {
            List<CommonIDTitle<int, string>> List = new List<CommonIDTitle<int, string>>();
            try
            {
                // FindFirst returns null for a missing claim, ?.Value then gives null, and
                // Convert.ToInt32/ToInt64 of a null string give 0, so absent claims pass 0 instead
                // of throwing; the values are written into the instance fields.
                cOrgId = Convert.ToInt32(context.HttpContext.User.FindFirst("OrgId")?.Value);
                cUserId = Convert.ToInt64(context.HttpContext.User.FindFirst("UserId")?.Value);
                List = await _commonFunctionObj.LoadMobAllLocationDropDownLists(cUserId, cOrgId);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Despite its name, calls LoadLocationMaster; takes no body and reports StatusCode 1 on
        /// any non-throwing result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllLocationLists()
        {
            List<CommonIDTitle<int, string>> List = new List<CommonIDTitle<int, string>>();
            try
            {
                List = await _commonFunctionObj.LoadLocationMaster();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


    }
}
