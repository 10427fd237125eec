/*
 * Handles POST actions that read a JSON request body, call one ExaminationDbClient method for a
 * single body system (cardiovascular, respiratory, GI tract, ear, hearing, nose), and wrap the
 * result in a CommonDataOut. Lookup actions read keys such as SourceId, SideId, ExaminationId or
 * Flag from a flat JSON dictionary. Create actions deserialize the whole body into a model and
 * return the number the client hands back. Every action serializes its result to JSON, passes that
 * text through Common.EncryptAPIData_unicode into Data, and sets StatusCode to 1 or 0 using a
 * null, count or positive-number test. Exceptions are logged with Serilog and become StatusCode 0
 * with "Please try again", so no action rethrows.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using EarModel = LordeFen.Core.Business.ClinicalInformationBE.Ear;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Data;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        #region "Cardiovascular"
        /// <summary>
        /// Looks up one cardiovascular record by the body's SourceId. A null result gives
        /// StatusCode 0 and "No record found!!!", while Data still carries the processed text
        /// "null", because SerializeObject turns a null object into that literal.
        /// </summary>
        [HttpPost]
        [ActionName("getCardiovascular")]
        public async Task<CommonDataOut> GetCardiovascular()
        {
            // Declared without a value; the try and the catch each assign it, which is what allows
            // the single return at the end.
            CommonDataOut cdoOutput;
            try
            {
                string sOutput, sInput;
                // Values are read as strings and converted below, so {"SourceId":"42"} becomes
                // 42L. A missing key throws KeyNotFoundException and non-numeric text throws
                // FormatException, and both end in the catch.
                Dictionary<string, string> dicParams;

                // Reading to the end consumes Request.Body, and disposing the StreamReader also
                // disposes the stream it wraps, so the body is read exactly once per action.
                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    // A body holding JSON null yields a null dictionary; indexing it below then
                    // throws, and the request is answered with "Please try again".
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(sOutput);
                }

                Cardiovascular objCardiovascular = null;
                // Convert.ToInt64 turns a null string into 0, so {"SourceId":null} queries with 0
                // instead of failing.
                objCardiovascular = await ExaminationDbClient.GetCardiovascular(Convert.ToInt64(dicParams["SourceId"]));

                // Status depends only on whether an object came back. Data receives the output of
                // Common.EncryptAPIData_unicode applied to the JSON text, not the JSON itself.
                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objCardiovascular)),
                    StatusCode = ((objCardiovascular != null) ? 1 : 0),
                    StatusMessage = (objCardiovascular != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The full exception, with stack trace, goes to the Serilog log; the caller gets
                // only the generic message, and Data keeps its default value.
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Returns the cardiovascular history for the body's "Id" key, not "SourceId". StatusCode
        /// is 1 only when the list holds at least one item, so an empty list reports "No record
        /// found!!!" with Data built from "[]".
        /// </summary>
        [HttpPost]
        [ActionName("getCardiovascularHistoryList")]
        public async Task<CommonDataOut> GetCardiovascularHistoryList()
        {
            CommonDataOut cdoOutput;
            try
            {
                string sOutput, sInput;
                Dictionary<string, string> dicParams;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(sOutput);
                }

                List<Cardiovascular> objCardiovascular = null;
                // The string under "Id" is converted to long here; as in the single lookup, a null
                // value becomes 0 and a missing key ends in the catch.
                objCardiovascular = await ExaminationDbClient.GetCardiovascularHistoryList(Convert.ToInt64(dicParams["Id"]));

                // If the client returns null instead of a list, reading Count throws, and the
                // response becomes "Please try again" rather than "No record found!!!".
                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objCardiovascular)),
                    StatusCode = ((objCardiovascular.Count > 0) ? 1 : 0),
                    StatusMessage = (objCardiovascular.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        #endregion

        #region "Respiratory"
        /// <summary>
        /// Inserts a respiratory symptom built from the whole request body, then reports the number
        /// the client returns.
        /// </summary>
        [HttpPost]
        [ActionName("createRespiratorySymptom")]
        public async Task<CommonDataOut> CreateRespiratorySymptom()
        {
            CommonDataOut cdoOutput;
            // This empty instance is replaced by the deserialized body before use; the catch never
            // reads it.
            RespiratorySymptom objRespiratory = new();
            try
            {
                long nOutput = 0;
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    objRespiratory = JsonConvert.DeserializeObject<RespiratorySymptom>(sOutput);
                }

                // Any value above 0 counts as success. For example, 15 gives StatusCode 1 with
                // Data built from "15", while 0 or a negative value gives StatusCode 0 with "No
                // record found!!!", and Data still holds that number.
                nOutput = await ExaminationDbClient.CreateRespiratorySymptom(objRespiratory);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(nOutput)),
                    StatusCode = ((nOutput > 0) ? 1 : 0),
                    StatusMessage = (nOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Fetches one respiratory symptom record by the body's SourceId string, with the same
        /// null-to-status mapping as the cardiovascular lookup.
        /// </summary>
        [HttpPost]
        [ActionName("getRespiratorySymptom")]
        public async Task<CommonDataOut> GetRespiratorySymptom()
        {
            CommonDataOut cdoOutput;
            try
            {
                string sOutput, sInput;
                Dictionary<string, string> dicParams;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(sOutput);
                }

                RespiratorySymptom objRespiratory = null;
                // A non-numeric SourceId fails in Convert.ToInt64 and is reported through the
                // catch, not as "No record found!!!".
                objRespiratory = await ExaminationDbClient.GetRespiratorySymptom(Convert.ToInt64(dicParams["SourceId"]));

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objRespiratory)),
                    StatusCode = ((objRespiratory != null) ? 1 : 0),
                    StatusMessage = (objRespiratory != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Returns the respiratory history list for SourceId. Here the body is parsed straight into
        /// long values, so conversion happens in the deserializer rather than through Convert.
        /// </summary>
        [HttpPost]
        [ActionName("getRespiratoryHistoryList")]
        public async Task<CommonDataOut> GetRespiratoryHistoryList()
        {
            CommonDataOut cdoOutput;
            // Created before the try and then overwritten by deserialization; if reading or
            // parsing fails it is never used, because the catch does not read it.
            Dictionary<string, long> dicParams = new();
            try
            {
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    // A value that cannot become a long makes DeserializeObject throw, and that
                    // exception is what sends such requests to the catch.
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, long>>(sOutput);
                }

                List<RespiratorySymptom> objRespiratory = null;
                // The long value goes to the client unchanged; a missing "SourceId" key throws
                // KeyNotFoundException.
                objRespiratory = await ExaminationDbClient.GetRespiratoryHistoryList(dicParams["SourceId"]);

                // As in the cardiovascular history, an empty list gives StatusCode 0, and a null
                // list throws on Count and ends in the catch.
                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objRespiratory)),
                    StatusCode = ((objRespiratory.Count > 0) ? 1 : 0),
                    StatusMessage = (objRespiratory.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Inserts a respiratory examination record from the whole body; a positive returned number
        /// means success.
        /// </summary>
        [HttpPost]
        [ActionName("createRespiratory")]
        public async Task<CommonDataOut> CreateRespiratory()
        {
            CommonDataOut cdoOutput;
            Respiratory objRespiratory = new();
            try
            {
                long nOutput;
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    objRespiratory = JsonConvert.DeserializeObject<Respiratory>(sOutput);
                }

                nOutput = 0;
                // The preceding zero assignment is replaced by this result, so the status below
                // reflects only what the client returns.
                nOutput = await ExaminationDbClient.CreateRespiratory(objRespiratory);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(nOutput)),
                    StatusCode = ((nOutput > 0) ? 1 : 0),
                    StatusMessage = (nOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Fetches the respiratory record keyed by the body's "ExaminationId", not by SourceId,
        /// using long values parsed during deserialization.
        /// </summary>
        [HttpPost]
        [ActionName("getRespiratory")]
        public async Task<CommonDataOut> GetRespiratory()
        {
            CommonDataOut cdoOutput;
            Dictionary<string, long> dicParams = new();
            try
            {
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, long>>(sOutput);
                }

                Respiratory objRespiratory = null;
                // A body such as {"ExaminationId":7} calls GetRespiratory(7); a missing key throws
                // and is logged.
                objRespiratory = await ExaminationDbClient.GetRespiratory(dicParams["ExaminationId"]);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objRespiratory)),
                    StatusCode = ((objRespiratory != null) ? 1 : 0),
                    StatusMessage = (objRespiratory != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        #endregion

        #region "GI Tract"
        /// <summary>
        /// Inserts a GI tract record from the request body; StatusCode 1 requires a returned number
        /// above 0.
        /// </summary>
        [HttpPost]
        [ActionName("createGITract")]
        public async Task<CommonDataOut> CreateGITract()
        {
            CommonDataOut cdoOutput;
            GITract objGITract = new();
            try
            {
                long nOutput = 0;
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    objGITract = JsonConvert.DeserializeObject<GITract>(sOutput);
                }

                // The deserialized model is passed as it is; this action checks no fields of it.
                nOutput = await ExaminationDbClient.CreateGITract(objGITract);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(nOutput)),
                    StatusCode = ((nOutput > 0) ? 1 : 0),
                    StatusMessage = (nOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Fetches the GI tract record for a numeric SourceId. The dictionary is typed as long, so
        /// a body like {"SourceId":12} is read without Convert.
        /// </summary>
        [HttpPost]
        [ActionName("getGITract")]
        public async Task<CommonDataOut> GetGITract()
        {
            CommonDataOut cdoOutput;
            Dictionary<string, long> dicParams = new();
            try
            {
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, long>>(sOutput);
                }

                GITract objGITract = null;
                objGITract = await ExaminationDbClient.GetGITract(dicParams["SourceId"]);

                // A null record gives StatusCode 0, and Data holds the processed "null" text.
                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objGITract)),
                    StatusCode = ((objGITract != null) ? 1 : 0),
                    StatusMessage = (objGITract != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        #endregion

        #region "Ear"
        /// <summary>
        /// Inserts an ear record; EarModel is the using alias for the Ear type in
        /// ClinicalInformationBE.
        /// </summary>
        [HttpPost]
        [ActionName("CreateEar")]
        public async Task<CommonDataOut> CreateEar()
        {
            CommonDataOut cdoOutput;
            EarModel objEar = new();
            try
            {
                long nOutput;
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    objEar = JsonConvert.DeserializeObject<EarModel>(sOutput);
                }

                nOutput = 0;
                // The returned number decides the status: above 0 is "Success", anything else is
                // "No record found!!!".
                nOutput = await ExaminationDbClient.CreateEar(objEar);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(nOutput)),
                    StatusCode = ((nOutput > 0) ? 1 : 0),
                    StatusMessage = (nOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Fetches the ear record for one side, using two keys. For example,
        /// {"SourceId":"42","SideId":"1"} calls GetEar(42, 1).
        /// </summary>
        [HttpPost]
        [ActionName("getEar")]
        public async Task<CommonDataOut> GetEar()
        {
            CommonDataOut cdoOutput;
            try
            {
                string sOutput, sInput;
                Dictionary<string, string> dicParams;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(sOutput);
                }

                EarModel objEar = null;
                // SideId goes through Convert.ToInt32, so a value beyond the int range throws
                // OverflowException, and a missing SideId throws KeyNotFoundException; both end in
                // the catch.
                objEar = await ExaminationDbClient.GetEar(Convert.ToInt64(dicParams["SourceId"]), Convert.ToInt32(dicParams["SideId"]));

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objEar)),
                    StatusCode = ((objEar != null) ? 1 : 0),
                    StatusMessage = (objEar != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        #endregion

        #region "Hearing Questionnaire"
        /// <summary>
        /// Inserts a hearing questionnaire. Routing uses the ActionName string exactly as written
        /// above, which differs from the method name.
        /// </summary>
        [HttpPost]
        [ActionName("creatCreateHearingQuestionnaireeEar")]
        public async Task<CommonDataOut> CreateHearingQuestionnaire()
        {
            CommonDataOut cdoOutput;
            HearingQuestionnaire objHearingQuestionnaire = new();
            try
            {
                long nOutput = 0;
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    objHearingQuestionnaire = JsonConvert.DeserializeObject<HearingQuestionnaire>(sOutput);
                }

                // The whole deserialized questionnaire is handed to the client in one call; a
                // positive result is returned as the Data payload.
                nOutput = await ExaminationDbClient.CreateHearingQuestionnaire(objHearingQuestionnaire);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(nOutput)),
                    StatusCode = ((nOutput > 0) ? 1 : 0),
                    StatusMessage = (nOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Fetches the hearing questionnaire as a typed object for a numeric SourceId.
        /// </summary>
        [HttpPost]
        [ActionName("GetHearingQuestionnaire")]
        public async Task<CommonDataOut> GetHearingQuestionnaire()
        {
            CommonDataOut cdoOutput;
            Dictionary<string, long> dicParams = new();
            try
            {
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, long>>(sOutput);
                }

                HearingQuestionnaire objHearingQu = null;
                // "SourceId" must be present; its long value is passed without further conversion.
                objHearingQu = await ExaminationDbClient.GetHearingQuestionnaire(dicParams["SourceId"]);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objHearingQu)),
                    StatusCode = ((objHearingQu != null) ? 1 : 0),
                    StatusMessage = (objHearingQu != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        /// <summary>
        /// Returns the same SourceId lookup as a DataSet. Newtonsoft writes a DataSet as an object
        /// keyed by table name, each holding an array of row objects.
        /// </summary>
        [HttpPost]
        [ActionName("GetHearingQuestionnaireDS")]
        public async Task<CommonDataOut> GetHearingQuestionnaireDS()
        {
            CommonDataOut cdoOutput;
            Dictionary<string, long> dicParams = new();
            try
            {
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, long>>(sOutput);
                }

                DataSet dataSet;
                dataSet = await ExaminationDbClient.GetHearingQuestionnaireDS(dicParams["SourceId"]);

                // Only null is treated as failure, so a DataSet with no tables or no rows still
                // returns StatusCode 1 and "Success".
                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)),
                    StatusCode = ((dataSet != null) ? 1 : 0),
                    StatusMessage = (dataSet != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        #endregion

        #region "Hearing Examination"
        /// <summary>
        /// Inserts a hearing examination from the body and reports the client's returned number.
        /// </summary>
        [HttpPost]
        [ActionName("CreateHearingExamination")]
        public async Task<CommonDataOut> CreateHearingExamination()
        {
            CommonDataOut cdoOutput;
            HearingExamination objHearingExamination = new();
            try
            {
                long nOutput = 0;
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    objHearingExamination = JsonConvert.DeserializeObject<HearingExamination>(sOutput);
                }

                // A result of 0 from the client gives StatusCode 0, even though the call itself
                // did not throw.
                nOutput = await ExaminationDbClient.CreateHearingExamination(objHearingExamination);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(nOutput)),
                    StatusCode = ((nOutput > 0) ? 1 : 0),
                    StatusMessage = (nOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Fetches the hearing examination for a SourceId and SideId sent as strings, using the
        /// same conversion rules as GetEar.
        /// </summary>
        [HttpPost]
        [ActionName("GetHearingExamination")]
        public async Task<CommonDataOut> GetHearingExamination()
        {
            CommonDataOut cdoOutput;
            try
            {
                string sOutput, sInput;
                Dictionary<string, string> dicParams;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(sOutput);
                }

                HearingExamination objHearingQu = null;
                // Both conversions run before the client call, so a bad SideId fails the request
                // without any database lookup.
                objHearingQu = await ExaminationDbClient.GetHearingExamination(Convert.ToInt64(dicParams["SourceId"]), Convert.ToInt32(dicParams["SideId"]));

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objHearingQu)),
                    StatusCode = ((objHearingQu != null) ? 1 : 0),
                    StatusMessage = (objHearingQu != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }

        /// <summary>
        /// Returns a DataSet keyed by "ExaminationId" together with an integer "Flag", both sent as
        /// strings.
        /// </summary>
        [HttpPost]
        [ActionName("GetHearingExaminationDB")]
        public async Task<CommonDataOut> GetHearingExaminationDB()
        {
            CommonDataOut cdoOutput;
            try
            {
                string sOutput, sInput;
                Dictionary<string, string> dicParams;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    dicParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(sOutput);
                }

                DataSet dataSet;
                // Flag is converted to int and passed through unchanged; this action gives it no
                // meaning of its own.
                dataSet = await ExaminationDbClient.GetHearingExaminationDB(Convert.ToInt64(dicParams["ExaminationId"]), Convert.ToInt32(dicParams["Flag"]));

                // As in the questionnaire DataSet, a non-null but empty DataSet is still reported
                // as "Success".
                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)),
                    StatusCode = ((dataSet != null) ? 1 : 0),
                    StatusMessage = (dataSet != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        #endregion

        #region "Nose"
        /// <summary>
        /// Inserts a nose examination record from the request body; a returned number above 0 gives
        /// StatusCode 1.
        /// </summary>
        [HttpPost]
        [ActionName("CreateNose")]
        public async Task<CommonDataOut> CreateNose()
        {
            CommonDataOut cdoOutput;
            Nose objNose = new();
            try
            {
                long nOutput = 0;
                string sOutput, sInput;

                using (StreamReader sr = new(Request.Body))
                {
                    sInput = await sr.ReadToEndAsync();
                    sOutput = sInput;
                    objNose = JsonConvert.DeserializeObject<Nose>(sOutput);
                }

                // Nothing is validated before this call, so a body holding JSON null passes a null
                // model to the client.
                nOutput = await ExaminationDbClient.CreateNose(objNose);

                cdoOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(nOutput)),
                    StatusCode = ((nOutput > 0) ? 1 : 0),
                    StatusMessage = (nOutput > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Failures while reading, parsing or saving all end here, and the caller receives
                // only "Please try again".
                Log.Error(ex, ex.Message);
                cdoOutput = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return cdoOutput;
        }
        #endregion
    }
}
