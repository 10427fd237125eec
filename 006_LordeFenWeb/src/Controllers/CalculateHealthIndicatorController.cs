/*
 * Serves POST endpoints for health-indicator work: round and setup-group lookups, the
 * health-indicator calculation, and assigning an appointment to a doctor. GetRoundList takes its
 * filters from the session user profile, and every other action reads its parameters from the raw
 * JSON request body. Each action passes those parameters to a data-access object built fresh from
 * the organisation's connection string. It wraps the outcome in a CommonDataOut whose Data is JSON
 * encrypted by Common.EncryptAPIData_unicode. The connection string is chosen once per controller
 * instance in the constructor, and any exception is logged and answered with status 0 and "Please
 * try again" instead of being rethrown.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Portal.Portal.Entity;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.IO;
using LordeFen.SessionHelper;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a Bearer token and is routed by controller and action name under the
    /// versioned api/v{version} prefix, so the action name in the URL selects the method.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class CalculateHealthIndicatorController : ControllerBase
    {
        #region Infrastructure Objects

        /// <summary>
        /// Tenant connection settings resolved once in the constructor and handed to every
        /// data-access and alert object this controller creates, so all actions of one request use
        /// the same organisation's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Kept so it can be passed on to CommonExaminationValidation, which receives it together
        /// with the rule engine provider.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        private readonly IRuleEngineProvider _ruleEngineProvider;
        #endregion


        #region Constructor
        public CalculateHealthIndicatorController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IConfiguration configuration,
            IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IRuleEngineProvider ruleEngineProvider)
        {
            _Configuration = configuration;
            // The session user's OrgId is preferred, and the OrgId header is parsed only when
            // there is no user profile; the chosen id then selects the organisation's connection
            // string from configuration.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]),_Configuration);
            appSettingsProperties = _appSettingsProperties;
            _context = context;
            _ruleEngineProvider = ruleEngineProvider;
        }

        /// <summary>
        /// Each read constructs a new ExaminationDB bound to the resolved connection string, so
        /// nothing is cached or shared between calls.
        /// </summary>
        public ExaminationDB examinationDB
        {
            get
            {
                ExaminationDB _examinationDB = new ExaminationDB(strConnectionString, appSettingsProperties);
                return _examinationDB;
            }
        }


        /// <summary>
        /// Like examinationDB, this returns a new instance on every read and also passes
        /// configuration through.
        /// </summary>
        public CalculateHealthIndicatorDB calculateHealthIndicatorDB
        {
            get
            {
                CalculateHealthIndicatorDB _calculateHealthIndicatorDB = new(strConnectionString, appSettingsProperties, _Configuration);
                return _calculateHealthIndicatorDB;
            }
        }

        /// <summary>
        /// Built per use with the HTTP context accessor and rule engine provider, which only this
        /// object receives.
        /// </summary>
        private CommonExaminationValidation commonObjExam
        {
            get
            {
                CommonExaminationValidation _commonObjExam = new(strConnectionString, appSettingsProperties, _Configuration, _context, _ruleEngineProvider);
                return _commonObjExam;
            }
        }
        #endregion

        #region GetRoundList
        /// <summary>
        /// Loads the round dropdown data for the session user's organisation and store location; a
        /// session profile must be present, since its fields are read directly.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetRoundList()
        {
            try
            {
                DataSet ds = await examinationDB.FillDropDownList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);
                // Only the first table decides the outcome: when it has rows, the whole DataSet is
                // serialised and encrypted; otherwise Data is null with status 0 and the no-record
                // message.
                return new CommonDataOut()
                {
                    Data = ds.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? (int)LordeFen.Web.Controllers.StatusCode.SUCCESS : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? Constants.Message_Ses_Success : Constants.Message_NO_RECORD_FOUND,
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw, because every normal path returns inside it.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetOnChangeBindRoundData
        /// <summary>
        /// Expects a JSON object with RoundId, SubTypeId, SetupGroupId and EmployeeStoreLocationId;
        /// a missing key or a non-numeric value throws and ends in the generic retry reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOnChangeBindRoundData()
        {

            Dictionary<string, string> keyValuePairs = new();
            try
            {
                string _requestBody;
                // The request stream is read to the end and disposed with the reader, so the body
                // can be consumed only once per request.
                using (StreamReader sr = new StreamReader(Request.Body))
                    keyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(_requestBody = await sr.ReadToEndAsync());
                int roundId = Convert.ToInt32(keyValuePairs["RoundId"]);
                int subTypeId = Convert.ToInt32(keyValuePairs["SubTypeId"]);
                int setupGroupId = Convert.ToInt32(keyValuePairs["SetupGroupId"]);
                int employeeStoreLocationId = Convert.ToInt32(keyValuePairs["EmployeeStoreLocationId"]);
                // The arguments follow the data layer's order, not the key order: round, employee
                // store location, setup group, then subtype.
                DataSet ds = await examinationDB.BindAnalytics(roundId, employeeStoreLocationId, setupGroupId, subTypeId);
                return new CommonDataOut()
                {
                    Data = ds.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? (int)LordeFen.Web.Controllers.StatusCode.SUCCESS : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? Constants.Message_Ses_Success : Constants.Message_NO_RECORD_FOUND,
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

        #endregion

        #region LoadSetupGroupDropDownLists
        /// <summary>
        /// Looks up the setup-group dropdown items for one SubTypeId taken from the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSetupGroupDropDownLists()
        {
            try
            {
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                string _requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                    keyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(_requestBody = await sr.ReadToEndAsync());


                int subTypeId = Convert.ToInt32(keyValuePairs["SubTypeId"]);
                List<CommonIDTitle<int, string>> ds = await examinationDB.LoadSetupGroupDropDownLists(subTypeId);
                // Unlike the DataSet actions, Data is always encrypted, even for an empty list,
                // which serialises to []. Status and message still reflect whether any items came
                // back.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Count > 0 ? (int)LordeFen.Web.Controllers.StatusCode.SUCCESS : 0,
                    StatusMessage = ds.Count > 0 ? Constants.Message_Ses_Success : Constants.Message_NO_RECORD_FOUND,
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
        #endregion

        #region LoadRoundDropDownListsBySetupGroupId
        /// <summary>
        /// The body is deserialised to object values, and Convert.ToInt32 accepts both JSON numbers
        /// and numeric strings, so the client may send either.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundDropDownListsBySetupGroupId()
        {
            try
            {
                Dictionary<string, object> keyValuePairs;
                string _requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                    keyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, object>>(_requestBody = await sr.ReadToEndAsync());

                int storeLocationId = Convert.ToInt32(keyValuePairs["StoreLocationId"]);
                // The setup group id is read from the roundGroupForSearch key rather than from a
                // SetupGroupId key.
                int setupGroupId = Convert.ToInt32(keyValuePairs["roundGroupForSearch"]);
                int subTypeId = Convert.ToInt32(keyValuePairs["SubTypeId"]);
                // Arguments are store location, setup group, then subtype. As with the setup-group
                // list, an empty result still yields encrypted Data with status 0.
                List<CommonIDTitle<int, string>> ds = await examinationDB.LoadRoundDropDownListsBySetupGroupId(storeLocationId, setupGroupId, subTypeId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Count > 0 ? (int)LordeFen.Web.Controllers.StatusCode.SUCCESS : 0,
                    StatusMessage = ds.Count > 0 ? Constants.Message_Ses_Success : Constants.Message_NO_RECORD_FOUND,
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
        #endregion

        #region CalculateHealthIndicator
        /// <summary>
        /// This method is for Calculate Health Indicator and Add health indicator to employee healthdetails table
        /// </summary>
        /// <returns>common result as object</returns>
        [HttpPost]
        public async Task<CommonDataOut> CalculateHealthIndicator()
        {
            try
            {
                long result = 0;
                long HealthIndicatorCount = 0;
                long counsellingUpdateCount = 0;
                string _requestBody;
                Examination ExaminationObj;

                using (StreamReader sr = new StreamReader(Request.Body))
                    ExaminationObj = JsonConvert.DeserializeObject<Examination>(_requestBody = await sr.ReadToEndAsync());


                // The first row of the first table is expected to carry Result,
                // HealthIndicatorCount and CounsellingUpdateCount.
                DataSet result_1 = await calculateHealthIndicatorDB.CalculateHealthIndicator(ExaminationObj);
                // The row values are read only when Common.CheckDsIsNull returns true. If it
                // returns false, or if Result is zero or negative, control falls through to the
                // retry reply after the try block.
                if (Common.CheckDsIsNull(result_1))
                {
                    result = Convert.ToInt64(result_1.Tables[0].Rows[0]["Result"]);
                    if (result > 0)
                    {
                        HealthIndicatorCount = Convert.ToInt64(result_1.Tables[0].Rows[0]["HealthIndicatorCount"]);
                        counsellingUpdateCount = Convert.ToInt64(result_1.Tables[0].Rows[0]["CounsellingUpdateCount"]);

                        //For Counselling Table
                        if (counsellingUpdateCount > 0)
                        {
                            //Email Alert
                            #region Email Alert for update cousellng table----
                            SMSPredefine sms = new SMSPredefine();
                            // The alert payload takes the examining user and organisation from the
                            // request, with FirstAppointmentId set to 0 and ScriptType set to
                            // StoredProcedure.
                            sms.FirstAppointmentId = 0;
                            sms.ScriptType = "StoredProcedure";
                            sms.UserId = ExaminationObj.UserId;
                            sms.OrgId = ExaminationObj.OrgId;

                            AlertNotification alerts = new(strConnectionString, _Configuration, appSettingsProperties);
                            // The DIAGNOSIS_UPDATE alert is awaited before replying. If sending it
                            // throws, the catch below replaces the success reply with the retry
                            // reply, even though the calculation has already run.
                            await alerts.SendAlert((short)Alert.DIAGNOSIS_UPDATE, sms, ExaminationObj.OrgId, ExaminationObj.UserId);
                            #endregion
                        }
                        // For example, Result 1, HealthIndicatorCount 3 and CounsellingUpdateCount
                        // 0 skip the alert and return encrypted 3 with SUCCESS. With
                        // HealthIndicatorCount 0, the encrypted 0 is still returned, but with
                        // status 0 and the no-record message.
                        return new CommonDataOut()
                        {
                            Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthIndicatorCount)),
                            StatusCode = HealthIndicatorCount > 0 ? (int)LordeFen.Web.Controllers.StatusCode.SUCCESS : 0,
                            StatusMessage = HealthIndicatorCount > 0 ? Constants.Message_Ses_Success : Constants.Message_NO_RECORD_FOUND,
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached on an exception, when the DataSet guard fails, or when Result is not
            // positive.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region Assign Appointment To Doctor
        /// <summary>
        /// This method is for assigning an appointment to a doctor
        /// </summary>
        /// <returns>common result as object</returns>
        [HttpPost]
        public async Task<CommonDataOut> AssignAppointmentToDoctor()
        {
            try
            {
                string _requestBody;
                Examination ExaminationObj;

                using (StreamReader sr = new StreamReader(Request.Body))
                    ExaminationObj = JsonConvert.DeserializeObject<Examination>(_requestBody = await sr.ReadToEndAsync());

                // The validation object performs the assignment using the deserialised examination
                // and returns an int count or id.
                int result_1 = await commonObjExam.AssignAppointmentToDoctor(ExaminationObj);
                int result = Convert.ToInt32(result_1);
                // A positive result is success. Zero or less gives status 0 with "Something Went
                // Wrong!!!", which differs from the "Please try again" reply used for exceptions.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? (int)LordeFen.Web.Controllers.StatusCode.SUCCESS : 0,
                    StatusMessage = result > 0 ? Constants.Message_Ses_Success : "Something Went Wrong!!!",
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
        #endregion
    }
}
