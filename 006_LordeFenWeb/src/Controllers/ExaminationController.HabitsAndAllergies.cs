/*
 * Exposes POST actions of the examination API for past disease history, duration lists, habit and
 * hygiene records, and allergies. Every action follows one path: it reads the request body as
 * text, deserializes it with Newtonsoft.Json, and passes the result to ExaminationDbClient. Some
 * bodies are first read into a key/value envelope whose entries are parsed a second time. Whatever
 * comes back is serialized to JSON, run through Common.EncryptAPIData_unicode, and wrapped in a
 * CommonDataOut whose StatusCode is 1 or 0. Any exception is logged with Serilog and becomes a
 * StatusCode 0 reply with no Data and the message "Please try again".
 */
using static System.Net.Mime.MediaTypeNames;
using System.Net.Http.Headers;
using LordeFen.Core;
using Quartz;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using static LordeFen.Core.Common.Common;
using LordeFen.Core.Common;
using static QRCoder.PayloadGenerator;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using Serilog;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Mvc;
using System.Net.Http;
using RestSharp;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        #region ExaminationController PastHistory

        /// <summary>
        /// Gets the past history.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("GetPastHistory")]
        public async Task<CommonDataOut> GetPastHistory()
        {
            // Every failure inside this block ends in the catch below: a body that is not valid
            // JSON for Disease, or an exception thrown by ExaminationDbClient. Callers then see
            // only the generic retry reply, while the log keeps the exception.
            try
            {
                #region Get JsonString Data
                string jsonString;
                // Disposing this reader also disposes Request.Body, so the body can be read only
                // once per request. Each action here that takes a body reads it once, in full,
                // before any parsing starts.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // The whole body is a single Disease object with no envelope around it. Its
                // contents are handed unchanged to the client call as the lookup input.
                Disease ObjInput = JsonConvert.DeserializeObject<Disease>(jsonString);
                #endregion

                Disease ObjOutput = null;

                //return all data
                ObjOutput = await ExaminationDbClient.GetPastHistory(ObjInput);


                // One record is expected here, so success is judged by null rather than by a
                // count. When nothing comes back, Data still holds the transformed text of the
                // JSON literal null, StatusCode is 0 and the message is "No record found!!!".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput != null ? 1 : 0,
                    StatusMessage = ObjOutput != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                // Only the exception is logged. The method then falls through to the reply below,
                // which carries no Data at all.
                Log.Error(Ex, Ex.Message);
            }

            // Reached only after an exception. StatusCode 0 here is the same value used for an
            // empty result, so a caller must read StatusMessage to tell a failure from a lookup
            // that found nothing.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion


        #region ExaminationController GetDiseaseListForPastHistory

        /// <summary>
        /// ActionName fixes the name clients use to reach this action, independent of the C# method
        /// name. Renaming the method alone does not change the route, but changing this string
        /// does.
        /// </summary>
        [HttpPost]
        [ActionName("GetDiseaseListForPastHistory")]
        public async Task<CommonDataOut> GetDiseaseListForPastHistory()
        {
            try
            {

                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // The body is an envelope such as
                // {"DiseaseMasterObject":{...},"CurrentAlphabet":"A"}. Read as Dictionary<string,
                // object>, the nested object arrives as a JObject and the letter arrives as a
                // string.
                Dictionary<string, object> _Param = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);
                // ToString on the JObject gives back its JSON text, which is parsed a second time
                // into DiseaseMaster. A missing key throws KeyNotFoundException, and a JSON null
                // value makes ToString throw; both end in the retry reply. The CurrentAlphabet
                // entry is read the same way on the client call below.
                DiseaseMaster ObjInput = JsonConvert.DeserializeObject<DiseaseMaster>(_Param["DiseaseMasterObject"].ToString());
                #endregion

                //return all data
                List<DiseaseMaster> ObjOutput = await ExaminationDbClient.GetDiseaseListForPastHistory(ObjInput, _Param["CurrentAlphabet"].ToString());

                // A list result counts as success only when it is non-empty. If the client
                // returned null instead of a list, reading Count throws and the caller gets
                // "Please try again" rather than "No record found!!!".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };


        }

        #endregion

        #region  ExaminationController CreateDiseasePastHistory
        [HttpPost]
        [ActionName("CreateDiseasePastHistory")]
        public async Task<CommonDataOut> CreateDiseasePastHistory()
        {
            // This instance is replaced by the deserialized body before the client call, so its
            // default field values never reach ExaminationDbClient.
            Disease ObjInput = new Disease();

            try
            {

                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                ObjInput = JsonConvert.DeserializeObject<Disease>(jsonString);
                #endregion

                //return all data
                long ObjOutput = 0;
                // The returned long decides the outcome: any positive value is success, and zero
                // or a negative value gives StatusCode 0.
                ObjOutput = await ExaminationDbClient.CreateDiseasePastHistory(ObjInput);

                // For example, a return of 42 gives Data holding the transformed text "42" and
                // StatusCode 1. A return of 0 gives StatusCode 0 with the message "No record
                // found!!!", even though this is a create call.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = (ObjOutput > 0) ? 1 : 0,
                    StatusMessage = (ObjOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController GetDurationExamintionList
        [HttpPost]
        [ActionName("GetDurationExamintionList")]
        public async Task<CommonDataOut> GetDurationExamintionList()
        {
            // No request body is read, and the client call takes no arguments. Whatever the caller
            // posts has no effect on the result.
            try
            {

                //** return all data **/
                List<DurationUnitExamination> ObjOutput = await ExaminationDbClient.GetDurationExamintionList();

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController GetExaminationDurationlNumber
        /// <summary>
        /// Unlike the other actions, this one is synchronous and calls a non-async client method.
        /// The request thread therefore stays blocked until the lookup finishes.
        /// </summary>
        [HttpPost]
        [ActionName("GetExaminationDurationlNumber")]
        public CommonDataOut GetExaminationDurationlNumber()
        {

            try
            {

                //** return all data **/
                List<DurationUnitExamination> ObjOutput = ExaminationDbClient.GetExaminationDurationlNumber();

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController GetDayMonth
        [HttpPost]
        [ActionName("GetDayMonth")]
        public async Task<CommonDataOut> GetDayMonth()
        {
            // Uses the same client call as GetDurationExamintionList, with no request body read,
            // so both actions receive the same data.
            try
            {

                //** return all data **/
                List<DurationUnitExamination> ObjOutput = await ExaminationDbClient.GetDurationExamintionList();

                // StatusCode is fixed at 1 here, even for an empty list, and only StatusMessage
                // switches to "No record found!!!". Callers of this action cannot use StatusCode
                // to detect an empty result.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = 1,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
        #region ExaminationController HabitHygine

        #region ExaminationController CreateHabitHygine
        [HttpPost]
        [ActionName("CreatehabitHygine")]
        public async Task<CommonDataOut> CreatehabitHygine()
        {
            // Both locals start as empty values and are overwritten from the parsed envelope
            // before the client call. If parsing fails, the catch runs and they are never used.
            HabitHygine ObjInput = new HabitHygine();
            List<HabitHygine> HabitHygineExaminationList = new List<HabitHygine>();

            try
            {

                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // Expects an envelope with two keys: HabitHygineData, holding one header object,
                // and HabitHygineList, holding an array. Each nested value is turned back into
                // JSON text with ToString and parsed into its own type.
                Dictionary<string, object> _Param = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);
                ObjInput = JsonConvert.DeserializeObject<HabitHygine>(_Param["HabitHygineData"].ToString());
                // An empty array yields an empty list, which is passed on as it is. A JSON null
                // under this key leaves a null dictionary value, so ToString throws and the caller
                // gets the retry reply.
                HabitHygineExaminationList = JsonConvert.DeserializeObject<List<HabitHygine>>(_Param["HabitHygineList"].ToString());
                #endregion

                //return all data
                long ObjOutput = 0;
                // The header and its rows go to the client in one call. The long that comes back
                // decides success in the same way as in CreateDiseasePastHistory: only a positive
                // value counts.
                ObjOutput = await ExaminationDbClient.CreatehabitHygine(ObjInput, HabitHygineExaminationList);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = (ObjOutput > 0) ? 1 : 0,
                    StatusMessage = (ObjOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController CreateHabitHygineDetaile
        [HttpPost]
        [ActionName("CreateHabitHygineDetaile")]
        public async Task<CommonDataOut> CreateHabitHygineDetaile()
        {
            Dictionary<string, object> _Param;
            List<HabitHygine> HabitHygineExaminationList = new List<HabitHygine>();

            try
            {

                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                _Param = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);
             
                // Unlike CreatehabitHygine, no header object is sent here. Only the rows in
                // HabitHygineList are parsed, and they travel with the id found under
                // HabitHygineId.
                HabitHygineExaminationList = JsonConvert.DeserializeObject<List<HabitHygine>>(_Param["HabitHygineList"].ToString());
                #endregion

                //return all data
                long ObjOutput = 0;
                // Convert.ToInt64 accepts both the boxed long that Newtonsoft produces for a JSON
                // integer and a numeric string, so {"HabitHygineId":15} and {"HabitHygineId":"15"}
                // both give 15. A JSON null gives 0, a JSON 15.7 rounds to 16, and a non-numeric
                // string throws FormatException into the catch.
                ObjOutput = await ExaminationDbClient.CreateHabitHygineDetaile(HabitHygineExaminationList, Convert.ToInt64(_Param["HabitHygineId"]));

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = (ObjOutput > 0) ? 1 : 0,
                    StatusMessage = (ObjOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController GetHabitHygine
        [HttpPost]
        [ActionName("GetHabitHygine")]
        public async Task<CommonDataOut> GetHabitHygine()
        {
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // The body is one HabitHygine used as the lookup input. A single result is
                // expected, so success is judged by null, as in GetPastHistory.
                HabitHygine ObjInput = JsonConvert.DeserializeObject<HabitHygine>(jsonString);
                #endregion

                HabitHygine ObjOutput = null;

                //return all data
                ObjOutput = await ExaminationDbClient.GetHabitHygine(ObjInput);
              


                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput != null ? 1 : 0,
                    StatusMessage = ObjOutput != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
        #region ExaminationController GetHabitHygine_ExaminationAll
        [HttpPost]
        [ActionName("GetHabitHygine_ExaminationAll")]
        public async Task<CommonDataOut> GetHabitHygine_ExaminationAll()
        {
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // Takes the same body shape as GetHabitHygine, but the client returns a list.
                // Success therefore means at least one row came back.
                HabitHygine ObjInput = JsonConvert.DeserializeObject<HabitHygine>(jsonString);
                #endregion

                List<HabitHygine> ObjOutput = null;

                //return all data
                ObjOutput = await ExaminationDbClient.GetHabitHygine_ExaminationAll(ObjInput);



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
        #region ExaminationController GetHabitHygineDetail
        [HttpPost]
        [ActionName("GetHabitHygineDetail")]
        public async Task<CommonDataOut> GetHabitHygineDetail()
        {
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                HabitHygine ObjInput = JsonConvert.DeserializeObject<HabitHygine>(jsonString);
                #endregion

                // Starts as null and is replaced by the client result. A null result makes the
                // Count check below throw, so the caller receives the retry reply.
                List<HabitHygine> ObjOutput =null;

                //return all data
                ObjOutput = await ExaminationDbClient.GetHabitHygineDetail(ObjInput);



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
        #region ExaminationController GetHabitTypelistForHabitHygine
        [HttpPost]
        [ActionName("GetHabitTypelistForHabitHygine")]
        public async Task<CommonDataOut> GetHabitTypelistForHabitHygine()
        {
            // A fresh HabitType whose only field set from the request is OrgId. Every other field
            // keeps its default value when the object is passed to the client.
            HabitType HabitTypeExaminationObject = new HabitType();
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // Here every value must convert to a string, as in
                // {"OrgId":"7","CurrentAlphabet":"B"}. A bare number such as 7 is read as the
                // string "7", but a nested object or array under any key makes deserialization
                // throw.
                Dictionary<string, string> _Param = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                #endregion

              


                //return all data

                HabitTypeExaminationObject.OrgId = Convert.ToInt32(_Param["OrgId"]);
                // OrgId is converted on the line above with Convert.ToInt32: "7" becomes 7, a JSON
                // null becomes 0, and text like "abc" throws FormatException. CurrentAlphabet is
                // passed through unchanged, or as null when its JSON value was null.
                List<HabitType> ObjOutput = await ExaminationDbClient.GetHabitTypelistForHabitHygine(HabitTypeExaminationObject, _Param["CurrentAlphabet"]);



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #endregion

        #region ExaminationController Allergy

        #region ExaminationController GetAllergyTypeList
        [HttpPost]
        [ActionName("GetAllergyTypeList")]
        public async Task<CommonDataOut> GetAllergyTypeList()
        {
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // Uses the same string-only envelope as GetHabitTypelistForHabitHygine. Here OrgId
                // and CurrentAlphabet go straight to the client as separate arguments instead of
                // through a HabitType object.
                Dictionary<string, string> _Param = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                #endregion

                //return all data
                List<AllergyTypeMaster> ObjOutput = await ExaminationDbClient.GetAllergyTypeList(Convert.ToInt32(_Param["OrgId"]), _Param["CurrentAlphabet"]);



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController CreateAllergies
        [HttpPost]
        [ActionName("CreateAllergies")]
        public async Task<CommonDataOut> CreateAllergies()
        {
            try
            {

                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // The envelope keys are AllergyData, for the single header, and AllergyList, for
                // the rows. Each entry is parsed twice: first into the dictionary, then from the
                // JSON text that ToString returns. A missing key throws KeyNotFoundException into
                // the catch.
                Dictionary<string, object> _Param = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);
                Allergies AllergiesData = JsonConvert.DeserializeObject<Allergies>(_Param["AllergyData"].ToString());
                List<Allergies> AllergiesList = JsonConvert.DeserializeObject<List<Allergies>>(_Param["AllergyList"].ToString());
                #endregion

                //return all data
                long ObjOutput = 0;
                // The header and rows reach the client together, and only a positive return counts
                // as success. A zero return reports "No record found!!!".
                ObjOutput = await ExaminationDbClient.CreateAllergies(AllergiesData, AllergiesList);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = (ObjOutput > 0) ? 1 : 0,
                    StatusMessage = (ObjOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController CreateAllergyDetail
        [HttpPost]
        [ActionName("CreateAllergyDetail")]
        public async Task<CommonDataOut> CreateAllergyDetail()
        {
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                Dictionary<string, object> _Param = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);
                // Works like CreateHabitHygineDetaile: the rows come from AllergyList and no
                // header is sent. The id is read from the AllergyId entry on the client call.
                List<Allergies> AllergiesList = JsonConvert.DeserializeObject<List<Allergies>>(_Param["AllergyList"].ToString());
                #endregion

                //return all data
                long ObjOutput = 0;
                // Convert.ToInt64 turns a JSON null id into 0, which is sent to the client rather
                // than rejected. A numeric string such as "9" becomes 9.
                ObjOutput = await ExaminationDbClient.CreateAllergyDetail(AllergiesList, Convert.ToInt64(_Param["AllergyId"]));

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = (ObjOutput > 0) ? 1 : 0,
                    StatusMessage = (ObjOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController GetAllergy
        [HttpPost]
        [ActionName("GetAllergy")]
        public async Task<CommonDataOut> GetAllergy()
        {
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                // A single Allergies object serves as the lookup input. A null result gives
                // StatusCode 0 with "No record found!!!", and Data holds the transformed text
                // "null".
                Allergies ObjInput = JsonConvert.DeserializeObject<Allergies>(jsonString);
                #endregion

                Allergies ObjOutput = null;

                //return all data
                ObjOutput = await ExaminationDbClient.GetAllergy(ObjInput);



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput != null ? 1 : 0,
                    StatusMessage = ObjOutput != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region ExaminationController GetAllergiesDetails
        [HttpPost]
        [ActionName("GetAllergiesDetails")]
        public async Task<CommonDataOut> GetAllergiesDetails()
        {
            try
            {
                #region Get JsonString Data
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync(); //  using System.IO   
                    jsonString = requestString;
                }
                Allergies ObjInput = JsonConvert.DeserializeObject<Allergies>(jsonString);
                #endregion

                // Starts as null and is replaced by the client's list. An empty list gives
                // StatusCode 0, while a null list throws on Count and leads to the retry reply.
                List<Allergies> ObjOutput = null;

                //return all data
                ObjOutput = await ExaminationDbClient.GetAllergiesDetails(ObjInput);



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjOutput)),
                    StatusCode = ObjOutput.Count > 0 ? 1 : 0,
                    StatusMessage = ObjOutput.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #endregion

    }
}
