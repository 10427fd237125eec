/*
 * Serves a set of POST endpoints for a quick outpatient screen, each of which reads the whole
 * request body as JSON, binds it to a number, a dictionary or an entity, and hands it to the
 * controller's _OPDQuickDB field (or _ExaminationDB for history saving). Every result is
 * serialized with Newtonsoft, passed through Common.Common.EncryptAPIData_unicode, and wrapped in
 * a CommonDataOut with StatusCode 1 and "Success". Any exception on the way is logged through
 * Serilog and turned into StatusCode 0 with "Please try again" and no Data. The endpoints keep no
 * state between calls, so the client can call them in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System.Data;
using LordeFen.SessionHelper;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Common = LordeFen.Core.Common;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        /// <summary>
        /// Checks a list of prescription lines against the data layer and rejects the whole list at
        /// the first line whose second tuple value is the string "0".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckPrescriptionGride()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                // The body stream is read to the end once and then disposed with the reader, so
                // each action reads it here and parses the text after that.
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                // The body must be a JSON array of Prescription objects; a non-array body throws
                // and falls through to the generic failure reply.
                List<Prescription> _Prescription = JsonConvert.DeserializeObject<List<Prescription>>(jsondata);

                List<Tuple<string, string>> dt = await _OPDQuickDB.BindPrescriptionGride(_Prescription);

                // Only the first failing line is reported, because the loop returns at once; later
                // lines are not checked.
                for (int i = 0; i < dt.Count; i++)
                {
                    if (dt[i].Item2 == "0")
                    {
                        // Data holds the zero-based index as plain, unencrypted text: for three
                        // lines where only the second has Item2 "0", Data is "1". The client gets
                        // no list back in this case.
                        return new CommonDataOut { StatusCode = 0, StatusMessage = "Prescribed quantity is not equal to available quantity", Data = i.ToString() };
                    }
                }

                // An empty input list reaches this line with nothing to check, so it still returns
                // success. Each tuple serializes with Item1 and Item2 properties.
                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };
            }
            catch (Exception ex)
            {
                // The exception text goes only to the log; the caller always sees the same generic
                // message.
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Loads examination detail for the OPDQuick entity bound from the body; this overload
        /// takes the entity, while GetExaminationDetails below takes an employee number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetail()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                OPDQuick _OPDQuick = JsonConvert.DeserializeObject<OPDQuick>(jsondata);

                List<Tuple<string, dynamic>> dt = await _OPDQuickDB.GetExaminationDetail(_OPDQuick);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Takes a bare JSON number as the body, for example 1234, and returns the related view
        /// lists as a serialized DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeViewLists()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                long PatientID = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                // A body that is not a number that fits in a long throws here and yields the
                // generic failure reply.
                PatientID = JsonConvert.DeserializeObject<long>(jsondata);

                DataSet ds = await _OPDQuickDB.BindEmployeeViewLists(PatientID);

                // Newtonsoft writes a DataSet as an object keyed by table name, each holding an
                // array of row objects, so the client reads tables by name.
                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Same shape as BindEmployeeViewLists, but the number is passed to the long overload of
        /// GetExaminationDetail.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetails()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut(); ;
            try
            {
                long EmployeeID=0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                EmployeeID = JsonConvert.DeserializeObject<long>(jsondata);

                DataSet DS = await _OPDQuickDB.GetExaminationDetail(EmployeeID);
               
                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DS)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Turns a selected cause id, sent as a bare JSON integer, into a list of name and value
        /// pairs from the data layer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CauseDropDownChanged()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                int CauseId = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                // The value must fit in an int; larger numbers throw and come back as "Please try
                // again".
                CauseId = JsonConvert.DeserializeObject<int>(jsondata);

                List<Tuple<string, dynamic>> dt = await _OPDQuickDB.CauseDropDownChanged(CauseId);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Returns default values for the examination template whose id is the bare JSON integer in
        /// the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SetDetaultVal()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                int examTempId = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                examTempId = JsonConvert.DeserializeObject<int>(jsondata);

                DataSet dt = await _OPDQuickDB.SetDetaultVal(examTempId);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Takes no body at all; the ranges come straight from the data layer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut>getConfigurationRanges()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                DataSet Ds = await _OPDQuickDB.getConfigurationRanges();

                // A true result from CheckDsIsNull is treated as having records to send; false
                // leads to the "No record found!!!" branch.
                if (Common.Common.CheckDsIsNull(Ds))
                {
                    _CommonDataOut.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Ds));
                    _CommonDataOut.StatusCode = 1;
                    _CommonDataOut.StatusMessage = "Success";
                }
                else
                {
                    // StatusCode 0 is used both here and for exceptions, so the client tells them
                    // apart only by StatusMessage.
                    _CommonDataOut.StatusCode = 0;
                    _CommonDataOut.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Looks up a string for the hospital id given as a bare JSON integer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HospitalDropDownChanged()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                int HospitalId = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                HospitalId = JsonConvert.DeserializeObject<int>(jsondata);

                string dt = await _OPDQuickDB.HospitalDropDownChanged(HospitalId);

                // The string result is serialized again, so the client receives a JSON string
                // literal with its own quotes before encryption.
                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Same flow as the other id-based lookups, but it returns from inside the try and so needs
        /// no reply variable outside it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DoctorNameDropDownONtap()
        {
            try
            {
                int EmpId = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                EmpId = JsonConvert.DeserializeObject<int>(jsondata);

                DataSet dt = await _OPDQuickDB.doctorNameDropDownONtap(EmpId);

                var formdata = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));

                // The encrypted DataSet text is built first and then set as Data.
                return new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = formdata };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Expects a JSON object carrying both DiseaseId and DiseaseName, for example {"DiseaseId":
        /// "7", "DiseaseName": "x"}; numbers in the object are read as strings.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DiseaseDropDownChanged()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                Dictionary<string, string> ItemKeyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsondata);

                // A missing key throws KeyNotFoundException and non-numeric text throws
                // FormatException; both end in the generic failure reply. A null value converts to
                // 0.
                int DiseaseId = Convert.ToInt32(ItemKeyValuePairs["DiseaseId"]);

                // The name is passed on as sent, including null when the JSON value is null.
                string DiseaseName = (ItemKeyValuePairs["DiseaseName"]);

                List<Tuple<string, dynamic>> dt = await _OPDQuickDB.DiseaseDropDownChanged(DiseaseId, DiseaseName);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return _CommonDataOut;
        }

        /// <summary>
        /// Returns a single string for the disease id in the body, serialized as a JSON string
        /// literal like HospitalDropDownChanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDisease()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                int DiseaseId = 0;

                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                DiseaseId = JsonConvert.DeserializeObject<int>(jsondata);

                // The data layer gives back a plain string here, not a DataSet or tuple list.
                string dt = await _OPDQuickDB.GetDisease(DiseaseId);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return _CommonDataOut;
        }

        /// <summary>
        /// Takes no body and returns the full disease list as a serialized DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiseaselist()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                DataSet dt = await _OPDQuickDB.GetDiseaselist();

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Binds the body to OPDQuick and returns the PopupAlert the data layer builds for it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPromptAlert()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                OPDQuick _OPDQuick = JsonConvert.DeserializeObject<OPDQuick>(jsondata);

                // The whole PopupAlert object is serialized, so all its public properties reach
                // the client.
                PopupAlert PropAlt = await _OPDQuickDB.GetPromptAlert(_OPDQuick);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PropAlt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Posts one body that carries header, examination and prescription data together and
        /// returns the data layer's status tuple.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DirectIssueClicked()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                // The same JSON text is bound to three types because the body stream can be read
                // only once. OPDQuick and Examination read the body object itself, and the
                // prescription list is read from its "prescriptions" key.
                OPDQuick _OPDQuick = JsonConvert.DeserializeObject<OPDQuick>(jsondata);

                Examination _Examination = JsonConvert.DeserializeObject<Examination>(jsondata);

                // The value under "prescriptions" comes back as a JSON token; ToString turns it
                // into JSON text, which is parsed again as the list. A missing key throws before
                // anything is issued.
                List<Prescription> lstPrescription = JsonConvert.DeserializeObject<List<Prescription>>(JsonConvert.DeserializeObject<Dictionary<string, object>>(jsondata)["prescriptions"].ToString());

                // All three objects are built before this call, so a malformed part stops the
                // request before the data layer runs.
                Tuple<string, dynamic> Status = await _OPDQuickDB.DirectIssueClicked(_OPDQuick,lstPrescription, _Examination);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Status)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Binds the body as one Prescription object, not a list, and returns the tuple list the
        /// data layer makes from it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDirectIssueBtnClicked()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                // A JSON array body does not bind to a single object and throws, giving the
                // generic failure reply.
                Prescription _Prescription = JsonConvert.DeserializeObject<Prescription>(jsondata);

                List<Tuple<string, dynamic>> dt = await _OPDQuickDB.GetDirectIssueBtnClicked(_Prescription);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Passes the body's key and value pairs straight to the data layer, so the keys that must
        /// be present are decided there.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindPastHistory()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                // All values are held as strings, so numeric fields in the JSON arrive as their
                // text.
                Dictionary<string, string> ItemKeyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsondata);

                DataSet ds = await _OPDQuickDB.BindPastHistory(ItemKeyValuePairs);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Saves history for one examination from flat keys in the body and replies with
        /// {"Result":"1"} encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveHistory()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut(); ;
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                Dictionary<string, string> ItemKeyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsondata);

                Examination examination = new Examination();

                // ExaminationId, EmpId, SourceTypeId and surgery must all be present and numeric;
                // a missing key or bad text throws and nothing is saved.
                examination.ExaminationId = Convert.ToInt64(ItemKeyValuePairs["ExaminationId"]);
                examination.EmployeeId = Convert.ToInt64(ItemKeyValuePairs["EmpId"]);
                // The organisation comes from the signed-in user's session profile, not from the
                // body, so a client cannot choose it.
                examination.OrgId = SecuritySession.UserProfile.OrgId;
                examination.ParticipantSourceTypeId = Convert.ToInt32(ItemKeyValuePairs["SourceTypeId"]);
                // The four remark and JSON fields below use Convert.ToString, which keeps a null
                // value as null.
                int surgeryid = Convert.ToInt32(ItemKeyValuePairs["surgery"]);
                string hremarks = Convert.ToString(ItemKeyValuePairs["hrem"]);
                string strjson = Convert.ToString(ItemKeyValuePairs["str"]);
                string sremarks = Convert.ToString(ItemKeyValuePairs["srem"]);
                string threm = Convert.ToString(ItemKeyValuePairs["threm"]);

                // Single quotes are turned into double quotes first, then every backslash is
                // dropped: {'a':'b'} becomes {"a":"b"}, and \' becomes \" and then ". This order
                // leaves no backslashes in the text handed to SaveHistory.
                strjson = strjson.Replace("'", "\"");
                strjson = strjson.Replace("\\", "");

                // The save call is not awaited, so the reply below is built without waiting for
                // it.
                _ExaminationDB.SaveHistory(examination, strjson, surgeryid, hremarks, sremarks, threm);

                // The fixed Result of "1" is what the client reads as a completed save.
                Dictionary<string, string> ItemKeypair = new Dictionary<string, string>() { { "Result", "1" } };

                _CommonDataOut.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ItemKeypair));
                _CommonDataOut.StatusCode = 1;
                _CommonDataOut.StatusMessage = "Success";
                return _CommonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Takes no body and returns activity data as a serialized DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindActivityDatas()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                DataSet DS = await _OPDQuickDB.BindActivityDatas();

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DS)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Passes the body's key and value pairs to the data layer and returns the specification
        /// list it loads.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindSpecificationList()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                // A body that is not a flat JSON object, such as an array or a nested value, fails
                // to bind here.
                Dictionary<string, string> ItemKeyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsondata);

                DataSet ds = await _OPDQuickDB.BindSpecificationList(ItemKeyValuePairs);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

            }
            return _CommonDataOut;
        }

        /// <summary>
        /// Returns the data layer's available-quantity DataSet for the key and value pairs in the
        /// body; the DataSet goes back to the client as it is, with no further check on the
        /// quantities here.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckAvailQty()
        {
            CommonDataOut _CommonDataOut = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                    json = await sr.ReadToEndAsync();

                var jsondata = json;

                Dictionary<string, string> ItemKeyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsondata);


                // Any rule about which keys are needed lies in CheckAvailQty; this action only
                // forwards the dictionary.
                DataSet ds = await _OPDQuickDB.CheckAvailQty(ItemKeyValuePairs);

                _CommonDataOut = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

            }
            return _CommonDataOut;
        }
    }
}
