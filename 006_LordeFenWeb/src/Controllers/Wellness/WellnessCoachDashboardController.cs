/*
 * Serves POST endpoints for a wellness coach dashboard. Each action reads its filters from the raw
 * JSON body where it has any, and joins id lists into comma-separated strings. It then calls a
 * data-access object for a row list or a DataSet and returns the result serialized with Newtonsoft
 * and encrypted by Common.EncryptAPIData_unicode inside a CommonDataOut. Errors are logged with
 * Serilog and become StatusCode 0 with a retry message. Because an empty list also gives
 * StatusCode 0, only StatusMessage tells an empty result from a failure.
 */
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using System.IO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Web.Pages.Pages.Common;
using Asp.Versioning;
using Newtonsoft.Json;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// Every action needs a Bearer token and is routed by its method name, for example
    /// api/v1.0/WellnessCoachDashboard/LoadCoachDashboardDataList.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessCoachDashboardController : ControllerBase
    {
        /// <summary>
        /// Injected connection-string options, handed unchanged to every data-access object this
        /// controller builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public WellnessCoachDashboardController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            this._strConnectionString = strConnectionString;
            this._Configuration = configuration;
        }

        /// <summary>
        /// Each read of this property constructs a new data-access object, and each action reads it
        /// once, so no instance is shared across requests.
        /// </summary>
        private WellnessCoachDashboardDA WellnessCoachDashboardDA => new WellnessCoachDashboardDA(this._strConnectionString);

        /// <summary>
        /// Like the data-access property, this builds a new CommonFunction on every access from the
        /// injected options and configuration.
        /// </summary>
        public CommonFunction CommonFunction => new CommonFunction(this._strConnectionString, this._Configuration);

        /// <summary>
        /// Filters use the RequestParam type nested in WellnessAdminDashboardController, so this
        /// dashboard and the admin dashboard share one request shape.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCoachDashboardDataList()
        {
            

            try
            {
                List<WellnessCoachDashboard> d;

                
                WellnessAdminDashboardController.RequestParam Obj;
                // Disposing the reader also disposes Request.Body, so the body can be read only
                // once per request.
                using (StreamReader reader1 = new StreamReader(this.Request.Body))
                {
                    string val = await reader1.ReadToEndAsync();
                    string str = val;
                    // An empty body or the literal null yields a null Obj, and the next line then
                    // throws into the catch, which answers "Please try again".
                    Obj = Newtonsoft.Json.JsonConvert.DeserializeObject<WellnessAdminDashboardController.RequestParam>(str.ToString());
                }

                // DoctorIds [3, 7, 12] becomes "3,7,12"; a missing list becomes an empty string
                // rather than null.
                string doctorIds = string.Join(",", Obj.DoctorIds ?? new List<long>());
                List<WellnessCoachDashboard> data1 = await WellnessCoachDashboardDA.GetCoachDashboardDataList(doctorIds, Obj.FromDate, Obj.ToDate);
                d = data1;

                // A null list from the data layer would throw on Count here and be caught, so only
                // a real list reaches the status check.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)d)),
                    StatusCode = (int)d.Count > 0 ? 1 : 0,
                    StatusMessage = (int)d.Count > 0 ? "Success" : "No record found!!!"
                };
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            
            // Reached only after an exception has been logged; successful paths return inside the
            // try.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Same body parsing and status rules as LoadCoachDashboardDataList, but it asks the data
        /// layer for call-request rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCallRequestDataList()
        {


            try
            {
                List<WellnessCoachDashboard> d;


                WellnessAdminDashboardController.RequestParam Obj;
                using (StreamReader reader1 = new StreamReader(this.Request.Body))
                {
                    string val = await reader1.ReadToEndAsync();
                    string str = val;
                    Obj = Newtonsoft.Json.JsonConvert.DeserializeObject<WellnessAdminDashboardController.RequestParam>(str.ToString());
                }

                string doctorIds = string.Join(",", Obj.DoctorIds ?? new List<long>());
                List<WellnessCoachDashboard> data1 = await WellnessCoachDashboardDA.GetCallRequestDataList(doctorIds, Obj.FromDate, Obj.ToDate);
                d = data1;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)d)),
                    StatusCode = (int)d.Count > 0 ? 1 : 0,
                    StatusMessage = (int)d.Count > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Reads no request body, so the result does not depend on the caller's filters.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadNonAdherenceDataList()
        {
            

            try
            {
                List<NonAdherenceData> d;

                List<NonAdherenceData> data1 = await WellnessCoachDashboardDA.GetNonAdherenceDataList();
                d = data1;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)d)),
                    StatusCode = (int)d.Count > 0 ? 1 : 0,
                    StatusMessage = (int)d.Count > 0 ? "Success" : "No record found!!!"
                };
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Same shape as LoadNonAdherenceDataList: there are no inputs, the count decides the
        /// status, and errors are logged and mapped to 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadNonAdherenceTaskList()
        {

            try
            {
                List<NonAdherenceTask> d;

                List<NonAdherenceTask> data1 = await WellnessCoachDashboardDA.GetNonAdherenceTaskDataList();
                d = data1;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)d)),
                    StatusCode = (int)d.Count > 0 ? 1 : 0,
                    StatusMessage = (int)d.Count > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Unlike the other actions, the body is model-bound through FromBody and the result is
        /// returned unencrypted as a JsonResult with a single Data property and no status fields.
        /// There is no try/catch here, so exceptions go to the ASP.NET Core pipeline instead of
        /// becoming a CommonDataOut.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadConsultationFullViewDetails([FromBody] ConsultationRequest request)
        {
            
            FullViewData result = await WellnessCoachDashboardDA.GetConsultationFullViewData(request.ConsultationId);
            

            return new JsonResult(new { Data = result});
        }

        /// <summary>
        /// Returns a whole DataSet, and StatusCode is 1 whenever the call completes, even if every
        /// table is empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessCoachDashboardSearchList()
        {
            

            try
            {
                WellnessAdminDashboardController.RequestParam Obj;
                using (StreamReader reader1 = new StreamReader(this.Request.Body))
                {
                    string val = await reader1.ReadToEndAsync();
                    string str = val;
                    Obj = Newtonsoft.Json.JsonConvert.DeserializeObject<WellnessAdminDashboardController.RequestParam>(str.ToString());
                }

                string doctorIds = string.Join(",", Obj.DoctorIds ?? new List<long>());
                string locationIds = string.Join(",", Obj.LocationIds ?? new List<int>());
                // Newtonsoft writes a DataSet as an object keyed by table name, each holding an
                // array of row objects, so the client reads the tables by name.
                DataSet result = await WellnessCoachDashboardDA.GetWellnessCoachDashboardSearchList(doctorIds, Obj.FromDate, Obj.ToDate, Obj.RoundGroupId, locationIds, Obj.UserId);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                // ForContext attaches the action name as a Method_Name property, and false logs it
                // as a plain value without destructuring.
                Log.ForContext("Method_Name", (object)"GetWellnessCoachDashboardSearchList", false).Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Parses a WellnessAdminDashboardCommonSearch and fills its CSV properties in place before
        /// the whole object is passed to the data layer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationListBasedOnVisitPurposeDetails()
        {
            try
            {
                string str;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string val = await reader.ReadToEndAsync();
                    str = val;
                }

                var input = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(str);

                // The CSV fields are written back onto the input, so the data layer reads
                // LocationIds [1, 4] as "1,4", and an absent list as "".
                input.LocationIdCSV = string.Join(",", input.LocationIds ?? new List<int>());
                input.CoachIdCSV = string.Join(",", input.CoachIds ?? new List<long>());

                DataSet result = await WellnessCoachDashboardDA.GetConsultationListBasedOnVisitPurposeDetails(input);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Log.ForContext("Method_Name", (object)"GetConsultationListBasedOnVisitPurposeDetails", false).Error(ex, ex.Message);
            }

            // The fallback message ends with a period, unlike the coach list actions, so clients
            // that compare the text must allow for both forms.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again."
            };
        }

        /// <summary>
        /// Same flow as the visit-purpose query, but it calls the employee-type breakdown on the
        /// data layer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationListBasedOnEmployeeTypeDetails()
        {
            

            try
            {
                string str;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string val = await reader.ReadToEndAsync();
                    str = val;
                }

                var input = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(str);

                input.LocationIdCSV = string.Join(",", input.LocationIds ?? new List<int>());
                input.CoachIdCSV = string.Join(",", input.CoachIds ?? new List<long>());

                DataSet result = await WellnessCoachDashboardDA.GetConsultationListBasedOnEmployeeTypeDetails(input);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Log.ForContext("Method_Name", (object)"GetConsultationListBasedOnEmployeeTypeDetails", false).Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again."
            };
        }

        /// <summary>
        /// Export variant of the search list, taking the same filter set but producing a DataSet
        /// intended for export.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessCoachDashboardConsultationDataForExport()
        {
           

            try
            {
                WellnessAdminDashboardController.RequestParam Obj;
                using (StreamReader reader1 = new StreamReader(this.Request.Body))
                {
                    string val = await reader1.ReadToEndAsync();
                    string str = val;
                    Obj = Newtonsoft.Json.JsonConvert.DeserializeObject<WellnessAdminDashboardController.RequestParam>(str.ToString());
                }

                string locationIds = string.Join(",", Obj.LocationIds ?? new List<int>());
                string doctorIds = string.Join(",", Obj.DoctorIds ?? new List<long>());
                
                // The argument order here is locationIds then doctorIds, the reverse of
                // GetWellnessCoachDashboardSearchList, so check each signature when editing either
                // call.
                DataSet result = await WellnessCoachDashboardDA.GetWellnessCoachDashboardConsultationDataForExport(locationIds, doctorIds, Obj.FromDate, Obj.ToDate, Obj.RoundGroupId, Obj.UserId);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Log.ForContext("Method_Name", (object)"GetWellnessCoachDashboardConsultationDataForExport", false).Error(ex, ex.Message);
            }
            
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

    }
}
