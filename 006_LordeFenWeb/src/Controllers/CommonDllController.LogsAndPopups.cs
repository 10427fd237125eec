/*
 * Serves a set of POST endpoints that mostly read a JSON body straight from the request stream,
 * pass the parsed values to data helpers or shared controller functions, and wrap the outcome in a
 * CommonDataOut. On success the payload is usually serialized with Newtonsoft and passed through
 * EncryptAPIData_unicode, with StatusCode 1; the CommonPopup actions instead put reparsed search
 * text into Data without that step. An exception thrown inside an action's try block is logged
 * with Serilog and turned into a status of 0, -1 or -101 with a short message rather than passed
 * on. Several actions rely on SecuritySession, either to fill alert fields from the user profile
 * or to cache screen and configuration lists per session.
 */
using Asp.Versioning;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using db = LordeFen.Core.Query;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    public partial class CommonDllController : ControllerBase
    {
        /// <summary>
        /// Builds one combined id/title list for a batch of patient entries. Only entries whose
        /// ParticipantSourceTypeId is 1009 trigger a query and all others are skipped, so a body
        /// with no such entries still returns status 1 with an encrypted empty list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDependentDropDownLists()
        {
            List<PatientRegister> Ids = new List<PatientRegister>();
            // Collects rows from every matching entry across the loop. It is created before the
            // try, but only the success path sends it.
            List<CommonIDTitle<long, string>> CommonIDTitle = new List<CommonIDTitle<long, string>>();
            try
            {
                Dictionary<string, int> dictIds = new Dictionary<string, int>();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var message = await sr.ReadToEndAsync();
                    var StringRead = message;
                    // A JSON body of null leaves Ids null, so the loop below throws and the caller
                    // gets -101 through the catch.
                    Ids = JsonConvert.DeserializeObject<List<PatientRegister>>(StringRead.ToString());
                }

                foreach (var item in Ids)
                {
                    // Only the two fields the check and the query need are copied into a fresh
                    // object; the rest of each entry is ignored.
                    PatientRegister patientRegister = new PatientRegister();
                    patientRegister.ParticipantSourceTypeId = item.ParticipantSourceTypeId;
                    patientRegister.DependentId = item.DependentId;

                    if (patientRegister.ParticipantSourceTypeId == 1009)
                    {
                        var dependentId = patientRegister.DependentId;
                        // The dependent id is appended in its string form directly after the fixed
                        // query text. Results are added in input order, so two matching entries
                        // with the same dependent id give duplicate rows in the output.
                        string Query = db.appointment.GetDependentDescription + dependentId.ToString();
                        CommonIDTitle.AddRange(await clConnObj.ExecuteSQLAsync<CommonIDTitle<long, string>>(Query));
                    }
                }

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CommonIDTitle));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                return commonDataOutObj;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut { StatusCode = -101, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Turns the text/value pairs returned by the shared function into Id/Title pairs, keeping
        /// their order. An empty list and a thrown exception both give status 0, and only the
        /// message tells them apart.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsEmployeeTypeGroupMaster()
        {
            try
            {
                List<CommonIDTitle<string, string>> CompanyList = new();
                CommonIDTitle<string, string> CommonObj;
                var CompanyList1 = await _commonFunctionObj.LoadDropDownsEmployeeTypeGroupMaster();
                foreach (var item in CompanyList1)
                {
                    CommonObj = new CommonIDTitle<string, string>();
                    CommonObj.Id = item.Value;
                    CommonObj.Title = item.Text;
                    CompanyList.Add(CommonObj);
                }
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CompanyList));
                commonDataOutObj.StatusCode = CompanyList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = CompanyList.Count > 0 ? "Success" : "No record found!!!";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Writes one audit activity entry from a flat JSON object of string values. Outside the
        /// mobile path every field is optional, but a value that is present must parse as its
        /// target type, or the catch returns -101.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateAuditActivityLog()
        {
            try
            {
                var SaveResult = 0;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();

                    var StringRead = body;

                    var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(StringRead.ToString());

                    Helper helperObj = new Helper(strConnectionString);
                    bool isEnableAuditLog = false;
                    if (cIsMobile)
                    {
                        // The audit switch is read from user configuration only for mobile
                        // callers, and there OrgId is indexed without a key check, so a missing
                        // OrgId throws. For other callers isEnableAuditLog stays false and is
                        // passed on as false.
                        isEnableAuditLog = Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(int.Parse(result["OrgId"].ToString()), Convert.ToInt64(0), "Security.IsEnableAuditLog", 0).ToString());
                    }
                    // OSTypeId falls back to 3 when OSType is absent or blank.
                    int OSTypeId = 3;
                    string BrowserInformation = string.Empty;
                    if (result.ContainsKey("OSType") && !string.IsNullOrWhiteSpace(result["OSType"]))
                        OSTypeId = Convert.ToInt32(result["OSType"]);
                    if (result.ContainsKey("ScreenDetails") && !string.IsNullOrWhiteSpace(result["ScreenDetails"]))
                        BrowserInformation = result["ScreenDetails"].ToString();
                    // Each field here follows the same rule: a missing key or a blank value gives
                    // 0 or an empty string. For example {"OrgId":"12","UserId":""} gives OrgId 12
                    // and UserId 0, while "UserId":"x" throws a format error.
                    var OrgId = result.ContainsKey("OrgId") && !string.IsNullOrWhiteSpace(result["OrgId"]) ? Convert.ToInt32(result["OrgId"]) : (int)0;
                    var UserId = result.ContainsKey("UserId") && !string.IsNullOrWhiteSpace(result["UserId"]) ? Convert.ToInt64(result["UserId"]) : (long)0;
                    var SessionId = result.ContainsKey("SessionId") && !string.IsNullOrWhiteSpace(result["SessionId"]) ? result["SessionId"] : string.Empty;
                    var ScreenId = result.ContainsKey("ScreenId") && !string.IsNullOrWhiteSpace(result["ScreenId"]) ? Convert.ToInt32(result["ScreenId"]) : (int)0;
                    var Activity = result.ContainsKey("Activity") && !string.IsNullOrWhiteSpace(result["Activity"]) ? result["Activity"] : string.Empty;
                    var RecordSourceId = result.ContainsKey("RecordSourceId") && !string.IsNullOrWhiteSpace(result["RecordSourceId"]) ? Convert.ToInt64(result["RecordSourceId"]) : (long)0;
                    var RecordDetail = result.ContainsKey("RecordDetail") && !string.IsNullOrWhiteSpace(result["RecordDetail"]) ? result["RecordDetail"] : string.Empty;
                    // The record source type is read from the key SourceTypeId, not from a key
                    // named RecordSourceTypeId.
                    var RecordSourceTypeId = result.ContainsKey("SourceTypeId") && !string.IsNullOrWhiteSpace(result["SourceTypeId"]) ? Convert.ToInt32(result["SourceTypeId"]) : (int)0;
                    var ScreenDetails = result.ContainsKey("ScreenDetails") && !string.IsNullOrWhiteSpace(result["ScreenDetails"]) ? result["ScreenDetails"] : string.Empty;
                    // All gathered values go to the audit helper in one call, and no result from
                    // it is inspected here.
                    await AuditHelper.CreateAuditActivityLog(OrgId, UserId, SessionId, ScreenId, Activity, RecordSourceId, RecordDetail, OSTypeId, RecordSourceTypeId, isEnableAuditLog, cIsMobile, BrowserInformation);
                    // SaveResult becomes 1 once the helper call returns, so the response only says
                    // that nothing threw; it carries no result from the log write itself.
                    SaveResult = 1;
                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SaveResult));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    return commonDataOutObj;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -101, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Changes a provider appointment status and, when the update reports a positive result,
        /// sends an alert chosen by the new status. Completed, Incomplete and Cancelled each map to
        /// their own alert feature, and any other status is saved without an alert.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ChangeProviderAppointmentStatus()
        {

            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            ProviderAppointment providerAppointmentAddIn = new ProviderAppointment();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var message = await reader.ReadToEndAsync();
                    var body = message;
                    providerAppointmentAddIn = JsonConvert.DeserializeObject<ProviderAppointment>(body);
                }

                // A result above 0 counts as success. A result of 0 or below gives -101 "Error in
                // data" and sends no alert.
                var Result = await commonUtilityDB.ChangeProviderAppointmentStatus(providerAppointmentAddIn);

                if (Result > 0)
                {
                    // The alert payload takes the appointment id from the request, but the user
                    // and organisation come from the session profile, not from the request body.
                    SMSPredefine smsPredefineObj = new SMSPredefine();
                    smsPredefineObj.FirstAppointmentId = providerAppointmentAddIn.Id;
                    smsPredefineObj.ScriptType = "StoredProcedure";
                    smsPredefineObj.IsMobileNotification = true;
                    smsPredefineObj.UserId = SecuritySession.UserProfile.UserId;
                    smsPredefineObj.OrgId = SecuritySession.UserProfile.OrgId;

                    AlertNotification alertNotification = new AlertNotification(strConnectionString, configuration, appSettings);

                    // Alerts go out only after the status change has been saved, so an exception
                    // while sending one lands in the catch and returns -1 even though the new
                    // status is already stored.
                    if (providerAppointmentAddIn.StatusId == (Int32)ProviderAppointmentStatusEnums.ProviderAppointmentStatus.Completed)
                    {
                        //This is used to send alert to the employee when the status of provider appoint is changed to Completed
                        await alertNotification.SendAlert((Int16)AlertFeatureEnums.AlertFeature.HC_Employee_Provider_Appointment_Completed, smsPredefineObj, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                    }
                    else if (providerAppointmentAddIn.StatusId == (Int32)ProviderAppointmentStatusEnums.ProviderAppointmentStatus.Incomplete)
                    {
                        //This is used to send alert to the employee when the status of the provider appoint is changed to In Complete
                        await alertNotification.SendAlert((Int16)AlertFeatureEnums.AlertFeature.HC_Employee_Provider_Appointment_Incomplete, smsPredefineObj, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                    }
                    else if (providerAppointmentAddIn.StatusId == (Int32)ProviderAppointmentStatusEnums.ProviderAppointmentStatus.Cancelled)
                    {
                        //This is used to send alert to the employee when the status of the provider appointment is changed to Cancelled.
                        await alertNotification.SendAlert((Int16)AlertFeatureEnums.AlertFeature.HC_Employee_Provider_Appointment_Cancelled, smsPredefineObj, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                    }


                    // The caller gets the encrypted status update result, not any outcome of the
                    // alert.
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Data Save Successfully.";
                }
                else
                {

                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "Error in data";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                // Failures inside the try return -1 with an administrator message, unlike the 0 or
                // -101 that the other actions in this class return.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Adds one provider appointment log entry. Id, StatusId, CreatedUserId and Remark are read
        /// without key checks, so a missing key or a non-numeric id throws and returns -101, while
        /// Remark may be any text.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ProviderAppointmentLog()
        {
            try
            {
                var SaveResult = 0;
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var StringRead = body;
                    var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(StringRead.ToString());
                    await commonUtilityDB.ProviderAppointmentLog(Convert.ToInt64(result["Id"]), Convert.ToInt32(result["StatusId"]), Convert.ToInt64(result["CreatedUserId"]), Convert.ToString(result["Remark"]));
                    // As with the audit log, the 1 sent back only says the call finished without
                    // throwing.
                    SaveResult = 1;
                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SaveResult));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    return commonDataOutObj;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -101, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the appointment log DataSet for the posted criteria. The data is sent only when
        /// CheckDsIsNull returns true; otherwise the caller gets status 0 "Please try again", the
        /// same answer as on an exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ProviderAppointmentLogGet()
        {
            try
            {
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                MedicalTeamReview tcGet;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var _json = await sr.ReadToEndAsync();
                    var StringRead = _json;
                    tcGet = JsonConvert.DeserializeObject<MedicalTeamReview>(StringRead.ToString());
                }

                DataSet ds = await commonUtilityDB.ProviderAppointmentLogGet(tcGet);

                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same flow as ProviderAppointmentLogGet, but it calls the health indicator log method;
        /// the two differ only in that data call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ProviderAppointmentHealthIndicatorLogGet()
        {
            try
            {
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                MedicalTeamReview tcGet;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var _json = await sr.ReadToEndAsync();
                    var StringRead = _json;
                    tcGet = JsonConvert.DeserializeObject<MedicalTeamReview>(StringRead.ToString());
                }

                DataSet ds = await commonUtilityDB.ProviderAppointmentHealthIndicatorLogGet(tcGet);

                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes one row by organisation, id and table name. The data layer's result is mapped so
        /// that -101 gives status -101 "Record referred can not be deleted", 0 gives -1, and any
        /// other value, including another negative such as -5, gives 1 "Success".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteRecord()
        {
            var iResult = 0;
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            try
            {
                Dictionary<string, string> jsonObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var message = await sr.ReadToEndAsync();
                    var _json = message;
                    jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(_json.ToString());
                }

                // All three keys must be present. A missing key or a non-numeric OrgId or Id
                // throws, and the catch returns status 0.
                iResult = await commonUtilityDB.DeleteRecord(Convert.ToInt32(jsonObject["OrgId"]), Convert.ToInt64(jsonObject["Id"]), jsonObject["TableName"]);

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(iResult));
                commonDataOutObj.StatusCode = iResult == -101 ? -101 : iResult == 0 ? -1 : 1;
                commonDataOutObj.StatusMessage = iResult == -101 ? "Record referred can not be deleted" : iResult == 0 ? "Error in loading data" : "Success";

                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Forwards the parsed body as an untyped object to GetNames. The result counts as found
        /// when its string form is not empty, and then the result itself, not that string, is
        /// serialized and encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AutoComplete()
        {
            try
            {
                object data;
                using (var sr = new StreamReader(Request.Body))
                {
                    var message = await sr.ReadToEndAsync();
                    var _json = message;
                    data = JsonConvert.DeserializeObject<object>(_json);
                }

                var jsonData = await _commonController.GetNames(data);

                if (!string.IsNullOrEmpty(jsonData.ToString()))
                {
                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(jsonData));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    return commonDataOutObj;
                }
                else
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Runs the shared common search on the parsed body. Data is not encrypted here: the
        /// result's Value text is parsed again and its string form is stored as it is.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CommonPopup()
        {
            try
            {
                object data;
                using (var sr = new StreamReader(Request.Body))
                {
                    var message = await sr.ReadToEndAsync();
                    var _json = message;
                    data = JsonConvert.DeserializeObject<object>(_json);
                }

                var jsonData = await _commonController.BindCommonSearch(data);

                if (jsonData != null)
                {
                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    // The Value text must be valid JSON. It is parsed and turned back into text,
                    // and a parse failure gives status 0 through the catch.
                    commonDataOutObj.Data = JsonConvert.DeserializeObject<object>(jsonData.Value.ToString()).ToString();
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    return commonDataOutObj;
                }
                else
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same as CommonPopup above, but the search input comes from model binding under the
        /// action name CommonPopupObject instead of from reading the body by hand.
        /// </summary>
        [HttpPost]
        [ActionName("CommonPopupObject")]
        public async Task<CommonDataOut> CommonPopup(object obj)
        {
            try
            {
                var jsonData = await _commonController.BindCommonSearch(obj);

                if (jsonData != null)
                {
                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    commonDataOutObj.Data = JsonConvert.DeserializeObject<object>(jsonData.Value.ToString()).ToString();
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    return commonDataOutObj;
                }
                else
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Runs the paged employee search for the posted criteria. Status is 1 when the page holds
        /// any rows and 0 when it is empty, and in both cases the whole pagination result is
        /// encrypted into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeGeneralDetails()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var message = await sr.ReadToEndAsync();
                    var _json = message;
                    var obj = JsonConvert.DeserializeObject<EmployeeSearchDetail>(_json.ToString());


                    PaginationResult<EmployeeSearchDetail> searchResult = await _commonFunctionObj.BindEmployeeGeneralDetails(obj);

                    CommonDataOut commonDataOutObj = new CommonDataOut();
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(searchResult));
                    commonDataOutObj.StatusCode = searchResult.Data.Count > 0 ? 1 : 0;
                    commonDataOutObj.StatusMessage = searchResult.Data.Count > 0 ? "Success" : "No record found!!!";
                    return commonDataOutObj;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Starts from the session's configuration items, or from a new dictionary when there are
        /// none, then sets three flags from appSettings. Each flag defaults to "false" when the
        /// setting or the configuration is missing. Since those three keys are always set, Count is
        /// at least 3, so the status is 1 unless something throws.
        /// </summary>
        [HttpPost]
        public CommonDataOut GetConfigurationItemList()
        {
            try
            {
                Dictionary<string, string> ConfigurationItemList = SecuritySession.ConfigurationItemList ?? new();
                // Indexer assignment replaces any value that the dictionary already held for these
                // keys.
                ConfigurationItemList["IsChatAllowed"] = configuration?["appSettings:IsChatAllowed"] ?? "false";
                ConfigurationItemList["ShowDependencyDescription"] = configuration?["appSettings:ShowDependencyDescription"] ?? "false";
                ConfigurationItemList["IsWellness"] = configuration?["appSettings:IsWellness"] ?? "false";

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ConfigurationItemList));
                commonDataOutObj.StatusCode = ConfigurationItemList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = ConfigurationItemList.Count > 0 ? "Success" : "No record found!!!";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns all screens for a logged-in user, reading the session cache first. A null or
        /// empty cached list triggers a load through SecurityObject, and the loaded list is stored
        /// back in the session so later calls skip that load. With no user profile the action
        /// returns status 0.
        /// </summary>
        [HttpPost]
        public CommonDataOut GetAllScreen()
        {
            try
            {
                if (SecuritySession.UserProfile != null)
                {
                    List<LordeFen.Core.Framework.BaseFrameworkBE.Screen> Screens = SecuritySession.ScreenListData;
                    if (Screens == null || Screens.Count <= 0)
                    {
                        Screens = SecurityObject.GetAllScreen();
                        SecuritySession.ScreenListData = Screens;
                    }
                    return new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Screens)) };
                }
                else
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Turns tab-separated lines of text into a DataSet with one table. The first line supplies
        /// the column names, and each later non-empty line becomes one row, with every value kept
        /// as a string.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDataToPasteToGridView()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            DataTable dt = new DataTable();
            Dictionary<string, string> copiedData = new Dictionary<string, string>();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var StringRead = body;
                    copiedData = JsonConvert.DeserializeObject<Dictionary<string, string>>(StringRead);
                }
                // TxtCopied is read without a key check. If the key is missing the read throws,
                // and the catch returns the object created above with no status or data set by
                // this method.
                string txtCopied = copiedData["TxtCopied"];
                int j = 0;
                // Only the first line is used here, since j stops being 0 after it. Lines are
                // split on '\n' alone, so text with "\r\n" endings keeps a trailing '\r' on the
                // last column name and on the last cell of each row. If the first line is empty no
                // columns are added, and any later non-empty line then throws when its first cell
                // is written.
                foreach (string sRow in txtCopied.Split('\n'))
                {
                    if (j == 0)
                    {
                        if (!string.IsNullOrEmpty(sRow))
                        {
                            int i = 0;
                            foreach (string rCell in sRow.Split('\t'))
                            {
                                // Repeated header names make Columns.Add throw, which ends the
                                // parse through the catch.
                                dt.Columns.Add(rCell);
                                i++;
                            }
                        }
                        j++;
                    }
                }

                int j1 = 0;
                // This second pass skips the first line and every empty line, and fills a new row
                // cell by cell. For example "A\tB\n1\t2\n\n3\t4" yields columns A and B and two
                // rows, (1,2) and (3,4). A line with more cells than there are columns throws,
                // while a line with fewer leaves the rest of its row empty.
                foreach (string sRow in txtCopied.Split('\n'))
                {
                    if (j1 > 0)
                    {
                        if (!string.IsNullOrEmpty(sRow))
                        {
                            dt.Rows.Add();
                            int i = 0;
                            foreach (string rCell in sRow.Split('\t'))
                            {
                                dt.Rows[dt.Rows.Count - 1][i] = rCell;
                                i++;
                            }
                        }
                    }
                    j1++;
                }
                var ds = new DataSet();
                ds.Tables.Add(dt);
                // Status and data are set only after the whole text has been parsed, so a partly
                // built table is never sent.
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
    }
}
