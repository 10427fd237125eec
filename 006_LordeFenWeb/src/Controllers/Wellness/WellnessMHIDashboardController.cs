/*
 * Serves POST endpoints for an employee MHI dashboard: each action parses a JSON body, calls
 * WellnessMHIDashboardDA and returns the outcome serialized and encrypted in a CommonDataOut. The
 * constructor chooses the connection string for each request from the OrgId header, so each
 * controller instance works against that organisation's connection. Single-object actions copy
 * StatusCode and StatusMessage from the data-layer result, and list actions derive them from the
 * row count. On failure the actions log the error and return 0, -1 or whatever status the response
 * object held at the time, depending on the action.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.ClinicalInformationBE;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Core.Business.WellnessBE.MHIBE;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using StoreLocationListIn = LordeFen.Core.Business.WellnessBE.MHIBE.StoreLocationListIn;
using EmployeeDashboardDetailsOut = LordeFen.Core.Business.WellnessBE.MHIBE.EmployeeDashboardDetailsOut;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessMHIDashboardController : ControllerBase
    {
        /// <summary>
        /// Set per request from the OrgId header in the constructor, not taken straight from
        /// injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;

        public WellnessMHIDashboardController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // This runs during construction, outside every action's try/catch: a missing OrgId
            // header makes int.Parse throw on null, and a non-numeric one throws a
            // FormatException, so neither case yields a CommonDataOut.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// A new data-access object is built on each access from the per-organisation connection
        /// string, the configuration and the app settings.
        /// </summary>
        public WellnessMHIDashboardDA WellnessMHIDashboardDA => new WellnessMHIDashboardDA(strConnectionString, _Configuration, appSettingsProperties);

        /// <summary>
        /// The pre-created input and output objects are replaced by the deserialized body and the
        /// data-layer result; they only keep the variables non-null before the try.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getEmployeeMHIDashboard()
        {
            StoreLocationListIn Obj = new StoreLocationListIn();
            EmployeeDashboardDetailsOut EmployeeDashboardDetailsOut = new EmployeeDashboardDetailsOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    Obj = JsonConvert.DeserializeObject<StoreLocationListIn>(body);
                }

                EmployeeDashboardDetailsOut = await WellnessMHIDashboardDA.getEmployeeMHIDashboard(Obj);
                // Status fields are copied from the data-layer result, and that same result, with
                // its own status fields included, is then encrypted into Data.
                commonDataOutObj.StatusCode = EmployeeDashboardDetailsOut.StatusCode;
                commonDataOutObj.StatusMessage = EmployeeDashboardDetailsOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeDashboardDetailsOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures in this action return -1, which clients can tell apart from the 0 that
                // some data-layer results may carry.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Same pattern as getEmployeeMHIDashboard, but it fetches health-parameter details; a
        /// failure likewise gives -1 with the administrator message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeHealthDataList()
        {
            StoreLocationListIn Obj = new StoreLocationListIn();
            EmployeeHealthParameterDetailsOut EmployeeHealthParameterDetailsOut = new EmployeeHealthParameterDetailsOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    Obj = JsonConvert.DeserializeObject<StoreLocationListIn>(body);
                }

                EmployeeHealthParameterDetailsOut = await WellnessMHIDashboardDA.getEmployeeHealthDataList(Obj);

                commonDataOutObj.StatusCode = EmployeeHealthParameterDetailsOut.StatusCode;
                commonDataOutObj.StatusMessage = EmployeeHealthParameterDetailsOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeHealthParameterDetailsOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// List action: the row count sets the status, so two rows give 1 with "Success" and zero
        /// rows give 0 with "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDailyTaskDetailList()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                StoreLocationListIn Obj = null;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    var val = await reader.ReadToEndAsync();
                    var str = val;
                    Obj = JsonConvert.DeserializeObject<StoreLocationListIn>(str.ToString());
                }



                List<EmployeeDailyTaskDetail> data1 = await WellnessMHIDashboardDA.GetEmployeeDailyTaskDetailList(Obj);

                List<EmployeeDailyTaskDetail> data = data1;
                // If the data layer returns null, Count throws and the catch falls through to
                // StatusCode 0 "Please try again".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)data)),
                    StatusCode = data.Count > 0 ? 1 : 0,
                    StatusMessage = data.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            CommonDataOutObj = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }

        /// <summary>
        /// Saves one task-tracking entry; only a result equal to true counts as saved, and Data
        /// carries the encrypted JSON of that result, such as true.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveEmployeeTaskTrack()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                SaveEmployeeTaskTrackRequest com = null;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    var val = await reader.ReadToEndAsync();
                    var param = val;
                    com = JsonConvert.DeserializeObject<SaveEmployeeTaskTrackRequest>(param);
                }

                var result = await WellnessMHIDashboardDA.SaveEmployeeTaskTrack(com);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)result)),
                    StatusCode = (result == true ? 1 : 0),
                    StatusMessage = (result == true ? "Saved successfully" : "Failed to save data")
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            CommonDataOutObj = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }
        
        /// <summary>
        /// The catch only logs, so a failure returns CommonDataOutObj in whatever state it reached.
        /// If the data call threw, the object is untouched; if encryption threw, the status is
        /// copied but Data is missing.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeConsultationDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeConsultationDetailIn Obj = new EmployeeConsultationDetailIn();
            EmployeeConsultationDetail EmployeeConsultationDetailOut = new EmployeeConsultationDetail();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    Obj = JsonConvert.DeserializeObject<EmployeeConsultationDetailIn>(body);
                }
                // A null body deserializes to a null Obj, so reading ConsultationId throws into
                // the catch.
                EmployeeConsultationDetailOut = await WellnessMHIDashboardDA.GetEmployeeConsultationDetail(Obj.ConsultationId);
                CommonDataOutObj.StatusCode = EmployeeConsultationDetailOut.StatusCode;
                CommonDataOutObj.StatusMessage = EmployeeConsultationDetailOut.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeConsultationDetailOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Same shape as EmployeeConsultationDetail, keyed by EmployeeId, with the same log-only
        /// catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeConsultationList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeConsultationListIn Obj = new EmployeeConsultationListIn();
            ConsultationList EmployeeConsultationListOut = new ConsultationList();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    Obj = JsonConvert.DeserializeObject<EmployeeConsultationListIn>(body);
                }
                EmployeeConsultationListOut = await WellnessMHIDashboardDA.GetEmployeeConsultationList(Obj.EmployeeId);
                CommonDataOutObj.StatusCode = EmployeeConsultationListOut.StatusCode;
                CommonDataOutObj.StatusMessage = EmployeeConsultationListOut.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeConsultationListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Uses a third status scheme: 1 for documents found, 3 for a null or empty list, and -1
        /// after a logged exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationDocuments()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                EmployeeConsultationDetailIn Obj;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    var val = await reader.ReadToEndAsync();
                    var param = val;
                    Obj = JsonConvert.DeserializeObject<EmployeeConsultationDetailIn>(param.ToString());
                }
                List<LordeFen.Core.Business.ClinicalInformationBE.WellnessConsultationDocuments> data1 = await WellnessMHIDashboardDA.GetConsultationDocuments(Obj);

                List<LordeFen.Core.Business.ClinicalInformationBE.WellnessConsultationDocuments> data2 = data1;
                // The null check lets a null list from the data layer map to 3 instead of throwing
                // on Count.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)data2)),
                    StatusCode = data2 != null && data2.Count > 0 ? 1 : 3,
                    StatusMessage = data2 != null && data2.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            CommonDataOutObj = new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return CommonDataOutObj;
        }
    }
}
