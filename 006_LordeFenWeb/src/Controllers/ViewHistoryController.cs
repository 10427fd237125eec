/*
 * Serves the dropdown lists and vital history data behind a history view. Results go back as
 * encrypted JSON inside the ClinicalInformationBE CommonDataOut that the using alias selects. The
 * constructor picks the connection string from the OrgId request header, and ViewHistoryDB and
 * ExaminationDB are both created anew from it on each property read. The dropdown actions delegate
 * to ViewHistoryDB, while the two history actions parse loosely typed dictionaries from the body
 * and call ExaminationDB.GetHistory. Every action logs any exception and answers with StatusCode 0
 * and Please try again.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    #region ApiCalls
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5,4)]
    public class ViewHistoryController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;
        public ViewHistoryController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // A missing or non-numeric OrgId header makes int.Parse throw during construction,
            // before any action's catch can turn the error into a CommonDataOut.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }

        public ViewHistoryDB viewHistoryService
        {
            get
            {
                return new ViewHistoryDB(strConnectionString, appSettingsProperties);
            }
        }

        /// <summary>
        /// Creates a new ExaminationDB on every access, using the same per-organisation connection
        /// string as viewHistoryService.
        /// </summary>
        private ExaminationDB ExaminationDbClient
        {
            get
            {
                return new ExaminationDB(strConnectionString, appSettingsProperties);
            }
        }
        #region Action Methods

        /// <summary>
        /// Takes no request body. StatusCode is 1 when the service returns any items and 0 for an
        /// empty list.
        /// </summary>
        [HttpPost]
        public CommonDataOut LoadTypeDropDown()
        {
            try
            {
                
                
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> result = viewHistoryService.LoadTypeDropDown();
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count>0 ? 1:0,
                    StatusMessage = result.Count > 0 ?"Success":"No record found!!!"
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
        /// <summary>
        /// Takes a posted viewhistory object and returns the dependent dropdown items. An empty
        /// result gives StatusCode 0 with No record found!!!.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TypeDropDownListChanges()
        {
            try
            {
                string strObject = "";
                viewhistory viewHistorynob;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                    viewHistorynob = JsonConvert.DeserializeObject<viewhistory>(strObject.ToString());
                }
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> result =await viewHistoryService.TypeDropDownListChanges(viewHistorynob);
        
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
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
        public async Task<CommonDataOut> FillChartTypeDropdownList()
        {
            try
            {
                string strObject = "";
                viewhistory viewHistorynob;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                    viewHistorynob = JsonConvert.DeserializeObject<viewhistory>(strObject.ToString());
                }
                // This service call is synchronous, so reading the body is the only awaited step
                // in this action.
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> result = viewHistoryService.FillChartTypeDropdownList(viewHistorynob);
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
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

        /// <summary>
        /// Accepts a JSON array of string dictionaries, one per parameter to chart. It returns one
        /// VitalData per entry in the same order, each pairing that entry's ParameterName with its
        /// history.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ChartTypeDropDownList_SelectedIndexChange()
        {
            try
            {
                List<Vital> ListObject = new List<Vital>();

                List<Dictionary<string, string>> dct;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strObject = await sr.ReadToEndAsync();
                    dct = JsonConvert.DeserializeObject <List<Dictionary<string, string>>> (strObject);
                }

                List<LordeFen.Core.Business.ClinicalInformationBE.VitalData> lstVitalData = new List<VitalData>();

                foreach (var item in dct)
                {
                    // Each value is converted from a string. A missing key throws
                    // KeyNotFoundException and a non-numeric value throws FormatException, and
                    // both end in Please try again. The history calls run one after another, each
                    // awaited before the next starts.
                    ListObject = await ExaminationDbClient.GetHistory(Convert.ToInt32(item["OrgId"]), Convert.ToInt64(item["ParticipantSourceTypeId"]), Convert.ToInt64(item["ParticipantSourceId"]), Convert.ToInt32(item["TypeId"]), Convert.ToInt32(item["ParameterTypeId"]), Convert.ToInt32(item["GenderId"]));

                    VitalData vitalData= new VitalData();
                    vitalData.ParameterName =item["ParameterName"];
                    vitalData.VitalList = ListObject;
                    lstVitalData.Add(vitalData);
                }

                // StatusCode is always 1 here, and ListObject holds only the last entry's history,
                // so the message depends on that entry alone. For example, two entries returning 3
                // and 0 vitals give No record found!!! while Data still carries the 3 vitals. An
                // empty array keeps the initial empty list and gives the same message.
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstVitalData)),
                    StatusCode = 1,
                    StatusMessage = ListObject.Count > 0 ? "Success" : "No record found!!!"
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
        /// <summary>
        /// Single-parameter form: the body is one flat JSON object whose values must all
        /// deserialize as long.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ParameterDropDownList_SelectedIndexChange()
        {
            try
            {
                string strObject = "";
             
                Dictionary<string, long> dict;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, long>>(strObject);
                }

                // Values narrowed with Convert.ToInt32 throw OverflowException when they fall
                // outside the int range, for example an OrgId of 3000000000, and the catch then
                // returns Please try again. The two participant source values are passed on as
                // long without conversion.
                List<Vital> ListObject = await ExaminationDbClient.GetHistory(Convert.ToInt32(dict["OrgId"]), dict["ParticipantSourceTypeId"], dict["ParticipantSourceId"], Convert.ToInt32(dict["TypeId"]), Convert.ToInt32(dict["ParameterTypeId"]), Convert.ToInt32(dict["GenderId"]));
                // StatusCode is 1 even when no vitals come back; only the message marks the empty
                // case.
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ListObject)),
                    StatusCode = 1,
                    StatusMessage = ListObject.Count > 0 ? "Success" : "No record found!!!"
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
        #endregion
    }
    #endregion
}
