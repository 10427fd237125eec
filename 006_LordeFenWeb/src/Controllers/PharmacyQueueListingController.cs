using Asp.Versioning;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;



namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action is routed as api/v{version}/PharmacyQueueListing/{action}, needs a
    /// Bearer-authenticated caller and carries the DecryptAPIRequest attribute. Each action is
    /// marked HttpPost, so even plain lookups such as GetSession are reached by POST.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PharmacyQueueListingController : ControllerBase
    {

        /// <summary>
        /// Connection strings picked by organisation id in the constructor. Every data-access
        /// helper property below is built from this value, so all database work in a request uses
        /// the same organisation's settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Application settings, handed on only to each PharmacyQueueListingDB created by
        /// _pharmacyQueueListingDB.
        /// </summary>
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Hosting environment, passed only into each CommonController that _CommonController
        /// creates.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// HTTP context accessor. The constructor reads the OrgId header through it when there is
        /// no session, and it is also passed to CommonController and PharmacyQueueListingDB.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Read from user configuration on every access rather than cached, so a changed
        /// Examination.IsDispenseMoreThenPrescribed value takes effect on the next
        /// ValidatePrescription call. A null value converts to false, while text Convert.ToBoolean
        /// cannot parse, such as "yes", throws FormatException inside that action.
        /// </summary>
        private static bool IsDispenseMoreThenPrescribedStatic
        {
            get
            {
                return Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsDispenseMoreThenPrescribed"));
            }
        }
        public PharmacyQueueListingController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The organisation comes from the session profile when there is one; otherwise it is
            // parsed from the OrgId request header. A request with neither a session nor a numeric
            // OrgId header makes Int32.Parse throw here, so construction fails before any action
            // runs.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            this.options = options;
            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Each access creates a new DrugDispenseAllDB over the organisation's connection strings.
        /// Nothing is cached, so two uses within one action give two separate instances.
        /// </summary>
        private DrugDispenseAllDB DrugDispenseService
        {
            get { return new DrugDispenseAllDB(strConnectionString); }
        }
        /// <summary>
        /// Like the other helper properties, this builds a fresh CommonFunction on every access,
        /// here with both the connection strings and the configuration.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, _Configuration); }
        }
        /// <summary>
        /// Creates a new CommonController on every access, passing it this controller's connection
        /// strings, context accessor, configuration and environment.
        /// </summary>
        public CommonController _CommonController
        {
            get { return new CommonController(strConnectionString, _context, _Configuration, Environment); }
        }

        private StockTakeCycleDB StockTakeCycleServiceClient
        {
            get { return new StockTakeCycleDB(strConnectionString); }
        }

        private PrescriptionDB _prescriptionDB
        {
            get { return new PrescriptionDB(strConnectionString); }
        }

        /// <summary>
        /// A fresh PharmacyQueueListingDB per access; it receives the context accessor and
        /// application settings as well as the connection strings.
        /// </summary>
        private PharmacyQueueListingDB _pharmacyQueueListingDB
        {
            get { return new PharmacyQueueListingDB(strConnectionString, _context, options); }
        }

        /// <summary>
        /// Reports whether the user's current location is frozen, as decided by
        /// StockTakeCycleDB.GetLocationFreezeVerification. Here StatusCode 1 means frozen. A
        /// positive count returns an encrypted message naming the location, while zero or a
        /// negative value returns StatusCode 0 with "No record found!!!", meaning no freeze was
        /// reported.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PageLoadEvents()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                int assertValue = 0;
                // The check uses the session LocationId, not the StoreLocationId that the queue
                // searches below use.
                int isValidate = await StockTakeCycleServiceClient.GetLocationFreezeVerification(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.LocationId);
                assertValue = isValidate;
                if (assertValue > 0)
                {
                    // Only the message string is serialized, so for a location named Main, Data
                    // decrypts to the JSON string "Main Location  Freezed", with its double space
                    // kept.
                    commonDataOut.Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SecuritySession.UserProfile.LocationName+" Location  Freezed")));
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
            catch (Exception exp)
            {
                // Any failure, including a null UserProfile when the session has expired, is
                // logged and falls through to the generic "Please try again" reply.
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Passes the request body, deserialized as an untyped object (a JObject when the body is a
        /// JSON object), to GetNames on a freshly created CommonController. The JsonResult it
        /// produces is serialized and encrypted into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AutoComplete()
        {
            try
            {
                string body, json;
                object inputParams;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    inputParams = JsonConvert.DeserializeObject<object>(body);
                }
                JsonResult result = await _CommonController.GetNames(inputParams);
                if (!string.IsNullOrEmpty(result.ToString()))
                {
                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Searches the current pharmacy queue for the session's organisation and store location
        /// using a posted PharmacyQueueListingSearchCriteria. Dates left at their default are
        /// replaced before the query, and SetupId is set from the organisation whatever the body
        /// holds.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchDatas()
        {
            try
            {
                string body, json;
                PharmacyQueueListingSearchCriteria inputParams;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    inputParams = JsonConvert.DeserializeObject<PharmacyQueueListingSearchCriteria>(body);
                }
                // A date equal to DateTime.MinValue (01/01/0001 00:00) is treated as unset:
                // FromDate and PrescribedDateTime fall back to 1 January 1900, and ToDate to the
                // server's current local time. For example, FromDate left at that value with a
                // real ToDate searches from 1900 up to that ToDate. An empty or "null" body leaves
                // inputParams null, so this line throws and the caller gets "Please try again".
                inputParams.FromDate = inputParams.FromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : inputParams.FromDate;
                inputParams.ToDate = inputParams.ToDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? DateTime.Now : inputParams.ToDate;
                inputParams.PrescribedDateTime = inputParams.PrescribedDateTime == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : inputParams.PrescribedDateTime;
                // SetupId is derived through IdHelper.GetIntIdForOrg from the session organisation
                // and the PharmacyQueue setup group, replacing any value sent in the body.
                inputParams.SetupId = LordeFen.Core.IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumDefinition.CoreSetupGroupId.PharmacyQueue);

                // The queue is scoped by the session's store location rather than its location.
                DataSet result = await _pharmacyQueueListingDB.GetPharmacyQueueListing(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, inputParams);

                // Only the first table decides success: a DataSet whose first table is empty
                // counts as no record even if later tables hold rows. On success, every table is
                // serialized into Data.
                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Needs no body. It returns the session organisation id as encrypted JSON when a user
        /// profile exists, and StatusCode 0 with "No record found!!!" when there is none. An OrgId
        /// of 0 still counts as success.
        /// </summary>
        [HttpPost]
        public CommonDataOut GetSession()
        {
            try
            {
                if (SecuritySession.UserProfile != null)
                {
                    int result = 0;

                    result = SecuritySession.UserProfile.OrgId;
                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Posts a Prescription to PrescriptionDB.PrescriptionDispense and returns the resulting
        /// DataSet when its first table has rows.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> ClosePrescription()
        {
            try
            {
                string body, json;
                Prescription inputParams;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    inputParams = JsonConvert.DeserializeObject<Prescription>(body);
                }
                // The body's OrgId is replaced by the session value before the call. The
                // organisation is also passed separately, so both arguments carry the same id.
                inputParams.OrgId = SecuritySession.UserProfile.OrgId;



                DataSet result = await _prescriptionDB.PrescriptionDispense(SecuritySession.UserProfile.OrgId,inputParams);

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Reads StockItemId from a flat JSON object and returns the int that CheckQty yields when
        /// it is positive. A result of zero or less is reported as "No record found!!!" with no
        /// Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckQty()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    // Binding to Dictionary<string, string> turns JSON numbers into their text. A
                    // nested object or array in any value makes deserialization throw, and a
                    // missing key throws KeyNotFoundException at the lookup below; both end in
                    // "Please try again".
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                // Convert.ToInt32 turns a JSON null into 0. It throws FormatException for text
                // such as "12a" and OverflowException above Int32.MaxValue, and both are caught
                // below.
                int StockItemId = Convert.ToInt32(ResultData["StockItemId"]);
                int result = await _pharmacyQueueListingDB.CheckQty(StockItemId);
                if (result > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// The id is read from the StockItemId key of the body and passed to GetEmployee as a
        /// 64-bit PatientId, so callers must send it under that key.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> GetEmployee()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                Int64 PatientId = Convert.ToInt64(ResultData["StockItemId"]);

                DataSet result = await _pharmacyQueueListingDB.GetEmployee(PatientId);

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Reads the StockItemId key as a 64-bit PrescriptionId and the inoutdispense key as an
        /// int. It returns the grid DataSet for that pair when the first table has rows.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> BindDrugDispenseGrid()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                long PrescriptionId = Convert.ToInt64(ResultData["StockItemId"]);
                int inoutdispense = Convert.ToInt32(ResultData["inoutdispense"]);

                DataSet result = await _pharmacyQueueListingDB.BindDrugDispenseGrid(PrescriptionId, inoutdispense);


                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Nine keys are required: pid, pqty, qty, stockid, QueType, drpindex, drpcnt, rowcnt and
        /// selectedval. pqty, qty and selectedval stay text and are passed unparsed, and a JSON
        /// null in any of them makes .ToString() throw NullReferenceException. A null in a numeric
        /// key converts to 0 instead.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> GetDrugDispenseGridOption()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                long PrescriptionId = Convert.ToInt64(ResultData["pid"]);
                string PrescribedQty = ResultData["pqty"].ToString();
                string AvailableQty = ResultData["qty"].ToString();
                int StockItemId = Convert.ToInt32(ResultData["stockid"]);
                int QueType = Convert.ToInt32(ResultData["QueType"]); //in Out Dispense
                int drpindex = Convert.ToInt32(ResultData["drpindex"]);
                int drpcnt = Convert.ToInt32(ResultData["drpcnt"]);
                int rowcnt = Convert.ToInt32(ResultData["rowcnt"]);
                string selectedval = ResultData["selectedval"].ToString();


                // Arguments go in a different order from the reads above: QueType is passed last,
                // after selectedval. Any change to this call or to the DB signature must keep the
                // positions aligned.
                DataSet result = await _pharmacyQueueListingDB.GetDrugDispenseGridOption(PrescriptionId, PrescribedQty, AvailableQty, StockItemId, drpindex, drpcnt, rowcnt, selectedval, QueType);

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Needs no body. The default number of medicine days comes from the
        /// Prescription.DefalutMedicineDays user configuration value and is sent with the
        /// organisation to BindMedicineDropDown. A null value makes .ToString() throw and a
        /// non-numeric one makes Convert.ToInt32 throw; both end in "Please try again".
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> BindDropDowns()
        {
            try
            {
                int medicinedays = Convert.ToInt32(
               ConfigurationHelper.GetUserConfigurationValue("Prescription.DefalutMedicineDays").ToString());
                DataSet ResultData = await DrugDispenseService.BindMedicineDropDown(SecuritySession.UserProfile.OrgId, medicinedays);
                DataSet result = ResultData;

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Looks up stock items for medicine id mid, narrowed by the strcode text, for the
        /// session's organisation, location and user. Convert.ToString keeps a JSON null in strcode
        /// as null rather than failing.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> BindStockItem()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                int medicineId = Convert.ToInt32(ResultData["mid"]);
                string strcode = Convert.ToString(ResultData["strcode"]);

                DataSet result = await DrugDispenseService.BindStockItem(SecuritySession.UserProfile.OrgId, medicineId, SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.UserId, strcode);

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Builds prescription grid rows from six required numeric keys (mid, sid, days, qty, freq
        /// and sch) plus organisation, location, store location and user from the session.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> BindPrescriptionGrid()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                int medicineId =     Convert.ToInt32(ResultData["mid"]);
                int stockItemId =    Convert.ToInt32(ResultData["sid"]);
                int noofdays =       Convert.ToInt32(ResultData["days"]);
                int quantity =       Convert.ToInt32(ResultData["qty"]);
                int frequecency =    Convert.ToInt32(ResultData["freq"]);
                int schedule =       Convert.ToInt32(ResultData["sch"]);
                int OrgId=           SecuritySession.UserProfile.OrgId;
                int LocationId =     SecuritySession.UserProfile.LocationId;
                int StoreLocationId= SecuritySession.UserProfile.StoreLocationId;
                long UserId =        SecuritySession.UserProfile.UserId;

                // The DB method takes ten values by position: OrgId, medicineId, stockItemId,
                // LocationId, noofdays, quantity, frequecency, schedule, StoreLocationId, UserId.
                // LocationId and StoreLocationId are easy to swap when editing, since both are
                // ints.
                DataSet result = await DrugDispenseService.BindPrescriptionGrid(OrgId, medicineId, stockItemId, LocationId, noofdays, quantity, frequecency, schedule, StoreLocationId, UserId);

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Has the database compute a total quantity from qtyid, freqid, schid, dose and sid.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> BindTotalQty()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                int qty = Convert.ToInt32(ResultData["qtyid"]);
                int freqid = Convert.ToInt32(ResultData["freqid"]);
                int schid = Convert.ToInt32(ResultData["schid"]);
                int dose = Convert.ToInt32(ResultData["dose"]);
                int sid = Convert.ToInt32(ResultData["sid"]);

                int result = await _pharmacyQueueListingDB.BindTotalQty(qty, freqid, schid, dose,sid);

                // Because the result is tested with > 0, a computed total of zero is reported as
                // "No record found!!!" with no Data, not as a quantity of zero.
                if (result > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Creates a prescription header from pid, eid and inout plus session values. When
        /// CreatePrescription returns a positive value, that value is sent back as Data.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> SavePrescriptionData()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                long PrescriptionId = Convert.ToInt64(ResultData["pid"]);
                long examinationId = Convert.ToInt64(ResultData["eid"]);
                int inout = Convert.ToInt32(ResultData["inout"]);

                long result = 0;

                var prescriptionData = new Prescription();

                prescriptionData.PrescriptionID = PrescriptionId;
                prescriptionData.OrgId = SecuritySession.UserProfile.OrgId;
                // DoctorId, ParticipantSourceId and ParticipantSourceTypeId are fixed at 0, Remark
                // is empty and SourcetypeId is 1002 for every header saved through this action.
                // The examination id from eid becomes SourceId.
                prescriptionData.DoctorId = 0;
                prescriptionData.SourceId = examinationId;
                prescriptionData.SourcetypeId = 1002;
                prescriptionData.Remark = "";
                prescriptionData.CreatedUserId = SecuritySession.UserProfile.UserId;
                // inout selects the flag: 1 or 3 gives flag 1, and any other value, including 2 or
                // the 0 that a JSON null converts to, gives flag 2. For example, inout 3 gives
                // flag 1 and inout 4 gives flag 2.
                if (inout == 1 || inout == 3)
                {
                    prescriptionData.flag = 1;
                }
                else
                {
                    prescriptionData.flag = 2;
                }
                prescriptionData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                prescriptionData.ParticipantSourceId = 0;
                prescriptionData.ParticipantSourceTypeId = 0;
                prescriptionData.IsObsolete = false;
                // DirectIssuedDate is stamped with the server's local time, and DirectIssuedCount
                // starts at 0.
                prescriptionData.DirectIssuedDate = DateTime.Now;
                // int.Parse throws if Prescription.DirectIssueCount is missing or not a whole
                // number, which stops the save before CreatePrescription is reached.
                prescriptionData.DirectIssueCount = int.Parse(ConfigurationHelper.GetUserConfigurationValue("Prescription.DirectIssueCount"));
                prescriptionData.DirectIssuedCount = 0;

                long value = await _prescriptionDB.CreatePrescription(prescriptionData);
                result = value;

                if (result > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Takes a full Prescription from the body and passes it to CreatePrescriptionDetails. A
        /// positive return value is echoed back as Data.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> SavePrescriptionDetails()
        {
            try
            {
                string body, json;
                Prescription ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Prescription>(body.ToString());
                }
                // The session organisation overrides whatever OrgId the body carried.
                ResultData.OrgId = SecuritySession.UserProfile.OrgId;
                long result = await _prescriptionDB.CreatePrescriptionDetails(ResultData);
                if (result > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Passes prescription pid and stock item sid to CheckPrescriptionDetails. A positive
        /// 64-bit result is returned as Data, and zero or less is reported as "No record found!!!".
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> CheckPrescriptionDetails()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                Int64 PrescriptionId = Convert.ToInt64(ResultData["pid"]);
                int stockid = Convert.ToInt32(ResultData["sid"]);
                Int64 result = await _prescriptionDB.CheckPrescriptionDetails(PrescriptionId, stockid);

                if (result > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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

            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Loads the prescription rows for pid within the session organisation through a new
        /// DrugDispenseAllDB.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> BindPrescriptionsGrid()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                Int64 PrescriptionId = Convert.ToInt64(ResultData["pid"]);

                DataSet result = await DrugDispenseService.BindPrescriptionsGrid(SecuritySession.UserProfile.OrgId, PrescriptionId);

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Sends the str text, the prescription id, the QueType value and the current
        /// dispense-more-than-prescribed setting to ValidatePrescription.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> ValidatePrescription()
        {
            try
            {
                string body, json;
                Dictionary<string, string> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                Int64 PrescriptionId = Convert.ToInt64(ResultData["PrescriptionId"]);
                int QueType = Convert.ToInt32(ResultData["QueType"]);//InOutDispense
                string str = Convert.ToString(ResultData["str"]);
                // The setting is read at call time through IsDispenseMoreThenPrescribedStatic, so
                // a bad configuration value fails only this action and yields "Please try again".
                DataSet result = await _pharmacyQueueListingDB.ValidatePrescription(str, PrescriptionId, IsDispenseMoreThenPrescribedStatic, QueType);

                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Saves an examination's prescription in one call, using a body that mixes ids with two
        /// nested objects.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> SavePrescriptionStatic()
        {
            try
            {
                string body, json;
                Dictionary<string, object> ResultData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    // With Dictionary<string, object>, Json.NET leaves nested objects as JObject
                    // and whole numbers as Int64. Convert.ToInt64 then accepts either those
                    // numbers or numeric strings for examinationid and prescid.
                    ResultData = JsonConvert.DeserializeObject<Dictionary<string, object>>(body.ToString());
                }
                long examinationid = Convert.ToInt64(ResultData["examinationid"]);
                long prescid = Convert.ToInt64(ResultData["prescid"]);
                // The as-casts give null when Examination or DrugDispenseData is JSON null, an
                // array or a plain value, and that null is passed on to SavePrescriptionStatic. A
                // key missing from the body throws KeyNotFoundException instead.
                Examination obj = (ResultData["Examination"] as JObject)?.ToObject<Examination>();
                DrugDispense data = (ResultData["DrugDispenseData"] as JObject)?.ToObject<DrugDispense>();
                long result = await _pharmacyQueueListingDB.SavePrescriptionStatic(examinationid, prescid, obj, data);
     
               
                if (result > 0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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

            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        /// <summary>
        /// Unlike SearchDatas, this history search keeps the posted dates exactly as sent, with no
        /// 1900 or current-time fallback, and gets back a typed List&lt;PharmacyQueueListing&gt;
        /// rather than a DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHistoryPharmacyQueueListing()
        {
            try
            {
                string body, json;
                PharmacyQueueListingSearchCriteria inputParams;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    inputParams = JsonConvert.DeserializeObject<PharmacyQueueListingSearchCriteria>(body.ToString());
                }
                // SetupId is set from the organisation and PharmacyQueue group here as well,
                // overriding the body.
                inputParams.SetupId = LordeFen.Core.IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumDefinition.CoreSetupGroupId.PharmacyQueue);

                List<PharmacyQueueListing> result = await _pharmacyQueueListingDB.GetPharmacyQueueHistoryListing(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, inputParams);

                if (result != null && result.Count>0)
                {

                    return new CommonDataOut()
                    {
                        Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))),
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
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Builds the prescription report for ExaminationId. ProcessRequest fills the ReportDetail,
        /// the sCommon.IsShowReportInPDF setting picks "PDF" or "Screen" as ViewMode, and
        /// CommonFunction.GetReportDetail renders it by report id.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> ViewEmployeeHealthCardReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                Dictionary<string, string> ResultData = new Dictionary<string, string>();
                Dictionary<string, string> inputData;
                string body, json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    body = json;
                    inputData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                long ExaminationId = Convert.ToInt64(inputData["ExaminationId"]);
                // The logo flag is always true on this path and reaches the report as the @rLogo
                // parameter.
                bool logo = Convert.ToBoolean(true);

               // ProcessRequest logs and swallows its own exceptions, so execution continues here
               // even if it failed part way, with whatever fields it had set by then.
               await ProcessRequest(ReportDetailData, ExaminationId, logo);
                bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // This call must follow ProcessRequest, since ReportDetailData.Id and the
                // procedure list are only set there.
                string Result = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                // The rendered string is wrapped as {"Result": ...}. Data is sent even when that
                // string is empty, in which case StatusCode is 0 and the message is "Error On
                // Loading".
                ResultData.Add("Result", Result);
                return new CommonDataOut()
                {
                    Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultData))),
                    StatusCode = (!string.IsNullOrEmpty(Result)) ? 1 : 0,
                    StatusMessage = (!string.IsNullOrEmpty(Result)) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Chooses the report id, dataset and stored procedure for the prescription report, and
        /// fills the procedure's parameters.
        /// </summary>
        private async Task ProcessRequest(ReportDetail reportDetailData, long ExaminationId,  bool logo)
        {
            try
            {
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();

                // A positive format group means the report id is looked up for that group at the
                // user's location and store location. Zero or less skips the lookup and uses
                // OPDPrescriptionList directly; for example, group 0 gives Id =
                // OPDPrescriptionList, which lands in the first branch below.
                short reportFormatGroupId = await _pharmacyQueueListingDB.GetReportDetailPres();
                short id = (short)EnumDefinition.Report.OPDPrescriptionList;
                ReportFormatGroupMaster searchReport = new ReportFormatGroupMaster{LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString()),StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()),ReportFormatGroupId = reportFormatGroupId > 0 ? reportFormatGroupId : id };
                // GetReportId runs only when a positive group was found, and its result is cast to
                // int for Id.
                reportDetailData.Id = (int)(reportFormatGroupId > 0 ? await commonFunction.GetReportId(searchReport) : id);
                ReportSProc ReportSProcData = new ReportSProc();
                // Six report ids, four named and two numeric, share the pRptOpdPrescriptionList
                // procedure. Id 20583 uses pRptOPDPrescriptionListWithBatchNExpiry. Any other id,
                // such as another layout returned by GetReportId, falls back to pRptPrescription.
                if (reportDetailData.Id == (int)EnumDefinition.Report.OPDPrescriptionList ||
                    reportDetailData.Id == (int)EnumDefinition.Report.PrescriptionList  ||
                    reportDetailData.Id == (int)EnumDefinition.Report.PrescriptionListWithFooter12 ||
                    reportDetailData.Id == 20553  ||
                    reportDetailData.Id == 20633 ||
                    reportDetailData.Id == (int)EnumDefinition.Report.OPDPrescriptionListWithLogo
                        )
                {
                    reportDetailData.DataSetName = "OpdPrescriptionList";
                    ReportSProcData.Name = "[sExamination].[pRptOpdPrescriptionList]";
                    ReportSProcData.TableName = "pRptOpdPrescriptionList";
                    // GetParameters reads the examination from the database on every call. If that
                    // examination has no row, GetParameters throws before Add runs, leaving SProc
                    // empty.
                    ReportSProcData.Parameters = await GetParameters(ExaminationId, logo);
                    reportDetailData.SProc.Add(ReportSProcData);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.OpdPrescriptionList);
                }
                else if(reportDetailData.Id == 20583)
                {
                    reportDetailData.DataSetName = "OPDPrescriptionListWithBatchNExpiry";
                    ReportSProcData.Name = "[sExamination].[pRptOPDPrescriptionListWithBatchNExpiry]";
                    ReportSProcData.TableName = "pRptOPDPrescriptionListWithBatchNExpiry";
                    ReportSProcData.Parameters = await GetParameters(ExaminationId, logo);
                    reportDetailData.SProc.Add(ReportSProcData);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.OPDPrescriptionListWithBatchNExpiry);
                }
             
                else
                {
                    reportDetailData.DataSetName = "Prescription";
                    ReportSProcData.Name = "[sExamination].[pRptPrescription]";
                    ReportSProcData.TableName = "pRptPrescription";
                    ReportSProcData.Parameters = await GetParameters(ExaminationId, logo);
                    reportDetailData.SProc.Add(ReportSProcData);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.Prescription);
                }
                // Report type, orientation and the printed-by user are set the same way whichever
                // branch was taken.
                reportDetailData.ReportType = ReportType.H;
                reportDetailData.ReportOrientation = ReportOrientation.P;

                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
        }

        /// <summary>
        /// Builds thirty report parameters in a fixed order. Seven values come from the first row
        /// that GetReportDatas returns for the examination, three from the session profile and two
        /// from the arguments. The remaining eighteen are fixed values, mostly 0 or empty text.
        /// </summary>
        private async Task<List<ReportParameter>> GetParameters(long ExaminationId ,bool logo)
        {
            // Only row 0 of table 0 is read. If the examination yields no table or no row, the
            // first row access below throws, and the exception propagates into ProcessRequest's
            // catch.
            DataSet examinationMasterData = await _pharmacyQueueListingDB.GetReportDatas(ExaminationId);   
            List<ReportParameter> paraData = new List<ReportParameter>();
            ReportParameter para = null;
            para = new ReportParameter();
            para.Name = "@rReportId";
            // The report id parameter is fixed at 10126 and typed String, whichever report id
            // ProcessRequest picked.
            para.Value =10126;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rExaminationId";
            para.Value = ExaminationId;
            para.Type = DbType.Int64;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rStoreLocationId";
            para.Value = SecuritySession.UserProfile.StoreLocationId;
            // Most values, including numeric ids from the session, are sent with DbType.String.
            // Only the four group ids, the two dates and the logo flag use other types.
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rEmployeeCode";
            // DataRow values are passed as stored, so a database NULL arrives as DBNull.Value
            // rather than as null or 0.
            para.Value = examinationMasterData.Tables[0].Rows[0]["Code"];
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rParticipantTypeId";
            para.Value = examinationMasterData.Tables[0].Rows[0]["ParticipantSourceTypeId"];
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rCaseCauseId";
            para.Value = examinationMasterData.Tables[0].Rows[0]["CauseId"];
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rFunctionId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rDepartmentGroupId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rDepartmentId";
            para.Value = examinationMasterData.Tables[0].Rows[0]["OrganizationDepartmentId"];
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rGradeId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rDesignationId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rJobTitleId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rEmployeeTypeId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rCompanyId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rContractorId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rGenderId";
            para.Value = examinationMasterData.Tables[0].Rows[0]["GenderId"];
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rStatusId";
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rAgeFrom";
            // The age range is fixed at 0 to 100.
            para.Value = 0;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rAgeTo";
            para.Value = 100;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rOrgId";
            para.Value = SecuritySession.UserProfile.OrgId;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rLocationId";
            para.Value = SecuritySession.UserProfile.LocationId;
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rBuilder1";
            // Both builder parameters are always empty strings.
            para.Value = "";
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rBuilder2";
            para.Value = "";
            para.Type = DbType.String;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rEmployeeTypeGroupId";
            para.Value = 0;
            // Unlike the zero-valued filters above, these four zero-valued ids are typed Int32.
            para.Type = DbType.Int32;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rEmployeeSubTypeId";
            para.Value = 0;
            para.Type = DbType.Int32;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rEmployeeGroupId";
            para.Value = 0;
            para.Type = DbType.Int32;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rOtherTypeId";
            para.Value = 0;
            para.Type = DbType.Int32;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rFromDate";
            // From and To both take the examination's ExaminationDate, so the range covers that
            // single date value.
            para.Value = examinationMasterData.Tables[0].Rows[0]["ExaminationDate"];
            para.Type = DbType.DateTime;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rToDate";
            para.Value = examinationMasterData.Tables[0].Rows[0]["ExaminationDate"];
            para.Type = DbType.DateTime;
            paraData.Add(para);

            para = new ReportParameter();
            para.Name = "@rLogo";
            para.Value = logo;
            para.Type = DbType.Boolean;
            paraData.Add(para);

            return paraData;
        }

    }
}
