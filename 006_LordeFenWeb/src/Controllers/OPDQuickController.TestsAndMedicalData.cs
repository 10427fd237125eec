/*
 * Exposes HTTP POST actions of the OPD quick screen for incidents, additional fields, test
 * requests, auto-calculated values, habits, outside medicines, dependents and medical data or
 * certificates. Each action reads the raw request body as JSON, deserializes it into a model, a
 * string dictionary or a bare number, and hands it to one of the data-access members (_OPDQuickDB,
 * _TestRequetDB, _ExaminationSetupDB, _ExaminationCommonDB, _FitnessCertificateDB). The result is
 * serialized back to JSON, passed through Common.EncryptAPIData_unicode and wrapped in a
 * CommonDataOut with StatusCode 1. Any exception is logged with Serilog and turned into StatusCode
 * 0 with "Please try again" and no Data. Organisation, user and store location come from
 * SecuritySession.UserProfile rather than the request wherever the code needs them.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        /// <summary>
        /// Stores an accident log sent as JSON and returns the new record's id, which
        /// _OPDQuickDB.IncidentLogAdd produces as a long.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> IncidentLogAdd()
        {
            // The try covers body reading, deserialization and the database call, so a malformed
            // body and a database error both end in the same failure response.
            try
            {
                string body;
                AccidentLog accidentLog;
                // Disposing a StreamReader built this way also disposes Request.Body, so the body
                // can be read only once per action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                // Property names in the JSON must match AccidentLog members; any that don't match
                // are left at their defaults rather than rejected.
                accidentLog = JsonConvert.DeserializeObject<AccidentLog>(body);
                long createdid = await _OPDQuickDB.IncidentLogAdd(accidentLog);
                // The id is serialized before encryption, so a created id of 57 goes out as the
                // encrypted text "57".
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(createdid))
                };
            }
            catch (Exception exc)
            {
                // The exception message doubles as the log message template, and the exception
                // itself is attached to the log event.
                Log.Error(exc, exc.Message);
            }
            // Reached only after a caught exception, because the success path returns inside the
            // try.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Takes the same AccidentLog payload as IncidentLogAdd but stores it through
        /// _ExaminationCommonDB.AdditionalFieldAdd, returning the id that call produces.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AdditionalFieldAdd()
        {
            try
            {
                string body;
                AccidentLog accidentLog;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                accidentLog = JsonConvert.DeserializeObject<AccidentLog>(body);
                long createdid = await _ExaminationCommonDB.AdditionalFieldAdd(accidentLog);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(createdid))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Searches visit appointments with filters sent as a flat JSON object of key/value pairs
        /// and returns the matching tables.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchVisitingAppointments()
        {
            try
            {
                string body;
                Dictionary<string, string> requestObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                // Every value must be a JSON scalar so it can become a string; a nested object or
                // array makes deserialization throw and the caller gets the failure response.
                requestObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                // Newtonsoft serializes a DataSet as an object keyed by table name, each holding
                // an array of row objects, and the client decrypts and reads that shape.
                DataSet modelData = await _OPDQuickDB.SearchVisitingAppointments(requestObject);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Loads the test rows for an examination, passing the whole TestRequest model to
        /// BindTestDatasByExaminationId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindTestGrid()
        {
            try
            {
                string body;
                TestRequest testRequest;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                testRequest = JsonConvert.DeserializeObject<TestRequest>(body);
                DataSet modelData = await _OPDQuickDB.BindTestDatasByExaminationId(testRequest);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Saves edited test grid rows in one call: the body must be a JSON array of TestRequest
        /// objects, and the long returned by UpdateTestRequestDetail is sent back as is.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> saveTestRequestsGrid()
        {
            try
            {
                string body;
                List<TestRequest> testRequest;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                testRequest = JsonConvert.DeserializeObject<List<TestRequest>>(body);
                long modelData = await _TestRequetDB.UpdateTestRequestDetail(testRequest);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Saves a single test request through TestRequestUpdate and returns its long result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> saveTestRequest()
        {
            try
            {
                string body;
                TestRequest testRequest;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                testRequest = JsonConvert.DeserializeObject<TestRequest>(body);
                long AddTestRequest = await _TestRequetDB.TestRequestUpdate(testRequest);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AddTestRequest))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Saves auto-calculated examination values and may then mail the pathology output; it
        /// returns a tuple of the usual encrypted envelope and the mail link, which stays empty
        /// when no mail was sent.
        /// </summary>
        [HttpPost]
        public async Task<Tuple<CommonDataOut, string>> SaveAutocalculateValues()
        {
            try
            {
                // The helper is built per request from strConnectionString and is used here only
                // to read one user configuration value.
                var configurationHelper = new Helper(strConnectionString);
                string examinationJsonData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    examinationJsonData = await sr.ReadToEndAsync();
                }
                // The body is read as a loosely typed dictionary because it serves two purposes:
                // the "str" entry for the save and the full object as an Examination.
                var body = JsonConvert.DeserializeObject<Dictionary<string, object>>(examinationJsonData);
                // The user profile values are converted to numbers; an empty or non-numeric
                // profile value throws, and the action falls through to the failure tuple.
                int OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                long UserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                int StoreLocationId = Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId);

                // A body without a "str" key throws KeyNotFoundException before anything is saved.
                string strToken = body["str"].ToString();
                // Serializing the dictionary back to JSON and deserializing it as Examination maps
                // the same request onto the typed model without reading the body twice.
                Examination examination = JsonConvert.DeserializeObject<Examination>(JsonConvert.SerializeObject(body));
                // The values are saved before the mail step, so a failure while reading the
                // configuration or sending mail still returns the failure tuple after the save has
                // already run.
                int AutoCalculationValues = await _OPDQuickDB.saveAutocalculateValues(strToken);
                string mailSendUri = string.Empty;
                bool BindIncludeRadiology = false;
                // Reads the per user and store location setting "OPD.AutoSendPathologyToMail"; the
                // value must be something Convert.ToBoolean accepts, otherwise it throws into the
                // catch.
                BindIncludeRadiology = Convert.ToBoolean(configurationHelper.GetUserConfigurationValueDirect(OrgId, UserId, "OPD.AutoSendPathologyToMail", StoreLocationId));
                if (BindIncludeRadiology)
                {
                    // The flag passed on is always true here, since this branch runs only when the
                    // setting is on.
                    string MailSendUrl = await SendMailPathology(examination, BindIncludeRadiology);
                    mailSendUri = MailSendUrl;
                }


                var result = new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AutoCalculationValues))
                };
                // Only the first item is encrypted; the mail link travels as plain text in the
                // second item.
                return Tuple.Create(result, mailSendUri);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            // On failure the mail link is an empty string, so the caller can test it the same way
            // in both outcomes.
            return Tuple.Create(new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" }, string.Empty);
        }
        /// <summary>
        /// Returns habit and hygiene data for the criteria in the HabitHygine body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindHabits()

        {
            try
            {
                string body;
                HabitHygine habitHygine;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                habitHygine = JsonConvert.DeserializeObject<HabitHygine>(body);
                DataSet modelData = await _OPDQuickDB.BindHabits(habitHygine);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns test results for filters sent as a flat string dictionary, using the same body
        /// rules as SearchVisitingAppointments.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindTestResults()
        {
            try
            {
                string body;
                Dictionary<string, string> requestObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                requestObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                DataSet modelData = await _OPDQuickDB.BindTestResults(requestObject);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Deletes one outside medicine detail; the body is the bare id as a JSON number, for
        /// example 42, not an object that wraps it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteOutSideMedicinebyid()
        {
            try
            {
                long outSideMedicinedetailid = 0;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                outSideMedicinedetailid = JsonConvert.DeserializeObject<long>(body);
                // The int from the data layer is returned to the client unchanged; this action
                // does not interpret its value.
                int modelData = await _OPDQuickDB.DeleteOutSideMedicinebyid(outSideMedicinedetailid);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Unlike the delete action, the id here comes in an object under the key
        /// "outSideMedicinedetailid", and a missing key throws and gives the failure response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOutSideMedicinebyid()
        {
            try
            {
                string body;
                Dictionary<string, string> requestObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                requestObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                // Convert.ToInt32 runs before widening to long, so an id text above Int32.MaxValue
                // (2147483647) throws OverflowException and the request fails.
                long outSideMedicinedetailid = Convert.ToInt32(requestObject["outSideMedicinedetailid"]);

                DataSet modelData = await _OPDQuickDB.GetOutSideMedicinebyid(outSideMedicinedetailid);

                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Saves an outside medicine entry from a flat string dictionary and returns the DataSet
        /// that SaveOutSideMedicine gives back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveOutSideMedicine()
        {
            try
            {
                string body;
                Dictionary<string, string> requestObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                requestObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                DataSet modelData = await _OPDQuickDB.SaveOutSideMedicine(requestObject);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns an employee's examination details for filters sent as a flat string dictionary.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeExaminationDetails()
        {
            try
            {
                string body;
                Dictionary<string, string> requestObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                requestObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                DataSet modelData = await _OPDQuickDB.BindEmployeeExaminationDetails(requestObject);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Reads no body: the incident types are filtered only by the organisation in the session
        /// profile.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindIncidentTypeDropDown()
        {
            try
            {
                DataSet ds = await _OPDQuickDB.BindIncidentTypeDropDown(SecuritySession.UserProfile.OrgId);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Lists incidents that match the search fields in a flat string dictionary body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchIncidentsListGet()
        {
            try
            {
                string body;
                Dictionary<string, string> requestObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                requestObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                DataSet modelData = await _OPDQuickDB.SearchIncidentsListGet(requestObject);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Takes no input at all and returns whatever BindDoctorDropdownVisit yields, serialized
        /// and encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDoctorDropdownVisit()
        {
            try
            {
                var modelData = await _OPDQuickDB.BindDoctorDropdownVisit();
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns the dependents of a patient whose id is sent as a bare JSON number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDependents()
        {
            // Declared outside the try and left at 0 if parsing fails; no code after the catch
            // reads it.
            long patientid = 0;
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                patientid = JsonConvert.DeserializeObject<long>(body);
                var modelData = await _OPDQuickDB.BindDependents(patientid);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Loads a patient's medical data scoped to the session organisation, with the patient id
        /// sent as a bare JSON number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindMedicalDatas()
        {
            long patientid = 0;
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                patientid = JsonConvert.DeserializeObject<long>(body);
                var modelData = await _ExaminationSetupDB.BindMedicalDatas(patientid, SecuritySession.UserProfile.OrgId);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns disease-system data for the patient id sent as a bare JSON number, with no
        /// organisation filter added here.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiseaseSystemDatas()
        {
            long patientid = 0;
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                patientid = JsonConvert.DeserializeObject<long>(body);
                var modelData = await _ExaminationSetupDB.GetDiseaseSystemDatas(patientid);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(modelData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Creates a medical certificate record from a FitnessCertificate body and, on the first
        /// save, sends the certificate mail; it returns both the save result and the mail link.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MedicalDataAdd()
        {
            // The certificate list is always passed to CreateMedicalCertificate empty; only the
            // single Medicaldata object carries the request content.
            List<FitnessCertificate> FitnessCertificates = new List<FitnessCertificate>();
            FitnessCertificate Medicaldata = new FitnessCertificate();
            string mailSendUrl = string.Empty;
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    // A body of "null" yields a null object, and the property assignments below
                    // then throw into the catch.
                    Medicaldata = JsonConvert.DeserializeObject<FitnessCertificate>(data);
                }
                // The organisation, store location and user ids are overwritten from the session,
                // so the client's values for these four fields never reach the database.
                Medicaldata.OrgId = SecuritySession.UserProfile.OrgId;
                Medicaldata.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                Medicaldata.CreatedUserId = SecuritySession.UserProfile.UserId;
                Medicaldata.UpdatedUserId = SecuritySession.UserProfile.UserId;
                // The session organisation and store location are passed again as separate
                // arguments along with the stamped model.
                var Result = await _FitnessCertificateDB.CreateMedicalCertificate(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, FitnessCertificates, Medicaldata);
                // Mail is sent only when the save returned a non-zero result and the client marked
                // this as the first save, so later updates don't resend it.
                if (Result != 0 && Medicaldata.IsFirstTime)
                {
                    // The certificate is found by Medicaldata.SourceId, which comes from the
                    // client body.
                    mailSendUrl = await SendMedicalCertificate(Medicaldata.SourceId);
                }
                // The anonymous object serializes as {"Result": …, "mailSendUrl": …}, and
                // mailSendUrl is an empty string when no mail was sent.
                var returnData = new
                {
                    Result,
                    mailSendUrl
                };
                // Unlike SaveAutocalculateValues, the mail link here sits inside the encrypted
                // Data rather than beside it.
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnData))
                };
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
