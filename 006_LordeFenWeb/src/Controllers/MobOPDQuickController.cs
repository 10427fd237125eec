/*
 * Serves the mobile outpatient quick-entry screen over HTTP POST: dropdown lookups, range checks
 * on vital signs, test and stock item queries, saving an examination with its prescriptions,
 * deleting a record along with its uploaded documents, and a paged history search. Most actions
 * follow the same path. They read the raw request body, deserialize it with Newtonsoft.Json, often
 * overwrite its OrgId with cOrgId, and call a method on a freshly built MobOPDQuickDB. They then
 * serialize the result to JSON, pass it through Common.EncryptAPIData_unicode, and wrap it in a
 * CommonDataOut. The constructor resolves the organisation's connection string once per request,
 * and every data-access property builds a new object from it. Failures are logged with Serilog and
 * returned as StatusCode 0 replies, except in the paged search, which answers with HTTP 400 or
 * 500.
 */
using System;
using System.Linq;
using System.Data;
using Serilog;
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using System.IO;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using SkiaSharp;
using Microsoft.AspNetCore.Hosting;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Common;
using System.Collections.Generic;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using Microsoft.AspNetCore.Http;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm;
using static LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm.InjuryFormCommon;
using System.Xml;
using System.Xml.Linq;
using SessionHelper = LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached at api/v{version}/MobOPDQuick/{ActionName} and need a Bearer token.
    /// DecryptAPIRequest is applied with the arguments shown, and its handling of the request lives
    /// in that attribute. No action declares parameters, so no model binding takes place, and each
    /// action reads Request.Body itself.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4,5,10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MobOPDQuickController : ControllerBase
    {
        /// <summary>
        /// Set only in the constructor, either from the OrgId request header or from the session's
        /// user profile. Every data-access property below passes it on, so all database work in one
        /// request targets the same organisation.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Read from appSettings:StorageConnection when the controller is constructed.
        /// </summary>
        private readonly string StorageConnection;
        /// <summary>
        /// Used in the constructor to read the OrgId header, and handed to the document upload
        /// controller.
        /// </summary>
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// A second set of connection strings obtained from Common.GetConnectionStringSaftey. Only
        /// InjuryFormCommonObj receives it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionStringSafety;
        /// <summary>
        /// The organisation id for this request, chosen by the same branch as strConnectionString.
        /// Actions copy it over any OrgId the client sent, and RemoveOpdQuick and the paged search
        /// use it for configuration lookups and id derivation.
        /// </summary>
        public int cOrgId;

        /// <summary>
        /// ASP.NET Core builds a new controller for each request, so this constructor runs per
        /// request and reads the current HttpContext. The organisation is resolved here once,
        /// before any action runs.
        /// </summary>
        public MobOPDQuickController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            this.options = options;
            Environment = webHostEnvironment;
            StorageConnection = configuration["appSettings:StorageConnection"];
            // The header wins only when it is non-empty and the session has no user profile. For
            // example, header OrgId 12 with no profile gives org 12, while any request that has a
            // profile uses the profile's OrgId and ignores the header. A header that is not a
            // whole number makes int.Parse throw during construction, before any action's try
            // block.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && LordeFen.SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                cOrgId = int.Parse(_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
                cOrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            }
            // Resolved from configuration alone, independent of the organisation chosen above.
            strConnectionStringSafety = LordeFen.Core.Common.Common.GetConnectionStringSaftey(_Configuration);
        }
        /// <summary>
        /// Each get returns a brand new MobOPDQuickDB, so two uses in one action, as in
        /// RemoveOpdQuick, work on separate instances. The same holds for every property below, and
        /// none of them cache state between calls.
        /// </summary>
        public MobOPDQuickDB _MobOPDQuickDB
        {
            get { return new MobOPDQuickDB(strConnectionString, options, _Configuration); }
        }
        public EntityMasterDB _EntityMasterDB
        {
            get { return new EntityMasterDB(strConnectionString); }
        }
        public CommonFunction common
        {
            get { return new CommonFunction(strConnectionString, _Configuration); }
        }
        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        private clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        public ExaminationCommonDB _ExaminationCommonDB
        {
            get { return new ExaminationCommonDB(strConnectionString); }
        }
        public PrescriptionExaminationDB _PrescriptionExaminationDB
        {
            get { return new PrescriptionExaminationDB(strConnectionString, options); }
        }

        public TestRequetDB _TestRequetDB
        {
            get { return new TestRequetDB(strConnectionString); }
        }
        public TestMasterDB testMasterDB { get { return new TestMasterDB(strConnectionString); } }
        public ExaminationDB _ExaminationDB
        {
            get { return new ExaminationDB(strConnectionString, options); }
        }
        public ExaminationSetupDB _ExaminationSetupDB
        {
            get { return new ExaminationSetupDB(strConnectionString); }
        }
        public ReferralsExaminationDB _ReferralsExaminationDB
        {
            get { return new ReferralsExaminationDB(strConnectionString); }

        }
        public FitnessCertificateDB _FitnessCertificateDB
        {
            get
            {
                return new FitnessCertificateDB(strConnectionString);
            }
        }
        public CommonSearchDB commonSearchDB
        {
            get { return new CommonSearchDB(strConnectionString); }
        }
        private AlertNotification AlertNotificationClient
        {
            get { return new AlertNotification(strConnectionString, _Configuration, options); }
        }
        /// <summary>
        /// Provides GetUserConfigurationValueDirect, which RemoveOpdQuick uses to read the upload
        /// storage mode and the paged search uses to read the sub-location filter flag.
        /// </summary>
        private Helper helperObj { get { return new Helper(strConnectionString); } }
        /// <summary>
        /// The only consumer of strConnectionStringSafety, alongside the organisation connection
        /// and configuration.
        /// </summary>
        public InjuryFormCommon InjuryFormCommonObj { get { return new InjuryFormCommon(strConnectionString, strConnectionStringSafety, _Configuration); } }
        #region"Upload Document"
        /// <summary>
        /// Builds a CommonDocumentUploadController directly, not through dependency injection,
        /// passing it this controller's environment, connection, context and configuration.
        /// </summary>
        private CommonDocumentUploadController _commonDocumentUpload
        {
            get { return new CommonDocumentUploadController(Environment, strConnectionString, _context, _Configuration); }
        }

        #endregion

        #region Other Methods
        /// <summary>
        /// Loads sub-location dropdown data for the organisation on the request. The result list is
        /// serialized, encrypted and returned with StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllSubLocationDropDownLists()
        {
            try
            {
                string responseString;
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only this once per action. Each action repeats this block for that reason.
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                // An empty body or the literal null deserializes to a null object. The next line
                // then throws and the client gets the generic "Please try again" reply.
                OPDQuick objOPD = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                // The OrgId is replaced by the value the constructor resolved, so the client's own
                // OrgId field has no effect here.
                objOPD.OrgId = cOrgId;
                var result = await _MobOPDQuickDB.LoadAllSubLocationDropDownLists(objOPD);
                List<SubLocationDropdownDto> lstresult = new List<SubLocationDropdownDto>();
                lstresult = result;
                // The success reply carries the data as an encrypted string of JSON. The failure
                // reply below carries no Data at all, so clients should check StatusCode before
                // they decrypt.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstresult)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                // Every exception, including JSON errors and data-layer failures, ends here, and
                // the method then falls through to the StatusCode 0 reply.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Looks up the data tied to an employee code sent in the body and returns it as a list of
        /// name/value pairs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeCodeChanged()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                OPDQuick objOPD = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                objOPD.OrgId = cOrgId;
                var dtResult = await _MobOPDQuickDB.EmployeeCodeChanged(objOPD);
                // Newtonsoft.Json serializes each Tuple as an object with Item1 and Item2
                // properties, so the client receives an array such as
                // [{"Item1":"Name","Item2":...}].
                List<Tuple<string, object>> strData = dtResult;

                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strData)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns every dropdown table for the screen in one DataSet. Newtonsoft.Json writes a
        /// DataSet as an object keyed by table name, with each table as an array of row objects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownLists()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                OPDQuick objOPD = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                objOPD.OrgId = cOrgId;
                var result = await _MobOPDQuickDB.LoadDropDownLists(objOPD);
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion
        /// <summary>
        /// Needs no request body and sends no organisation value. It returns the blood group
        /// DataSet as is, even if it holds no rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadBloodGroupDropDown()
        {
            try
            {
                var result = await _MobOPDQuickDB.LoadBloodGroupDropDown();
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns the configured vital-sign ranges. The reply says "No record found!!!" with
        /// StatusCode 0 when Common.CheckDsIsNull rejects the DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getConfigurationRanges()
        {
            var commonDataOut = new CommonDataOut();
            try
            {
                var result = await _MobOPDQuickDB.getConfigurationRanges();
                DataSet ds = result;
                // Data is attached only when this helper returns true. Its test is defined in
                // Common, so an empty set is sent or refused according to that helper.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds) == true)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Checks the systolic and diastolic strings before the database is asked for the
        /// configured result for that reading. The first failed check returns at once, in the
        /// order: systolic parse, systolic range, diastolic parse, diastolic range.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BloodPressureConfigWiseResultGet()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                OPDQuick objOPD = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                objOPD.OrgId = cOrgId;
                int intSystolic;
                int intDiastolic;

                // int.TryParse accepts surrounding whitespace and a leading sign but no decimal
                // point, so "120.5" fails here with the "valid number" message.
                if (!int.TryParse(objOPD.BloodPressureSystolic, out intSystolic))
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "BPSys must be a valid number."
                    };
                }

                // Accepts 1 through 999. For example, "120" passes, while "0" and "1000" both get
                // the three-digit message even though "0" has only one digit.
                if (intSystolic < 1 || intSystolic > 999)
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "BPSys must be a number with a maximum of 3 digits."
                    };
                }

                if (!int.TryParse(objOPD.BloodPressureDiastolic, out intDiastolic))
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "BPDia must be a valid number."
                    };
                }

                if (intDiastolic < 1 || intDiastolic > 999)
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "BPDia must be a number with a maximum of 3 digits."
                    };
                }
                // The reply carries whatever DataSet the data layer returns. No empty check is
                // done on the success path.
                var result = await _MobOPDQuickDB.BloodPressureConfigWiseResultGet(objOPD);
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Validates height and weight, then returns the DataSet the data layer produces for them.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BMIConfigWiseResultGet()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                // Unlike the blood pressure action, OrgId is not overwritten here, so the object
                // reaches the data layer exactly as deserialized.
                OPDQuick objOPD = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                int intHeight;
                decimal intWeight;

                // Height must be a whole number: "170" passes and "170.5" fails parsing.
                if (!int.TryParse(objOPD.Height, out intHeight))
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "Height must be a valid number."
                    };
                }

                if (intHeight < 1 || intHeight > 999)
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "Height must be a number with a maximum of 3 digits."
                    };
                }

                // Weight is parsed as a decimal with the server's current culture, so "72.5"
                // passes where the decimal separator is a period.
                if (!decimal.TryParse(objOPD.Weight, out intWeight))
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "Weight must be a valid number."
                    };
                }

                // The range is 1.00 to 999.99. For example, 0.5 and 1000 are rejected, and 999.99
                // is accepted.
                if (intWeight < 1.00m || intWeight > 999.99m)
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "Weight must be a number with a maximum of 3 digits."
                    };
                }
                var result = await _MobOPDQuickDB.BMIConfigWiseResultGet(objOPD);
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Validates a pulse of 1 to 999 as a whole number, then returns the data layer's DataSet
        /// for it. OrgId is not overwritten.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PulseWiseResultGet()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                OPDQuick objOPD = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                int intPulse;

                if (!int.TryParse(objOPD.Pulse, out intPulse))
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "Pulse must be a valid number."
                    };
                }

                if (intPulse < 1 || intPulse > 999)
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "Pulse must be a number with a maximum of 3 digits."
                    };
                }

                var result = await _MobOPDQuickDB.PulseWiseResultGet(objOPD);
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Validates SPO2 as a decimal from 1.00 to 999.99, then returns the data layer's DataSet
        /// for it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SPO2WiseResultGet()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                OPDQuick objOPD = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                decimal intSPO2;

                if (!decimal.TryParse(objOPD.SPO2, out intSPO2))
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "SPO2 must be a valid number."
                    };
                }

                // For example, "98" and "97.5" pass, "0.9" is below the minimum, and "1000" is
                // above it.
                if (intSPO2 < 1.00m || intSPO2 > 999.99m)
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "SPO2 must be a number with a maximum of 3 digits."
                    };
                }
                var result = await _MobOPDQuickDB.SPO2WiseResultGet(objOPD);
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Reads no body. It returns prescription dropdown data only when the first table has at
        /// least one row.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindPrescriptionDropDown()
        {
            try
            {

                var result = await _MobOPDQuickDB.BindPrescriptionDropDown();
                DataSet ds = result;
                // A null DataSet, a DataSet with no tables, and an empty first table all give "No
                // record found!!!", StatusCode 0. Rows in later tables do not count.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns the test request master list filtered by the TestRequest object in the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestRequestMasterList()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }

                // The body is bound to TestRequest rather than OPDQuick, and no OrgId is
                // overwritten.
                TestRequest objOPD = JsonConvert.DeserializeObject<TestRequest>(responseString);
                string strSingleData = "";
                var result = await _MobOPDQuickDB.GetTestRequestMasterList(objOPD, strSingleData);
                List<TestRequest> strData = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strData)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }
        /// <summary>
        /// Returns the parameters of one test as a DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestParameterByTestId()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                // The body must be a flat JSON object with string values. A missing TestId or
                // OrgId key throws KeyNotFoundException, and a non-numeric value throws
                // FormatException, both ending in the generic failure reply.
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int TestId = Convert.ToInt32(dic["TestId"]);
                // This OrgId is taken from the body and not from cOrgId.
                int OrgId = Convert.ToInt32(dic["OrgId"]);

                var result = await _MobOPDQuickDB.GetTestParameterByTestId(TestId, OrgId);
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Looks up test parameter master entries by ParameterId, OrgId and flag, all taken from
        /// the body as strings and converted to integers.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestParameterMasterByName()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int ParameterId = Convert.ToInt32(dic["ParameterId"]);
                int OrgId = Convert.ToInt32(dic["OrgId"]);
                int flag = Convert.ToInt32(dic["flag"]);

                var result = _MobOPDQuickDB.GetTestParameterMasterByName(ParameterId, OrgId, flag);
                List<TestMaster> ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Searches stock items for prescribing, using the filter fields of the DrugStockItem in
        /// the body, and returns the matching list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockItemlist()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                DrugStockItem objDrugStockItem = JsonConvert.DeserializeObject<DrugStockItem>(responseString);
                var result = await _MobOPDQuickDB.GetStockitemPrescriptions(objDrugStockItem);
                List<DrugStockItem> dtResult = result;
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtResult));
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Takes StockItemId and StoreLocationId from the body and returns the single integer the
        /// data layer reports for that item at that location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckQuantityAvailableInStock()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int StockItemId = Convert.ToInt32(dic["StockItemId"]);
                int StoreLocationId = Convert.ToInt32(dic["StoreLocationId"]);
                var result = await _MobOPDQuickDB.CheckQuantityAvailableInStock(StockItemId, StoreLocationId);
                // The integer is serialized as a bare JSON number, for example 5 becomes "5",
                // before encryption.
                int intUnitType = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(intUnitType)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the frequency schedule DataSet for one stock item, identified by the StockItemId
        /// key.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFrequencyScheduleInStock()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int StockItemId = Convert.ToInt32(dic["StockItemId"]);
                var result = await _MobOPDQuickDB.GetFrequencyScheduleInStock(StockItemId);
                DataSet ds = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Sends the Prescription from the body to the data layer and returns the Prescription
        /// object it gives back, serialized whole.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIstructionForPrescriptions()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Prescription objPrescription = JsonConvert.DeserializeObject<Prescription>(responseString);
                var result = await _MobOPDQuickDB.GetIstructionForPrescriptions(objPrescription);
                Prescription objData = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objData)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Note the key name drpFrequency. The integer it holds goes to the data layer, and the
        /// quantity comes back as a single JSON number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFrequencyQty()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int intFrequency = Convert.ToInt32(dic["drpFrequency"]);
                var result = await _MobOPDQuickDB.GetFrequencyQty(intFrequency);
                int intQty = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(intQty)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads StockItemId, Total and LocationId; the location key here is LocationId, not
        /// StoreLocationId as in CheckBothQty. The integer result is returned as a single JSON
        /// number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFrequencyQtyTot()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int intStockItemId = Convert.ToInt32(dic["StockItemId"]);
                // float.Parse uses the server's current culture, so "2.5" parses to 2.5 only where
                // a period is the decimal separator. Otherwise it throws and the generic failure
                // reply is sent.
                float intTotal = float.Parse(dic["Total"]);
                int intStoreLocationId = Convert.ToInt32(dic["LocationId"]);
                var result = await _MobOPDQuickDB.GetFrequencyQtyTot(intStockItemId, intTotal, intStoreLocationId);
                int intFrequencyQty = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(intFrequencyQty)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns an integer flag for one stock item.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFlagForStockItem()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                // A blank or whitespace StockItemId becomes 0 instead of failing conversion. A
                // missing key still throws.
                int StockItemId = string.IsNullOrWhiteSpace(dic["StockItemId"]) ? 0 : Convert.ToInt32(dic["StockItemId"]);
                var result = await _MobOPDQuickDB.GetFlagForStockItem(StockItemId);
                int flag = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(flag)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }
        /// <summary>
        /// Returns an integer flag for a stock sub-group at a store location, read from the
        /// SubGroupId and StoreLocationId keys.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFlagForStockItemSubGroup()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int intIdSubGroup = Convert.ToInt32(dic["SubGroupId"]);
                int intIdSubLocation = Convert.ToInt32(dic["StoreLocationId"]);
                var result = await _MobOPDQuickDB.GetFlagForStockItemSubGroup(intIdSubGroup, intIdSubLocation);
                int intFlag = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(intFlag)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }
        /// <summary>
        /// Sends item id, total and store location to the data layer and returns its single integer
        /// answer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckBothQty()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                int intStockItemId = Convert.ToInt32(dic["StockItemId"]);
                float intTotal = float.Parse(dic["Total"]);
                int intStoreLocationId = Convert.ToInt32(dic["StoreLocationId"]);
                var result = await _MobOPDQuickDB.CheckBothQty(intStockItemId, intTotal, intStoreLocationId);
                int intBOth = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(intBOth)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Saves an outpatient examination together with its prescription data and key/value
        /// sections. The result is wrapped in a Tuple whose second item is always an empty string.
        /// </summary>
        [HttpPost]
        public async Task<Tuple<CommonDataOut, string>> SaveBtnClicked()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                OPD objOPD = JsonConvert.DeserializeObject<OPD>(responseString);
                // Vitals are checked before anything is written. A non-null result means a check
                // failed, and the save is skipped entirely.
                var validationResult = ValidateVitalsData(objOPD);
                if (validationResult != null)
                {
                    return new Tuple<CommonDataOut, string>(validationResult, "");
                }
                // The data layer receives UserId equal to CreatedUserId, so whatever UserId the
                // client sent is replaced.
                objOPD.ExaminationData.UserId = objOPD.ExaminationData.CreatedUserId;
                // KeyValuePairs is cast to Dictionary<string, object>. A value of any other
                // runtime type throws InvalidCastException here, which ends in the generic failure
                // reply.
                var result = await _MobOPDQuickDB.SaveBtnClicked(objOPD.PrescriptionData, (Dictionary<string, object>)objOPD.KeyValuePairs, objOPD.ExaminationData);
                // Only Data, StatusCode and StatusMessage are copied from the first item of the
                // data layer's result, so the reply carries exactly what the save reported.
                var _out = new Tuple<CommonDataOut, string>(new CommonDataOut() { Data = result.Item1.Data, StatusCode = result.Item1.StatusCode, StatusMessage = result.Item1.StatusMessage }, "");
                return _out;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception. Its empty second item keeps the shape the same as
            // the success path.
            return new Tuple<CommonDataOut, string>(new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" }, "");
        }
        /// <summary>
        /// Returns null when the save may go ahead and a CommonDataOut describing the first problem
        /// otherwise. A missing, blank or vital-less Vitals entry counts as nothing to check, so
        /// those saves go ahead.
        /// </summary>
        private CommonDataOut ValidateVitalsData(OPD opdentity)
        {
            try
            {
                // Check if KeyValuePairs exists and contains Vitals
                if (opdentity.KeyValuePairs == null ||
                    !opdentity.KeyValuePairs.ContainsKey("Vitals"))
                {
                    return null; // No vitals data to validate, allow operation to continue
                }

                // The Vitals value is expected to be an XML string, for example <x><vital
                // Pulse="72" BPSys="120"/></x>.
                string vitalsXml = opdentity.KeyValuePairs["Vitals"]?.ToString();

                if (string.IsNullOrWhiteSpace(vitalsXml))
                {
                    return null; // No vitals data, allow operation to continue
                }

                // Parse the XML for each parameter
                var (pulse, temperature, bpSys, bpDia, height, weight, spo2, errorResult) = ExtractVitalsFromXml(vitalsXml);

                if (errorResult != null)
                {
                    return errorResult; // Return the error from XML parsing
                }

                // Validate each parameter
                var validationError = ValidateVitalParameters(
                    pulse, temperature, bpSys, bpDia, height, weight, spo2);

                if (validationError != null)
                {
                    return validationError; // Return validation error
                }

                // All validations passed, allow operation to continue
                return null;
            }
            catch (Exception ex)
            {
                // Any exception that is not an XmlException, raised while extracting or checking
                // vitals, is reported as a validation failure, so the save is also skipped in that
                // case.
                Log.Error(ex, "Error validating vitals data");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Error processing vitals data"
                };
            }
        }
        /// <summary>
        /// Returns seven attribute strings plus an error. All values are null with a null error
        /// when no vital element exists. All values are null with an error set when the XML is
        /// malformed.
        /// </summary>
        private (string pulse, string temperature, string bpSys, string bpDia,
        string height, string weight, string spo2, CommonDataOut errorResult) ExtractVitalsFromXml(string vitalsXml)
        {
            try
            {
                // XDocument.Parse throws XmlException on malformed text, which the catch below
                // turns into an "Invalid XML format for vitals" reply.
                XDocument doc = XDocument.Parse(vitalsXml);
                // Descendants searches at any depth and only the first vital element is read. Any
                // later vital elements are ignored.
                XElement vitalsElement = doc.Descendants("vital").FirstOrDefault();

                if (vitalsElement == null)
                {
                    // All nulls with no error make ValidateVitalParameters skip every check, so
                    // the save proceeds.
                    return (null, null, null, null, null, null, null, null);
                }

                // The attribute names are matched case-sensitively and exactly as written,
                // including Temprature and BodyWaight. A missing attribute gives null, and that
                // value is later skipped rather than rejected.
                string pulse = vitalsElement.Attribute("Pulse")?.Value;
                string temperature = vitalsElement.Attribute("Temprature")?.Value;
                string bpSys = vitalsElement.Attribute("BPSys")?.Value;
                string bpDia = vitalsElement.Attribute("BPDia")?.Value;
                string height = vitalsElement.Attribute("Height")?.Value;
                string weight = vitalsElement.Attribute("BodyWaight")?.Value;
                string spo2 = vitalsElement.Attribute("SPO2")?.Value;

                return (pulse, temperature, bpSys, bpDia, height, weight, spo2, null);
            }
            catch (XmlException ex)
            {
                // The caller receives this error in the tuple's last slot and returns it to the
                // client without saving.
                Log.Error(ex, "Error parsing vitals XML data");
                return (null, null, null, null, null, null, null,
                    new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Invalid XML format for vitals"
                    }
                );
            }
        }
        /// <summary>
        /// Checks each non-blank value in a fixed order: pulse, temperature, systolic, diastolic,
        /// height, weight, SPO2. The first failure is returned at once. For example, Pulse "abc"
        /// with BPSys "2000" reports only the pulse error. Blank values are never rejected.
        /// </summary>
        private CommonDataOut ValidateVitalParameters(
                                string pulse, string temperature, string bpSys, string bpDia,
                                string height, string weight, string spo2)
        {
            // Validate Pulse (max 3 digits)
            if (!string.IsNullOrWhiteSpace(pulse))
            {
                var pulseValidation = ValidatePulse(pulse);
                if (pulseValidation != null) return pulseValidation;
            }

            // Validate Temperature (max 3 digits)
            if (!string.IsNullOrWhiteSpace(temperature))
            {
                var tempValidation = ValidateTemperature(temperature);
                if (tempValidation != null) return tempValidation;
            }

            // Validate BP Systolic (max 3 digits)
            if (!string.IsNullOrWhiteSpace(bpSys))
            {
                var bpSysValidation = ValidateBloodPressureSystolic(bpSys);
                if (bpSysValidation != null) return bpSysValidation;
            }

            // Validate BP Diastolic (max 3 digits)
            if (!string.IsNullOrWhiteSpace(bpDia))
            {
                var bpDiaValidation = ValidateBloodPressureDiastolic(bpDia);
                if (bpDiaValidation != null) return bpDiaValidation;
            }

            // Validate Height (max 3 digits)
            if (!string.IsNullOrWhiteSpace(height))
            {
                var heightValidation = ValidateHeight(height);
                if (heightValidation != null) return heightValidation;
            }

            // Validate Weight (max 3 digits)
            if (!string.IsNullOrWhiteSpace(weight))
            {
                var weightValidation = ValidateWeight(weight);
                if (weightValidation != null) return weightValidation;
            }

            // Validate SPO2 (max 3 digits)
            if (!string.IsNullOrWhiteSpace(spo2))
            {
                var spo2Validation = ValidateSPO2(spo2);
                if (spo2Validation != null) return spo2Validation;
            }

            // All validations passed
            return null;
        }
        /// <summary>
        /// Same rule as PulseWiseResultGet: a whole number from 1 to 999, with a parse failure and
        /// a range failure reported by different messages.
        /// </summary>
        private CommonDataOut ValidatePulse(string pulse)
        {
            int intPulse;
            if (!int.TryParse(pulse, out intPulse))
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Pulse must be a valid number."
                };
            }

            if (intPulse < 1 || intPulse > 999)
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Pulse must be a number with a maximum of 3 digits."
                };
            }

            return null;
        }
        /// <summary>
        /// Temperature is a decimal from 1.00 to 999.99, parsed with the current culture. For
        /// example, "98.6" passes and "0.5" fails the range check.
        /// </summary>
        private CommonDataOut ValidateTemperature(string temperature)
        {
            decimal decTemperature;
            if (!decimal.TryParse(temperature, out decTemperature))
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Temperature must be a valid number."
                };
            }

            if (decTemperature < 1.00m || decTemperature > 999.99m)
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Temperature must be a number with a maximum of 3 digits."
                };
            }

            return null;
        }
        /// <summary>
        /// A whole number from 1 to 999. The messages match those of
        /// BloodPressureConfigWiseResultGet, so the client sees identical text from either path.
        /// </summary>
        private CommonDataOut ValidateBloodPressureSystolic(string bpSys)
        {
            int intSystolic;
            if (!int.TryParse(bpSys, out intSystolic))
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "BPSys must be a valid number."
                };
            }

            if (intSystolic < 1 || intSystolic > 999)
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "BPSys must be a number with a maximum of 3 digits."
                };
            }

            return null;
        }
        /// <summary>
        /// A whole number from 1 to 999, checked only after the systolic value has passed.
        /// </summary>
        private CommonDataOut ValidateBloodPressureDiastolic(string bpDia)
        {
            int intDiastolic;
            if (!int.TryParse(bpDia, out intDiastolic))
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "BPDia must be a valid number."
                };
            }

            if (intDiastolic < 1 || intDiastolic > 999)
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "BPDia must be a number with a maximum of 3 digits."
                };
            }

            return null;
        }
        /// <summary>
        /// A whole number from 1 to 999, so a decimal height such as "165.5" is refused as not a
        /// valid number.
        /// </summary>
        private CommonDataOut ValidateHeight(string height)
        {
            int intHeight;
            if (!int.TryParse(height, out intHeight))
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Height must be a valid number."
                };
            }

            if (intHeight < 1 || intHeight > 999)
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Height must be a number with a maximum of 3 digits."
                };
            }

            return null;
        }

        /// <summary>
        /// A decimal from 1.00 to 999.99, the same bounds used by BMIConfigWiseResultGet.
        /// </summary>
        private CommonDataOut ValidateWeight(string weight)
        {
            decimal decWeight;
            if (!decimal.TryParse(weight, out decWeight))
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Weight must be a valid number."
                };
            }

            if (decWeight < 1.00m || decWeight > 999.99m)
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Weight must be a number with a maximum of 3 digits."
                };
            }

            return null;
        }
        /// <summary>
        /// A decimal from 1.00 to 999.99, the same bounds used by SPO2WiseResultGet.
        /// </summary>
        private CommonDataOut ValidateSPO2(string spo2)
        {
            decimal decSPO2;
            if (!decimal.TryParse(spo2, out decSPO2))
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "SPO2 must be a valid number."
                };
            }

            if (decSPO2 < 1.00m || decSPO2 > 999.99m)
            {
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "SPO2 must be a number with a maximum of 3 digits."
                };
            }

            return null;
        }
        /// <summary>
        /// Loads a saved examination for the organisation and returns it as a list of name/value
        /// pairs, serialized as Item1/Item2 objects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetail()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                OPDQuick quickentity = JsonConvert.DeserializeObject<OPDQuick>(responseString);
                quickentity.OrgId = cOrgId;
                var result = await _MobOPDQuickDB.GetExaminationDetail(quickentity);
                List<Tuple<string, object>> strData = result;
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strData)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Deletes an outpatient record, then deletes its document records and the matching stored
        /// files. The reply reports success whenever no exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RemoveOpdQuick()
        {
            try
            {
                long result = 0;
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                // With an object-valued dictionary, Newtonsoft.Json yields long for whole numbers
                // and string for text. The Convert calls below accept either form, for example 42
                // or "42".
                Dictionary<string, object> dic = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseString);
                System.Int64 Sourceid = Convert.ToInt64(dic["SourceId"]);
                int SetupId = Convert.ToInt32(dic["SetupId"]);
                string code = dic["EmployeeCode"].ToString();
                string ParticipantSourceTypeId = dic["ParticipantSourceTypeId"].ToString();
                int locationId = Convert.ToInt32(dic["LocationId"]);
                // The upload mode string read here decides both the base path and whether files
                // are removed from disk or from Azure storage.
                string uploadConfig = helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration", 0)?.ToString();
                short ShowAllDocumentType = 0;
                int orgId = cOrgId;
                // The record is removed before the documents are looked up. If a later step
                // throws, the record is already gone and the client still gets the generic failure
                // reply.
                var resultTask = await _MobOPDQuickDB.RemoveOpdQuick(Sourceid);
                result = resultTask;
                // Documents are fetched with the request's SetupId, employee code, participant
                // source type and location, plus the organisation and upload mode.
                var docs = await _MobOPDQuickDB.GetDocuments(8, SetupId, code, ParticipantSourceTypeId, orgId, uploadConfig, Sourceid, ShowAllDocumentType, locationId);
                DataSet ds = docs;
                string basePath;
                // Only "Different Drive" builds a base path from configuration. Every other value,
                // including null, uses "~/Content/". The match is case-sensitive.
                switch (uploadConfig)
                {
                    case "Local Drive":
                        basePath = "~/Content/";
                        break;
                    case "Different Drive":
                        basePath = $"{_Configuration["appSettings:DocumentPath"]}/";
                        break;
                    case "Azure":
                        basePath = "~/Content/";
                        break;
                    default:
                        basePath = "~/Content/";
                        break;
                }
                // Files whose final extension matches this list, ignoring case, are left in place.
                // Their document records are still deleted.
                var blockedExtensions = new[] { "aspx", "config", "ashx", "js", "css", "ascx", "master", "rpt", "rdlc", "cs", "dll", "asax", "xsd" };
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {

                    // Each row must supply Title, HDId, OpdId, Code and name columns. A missing
                    // column throws and stops the loop, leaving rows not yet visited in place.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        string title = Convert.ToString(row["Title"]);
                        int HDId = Convert.ToInt32(row["HDId"]);
                        string setupid = Convert.ToString(SetupId);
                        string opdIdStr = Convert.ToString(row["OpdId"]);
                        string codeStr = Convert.ToString(row["Code"]);
                        string name = Convert.ToString(row["name"]);

                        // The document record is deleted before the file, and regardless of
                        // whether the file is later deleted.
                        await _MobOPDQuickDB.deleteDocs(HDId, ParticipantSourceTypeId, orgId);
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            // The extension is the text after the last dot. "scan.PDF" gives
                            // "PDF", which is allowed. A name with no dot yields the whole name.
                            var extension = name.Split('.').Last();
                            if (!blockedExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase))
                            {
                                long orgCount = 0;
                                // A missing or non-numeric OpdId leaves orgCount at 0, which
                                // switches the path below to the employee-code folder.
                                long.TryParse(opdIdStr, out orgCount);
                                // For example, base "~/Content/", org 5, title "Lab", SetupId 8,
                                // OpdId 42 and name "a.pdf" give
                                // "~/Content/5/HistoryData/Lab/8/42/a.pdf". With OpdId 0, the Code
                                // value replaces 42.
                                string filePath = orgCount > 0
                                    ? $"{basePath}{orgId}/HistoryData/{title}/{setupid}/{orgCount}/{name}"
                                    : $"{basePath}{orgId}/HistoryData/{title}/{setupid}/{codeStr}/{name}";

                                if (uploadConfig != "Azure")
                                {
                                    // This comparison ignores case, while the switch above does
                                    // not, so "LOCAL DRIVE" uses the web root here but the default
                                    // base path there.
                                    string rootPath = (uploadConfig?.ToLower() == "local drive")
                                        ? Environment.WebRootPath
                                        : _Configuration["appSettings:DocumentPath"];

                                    // Leading tildes and slashes are trimmed and separators
                                    // converted. For example, "~/Content/5/..." becomes
                                    // Content\5\... on Windows, combined under the chosen root.
                                    string filePhysicalPath = Path.Combine(rootPath, filePath.TrimStart('~', '/').Replace("/", Path.DirectorySeparatorChar.ToString()));

                                    if (System.IO.File.Exists(filePhysicalPath))
                                    {
                                        System.IO.File.Delete(filePhysicalPath);
                                    }
                                }
                                else
                                {
                                    // In Azure mode the virtual path, including its "~/Content/"
                                    // prefix, is handed to the storage provider as the file key.
                                    AzureStorageProvider.DeleteFile(filePath);
                                }
                            }
                        }
                    }
                }
                // The value returned by RemoveOpdQuick is overwritten here, so the branches on the
                // next line always take the success side.
                result = 1;

                // The reply data is the number 1, serialized and encrypted.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = result > 0 ? 1 : 0, StatusMessage = result > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns fitness status id/title pairs for the organisation. It reads no request body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FitnessStatusDropdownGet()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                int OrgId = cOrgId;
                var result = await _MobOPDQuickDB.FitnessStatusDropdownGet(OrgId);
                List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> objResult = result;
                // A null or empty list gives "No record found!!!" with StatusCode 0, a reply
                // distinct from the exception reply.
                if (objResult != null && objResult.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult));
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Paged search of outpatient history. Unlike the other actions, it answers with HTTP
        /// results: 400 for a null body, 200 with status, recordCount and encrypted Data on
        /// success, and 500 on any exception.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> MobGetSearchEmployeeMasterWithPagination()
        {
            try
            {
                string responseString;
                using (var sr = new StreamReader(Request.Body))
                {
                    responseString = await sr.ReadToEndAsync();
                }
                LordeFen.Core.Business.ClinicalInformationBE.Examination objAPISearchDataModel = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(responseString);
                // Newtonsoft.Json returns null for an empty body or the literal null, which this
                // check turns into HTTP 400 instead of an exception.
                if (objAPISearchDataModel == null)
                    return BadRequest("Invalid request data");

                // When the organisation setting is true, the employee location filter is set to
                // the requested store location. Otherwise it keeps whatever the client sent.
                if (Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Hrm.IsFilterEmployeeSubLocationWise", 0)))
                {
                    objAPISearchDataModel.EmployeeStoreLocationId = objAPISearchDataModel.StoreLocationId;
                }
                // SetupId is always derived from the organisation, so any SetupId in the body is
                // ignored.
                objAPISearchDataModel.SetupId = LordeFen.Core.IdHelper.GetIntIdForOrg(cOrgId, 8);
                // Non-positive paging values are replaced. For example, PageNumber -3 and PageSize
                // 0 become 1 and 10, while PageNumber 2 and PageSize 25 pass through unchanged.
                objAPISearchDataModel.PageNumber = objAPISearchDataModel.PageNumber <= 0 ? 1 : objAPISearchDataModel.PageNumber;
                objAPISearchDataModel.PageSize = objAPISearchDataModel.PageSize <= 0 ? 10 : objAPISearchDataModel.PageSize;
                // AjaxPostModel is cleared so that any value the client sent does not reach the
                // data layer.
                objAPISearchDataModel.AjaxPostModel = null;
                var result = await _MobOPDQuickDB.MobGetOPDSearchHistoryListWithPagination(objAPISearchDataModel);
                List<LordeFen.Core.Business.ClinicalInformationBE.Examination> resultList = result;
                // The total count is read from the first row's RecordCount. A null or empty list
                // reports 0.
                long recordCount = resultList != null && resultList.FirstOrDefault() != null
                    ? resultList.FirstOrDefault().RecordCount
                    : 0;
                // Only Data is encrypted. status and recordCount go out as plain JSON so the
                // client can page without decrypting.
                return Ok(new { status = "success", recordCount = recordCount, Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The exception is logged in full, but the client receives only a generic message
                // with HTTP 500.
                return StatusCode(500, new { status = "error", message = "Something went wrong" });
            }
        }
    }
}
