/*
 * Exposes provider-appointment operations as authenticated HTTP endpoints. Each endpoint reads a
 * raw JSON body and hands the deserialized object to a ManageAppointmentProviderDB built for the
 * caller's organization. It then wraps the outcome in a CommonDataOut, whose Data holds the result
 * serialized to JSON and passed through Common.EncryptAPIData_unicode. The connection string is
 * fixed once in the constructor, so every database object made during a request targets the same
 * organization. The bulk-add action also walks the returned rows and raises an alert for each
 * booked appointment when the request asks for mail.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;   
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using System;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using System.Data;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route ends in the controller and action names, so each public method is reached by its
    /// own method name under the versioned API path. Every action requires a Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class ManageAppointmentProviderController : ControllerBase
    {
        /// <summary>
        /// Holds the connection strings for the caller's organization, chosen once in the
        /// constructor rather than taken from the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;
        private readonly IOptions<AppSettings> appSettings;

        #region Constructor
        /// <summary>
        /// The injected connection-string options are not stored; only the configuration, cache and
        /// app settings are kept alongside the per-organization strings.
        /// </summary>
        public ManageAppointmentProviderController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, ICache cache, IOptions<AppSettings> _appSettings)
        {
            _Configuration = configuration;

            // The organization id comes from the session's user profile when one exists and
            // otherwise from the "OrgId" request header. Without a profile, that header must hold
            // an integer, or Int32.Parse throws and the controller cannot be built.
            strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Cache = cache;
            appSettings = _appSettings;
        }
        /// <summary>
        /// Each read of this property builds a new database object over the same organization's
        /// connection strings; every action reads it only once.
        /// </summary>
        private ManageAppointmentProviderDB _ManageAppoinmentProviderDB => new ManageAppointmentProviderDB(strConnectionString);

        #endregion Constructor
        /// <summary>
        /// Returns the freeze-provider list for the filter in the body. A null result maps to
        /// status 0 with "No record found!!!", and an exception is logged and also reported as
        /// status 0.
        /// </summary>
        public async Task<CommonDataOut> GetFreezeProviderList()
        {
            try
            {
                var rawRequest = string.Empty;

                // Disposing the reader also disposes the request body stream, so the body is read
                // exactly once here.
                using (var reader = new StreamReader(Request.Body))
                {
                    rawRequest = await reader.ReadToEndAsync();
                }
                // An empty body makes Newtonsoft return null, which is passed on to the database
                // call unchanged.
                var request = JsonConvert.DeserializeObject<ManageAppointmentProvider>(@rawRequest);
                var ldd = await _ManageAppoinmentProviderDB.GetFreezeProviderList(request);
                
                // Only a null result counts as "no record". An empty list is still serialized,
                // encrypted and returned as success.
                if (ldd != null)
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ldd)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after the catch block has logged the exception, because both branches
            // of the try return.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Works like GetFreezeProviderList but looks providers up by code through
        /// GetFreezeProviderListByCode, with the same status codes and messages.
        /// </summary>
        public async Task<CommonDataOut> searchButton_ClickByCode()
        {
            try
            {
                var rawRequest = string.Empty;

                using (var reader = new StreamReader(Request.Body))
                {
                    rawRequest = await reader.ReadToEndAsync();
                }
                var request = JsonConvert.DeserializeObject<ManageAppointmentProvider>(@rawRequest);
                var ldd = await _ManageAppoinmentProviderDB.GetFreezeProviderListByCode(request);

                if (ldd != null)
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ldd)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Saves a batch of provider appointments and optionally alerts on booked ones. The outcome
        /// is decided by the "Result" column of the first returned row.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddBlukProviderAppointment()
        {

            ProviderAppointment providerAppointmentAddIn = new ProviderAppointment();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            long Result = 0;

            try
            {

                var rawRequest = string.Empty;

                using (var reader = new StreamReader(Request.Body))
                {
                    rawRequest = await reader.ReadToEndAsync();
                }
                providerAppointmentAddIn = JsonConvert.DeserializeObject<ProviderAppointment>(@rawRequest);
                DataSet ds = await _ManageAppoinmentProviderDB.AddBlukProviderAppointment(providerAppointmentAddIn);


                // Every outcome below, including the alerts, depends on Common.CheckDsIsNull
                // accepting the returned data set. When it does not, the reply is status 0 with
                // "No Data Found".
                if (Common.CheckDsIsNull(ds))
                {
                    // Only the first row's Result decides success. For example, Result 5 gives
                    // status 1 with the encrypted JSON "5" as Data, while -300 gives the prefix
                    // message.
                    Result = Convert.ToInt64(ds.Tables[0].Rows[0]["Result"]);

                    if (Result > 0)
                    {
                        if (providerAppointmentAddIn.IsSendMail == true)
                        {

                            // Walks every row, not just the first, treating each row's Id as one
                            // saved appointment.
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {

                                SMSPredefine sd = new SMSPredefine();
                                sd.FirstAppointmentId = Convert.ToInt64(ds.Tables[0].Rows[i]["Id"]);
                                sd.ScriptType = "StoredProcedure";
                                sd.IsMobileNotification = true;
                                sd.UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                                sd.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;

                                // A new notifier is built for each row, using the same
                                // organization connection strings as the save.
                                AlertNotification AlertNotificationObj = new AlertNotification(strConnectionString, _Configuration, appSettings);
                                int ProviderAppointmentTypeId = 0;

                                // A blank StatusId leaves the type at 0, so that row never matches
                                // Booked and sends no alert.
                                if(!string.IsNullOrEmpty(ds.Tables[0].Rows[i]["StatusId"].ToString()))
                                {
                                    ProviderAppointmentTypeId =int.Parse( ds.Tables[0].Rows[i]["StatusId"].ToString());
                                }

                                // For example, with rows whose StatusId is blank, Booked and some
                                // other status, only the second row raises an alert. The alert
                                // carries the row's Id and the session's user and organization.
                                if (ProviderAppointmentTypeId == (int)ProviderAppointmentStatusEnums.ProviderAppointmentStatus.Booked)
                                {
                                    await AlertNotificationObj.SendAlert((short)NotificationAlert.ProviderAppointment,
                                        sd,
                                        SessionHelper.SecuritySession.UserProfile.OrgId,
                                        SessionHelper.SecuritySession.UserProfile.UserId);
                                }                                
                            }
                        }



                        commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Records Save Successfully.";
                       
                    }
                    else if (Result == -300)
                    {
                        // The stored procedure's -300 code is passed straight through as the
                        // status code.
                        commonDataOutObj.StatusCode = -300;
                        commonDataOutObj.StatusMessage = "Prefix is not Set";
                    }
                    else
                    {
                        // Any other non-positive Result, including 0, is reported as a generic
                        // data error.
                        commonDataOutObj.StatusCode = -101;
                        commonDataOutObj.StatusMessage = "Error in data";
                    }



                }

                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No Data Found";
                }





            }

            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // Unlike the two freeze-list actions, a failure here reports status -1 rather than
                // 0.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;

            }

            return commonDataOutObj;
        }

        #region ManageAppointmentListGet
        /// <summary>
        /// Returns the raw data set for the appointment filter in the body. Newtonsoft serializes
        /// it as an object keyed by table name, each holding an array of row objects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ManageAppointmentListGet()
        {


            ProviderAppointment providerAppointmentAddIn_ = new ProviderAppointment();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                string rawRequest = string.Empty;

                using (var reader = new StreamReader(Request.Body))
                {
                    rawRequest = await reader.ReadToEndAsync();
                }
                providerAppointmentAddIn_ = JsonConvert.DeserializeObject<ProviderAppointment>(@rawRequest);
                DataSet ds = await _ManageAppoinmentProviderDB.ManageAppointmentListGet(providerAppointmentAddIn_);


                // Only a null data set gives "No record found!!!". A data set with empty tables is
                // still returned as success.
                if (ds != null)
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }

            }

            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // The pre-built response object is used only on failure; both success paths build
                // their own response.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;

            }

        }



        #endregion
    }
}
