/*
 * Answers OPD dashboard queries: sub-location and department lists, a search data set and an
 * export data set, each through a versioned POST action under bearer authentication and request
 * decryption. The organisation's connection strings come from the OrgId request header alone. Each
 * action creates a new OPDDashboardDB through the property, deserializes the JSON body into the
 * criteria type its data call expects, and returns the Newtonsoft-serialized, encrypted result in
 * a CommonDataOut. The actions judge success differently: the list actions test the count, search
 * reports success for any returned set, and export checks only the first table. Exceptions are
 * logged with Serilog and become StatusCode 0 with "Please try again".
 */
using System.Data;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The method name forms the last URL segment, so the search action is reached at
    /// api/v1/OPDDashBoard/GetSearchLists.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class OPDDashBoardController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read only for LongCommandTimeOut, which the search query receives.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;
        /// <summary>
        /// Each read builds a new data-layer object over the organisation's connection strings, so
        /// no state carries over between calls.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OPDDashboardDB oPDDashBoardService
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OPDDashboardDB(strConnectionString);
            }
        }
        public OPDDashBoardController(IOptions<ConnectionStrings> _strConnectionString
                                            , IWebHostEnvironment webHostEnvironment
                                            , IHttpContextAccessor context
                                            , IConfiguration configuration
                                            , IOptions<AppSettings> _appSettingsProperties
                                            , ICache cache)
        {
            _Configuration = configuration;
            // Only the OrgId header is consulted, with no fallback to the session profile. A
            // missing or non-numeric header makes Int32.Parse throw while the controller is being
            // constructed.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);           
            appSettingsProperties = _appSettingsProperties;  
            Cache = cache;
        }
            

        [HttpPost]
        public async Task<CommonDataOut> GetSubLocationList()
        {
            try
            {

                // This empty instance is replaced by whatever the body deserializes to, null
                // included.
                OPDDashboard tOPDDashboard = new OPDDashboard();
                List<DDlRoundDropDownList> dDlRoundDropDownList;

                using (StreamReader? sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    string reqeustJJSONString = requestBody;
                    tOPDDashboard = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.OPDDashboard>(reqeustJJSONString.ToString());
                }

                // An empty result is still serialized and encrypted, and goes out with StatusCode
                // 0.
                List<DDlRoundDropDownList> result = await oPDDashBoardService.SubLocationList(tOPDDashboard);
                dDlRoundDropDownList = result;
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dDlRoundDropDownList)),
                    StatusCode = dDlRoundDropDownList.Count > 0 ? 1 : 0,
                    StatusMessage = dDlRoundDropDownList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]
        public async Task<CommonDataOut> GetDepartmentList()
        {
            try
            {
                CriteriaGroup tCriteriaGroup;
                List<DDlRoundDropDownList> dDlRoundDropDownList;

                using (StreamReader? sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    string reqeustJJSONString = requestBody;
                    // This body is read as a CriteriaGroup rather than an OPDDashboard, so this
                    // action takes a different JSON shape from the other three.
                    tCriteriaGroup = JsonConvert.DeserializeObject<CriteriaGroup>(reqeustJJSONString.ToString());
                }
                List<DDlRoundDropDownList> result = await oPDDashBoardService.LoadDepartment(tCriteriaGroup);
                dDlRoundDropDownList = result;
                return new CommonDataOut
                {
                    Data = dDlRoundDropDownList.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dDlRoundDropDownList)) : null,
                    StatusCode = dDlRoundDropDownList.Count > 0 ? 1 : 0,
                    StatusMessage = dDlRoundDropDownList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]
        public async Task<CommonDataOut> GetSearchLists()
        {
            try
            {
                OPDDashboard tOPDDashboard;
                DataSet results;
                using (StreamReader? sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    string reqeustJJSONString = requestBody;
                    tOPDDashboard = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.OPDDashboard>(reqeustJJSONString.ToString());
                }

                // This is the only action that passes a command timeout, taken from
                // AppSettings.LongCommandTimeOut.
                DataSet result = await oPDDashBoardService.GetSearchList(tOPDDashboard, appSettingsProperties.Value.LongCommandTimeOut);
                results = result;
                // StatusCode is 1 for any returned set, even one whose tables have no rows; only
                // an exception yields 0.
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(results)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]
        public async Task<CommonDataOut> GetExportToExcelRecord()
        {
            try
            {
                OPDDashboard tOPDDashboard;
                DataSet results;
                using (StreamReader? sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    string reqeustJJSONString = requestBody;
                    tOPDDashboard = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.OPDDashboard>(reqeustJJSONString);
                }


                // No timeout is passed here, unlike the search call.
                DataSet result = await oPDDashBoardService.ExportButton(tOPDDashboard);

                results = result;
                // Only the first table is tested. A null set or an empty first table falls through
                // to the final return, so the client sees "Please try again" rather than "No
                // record found!!!". A set with no tables throws at Tables[0] and ends the same
                // way.
                if (results != null && results.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(results)),
                        StatusCode = results.Tables[0].Rows.Count > 0 ? 1 : 0,
                        StatusMessage = results.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            // Shared by the exception path and the empty-export path.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
