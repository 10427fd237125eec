/*
 * Serves the wellness admin dashboard's data over POST endpoints. Each action reads the raw JSON
 * request body into a search object and asks a WellnessAdminDashboardDA for rows. That DA is built
 * on the organisation's connection string. The rows go back as JSON passed through
 * Common.EncryptAPIData_unicode inside a CommonDataOut. The connection string is picked in the
 * constructor from the OrgId header, so every data call in a request goes to that organisation's
 * database. List filters arrive as JSON arrays and are flattened to comma-separated strings before
 * the data layer sees them. Failures inside an action body are logged with Serilog and turned into
 * a reply with StatusCode 0 and no Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// Routes take the form api/v{version}/WellnessAdminDashboard/{action}, so each public action
    /// is its own POST endpoint, e.g. api/v1.0/WellnessAdminDashboard/GetLocationList. Only callers
    /// authenticated with the Bearer scheme reach them. No action declares parameters, so nothing
    /// is model-bound and each action reads Request.Body itself.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 5, 4 })]
    public class WellnessAdminDashboardController : ControllerBase
    {
        // Per-organisation connection settings chosen in the constructor. The data-access objects
        // are built from this, not from the IOptions<ConnectionStrings> argument the constructor
        // receives.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;
        // A new data-access object is built on every read of this property. Each action reads it
        // once, so nothing is shared between calls through it.
        public WellnessAdminDashboardDA _wellnessAdminDashboardDA
        {
            get
            {
                return new WellnessAdminDashboardDA(this.strConnectionString);
            }
        }
        private readonly ICache Cache;
        // A controller is created per request, so the organisation lookup below runs for every
        // call. The OrgId header must hold a plain integer. If it is absent, int.Parse receives
        // null and throws; a non-numeric value throws FormatException. Either way the controller
        // is never built, and no action's catch block applies.
        public WellnessAdminDashboardController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment,
             IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties, ICache cache)
        {
            _Configuration = configuration;
            // For example, header OrgId: 12 parses to 12, and Common.GetConnectionStringByOrgId
            // turns that and the configuration into the options every DA instance uses for this
            // request.
            this.strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            this.appSettingsProperties = _appSettingsProperties;

            Cache = cache;
        }

        // Deserializes the body as OPDDashboard and returns the location dropdown rows. Unlike
        // most actions here, the status reflects the row count. An empty list yields StatusCode 0
        // with "No record found!!!", while Data still carries the serialized empty list.
        [HttpPost]
        public async Task<CommonDataOut> GetLocationList()
        {
            CommonDataOut Event;
            try
            {
                // This first instance is replaced by the deserialized body. An empty body makes
                // DeserializeObject return null, and that null is what reaches LocationList.
                OPDDashboard objSearch = new OPDDashboard();
                List<DDlRoundDropDownList> editVM;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    objSearch = JsonConvert.DeserializeObject<OPDDashboard>(body.ToString());
                }
                // If LocationList returns null, the Count checks below throw, and the caller gets
                // the generic error reply instead of "No record found!!!".
                var result = await _wellnessAdminDashboardDA.LocationList(objSearch);
                editVM = result;
                // Data holds the JSON list passed through Common.EncryptAPIData_unicode, while
                // StatusCode and StatusMessage are set as separate fields beside it.
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = editVM.Count > 0 ? 1 : 0,
                    StatusMessage = editVM.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Logged without the Method_Name property the other actions attach, so log queries
                // on that property will not find failures from this action.
                Serilog.Log.Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return Event;
        }

        // Main dashboard search. The location, date range, round group and user filters from
        // RequestParam go to the data layer as separate arguments. StatusCode is 1 whenever the
        // call returns, even if the result is empty.
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAdminDashboardSearchList()
        {
            CommonDataOut Event;
            try
            {
                RequestParam request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    // An empty body leaves request null, so the next line throws
                    // NullReferenceException and the catch replies with StatusCode 0.
                    request = JsonConvert.DeserializeObject<RequestParam>(body.ToString());
                }

                // LocationIds [3, 7] becomes "3,7". A missing or null array becomes "", so the
                // data layer receives an empty string rather than null.
                string locationIds = string.Join(",", request.LocationIds ?? new List<int>());
                var result = await _wellnessAdminDashboardDA.GetWellnessAdminDashboardSearchList(locationIds, request.FromDate, request.ToDate, request.RoundGroupId, request.UserId);
                var editVM = result;
                // Any successful return reports StatusCode 1 and "Success". Callers must inspect
                // the decoded Data to tell an empty result apart.
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                // Method_Name is attached as a scalar property (destructuring off), so failures
                // can be filtered by action in the logs.
                Serilog.Log.ForContext("Method_Name", "GetWellnessAdminDashboardSearchList", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return Event;
        }

        // Coach-level variant of the search. It filters by locations, doctor ids and the date
        // range. RoundGroupId and UserId in the body are not passed on.
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAdminDashboardSearchListCoach()
        {
            CommonDataOut Event;
            try
            {
                RequestParam request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<RequestParam>(body.ToString());
                }

                string locationIds = string.Join(",", request.LocationIds ?? new List<int>());
                // DoctorIds are longs and join the same way: [101, 205] gives "101,205", and null
                // gives "".
                string doctorIds = string.Join(",", request.DoctorIds ?? new List<long>());
                var result = await _wellnessAdminDashboardDA.GetWellnessAdminDashboardSearchListCoach(locationIds, doctorIds, request.FromDate, request.ToDate);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetWellnessAdminDashboardSearchListCoach", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return Event;
        }

        // Loads the coach dropdown for the given locations. The body is read as a flat JSON object
        // of string values, so LocationIds must already be a comma-separated string such as
        // {"LocationIds":"3,7"}. A JSON array in that member cannot be read as a string, so
        // deserialization throws and the request lands in the catch.
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessCoachListByLocation()
        {
            CommonDataOut Event;
            List<LordeFen.Core.Business.WellnessBE.ProgramBE.AssignTaskCoach.WellnessCoachList> editVM = null;
            try
            {
                string locationIds = "";
                using (var reader = new StreamReader(Request.Body))
                {
                    var bodyText = await reader.ReadToEndAsync();
                    var jsonObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(bodyText);

                    // A body without a LocationIds key throws KeyNotFoundException here and ends
                    // in the generic error reply. A null or empty body makes jsonObj null, which
                    // throws on this line as well.
                    locationIds = jsonObj["LocationIds"];
                }

                var result = await _wellnessAdminDashboardDA.GetCoachDropdownListByLocation(locationIds);
                editVM = result;
                // Here the status tracks null rather than count. An empty list still reports
                // StatusCode 1 and "Success". Only a null result gives StatusCode 0, with Data
                // built from the serialized text null.
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = editVM != null ? 1 : 0,
                    StatusMessage = editVM != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetWellnessCoachListByLocation", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return Event;
        }

        // Passes the deserialized ConsultationPopupRequest straight to the data layer with no
        // flattening, so its fields must already be in the form the data layer expects. The error
        // text here ends with a period, unlike the search, coach-list, location and export
        // actions, so clients should not match on the exact message.
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationPopupDetails()
        {
            CommonDataOut Event;
            try
            {
                ConsultationPopupRequest request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<ConsultationPopupRequest>(body);
                }

                var result = await _wellnessAdminDashboardDA.GetConsultationPopupDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetConsultationPopupDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // MHI category totals for the chosen locations. Only LocationIdCSV is derived, so
        // CoachIdCSV stays as deserialized from the body.
        [HttpPost]
        public async Task<CommonDataOut> GetTotalMHICategoryCountDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                // The CSV is written back onto the request object itself, so the data layer reads
                // the flattened ids from the same object it receives. Any client-sent
                // LocationIdCSV is overwritten, e.g. LocationIds [4] sets it to "4". An empty body
                // leaves request null and throws here.
                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                var result = await _wellnessAdminDashboardDA.GetTotalMHICategoryCountDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetTotalMHICategoryCountDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // Location-wise consultation totals. No CSV fields are derived here, so LocationIdCSV and
        // CoachIdCSV hold only what the client sent, and the request reaches the data layer
        // exactly as deserialized.
        [HttpPost]
        public async Task<CommonDataOut> GetTotalConsultationListLocationwiseDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                var result = await _wellnessAdminDashboardDA.GetTotalConsultationListLocationwiseDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetTotalConsultationListLocationwiseDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // Program-wise completed consultations, filtered by both locations and coaches, so both
        // CSV fields are filled before the call.
        [HttpPost]
        public async Task<CommonDataOut> GetBasedonProgramConsultationDoneDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                // CoachIds [11, 12] becomes CoachIdCSV "11,12", and an absent list gives "". Both
                // assignments must precede the data call, which reads the CSV fields from the
                // request.
                request.CoachIdCSV = string.Join(",", request.CoachIds ?? new List<long>());
                var result = await _wellnessAdminDashboardDA.GetBasedonProgramConsultationDoneDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetBasedonProgramConsultationDoneDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // Session sub-type counts, with the same location and coach flattening as the program-wise
        // action above.
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessSessionSubTypeWiseCountDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                request.CoachIdCSV = string.Join(",", request.CoachIds ?? new List<long>());
                var result = await _wellnessAdminDashboardDA.GetWellnessSessionSubTypeWiseCountDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetWellnessSessionSubTypeWiseCountDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }


        // Program transitions. Only locations are flattened here, so CoachIdCSV stays as the
        // client sent it.
        [HttpPost]
        public async Task<CommonDataOut> GetTransitionOfProgramsBasedOnConsultationDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                
                var result = await _wellnessAdminDashboardDA.GetTransitionOfProgramsBasedOnConsultationDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetTransitionOfProgramsBasedOnConsultationDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // Consultation transitions by parameter, with both the location and coach filters
        // flattened onto the request before the call.
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationTransitionBasedOnParameterDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                request.CoachIdCSV = string.Join(",", request.CoachIds ?? new List<long>());

                var result = await _wellnessAdminDashboardDA.GetConsultationTransitionBasedOnParameterDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetConsultationTransitionBasedOnParameterDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }


        // Priority-wise counts. Both the location and coach filters are flattened, matching the
        // program-wise and sub-type actions.
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessPriorityWiseCountDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                request.CoachIdCSV = string.Join(",", request.CoachIds ?? new List<long>());
                var result = await _wellnessAdminDashboardDA.GetWellnessPriorityWiseCountDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetWellnessPriorityWiseCountDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // Employee feedback per coach. Only the location filter is flattened, and CoachIdCSV is
        // left as deserialized.
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeFeedbackByCoachDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                var result = await _wellnessAdminDashboardDA.GetEmployeeFeedbackByCoachDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetEmployeeFeedbackByCoachDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // Priority transitions, with both filters flattened onto the request before the data call.
        [HttpPost]
        public async Task<CommonDataOut> GetTransitionOfPriorityBasedOnConsultationDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                request.CoachIdCSV = string.Join(",", request.CoachIds ?? new List<long>());
                var result = await _wellnessAdminDashboardDA.GetTransitionOfPriorityBasedOnConsultationDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetTransitionOfPriorityBasedOnConsultationDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }

        // Export counterpart of the main search. It takes the same RequestParam fields in the same
        // order, passes them to a separate data-layer method, and returns the whole result in one
        // Data payload with StatusCode 1.
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAdminDashboardConsultationDataForExport()
        {
            CommonDataOut Event;
            try
            {
                RequestParam request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<RequestParam>(body.ToString());
                }

                // Same flattening as the main search: [3, 7] gives "3,7", and null gives "".
                string locationIds = string.Join(",", request.LocationIds ?? new List<int>());
                var result = await _wellnessAdminDashboardDA.GetWellnessAdminDashboardConsultationDataForExport(locationIds, request.FromDate, request.ToDate, request.RoundGroupId, request.UserId);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetWellnessAdminDashboardConsultationDataForExport", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return Event;
        }



        // Month-wise consultation counts. Only the location filter is flattened, so CoachIdCSV
        // stays as the client sent it.
        [HttpPost]
        public async Task<CommonDataOut> GetMonthWiseConsultationCountDetails()
        {
            CommonDataOut Event;
            try
            {
                WellnessAdminDashboardCommonSearch request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<WellnessAdminDashboardCommonSearch>(body);
                }

                request.LocationIdCSV = string.Join(",", request.LocationIds ?? new List<int>());
                var result = await _wellnessAdminDashboardDA.GetMonthWiseConsultationCountDetails(request);
                var editVM = result;
                Event = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(editVM)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.ForContext("Method_Name", "GetMonthWiseConsultationCountDetails", false).Error(ex, ex.Message);
                Event = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again."
                };
            }
            return Event;
        }


        // Body shape for the main search, coach search and export actions. Missing JSON members
        // keep their defaults: null lists, which the actions join to "", and 0 for RoundGroupId
        // and UserId.
        public class RequestParam
        {
            public List<int> LocationIds { get; set; }
            public List<long> DoctorIds { get; set; }
            /// <summary>
            /// Non-nullable, so a date left out of the body is passed on as DateTime.MinValue
            /// rather than rejected.
            /// </summary>
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public int RoundGroupId { get; set; }
            public string LocationId { get; set; }
            public long UserId { get; set; }
        }
    }
}
