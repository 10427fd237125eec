/*
 * Exposes the employee detail dashboard as a set of bearer-authenticated POST actions, mostly
 * read-only lookups, that return data for one employee or examination: prescriptions, incidents,
 * vaccinations, fitness, OPD, habits, certificates, appointments and dashlets. Most actions follow
 * the same path: read the raw request body once, parse it with Newtonsoft.Json into a string
 * dictionary or a typed object, and take the organisation, user or store location from
 * SecuritySession.UserProfile. They then call a data-access object that is built fresh on each
 * property access, and serialize the result to JSON. That JSON is passed through
 * Common.EncryptAPIData_unicode and wrapped in a CommonDataOut. StatusCode 1 means success and 0
 * means no data or a failure; a few actions also use -1 or 3. Exceptions are logged with Serilog
 * and turned into a generic failure response rather than propagated.
 */
using Asp.Versioning;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Support.MyDashboardBE;
using LordeFen.Core.Business.Support.VaccinationBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route puts the controller name, without its Controller suffix, after the versioned api
    /// prefix, and the action method name last. Every request must carry a Bearer token, and the
    /// DecryptAPIRequest attribute with its arguments 2, 4 and 5 applies to every action in the
    /// class.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EmployeeDetailDashboardController : ControllerBase
    {
        #region Private Read-Only Fields

        /// <summary>
        /// These connection options are handed to each data-access object and service created by
        /// the properties below; the controller itself opens no connection.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public IHttpContextAccessor _context;
        /// <summary>
        /// These app settings are passed on only to ExaminationDB and AppointmentSchedulingService.
        /// </summary>
        public IOptions<AppSettings> appSetting;
        private readonly IConfiguration _Configuration;

        #endregion Private Read-Only Fields

        #region Public Static Properties

        /// <summary>
        /// StorageConnection is static, so all controller instances and concurrent requests share
        /// one value, which each construction overwrites from configuration.
        /// </summary>
        public static string StorageConnection
        {
            get;
            private set;
        }

        /// <summary>
        /// DocumentPath is static like StorageConnection, so every new controller instance rewrites
        /// it from configuration.
        /// </summary>
        public static string DocumentPath
        {
            get;
            private set;
        }

        #endregion Public Static Properties

        #region Public Constructors

        public EmployeeDetailDashboardController(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context, IConfiguration Configuration
            , IOptions<AppSettings> _appSetting)
        {
            _strConnectionString = strConnectionString;
            _context = context;
            appSetting = _appSetting;
            _Configuration = Configuration;
            // The IConfiguration indexer returns null for a missing key, so an absent
            // appSettings:StorageConnection or appSettings:DocumentPath leaves the property null
            // rather than failing construction.
            StorageConnection = _Configuration["appSettings:StorageConnection"];
            DocumentPath = _Configuration["appSettings:DocumentPath"];
        }

        private clConn clConnObj => new clConn(_strConnectionString);

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Expression-bodied, so every read of DBObject constructs a new EmployeeDetailsDB; nothing
        /// is cached between calls. The employeeDetailsDB property further down builds the same
        /// type in the same way.
        /// </summary>
        public EmployeeDetailsDB DBObject => new EmployeeDetailsDB(_strConnectionString);

        /// <summary>
        /// Like the other data-access properties, each access builds a new
        /// AppointmentSchedulingService from the connection options, configuration and app
        /// settings.
        /// </summary>
        public AppointmentSchedulingService appointmentSchedulingService
        {
            get
            {
                return new AppointmentSchedulingService(_strConnectionString, _Configuration, appSetting);
            }
        }

        /// <summary>
        /// ExaminationDB is the only data object that also receives the app settings; one request
        /// that reads this property twice gets two separate instances.
        /// </summary>
        public ExaminationDB ExamDBObject => new ExaminationDB(_strConnectionString, appSetting);

        public IncidentLogDB InitialDBObject => new IncidentLogDB(_strConnectionString);

        /// <summary>
        /// EmployeeDetailDB backs most dashboard queries below, and each reference creates a new
        /// EmployeeDetailDashboardDB.
        /// </summary>
        public EmployeeDetailDashboardDB EmployeeDetailDB => new EmployeeDetailDashboardDB(_strConnectionString);

        /// <summary>
        /// Used only by LoadRoundDropDownLists; a new CommonFunction is built on each access from
        /// the connection options and configuration.
        /// </summary>
        public CommonFunction _commonFunctionObj => new CommonFunction(_strConnectionString, _Configuration);

        public LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeDetailsDB employeeDetailsDB => new EmployeeDetailsDB(_strConnectionString);

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Searches employees by a free-text SearchString, scoped to the session's user and
        /// organisation. It returns the whole DataSet serialized when the lookup succeeds.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeCodeChanged()
        {
            try
            {
                string strRequestBody = string.Empty;

                // Disposing the StreamReader also closes Request.Body, so the body can be read
                // only once per request, here at the start.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                // The body must be a flat JSON object. A nested object or array value makes
                // deserialization throw, and the catch below turns that into the generic failure
                // response.
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                // A missing SearchString key throws KeyNotFoundException from the dictionary
                // indexer. That exception lands in the catch, so the caller gets "Please try
                // again" rather than "No record found".
                var strsearchString = objResult["SearchString"];
                // The user and organisation ids come from the server-side session, not the
                // request, and are passed to the search as strings.
                var UserId = Convert.ToString(SecuritySession.UserProfile.UserId);
                var strOrgId = Convert.ToString(SecuritySession.UserProfile.OrgId);

                // An empty or null search string skips the query entirely and reaches the final
                // fallback, so it yields "Please try again", not "No record found".
                if (!string.IsNullOrEmpty(strsearchString))
                {
                    DataSet dsinitial = await DBObject.EmployeeSearchDetailGet(strsearchString, UserId, strOrgId);
                    // The success branch is taken only when Common.CheckDsIsNull returns true. In
                    // that case the full DataSet, with all of its tables, is serialized.
                    if (Common.CheckDsIsNull(dsinitial))
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsinitial)),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                // Logging here ends the exception path, and control falls through to the same
                // fallback used for empty input.
                Log.Error(ex, ex.Message);
            }
            // This response carries no Data at all, unlike most other actions, which send an
            // encoded empty JSON string.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Returns the prescriptions for one examination. The examination is found indirectly
        /// through the SourceId sent by the client.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PrescriptionDetailGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                var lngsrcid = objResult["SourceId"];

                if (!string.IsNullOrEmpty(lngsrcid))
                {
                    List<Prescription> lstobjItem = new List<Prescription>();

                    // This is a two-step lookup: the string SourceId is first resolved to an
                    // examination id, and only that id is used to fetch prescriptions. Whatever
                    // ExaminationIdGet returns for an unknown source goes straight into the second
                    // call.
                    long lngExamId = await ExamDBObject.ExaminationIdGet(lngsrcid);

                    lstobjItem = await ExamDBObject.PrescriptionDetailGet(lngExamId);
                    // Both a null list and an empty list produce the "No record found" response.
                    if (lstobjItem != null && lstobjItem.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstobjItem)),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Lists incident log entries for one employee, limited to the session's store location and
        /// organisation.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> IncidentLogDetailGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                // Convert.ToInt64 returns 0 for a null value, so a null EmployeeId fails the
                // positive check and reaches the fallback. A non-numeric string throws
                // FormatException, and a missing key throws KeyNotFoundException; both are caught.
                var lngEmployeeId = Convert.ToInt64(objResult["EmployeeId"]);

                if (lngEmployeeId > 0)
                {
                    // The employee comes from the request, while the store location and
                    // organisation come from the session. They are passed in the order store
                    // location, then organisation.
                    var lstIncident = await InitialDBObject.IncidentDashboardLogGet(lngEmployeeId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId);

                    if (lstIncident != null && lstIncident.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstIncident)),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Returns an employee's vaccination log, limited to the session's organisation and store
        /// location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> VaccineLogDetailGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                var lngEmployeeId = Convert.ToInt64(objResult["EmployeeId"]);

                if (lngEmployeeId > 0)
                {
                    // This call takes the organisation before the store location, the reverse of
                    // the incident query above, so keep the argument order when changing either
                    // call.
                    DataSet ds = await EmployeeDetailDB.GetVaccinationLogDashboardData(lngEmployeeId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);
                    if (Common.CheckDsIsNull(ds))
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0])),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Unlike the dictionary-based actions, this action passes the whole body, deserialized as
        /// a VaccinationStatus, straight to the query. No session values are added and no field is
        /// checked first.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> VaccinePendingDetailGet()
        {
            CommonDataOut response;
            try
            {
                VaccinationStatus objstatus = null;
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strRequestBody = await sr.ReadToEndAsync();
                    // An empty body deserializes to null. That null objstatus is handed to
                    // GetVaccinePendingDetail unchanged.
                    objstatus = JsonConvert.DeserializeObject<VaccinationStatus>(strRequestBody);
                }

                List<VaccinationStatus> result = null;

                result = await EmployeeDetailDB.GetVaccinePendingDetail(objstatus);

                // A null result throws here, and the catch below turns that into the "Please try
                // again" response.
                if (result.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    // The empty-list case stores its reply in response and leaves through the
                    // single return at the end, whereas the success case returns directly.
                    response = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = "No record found"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                response = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return response;
        }

        /// <summary>
        /// Gets vaccination dose counts for one employee, filtered by the session organisation
        /// only; unlike the log query, it passes no store location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> VaccineDoseCountGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                var lngEmployeeId = Convert.ToInt64(objResult["EmployeeId"]);

                if (lngEmployeeId > 0)
                {
                    DataSet ds = await EmployeeDetailDB.GetVaccinationDoseCount(lngEmployeeId, SecuritySession.UserProfile.OrgId);
                    if (Common.CheckDsIsNull(ds))
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0])),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Despite its route name, this action returns the employee personal details list from
        /// EmployeeDetailsDB for the session organisation.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FirstAidGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                var lngEmployeeId = Convert.ToInt64(objResult["EmployeeId"]);

                if (lngEmployeeId > 0)
                {
                    var objList = await DBObject.GetEmployeePersonalDetails(SecuritySession.UserProfile.OrgId, lngEmployeeId);

                    // If the returned list were null, this Count access would throw, and the catch
                    // would answer with "Please try again".
                    if (objList.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objList)),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Builds an ExaminationFitnessHistory filter from the request's EmployeeCode and the
        /// session organisation, and returns the fitness log DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExaminationFitnessGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                var objFitness = new ExaminationFitnessHistory();
                // Calling ToString on a null EmployeeCode value throws NullReferenceException
                // before the emptiness check below. Only an empty string reaches that check and
                // skips the query.
                objFitness.EmployeeCode = objResult["EmployeeCode"].ToString();
                // The end of the range is the server's local current time, and no start date is
                // set here.
                objFitness.ToDate = DateTime.Now;
                // The session OrgId is converted to int; a value outside the int range throws
                // OverflowException, which is caught.
                objFitness.OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);

                if (!string.IsNullOrEmpty(objFitness.EmployeeCode))
                {
                    DataSet ds = await EmployeeDetailDB.GetFitnessLog(objFitness);
                    if (Common.CheckDsIsNull(ds))
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Fetches OPD and injury details for one employee code at a client-supplied store
        /// location. The tenant is fixed to the WorkCabin store location type.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OPDInjuryDetailGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                var strEmployeeCode = objResult["EmployeeCode"].ToString();
                var intOrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                // This id is derived from the session organisation and the WorkCabin enum value
                // through IdHelper, then passed to the query together with the raw tenant value.
                var intOrgLocationTenantId = IdHelper.GetIntIdForOrg(intOrgId, (int)StoreLocationEnum.WorkCabin);
                // StoreLocationId is parsed before the employee code is checked, so a missing or
                // non-numeric StoreLocationId fails with an exception even when EmployeeCode is
                // valid.
                var intStoreLocationId = Convert.ToInt32(objResult["StoreLocationId"].ToString());
                // The tenant id does not come from the request; it is always the integer value of
                // StoreLocationEnum.WorkCabin.
                var intTenantId = (int)StoreLocationEnum.WorkCabin;

                if (!string.IsNullOrEmpty(strEmployeeCode))
                {
                    DataSet ds = await EmployeeDetailDB.GetOPDInjuryDetail(strEmployeeCode, intOrgId, intStoreLocationId, intTenantId, intOrgLocationTenantId);
                    if (Common.CheckDsIsNull(ds))
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),

                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = 0,
                            StatusMessage = string.Format("No record found")
                        };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Assembles one EmployeeDetails object from four sequential queries and returns it
        /// serialized as a single payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeFullDetails()
        {
            CommonDataOut Response;
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var strResponse = await sr.ReadToEndAsync();
                    strRequestBody = strResponse;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                string EmployeeCode = objResult["EmployeeCode"].ToString();
                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                int LocationId = Convert.ToInt32(objResult["LocationId"].ToString());

                // The base record is looked up with the organisation, employee id, employee code
                // and location. The next three calls attach communication, personal and job
                // details to it, and each call uses a new EmployeeDetailsDB instance.
                EmployeeDetails EmployeeDataList = await employeeDetailsDB.GetEmployeeDetails(OrgId, EmployeeId, EmployeeCode, LocationId);


                EmployeeDataList.EmployeeCommunicaionDetails = await employeeDetailsDB.GetEmployeeCommunicationDetails(OrgId, EmployeeId);

                EmployeeDataList.EmployeePersonalDetailList = await employeeDetailsDB.GetEmployeePersonalDetails(OrgId, EmployeeId);

                EmployeeDataList.EmployeeJobDetailsData = await employeeDetailsDB.GetEmployeeJobDetailsData(OrgId, EmployeeId);


                // Data, StatusCode and StatusMessage are each chosen from the same null test. A
                // non-null object gives encoded JSON, 1 and "Success"; otherwise they are null, 0
                // and "No record found!!!".
                Response = new CommonDataOut()
                {
                    Data = EmployeeDataList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeDataList)) : null,
                    StatusCode = EmployeeDataList != null ? 1 : 0,
                    StatusMessage = EmployeeDataList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Response = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return Response;
        }

        /// <summary>
        /// Returns an employee's family members within the session organisation.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeFamilyDetails()
        {
            CommonDataOut Response;

            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var strResponse = await sr.ReadToEndAsync();
                    strRequestBody = strResponse;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);

                List<EmployeeFamilyDetails> EmployeeDataList = await employeeDetailsDB.GetEmployeeFamilyDetailsDataList(OrgId, EmployeeId);

                // Only a null list counts as "no record". An empty list is still serialized as []
                // and reported as Success.
                if (EmployeeDataList != null)
                {
                    Response = new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeDataList)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    Response = new CommonDataOut()
                    {
                        Data = null,
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Response = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return Response;
        }

        /// <summary>
        /// Returns examination-related dependent details for an employee at a client-supplied store
        /// location. There is no positive-id guard, so an EmployeeId of 0 is still queried.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDependentDetails()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                int StoreLocationId = Convert.ToInt32(objResult["StoreLocationId"].ToString());

                DataSet ds = await EmployeeDetailDB.GetExaminationDependentDetail(EmployeeId, OrgId, StoreLocationId);
                // On this path the method always returns from inside the try, so the fallback
                // after the catch is reached only through an exception.
                if (Common.CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {

                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };

                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Same request shape and response flow as GetExaminationDependentDetails, but it returns
        /// the employee's examination detail DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetails()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                int StoreLocationId = Convert.ToInt32(objResult["StoreLocationId"].ToString());

                DataSet ds = await EmployeeDetailDB.GetExaminationDetail(EmployeeId, OrgId, StoreLocationId);
                if (Common.CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {

                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };

                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        /// <summary>
        /// Looks up OPD details by examination id alone. No organisation or location from the
        /// session is applied to this query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeOPDDetail()
        {
            CommonDataOut result = new CommonDataOut();
            try
            {
                string strRequestBody = string.Empty; ;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var response = await reader.ReadToEndAsync();
                    strRequestBody = response;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                // ToString on a null ExaminationId value throws NullReferenceException, and a
                // missing key throws KeyNotFoundException; the catch turns either into "Please try
                // again".
                long ExaminationId = Convert.ToInt64(objResult["ExaminationId"].ToString());

                DataSet dsStatus = await EmployeeDetailDB.GetEmployeeOPDDetail(ExaminationId);
                if (Common.CheckDsIsNull(dsStatus))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsStatus)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Returns an employee's habit details within the session organisation, keyed by EmployeeId
        /// from the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeHabitetail()
        {
            CommonDataOut result = new CommonDataOut();
            try
            {
                string strRequestBody = string.Empty; ;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var response = await reader.ReadToEndAsync();
                    strRequestBody = response;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());

                DataSet dsStatus = await EmployeeDetailDB.GetEmployeeHabitDetail(OrgId, EmployeeId);
                if (Common.CheckDsIsNull(dsStatus))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsStatus)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Like EmployeeHabitetail, but the habit details are keyed by examination id instead of
        /// employee id, still within the session organisation.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExaminationWiseHabitDetail()
        {
            CommonDataOut result = new CommonDataOut();
            try
            {
                string strRequestBody = string.Empty; ;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var response = await reader.ReadToEndAsync();
                    strRequestBody = response;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                long ExaminationId = Convert.ToInt64(objResult["ExaminationId"].ToString());

                DataSet dsStatus = await EmployeeDetailDB.GetExaminationWiseHabitDetail(OrgId, ExaminationId);
                if (Common.CheckDsIsNull(dsStatus))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsStatus)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Returns every prescription recorded for the employee at the given store location, as a
        /// DataSet keyed by employee rather than by examination.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAllPrescriptionDetails()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                int StoreLocationId = Convert.ToInt32(objResult["StoreLocationId"].ToString());

                DataSet ds = await EmployeeDetailDB.GetPrescriptionDetailEmployeewise(EmployeeId, OrgId, StoreLocationId);
                if (Common.CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {

                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };

                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Returns appointment-related dependent details, using the same EmployeeId and
        /// StoreLocationId body and session organisation as the other DataSet lookups.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentDependentDetails()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                int StoreLocationId = Convert.ToInt32(objResult["StoreLocationId"].ToString());

                DataSet ds = await EmployeeDetailDB.GetAppointmentDependentDetail(EmployeeId, OrgId, StoreLocationId);
                if (Common.CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {

                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };

                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Returns the stored images for one employee.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeImageGet()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }

                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                var lngEmployeeId = Convert.ToInt64(objResult["EmployeeId"]);

                if (lngEmployeeId > 0)
                {
                    var objList = await DBObject.GetEmployeeImages(lngEmployeeId);


                    // Any positive EmployeeId gets StatusCode 1, even when GetEmployeeImages
                    // returns an empty list or null. "No record found" is used only when the id is
                    // zero or negative.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objList)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Fetches the appointment schedule through AppointmentSchedulingService and reorders it
        /// before returning it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentScheduleList()
        {
            var objShift = new AppointmentScheduleListIn();
            AppointmentScheduleListOut objQueryList = new AppointmentScheduleListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var response = await reader.ReadToEndAsync();
                    // The body is bound straight to AppointmentScheduleListIn, so its field names
                    // must match that type's properties.
                    objShift = JsonConvert.DeserializeObject<AppointmentScheduleListIn>(response);
                }

                objQueryList = await appointmentSchedulingService.GetAppointmentScheduleList(objShift);

                if (objQueryList != null && objQueryList.AppointmentScheduleList != null && objQueryList.AppointmentScheduleList.Count > 0)
                {

                    // Sorting is by date, then by the start time parsed from the text before the
                    // first "-" in TimeSlot. For example, "09:30-10:00" gives Substring(0, 5) =
                    // "09:30", which is 9h30m. A null or empty slot sorts as TimeSpan.Zero, first
                    // within its date. A slot without "-" makes IndexOf return -1 and Substring
                    // throw, which ends in the catch. OrderBy is stable, so tied entries keep the
                    // service's order.
                    objQueryList.AppointmentScheduleList = objQueryList.AppointmentScheduleList.OrderBy(appointdate => appointdate.AppointmentDate)
                        .ThenBy(timeslot =>
                        (timeslot.TimeSlot != null && timeslot.TimeSlot != "")
                        ? TimeSpan.Parse(timeslot.TimeSlot.Substring(0, timeslot.TimeSlot.IndexOf("-")))
                        : default(TimeSpan)).ToList();

                    // The status code and message are copied from the service result, not forced
                    // to 1, so a non-empty list can still carry whatever status the service set.
                    commonDataOutObj.StatusCode = objQueryList.StatusCode;
                    commonDataOutObj.StatusMessage = objQueryList.StatusMessage;
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objQueryList));
                }
                else
                {
                    // A null result, a null list and an empty list all yield -1. objQueryList is
                    // still serialized, so a null result is sent as the JSON text null.
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objQueryList));
                }
            }
            catch (Exception ex)
            {
                // The exception path sets -1 and a message but no Data, unlike the non-exception
                // failure above it.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";

                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Takes no request body and returns the dashlet list from EmployeeDetailDB. It uses 1 for
        /// data, 3 for an empty list and -1 for an exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DashletDataBind()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            List<MyDashboard.GetDashletlist> lstRes = new List<MyDashboard.GetDashletlist>();
            try
            {
                var result = await EmployeeDetailDB.DashletDataBind();

                lstRes = result;
                if (lstRes.Count > 0)
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstRes));
                }
                else
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    // Data here is a plain empty string that is not serialized or encoded, unlike
                    // the "No record found" replies of the detail actions.
                    CommonDataOutObj.Data = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Saves the role-to-dashlet assignment sent as the RoleDashletImportDetailXml text of a
        /// SaveDashletIn body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OnPostSaveDashlet()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SaveDashletIn objRoleDashletImportDetail = new SaveDashletIn();
            try
            {
                string bodyPostData;
                string strRoleID = string.Empty;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var response = await reader.ReadToEndAsync();
                    bodyPostData = response;
                    objRoleDashletImportDetail = JsonConvert.DeserializeObject<SaveDashletIn>(bodyPostData.ToString());
                }


                strRoleID = string.Empty;
                // ToString on a null RoleDashletImportDetailXml throws, as does a null
                // objRoleDashletImportDetail from an empty body; the catch answers both with -1.
                strRoleID = objRoleDashletImportDetail.RoleDashletImportDetailXml.ToString();


                var strResponse = await EmployeeDetailDB.OnPostSaveDashlet(strRoleID);

                // The save counts as successful only when the returned value equals "1". Any other
                // value, including null, gives status 3 and "Error in Saving Data".
                if (strResponse == "1")
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strResponse));
                }
                else
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "Error in Saving Data";
                    CommonDataOutObj.Data = string.Empty;
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;

            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Lists issued certificates; the whole body is bound to a LetterIssue and used as the
        /// filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CertificateAllListGet()
        {
            CommonDataOut Response;
            LetterIssue objResult = new LetterIssue();
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var strResponse = await sr.ReadToEndAsync();
                    strRequestBody = strResponse;
                    // An empty body deserializes to null, and that null filter is passed on
                    // unchanged.
                    objResult = JsonConvert.DeserializeObject<LetterIssue>(strRequestBody);
                }

                List<LetterIssue> CertificatesList = await EmployeeDetailDB.CertificateAllListGet(objResult);

                // Count is read three times on the same list. A null list throws on the first read
                // and ends in the catch with "Please try again".
                Response = new CommonDataOut()
                {
                    Data = CertificatesList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CertificatesList)) : null,
                    StatusCode = CertificatesList.Count > 0 ? 1 : 0,
                    StatusMessage = CertificatesList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Response = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return Response;
        }

        /// <summary>
        /// Takes no request body and returns the report drop-down entries, with the same success
        /// and "No record found!!!" rule as CertificateAllListGet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadReportDropDown()
        {
            CommonDataOut Response;

            try
            {
                var CertificatesList = await EmployeeDetailDB.LoadReportDropDown();

                Response = new CommonDataOut()
                {
                    Data = CertificatesList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CertificatesList)) : null,
                    StatusCode = CertificatesList.Count > 0 ? 1 : 0,
                    StatusMessage = CertificatesList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Response = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return Response;
        }

        /// <summary>
        /// Loads round drop-down entries for one main type and sub-location, read from a typed
        /// RequestBody.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundDropDownLists()
        {
            try
            {
                string strRequestBody = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                    var objResult = JsonConvert.DeserializeObject<RequestBody>(strRequestBody);
                    // A body of null or an empty body gives a null objResult. The using block then
                    // ends without a return, and the method falls through to "Please try again".
                    if (objResult != null)
                    {
                        // Only the first MainTypeId is used, and an empty list gives 0. A null
                        // list makes FirstOrDefault throw ArgumentNullException, which is caught.
                        int MainTypeId = objResult.MainTypeId.FirstOrDefault();
                        int SubLocation = objResult.SubLocation;

                        var locationList = await _commonFunctionObj.LoadRoundDropDownLists(MainTypeId, SubLocation);
                        // Data is encoded even when the list is empty, in which case the status is
                        // 0. Returning inside the using still disposes the reader.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(locationList)),
                            StatusCode = locationList.Count > 0 ? 1 : 0,
                            StatusMessage = locationList.Count > 0 ? "Success" : "No record found!!!"
                        };
                    }
                }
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
        /// The request shape for LoadRoundDropDownLists: MainTypeId arrives as a JSON array,
        /// although only its first element is used.
        /// </summary>
        public class RequestBody
        {
            public List<int> MainTypeId { get; set; }
            public int SubLocation { get; set; }
        }

        /// <summary>
        /// Same flow as GetAllPrescriptionDetails but reads the archived prescriptions for the
        /// employee and store location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAllPrescriptionArchiveDetails()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);

                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                int StoreLocationId = Convert.ToInt32(objResult["StoreLocationId"].ToString());

                DataSet ds = await EmployeeDetailDB.GetPrescriptionDetailArchiveEmployeewise(EmployeeId, OrgId, StoreLocationId);
                if (Common.CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {

                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };

                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Same flow as GetExaminationDetails but reads the archived examination details for the
        /// employee and store location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetailsforArchive()
        {
            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var response = await sr.ReadToEndAsync();
                    strRequestBody = response;
                }
                var objResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRequestBody);
                long EmployeeId = Convert.ToInt64(objResult["EmployeeId"].ToString());
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                int StoreLocationId = Convert.ToInt32(objResult["StoreLocationId"].ToString());

                DataSet ds = await EmployeeDetailDB.GetExaminationDetailforArchive(EmployeeId, OrgId, StoreLocationId);
                if (Common.CheckDsIsNull(ds))
                {
                    return new CommonDataOut
                    {

                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };

                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                        StatusCode = 0,
                        StatusMessage = string.Format("No record found")
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Uses the same LetterIssue body and response rules as CertificateAllListGet, but loads
        /// the alert tab list from AlertTabAllListGetDetails.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AlertTabAllListGet()
        {
            CommonDataOut Response;
            LetterIssue objResult = new LetterIssue();

            try
            {
                string strRequestBody = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var strResponse = await sr.ReadToEndAsync();
                    strRequestBody = strResponse;
                    objResult = JsonConvert.DeserializeObject<LetterIssue>(strRequestBody);
                }

                List<LetterIssue> CertificatesList = await EmployeeDetailDB.AlertTabAllListGetDetails(objResult);

                // As in CertificateAllListGet, a null list throws on the first Count read, and the
                // catch returns "Please try again".
                Response = new CommonDataOut()
                {
                    Data = CertificatesList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CertificatesList)) : null,
                    StatusCode = CertificatesList.Count > 0 ? 1 : 0,
                    StatusMessage = CertificatesList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Response = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return Response;
        }
        #endregion Public Methods
    }
}
