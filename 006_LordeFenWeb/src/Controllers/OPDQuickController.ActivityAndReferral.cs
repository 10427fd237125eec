/*
 * Exposes POST actions for the OPD quick screen. Each action reads the raw request body, takes
 * inputs from that body and from the signed-in user's session, calls one data-access object and
 * wraps the outcome in a CommonDataOut envelope. On success the envelope carries StatusCode 1,
 * "Success" and the JSON-serialized result passed through Common.EncryptAPIData_unicode. On any
 * exception the error is logged through Serilog and the envelope carries StatusCode 0 and "Please
 * try again", with Data left unset. Both cases return the envelope normally, so the outcome is
 * signalled only by StatusCode. Bodies come in three shapes: a bare JSON number, a flat JSON
 * object read as a string or long dictionary, or a whole entity such as FitnessCertificate,
 * Referral or Examination.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Serilog;
using LordeFen.Core.Common;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        /// <summary>
        /// Saves an activity certificate sent as a FitnessCertificate JSON object and returns
        /// whatever CreateActivityCertificate produces, serialized into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ActivityDataAdd()
        {
            // Created empty and not filled in this method; it is handed to
            // CreateActivityCertificate as the list argument next to the single certificate.
            List<FitnessCertificate> FitnessCertificates = new List<FitnessCertificate>();
            CommonDataOut commonDataOut = new CommonDataOut();
            // Replaced by the deserialized body. If the body is the JSON literal null, this
            // becomes null, the first property assignment below throws NullReferenceException, and
            // the caller gets StatusCode 0.
            FitnessCertificate _FitnessCertificate = new FitnessCertificate();
            try
            {
                // Disposing the StreamReader at the end of the using block also disposes the
                // underlying Request.Body stream, so the body is read exactly once in this action.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    _FitnessCertificate = JsonConvert.DeserializeObject<FitnessCertificate>(jsonData);
                }

                // Session values overwrite any OrgId, StoreLocationId or user ids that arrived in
                // the body, so the stored certificate carries the signed-in user's organisation,
                // location and user id whatever the client sent. Created and updated user are the
                // same id on this insert.
                _FitnessCertificate.OrgId = SecuritySession.UserProfile.OrgId;
                _FitnessCertificate.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                _FitnessCertificate.CreatedUserId = SecuritySession.UserProfile.UserId;
                _FitnessCertificate.UpdatedUserId = SecuritySession.UserProfile.UserId;

                // OrgId and StoreLocationId are passed again as separate arguments, read from the
                // same session profile, so they match the values just copied onto the certificate.
                var result = await _FitnessCertificateDB.CreateActivityCertificate(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, FitnessCertificates, _FitnessCertificate);

                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                // The exception goes only to the log. A missing key, a malformed number and a
                // database failure all produce the same generic reply, so the log is the only
                // place to tell them apart.
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Expects the body to be a bare JSON number used as the examination id; a body of 1024
        /// gives ExaminationId 1024. A body that is not a number fails in DeserializeObject and
        /// yields StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindActivityAllDatas()
        {
            CommonDataOut commonDataOut;
            long ExaminationId = 0;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    ExaminationId = JsonConvert.DeserializeObject<long>(jsonData);
                }

                // No session value is passed, so this lookup is keyed on the examination id alone.
                var result = await _OPDQuickDB.BindActivityAllDatas(ExaminationId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Takes the same bare-number body as BindActivityAllDatas, but the referral lookup also
        /// receives the session OrgId, scoping the result to the user's organisation.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindReferralDatas()
        {
            CommonDataOut commonDataOut;
            long ExaminationId = 0;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    ExaminationId = JsonConvert.DeserializeObject<long>(jsonData);
                }

                // Goes through _ExaminationDB, while the activity data above comes from
                // _OPDQuickDB.
                var result = await _ExaminationDB.BindReferralDatas(ExaminationId, SecuritySession.UserProfile.OrgId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Body is a bare JSON integer read as a body part id. The dropdown query also receives the
        /// session OrgId. A number larger than Int32 allows fails deserialization and returns
        /// StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> bindBodyPartDropdown()
        {
            CommonDataOut commonDataOut;
            int BodyPartId = 0;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    BodyPartId = JsonConvert.DeserializeObject<int>(jsonData);
                }

                var result = await _OPDQuickDB.bindBodyPartDropdown(BodyPartId, SecuritySession.UserProfile.OrgId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Body is a bare JSON integer passed as CountryId. Unlike the body part dropdown actions,
        /// no organisation id is sent, so the result depends on that country value alone.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindBodyPartImages()
        {
            CommonDataOut commonDataOut;
            int CountryId = 0;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    CountryId = JsonConvert.DeserializeObject<int>(jsonData);
                }

                var result = await _OPDQuickDB.BindBodyPartImages(CountryId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Body is a flat JSON object read as string pairs. For example, {"ExaminationId": 77}
        /// becomes the entry "77", which Convert.ToInt64 turns back into 77.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindFitnessDatas()
        {
            CommonDataOut commonDataOut;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    Dictionary<string, string> results = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                    // A missing ExaminationId key throws KeyNotFoundException and a non-numeric
                    // value throws FormatException; both end in StatusCode 0. A JSON null value
                    // reaches Convert.ToInt64 as a null string and becomes 0, so the lookup then
                    // runs with id 0.
                    var ExaminationId = Convert.ToInt64(results["ExaminationId"]);
                    // The data call runs inside the using block, so the reader is disposed only
                    // after the envelope has been built.
                    var result = await _ExaminationDB.BindFitnessDatas(ExaminationId);
                    commonDataOut = new CommonDataOut()
                    {
                        StatusCode = 1,
                        StatusMessage = "Success",
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Reads no body; the list is selected only by the session OrgId. This one is served by
        /// _ExaminationDB, while bindBodyPartDropdown above goes through _OPDQuickDB with a body
        /// part id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadBodyPartDropdown()
        {
            CommonDataOut commonDataOut;
            try
            {

                var result = await _ExaminationDB.LoadBodyPartDropDown(SecuritySession.UserProfile.OrgId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Reads no body. It passes the session OrgId and the profile's LocationId, which is a
        /// different session property from the StoreLocationId stamped on saved referrals and
        /// certificates.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindReferralDropDowns()
        {
            CommonDataOut commonDataOut;
            try
            {

                var result = await _ExaminationDB.BindReferralDropDowns(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.LocationId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Reads no body and loads the OPD search dropdowns for the session OrgId; any request
        /// content is ignored.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDropdowns()
        {
            CommonDataOut commonDataOut;
            try
            {

                var result = await _OPDQuickDB.BindOPDSearchDropDowns(SecuritySession.UserProfile.OrgId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// The object body must contain both CauseId and IsCustomLog. If either key is missing, the
        /// indexer throws before any data call is made.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindIncidentDropDowns()
        {
            CommonDataOut commonDataOut;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    Dictionary<string, string> results = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                    // CauseId is parsed as a 32-bit integer, so a value above 2147483647 throws
                    // OverflowException and yields StatusCode 0.
                    var CauseId = Convert.ToInt32(results["CauseId"]);
                    // Convert.ToBoolean accepts "true" or "false" in any letter case. Text such as
                    // "1" or "yes" throws FormatException, and a JSON null reaches it as a null
                    // string and gives false.
                    var IsCustomLog = Convert.ToBoolean(results["IsCustomLog"]);
                    var result = await _ExaminationDB.BindIncidentDropDowns(SecuritySession.UserProfile.OrgId, CauseId, IsCustomLog);
                    commonDataOut = new CommonDataOut()
                    {
                        StatusCode = 1,
                        StatusMessage = "Success",
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Needs three keys in the object body. SourceTypeId and ExaminationTypeId are parsed as
        /// 32-bit values and SourceId as 64-bit. For example, 3000000000 is accepted as SourceId
        /// but throws OverflowException in either of the other two, returning StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAdditionalFieldExaminationOPD()
        {
            CommonDataOut commonDataOut;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    Dictionary<string, string> results = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                    var SourceTypeId = Convert.ToInt32(results["SourceTypeId"]);
                    var ExaminationTypeId = Convert.ToInt32(results["ExaminationTypeId"]);
                    var SourceId = Convert.ToInt64(results["SourceId"]);
                    // No session value is passed; the additional fields are selected only by these
                    // three body values.
                    var result = await _ExaminationDB.GetAdditionalFieldExaminationOPD(SourceTypeId, ExaminationTypeId, SourceId);
                    commonDataOut = new CommonDataOut()
                    {
                        StatusCode = 1,
                        StatusMessage = "Success",
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Uses the same IsCustomLog parsing rules as BindIncidentDropDowns. It adds a 64-bit
        /// ExaminationId from the body and the session OrgId to the call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindIncidentDatas()
        {
            CommonDataOut commonDataOut;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    Dictionary<string, string> results = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                    // A JSON null ExaminationId becomes 0 through Convert.ToInt64, while a missing
                    // key throws KeyNotFoundException.
                    var ExaminationId = Convert.ToInt64(results["ExaminationId"]);
                    var IsCustomLog = Convert.ToBoolean(results["IsCustomLog"]);
                    var result = await _ExaminationDB.BindIncidentDatas(ExaminationId, SecuritySession.UserProfile.OrgId, IsCustomLog);
                    commonDataOut = new CommonDataOut()
                    {
                        StatusCode = 1,
                        StatusMessage = "Success",
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Body is a bare JSON number read as a 64-bit employee id; the lookup is also scoped by
        /// the session OrgId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeCompanyId()
        {
            CommonDataOut commonDataOut;
            long EmpId = 0;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    EmpId = JsonConvert.DeserializeObject<long>(jsonData);
                }

                var result = await _OPDQuickDB.GetEmployeeCompanyId(EmpId, SecuritySession.UserProfile.OrgId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }


        /// <summary>
        /// Body is a flat object whose values are read directly as long. For example,
        /// {"ExaminationId": 5, "IncidentLogId": 9} passes 5 and 9 with no Convert step. A value
        /// that cannot be read as a long fails inside DeserializeObject and gives StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveFitness()
        {
            CommonDataOut commonDataOut;
            // Initialised only so the variable is assigned before the try. The body replaces it,
            // and a body of null leaves it null, so the indexer below throws
            // NullReferenceException.
            Dictionary<string, long> results = new Dictionary<string, long>();
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    results = JsonConvert.DeserializeObject<Dictionary<string, long>>(jsonData);
                }
                // Both keys are required; the dictionary indexer throws KeyNotFoundException for a
                // missing one, so nothing is saved unless both ids are present.
                var ExaminationId = results["ExaminationId"];
                var IncidentLogId = results["IncidentLogId"];
                // No session value is passed; the save is keyed only by the two ids taken from the
                // body.
                var result = await _OPDQuickDB.SaveFitness(ExaminationId, IncidentLogId);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// EmpId is parsed to long, but DateOfBirth is passed on as the raw text from the body. No
        /// date parsing or format check happens in this action; the format is whatever the client
        /// sent.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckDate()
        {
            CommonDataOut commonDataOut;
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    Dictionary<string, string> results = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                    var EmpId = Convert.ToInt64(results["EmpId"]);
                    // A JSON null DateOfBirth makes ToString throw NullReferenceException, and a
                    // missing key throws KeyNotFoundException; either ends in StatusCode 0.
                    var DateOfBirth = results["DateOfBirth"].ToString();
                    var result = await _OPDQuickDB.CheckDate(EmpId, DateOfBirth);
                    commonDataOut = new CommonDataOut()
                    {
                        StatusCode = 1,
                        StatusMessage = "Success",
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Saves referrals from a Referral JSON object. The object itself and its referralsList
        /// property are both handed to CreateReferrals.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ReferralDataAdd()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Replaced by the deserialized body. A body of null leaves this null, so the
                // session assignments below throw and the caller gets StatusCode 0.
                Referral _Referral = new Referral();


                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    _Referral = JsonConvert.DeserializeObject<Referral>(jsonData);
                }
                // OrgId, StoreLocationId and CreatedUserId come from the session and overwrite
                // whatever the body held for them.
                _Referral.OrgId = SecuritySession.UserProfile.OrgId;
                _Referral.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                _Referral.CreatedUserId = SecuritySession.UserProfile.UserId;
                // The list argument comes from the same deserialized object, so the client sends
                // the referral rows nested inside the Referral body rather than as a separate
                // payload.
                var result = await _ReferralsExaminationDB.CreateReferrals(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, _Referral.referralsList, _Referral);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Reads no body and passes no arguments, not even session values; the result of
        /// AddPrescriptionClicked on _OPDQuickDB is serialized as is.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddPrescriptionClicked()
        {
            CommonDataOut commonDataOut;
            try
            {
                
                    var result = await _OPDQuickDB.AddPrescriptionClicked();
                    commonDataOut = new CommonDataOut()
                    {
                        StatusCode = 1,
                        StatusMessage = "Success",
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result))
                    };
                

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Body is an Examination object used as the search criteria for the OPD search history,
        /// and the reply is a DataSet rather than an Examination.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindGrid()
        {
            CommonDataOut commonDataOut;
            Examination _Examination = new Examination();
            // Starts as an empty DataSet but is always replaced by the query result before it is
            // serialized on the success path.
            DataSet _OPDSearchHistoryList = new DataSet();
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    _Examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }

                // The whole deserialized Examination is passed, so which of its properties act as
                // filters is decided by GetOPDSearchHistoryList.
                _OPDSearchHistoryList = await _OPDQuickDB.GetOPDSearchHistoryList(_Examination);

                // Newtonsoft writes a DataSet as a JSON object keyed by table name, each table an
                // array of row objects. The client therefore receives table-shaped data whose
                // columns are set by the query.
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_OPDSearchHistoryList))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Has the same Examination-in, DataSet-out shape as BindGrid, but calls
        /// BindEmployeeDetails on _OPDQuickDB.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeDetails()
        {
            CommonDataOut commonDataOut;
            Examination _Examination = new Examination();
            DataSet _OPDSearchHistoryList = new DataSet();

            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    _Examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }

                // Despite its name, _OPDSearchHistoryList here holds the BindEmployeeDetails
                // result, not search history.
                _OPDSearchHistoryList = await _OPDQuickDB.BindEmployeeDetails(_Examination);

                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_OPDSearchHistoryList))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Returns either a freshly loaded examination or the request object itself, depending on
        /// the id the client sent.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SelectEmp()
        {
            CommonDataOut commonDataOut;
            Examination _Examination = new Examination();
            try
            {

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    _Examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }
                // Only a positive ExaminationId triggers a lookup. With 0 or a negative id, the
                // deserialized body is serialized back unchanged; {"ExaminationId":0} returns the
                // fields the client sent plus defaults for any it omitted.
                if (_Examination.ExaminationId > 0)
                {
                    // MainTypeId from the body is passed along with the id. The loaded object then
                    // replaces the request object entirely, so body fields are not merged into the
                    // reply. If the lookup returns null, Data holds the serialized text "null".
                    _Examination = await _ExaminationDB.GetExaminationDetaile(_Examination.ExaminationId, _Examination.MainTypeId);
                }
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_Examination))
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }
        /// <summary>
        /// Body is an Examination passed whole to GetLastPrescription on
        /// _PrescriptionExaminationDB, and the resulting list of Prescription rows is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LastMedicineClicked()
        {
            CommonDataOut commonDataOut;
            Examination _Examination = new Examination();
            try
            {
                
                using (System.IO.StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    _Examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }
                // The empty list is overwritten by the awaited result. If GetLastPrescription
                // returns null, Data carries the serialized text "null" rather than an empty
                // array.
                List<Prescription> reult = new List<Prescription>();
   
                    // No session value is added to the Examination before the call, so the lookup
                    // uses only what the client put in the body.
                    reult = await _PrescriptionExaminationDB.GetLastPrescription(_Examination);
                    commonDataOut = new CommonDataOut()
                    {
                        StatusCode = 1,
                        StatusMessage = "Success",
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(reult))
                    };
              

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }
    }
}
